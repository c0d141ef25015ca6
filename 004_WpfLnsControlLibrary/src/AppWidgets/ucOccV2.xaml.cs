/*
 * Occupancy widget that fills a failover-schedule list with occupied, unoccupied and standby
 * choices. On its first load in a selected DockWindow it binds the grid to the active widget
 * updater and hides the sections that the updater's device type does not use. The failover
 * schedule's heartbeat button opens a modal heartbeat editor for the occupancy command input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.AHU;
using WpfLnsControlLibrary.HeartbeatControls;

namespace WpfLnsControlLibrary.AppWidgets
{
  /// <summary>
  ///   Interaction logic for ucOccV2.xaml
  /// </summary>
  public partial class ucOccV2 : UserControl
  {
    public string ID = "Occ2";
    public string DisplayName = "Occupancy";
    public ucOccV2()
    {
      InitializeComponent();
      Visibility = Visibility.Hidden;
      // Each entry pairs the text to show, chosen by DisplayMemberPath below, with the enum string
      // for that occupancy mode.
      failoverSchedule.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
      {
        DisplayName = "Occupied",
        EnumString = "OC_OCCUPIED"
      };
      failoverSchedule.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
      {
        DisplayName = "Unoccupied",
        EnumString = "OC_UNOCCUPIED"
      };
      failoverSchedule.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
      {
        DisplayName = "Standby",
        EnumString = "OC_STANDBY"
      };
      failoverSchedule.DisplayMemberPath = "DisplayName";
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      if (mainGrid.DataContext == null)
      {
        if (Parent is DockWindow parent && parent.IsSelected)
        {
          Dispatcher.BeginInvoke(new Action(() =>
          {
            mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
            //Start delay only for AHU
            if(!(mainGrid.DataContext is AhuWidgetV2Updater))
            {
              startDelay.Visibility = startDelayType.Visibility = Visibility.Collapsed;
            }
            // Air compressor, HHW/CHW and VAV updaters lose the bypass, zone setback and optimum
            // start sections; an HHW/CHW updater also loses the time-left display, the occupancy
            // button type and the failover heartbeat button.
            if ((mainGrid.DataContext is AirCompressorWidgetV2Updater) || (mainGrid.DataContext is HhwChwWidgetV2Updater) || (mainGrid.DataContext is VavWidgetV2Updater))
            {
              bypassDisplay.Visibility = zoneSetbackControl.Visibility = optimumStartConfig.Visibility = Visibility.Collapsed;
              if (mainGrid.DataContext is HhwChwWidgetV2Updater)
              {
                timeLeft.Visibility = occButtonType.Visibility = failoverSchedule.HeartbeatVisibility = Visibility.Collapsed;
              }
            }
            // The control becomes visible only after every section it hides has been collapsed, so
            // hidden parts never show briefly.
            Visibility = Visibility.Visible;
          }),System.Windows.Threading.DispatcherPriority.Background);
        }
      }
    }

    private void failoverSchedule_HeartbeatClick(object sender, EventArgs e)
    {
      cQ1Device device = new cCommon().GetActiveQ1Device(this);
      // The active device is passed by ref together with the input name nviOccCmd, and the editor
      // opens through NewModalWindow with this control.
      ucNetworkInputHeartbeat hb = new ucNetworkInputHeartbeat(ref device, "nviOccCmd");
      new cNewWindow().NewModalWindow(this, hb);
    }
  }
}
