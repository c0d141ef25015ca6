/*
 * Shows the CO2 widget in a docked pane: it starts collapsed, and on its first load inside a
 * selected DockWindow it queues a background task that binds the grid to the active widget
 * updater, adjusts the dead-band labels for VAV updaters and then reveals itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfDock;
using WELVOBEX;

namespace WpfLnsControlLibrary.AppWidgets
{
  /// <summary>
  ///   Interaction logic for ucCO2V2.xaml
  /// </summary>
  public partial class ucCO2V2 : UserControl
  {
    public string ID = "CO2";
    public string DisplayName = "CO2";
    public ucCO2V2()
    {
      InitializeComponent();
      Visibility = Visibility.Collapsed;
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
            if (mainGrid.DataContext is VavWidgetV2Updater)
            {
              // VAV updaters get 20%/10% labels, set on both the dead-band control and its inner
              // toggle so the two stay in step.
              deadBand.OnLabel = deadBand.toggle.OnLabel = "20%";
              deadBand.OffLabel = deadBand.toggle.OffLabel = "10%";
            }
            Visibility = Visibility.Visible;
          }),System.Windows.Threading.DispatcherPriority.Background);
        }
      }
    }
  }
}
