/*
 * Branch control widget for one air compressor zone, chosen by the constructor index. The
 * constructor fills the failover schedule's occupancy choices and points the PID editor at that
 * zone's PID parameter variable. On its first load in a selected dock window, the widget binds
 * mainGrid to the matching entry in the active updater list. It hides the PID editor when that
 * branch's BranchValveIsIso is zero, and sends any binding error to the device's event log.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WELVOBEX;
using DevComponents.WpfDock;
using WpfLnsControlLibrary.HeartbeatControls;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucAirCompBranch.xaml
    /// </summary>
    public partial class ucAirCompBranch : UserControl
    {
        /// <summary>
        /// Zero-based branch index that picks the updater list entry, the PID variable and the
        /// heartbeat variable; it is shown one-based in DisplayName.
        /// </summary>
        public int index;

        public ucAirCompBranch(int indx)
        {
            InitializeComponent();

            index = indx;

            failoverSchedule.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
            failoverSchedule.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };

            pid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.PSI;

            // Only indexes 0 to 3 map to a PID variable; for example, index 2 uses nvoZnVlvCmd_3.
            // Any other index leaves pid.VariableName unset.
            switch (indx)
            {
                case 0:
                    pid.VariableName = "nvoZnVlvCmd_1::UCPTpidParameters2";
                    break;

                case 1:
                    pid.VariableName = "nvoZnVlvCmd_2::UCPTpidParameters2";
                    break;

                case 2:
                    pid.VariableName = "nvoZnVlvCmd_3::UCPTpidParameters2";
                    break;

                case 3:
                    pid.VariableName = "nvoZnVlvCmd_4::UCPTpidParameters2";
                    break;
            }
        }

        public string ID = "AirCompBranch2";

        public string DisplayName
        {
            get { return "Branch Control " + (index + 1).ToString(); }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainGrid.DataContext == null)
            {
                DevComponents.WpfDock.DockWindow d = this.Parent as DevComponents.WpfDock.DockWindow;
                if (d != null && d.IsSelected)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        try
                        {
                            // Here the active updater is a list with one entry per branch. A
                            // non-list result (null after the cast) or an index past its end
                            // throws and lands in the catch.
                            List<AirCompZoneWidgetV2Updater> AirCompWidgetConfigs = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as List<AirCompZoneWidgetV2Updater>;
                            mainGrid.DataContext = AirCompWidgetConfigs[index];

                            // Called directly with null arguments so the PID editor's visibility
                            // matches the branch that was just bound.
                            ucDataPointControl_DownloadValue(null, null);

                            this.Visibility = Visibility.Visible;
                        }
                        catch (Exception ex)
                        {
                            // The failure message goes to the active device's event log, and the
                            // Visibility line above is skipped.
                            cQ1Device Q1Device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                            Q1Device.UpdateEvents(ex.Message);
                        }
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }

            }
        }

        private void failoverSchedule_HeartbeatClick(object sender, EventArgs e)
        {
            cQ1Device device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            // Opens a modal heartbeat editor for the zone occupancy input; index 0 targets
            // nviOccCmdZn_1.
            new WELVOBEX.cNewWindow().NewModalWindow(this, new ucNetworkInputHeartbeat(ref device, "nviOccCmdZn_" + (index + 1).ToString()));
        }

        /// <summary>
        /// Fetches the updater list again instead of reading DataContext. Any error is swallowed
        /// and leaves pid's visibility unchanged.
        /// </summary>
        private void ucDataPointControl_DownloadValue(object sender, EventArgs e)
        {
            try
            {
                List<AirCompZoneWidgetV2Updater> AirCompWidgetConfigs = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as List<AirCompZoneWidgetV2Updater>;
                pid.Visibility = AirCompWidgetConfigs[index].BranchValveIsIso == 0.0 ? Visibility.Collapsed : Visibility.Visible;
            }
            catch { }
        }
    }
}
