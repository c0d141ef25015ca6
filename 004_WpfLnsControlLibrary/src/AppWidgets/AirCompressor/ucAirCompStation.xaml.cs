/*
 * Air station control widget for one station, chosen by the constructor index. On its first load
 * in a selected dock window, it binds mainGrid to that station in the master updater's
 * AirStationList and ignores binding failures. Its buttons open a heartbeat editor for the station
 * occupancy input and two non-modal management windows, one for compressors and one for branches.
 * Opening either window stops all NV reads on the active Q1 device, and closing it starts them
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfDock;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.AirCompressor;
using WpfLnsControlLibrary.HeartbeatControls;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucAirCompStation.xaml
    /// </summary>
    public partial class ucAirCompStation : UserControl
    {
        /// <summary>
        /// Zero-based station index, shown one-based in DisplayName and passed as StationIndex to
        /// both management windows.
        /// </summary>
        public int index;

        public ucAirCompStation(int indx)
        {
            InitializeComponent();

            index = indx;

            failoverSchedule.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
            failoverSchedule.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };

        }

        public string ID = "AirStationControl2";

        public string DisplayName
        {
            get { return "Air Station Control " + (index + 1).ToString(); }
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
                            // A non-master updater casts to null, and an index past the list end
                            // throws. Either case is swallowed, and the widget is not made
                            // visible.
                            AirCompressorMasterWidgetV2Updater AirCompWidgetConfigs = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as AirCompressorMasterWidgetV2Updater;
                            // The updater holds a list of air stations; pick the one for this widget
                            mainGrid.DataContext = AirCompWidgetConfigs.AirStationList[index];

                            this.Visibility = Visibility.Visible;
                        }
                        catch { }

                    }), System.Windows.Threading.DispatcherPriority.Background);
                }

            }
        }

        private void failoverSchedule_HeartbeatClick(object sender, EventArgs e)
        {
            cQ1Device device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            // Modal heartbeat editor for the station occupancy input; index 1 targets nviOccCmd_2.
            new WELVOBEX.cNewWindow().NewModalWindow(this, new ucNetworkInputHeartbeat(ref device, "nviOccCmd_" + (index + 1).ToString()));
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            // Reads stop before the window opens and restart only through the Closed handler. Any
            // new window opened this way must subscribe that handler, or reads stay stopped.
            new WELVOBEX.cCommon().GetActiveQ1Device(this).StopAllNvRead();
            ucAirCompMasterToAirCompConfig ucAirCompMasterToAirCompConfig = new ucAirCompMasterToAirCompConfig();
            ucAirCompMasterToAirCompConfig.StationIndex = index;
            new WELVOBEX.cNewWindow().NewWindow(this, ucAirCompMasterToAirCompConfig, "Compressor Management").Closed += ucAirCompToAirCompConfig_Closed;

        }

        private void ucBranchControlButtonOnly_Click(object sender, EventArgs e)
        {
            new WELVOBEX.cCommon().GetActiveQ1Device(this).StopAllNvRead();
            ucAirCompMasterToBranchConfig ucAirCompMasterToBranchConfig = new ucAirCompMasterToBranchConfig();
            ucAirCompMasterToBranchConfig.StationIndex = index;
            new WELVOBEX.cNewWindow().NewWindow(this, ucAirCompMasterToBranchConfig, "Branch Management").Closed += ucAirCompToAirCompConfig_Closed;
        }

        /// <summary>
        /// Shared Closed handler for both management windows. It asks cCommon for the active device
        /// again instead of keeping a reference.
        /// </summary>
        private void ucAirCompToAirCompConfig_Closed(object sender, EventArgs e)
        {
            new cCommon().GetActiveQ1Device(this).StartAllNvRead();
        }
    }
}
