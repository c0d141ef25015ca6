/*
 * Heating widget that starts collapsed and sets its PID control to temperature gains. On first
 * load inside a selected dock window it binds mainGrid to the active widget updater and then shows
 * itself. A button opens a modal setpoint-reset dialog titled for the heating discharge setpoint.
 */
namespace WpfLnsControlLibrary.AppWidgets
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ucHeatV2.xaml
    /// </summary>
    public partial class ucHeatV2 : System.Windows.Controls.UserControl
    {
        public string ID = "Heat2";
        public string DisplayName = "Heating";
        
        public ucHeatV2()
        {
            InitializeComponent();
            // Stays hidden until the Loaded handler assigns a DataContext.
            Visibility = System.Windows.Visibility.Collapsed;
            pid.FormatType = WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE.TEMPERATURE;
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            WELVOBEX.cNewWindow newWind = new WELVOBEX.cNewWindow();
            WpfLnsControlLibrary.CustomControls.ucReset newUcReset = new WpfLnsControlLibrary.CustomControls.ucReset();
            // The dialog is pointed at nvoEffDATempSP for the active setpoint and
            // nvoHeatOutput::UCPTsetpointReset for the reset, both in temperature units.
            newUcReset.ActiveSetpointName = "nvoEffDATempSP";
            newUcReset.UseMaxAsDefault = false;
            newUcReset.SetpointUnits = UNIT_SYMBOL.TEMPERATURE;
            newUcReset.ActiveResetName = "nvoHeatOutput::UCPTsetpointReset";
            newUcReset.OutputType = WELVOBEX.cSetpointReset.SETPOINT_OUTPUT_TYPE.TEMPERATURE;
            newWind.NewModalWindow(this, newUcReset, "Heating Discharge Setpoint Reset");
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainGrid.DataContext == null)
            {
                var dockWindow = Parent as DevComponents.WpfDock.DockWindow;
                if (dockWindow != null && dockWindow.IsSelected)
                {
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // Runs only when DataContext was still null, at Background priority, so
                        // the updater is fetched once per control.
                        mainGrid.DataContext = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);
                        Visibility = System.Windows.Visibility.Visible;
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }
    }
}
