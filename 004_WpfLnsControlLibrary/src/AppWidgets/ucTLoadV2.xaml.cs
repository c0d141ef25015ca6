/*
 * Terminal load widget that sets up a sensor-type list and temperature-formatted PID gains, then
 * binds to the active widget updater on its first load in a selected DockWindow. One button opens
 * a modal heartbeat editor for nviZoneInfo, and another opens a zone management window. Network
 * variable reads on the active device are stopped while that window is open and restarted when it
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfDock;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.AHU;
using WpfLnsControlLibrary.HeartbeatControls;

namespace WpfLnsControlLibrary.AppWidgets
{
  /// <summary>
  /// Interaction logic for ucTLoadV2.xaml
  /// </summary>
  public partial class ucTLoadV2 : UserControl
  {
    public string ID = "Term2";
    public string DisplayName = "Terminal Load";
    public ucTLoadV2()
    {
      InitializeComponent();
      Visibility = System.Windows.Visibility.Collapsed;
      // The three choices map to two-bit codes: Average 0/0, Maximum 0/1, Minimum 1/1. Only
      // DisplayName is shown, through DisplayMemberPath.
      sensorType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES()
      {
        DisplayName = "Average",
        FirstBit = 0,
        SecondBit = 0
      };
      sensorType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES()
      {
        DisplayName = "Maximum",
        FirstBit = 0,
        SecondBit = 1
      };
      sensorType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES()
      {
        DisplayName = "Minimum",
        FirstBit = 1,
        SecondBit = 1
      };
      sensorType.DisplayMemberPath = "DisplayName";
      pid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.TEMPERATURE;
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
            Visibility = Visibility.Visible;
          }), System.Windows.Threading.DispatcherPriority.Background);
        }
      }
    }

    private void ucDataPointControl_HeartbeatClick(object sender, EventArgs e)
    {
      cQ1Device device = new cCommon().GetActiveQ1Device(this);
      // The heartbeat editor gets the active device by ref and the input name nviZoneInfo, and it
      // opens modally.
      ucNetworkInputHeartbeat hb = new ucNetworkInputHeartbeat(ref device, "nviZoneInfo");
      new cNewWindow().NewModalWindow(this, hb);
    }

    private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
    {
      // Reads stop before the window opens, and the Closed handler is the only code here that
      // restarts them.
      new cCommon().GetActiveQ1Device(this).StopAllNvRead();
      ucChildZoneConfig zones = new ucChildZoneConfig();
      cNewWindow win = new cNewWindow();
      var outWidow = win.NewWindow(this, zones, "Zone Management");
      outWidow.Closed += ucChildZoneConfig_Closed;
    }

    private void ucChildZoneConfig_Closed(object sender, EventArgs e)
    {
      // The device is looked up again when the window closes, so reads restart on whichever device
      // is active at that point.
      new cCommon().GetActiveQ1Device(this).StartAllNvRead();
    }
  }
}
