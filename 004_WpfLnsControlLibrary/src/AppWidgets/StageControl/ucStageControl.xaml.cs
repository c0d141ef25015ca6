/*
 * One stage-control panel of a stage controller widget, picked by a zero-based index. The
 * constructor fills the failover combos and points the PID and stage editors at this output's
 * device variables. On first load in the selected dock window, the matching
 * StageControllerWidgetV2Updater becomes the DataContext, and the range alarm grid is closed if
 * its enable value is below 1. Later handlers look up the list again by index to open heartbeat
 * and network variable type dialogs, and the range alarm switch animates that grid open or closed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
    //Dock
using DevComponents.WpfDock;
    // CommonCode
using WELVOBEX;

namespace WpfLnsControlLibrary.AppWidgets.StageControl
{
    /// <summary>
    /// Interaction logic for ucStageControl.xaml
    /// </summary>
    public partial class ucStageControl : UserControl
    {
        public string ID = "StageControl2";

        public int index;


        public ucStageControl(int indx)
        {
            InitializeComponent();
            index = indx;
            this.failoverSchedule.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
            this.failoverSchedule.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };

            // Three failover enable choices, each keeping its preset text in EnumString.
            this.failoverEnable.ComboBoxItems =
                new GENERIC_ENUM() { DisplayName = "Auto", EnumString = "0.0 -1" };
            this.failoverEnable.ComboBoxItems =
                new GENERIC_ENUM() { DisplayName = "On", EnumString = "100.0 1" };
            this.failoverEnable.ComboBoxItems =
                new GENERIC_ENUM() { DisplayName = "Off", EnumString = "0.0 0" };

            this.pid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.NULL;

            // Both names use the one-based output number, so index 2 gives
            // "nvoPidOutput_3::UCPTpidParameters2" and "nvoPidOutput_3::UCPTstageParams2".
            this.pid.VariableName = "nvoPidOutput_" + (indx + 1).ToString() + "::UCPTpidParameters2";
            this.stage.VariableName = "nvoPidOutput_" + (indx + 1).ToString() + "::UCPTstageParams2";
        }

        public string DisplayName
        {
            get
            {
                return "Stage Control " + (this.index + 1).ToString();
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.mainGrid.DataContext == null)
            {
                DockWindow _DockWindow = this.Parent as DockWindow;
                if (_DockWindow != null && _DockWindow.IsSelected)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // An updater that is not this list type, or that lacks an entry at index,
                        // makes the lookup throw. The catch swallows it, so the panel is not made
                        // visible.
                        try
                        {
                            List<StageControllerWidgetV2Updater> _update = new cCommon().GetActiveWidgetUpdater(this) as List<StageControllerWidgetV2Updater>;
                            this.mainGrid.DataContext = _update[index];
                            // The range alarm grid starts closed when the loaded enable value is
                            // below 1, matching what ucDataPointControl_ValueUpdated does for a
                            // value of 0.
                            if(_update[index].RangeAlarmEnable <1)
                            {

                                this.ClosePanel(this.rangeAlarmGrid);
                            }
                            this.Visibility = Visibility.Visible;
                        }
                        catch { }

                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }
        private void failoverSchedule_HeartbeatClick(object sender, EventArgs e)
        {
            cQ1Device _device = new cCommon().GetActiveQ1Device(this);
            // The heartbeat dialog gets the device by ref along with the one-based occupancy input
            // name, for example "nviOccCmd_1" for index 0.
            new cNewWindow().NewModalWindow(this, new HeartbeatControls.ucNetworkInputHeartbeat(ref _device, "nviOccCmd_" + (index + 1).ToString()));
        }

        /// <summary>
        /// Runs the shared container animation in CLOSE mode on the given panel; OpenPanel does the
        /// same with OPEN.
        /// </summary>
        private void ClosePanel(System.Windows.Controls.Panel who)
        {
            cAnimateContainer CloseFuelWindow = new cAnimateContainer();

            CloseFuelWindow.ContainerDoubleAnimation(who,
                    cAnimateContainer.ACTION.CLOSE);
        }

        private void OpenPanel(System.Windows.Controls.Panel who)
        {
            cAnimateContainer CloseFuelWindow = new cAnimateContainer();

            CloseFuelWindow.ContainerDoubleAnimation(who,
                    cAnimateContainer.ACTION.OPEN);
        }

        private void failoverEnable_HeartbeatClick(object sender, EventArgs e)
        {
            cQ1Device _device = new cCommon().GetActiveQ1Device(this);
            new cNewWindow().NewModalWindow(this, new HeartbeatControls.ucNetworkInputHeartbeat(ref _device, "nviEnable_" + (index+1).ToString()));
        }

        private void ucDataPointControl_SnvtButtonClicked(object sender, EventArgs e)
        {
            List<StageControllerWidgetV2Updater> _update = new cCommon().GetActiveWidgetUpdater(this) as List<StageControllerWidgetV2Updater>;

            cQ1Device _device = new cCommon().GetActiveQ1Device(this);

            // The updater list is fetched fresh on each click, and only a non-null entry opens the
            // changer for its ProcVarName.
            if (_update[index] != null)
            {

                ucSnvtChanger newSNVTchanger = new ucSnvtChanger();
                newSNVTchanger.Initialize(ref _device, _update[index].ProcVarName, null, false);
                // Saving in the changer calls ChangeSNVTType, which tells the same updater entry
                // to refresh its type.
                newSNVTchanger.SaveAndCloseButtonClicked += new EventHandler(this.ChangeSNVTType);
                new cNewWindow().NewModalWindow(this, newSNVTchanger, "Network Variable Type Changer");


            }

        }

        /// <summary>
        /// Looks up the updater list again by index instead of keeping a reference from the click.
        /// </summary>
        private void ChangeSNVTType(object sender, EventArgs e)
        {
            List<StageControllerWidgetV2Updater> _update = new cCommon().GetActiveWidgetUpdater(this) as List<StageControllerWidgetV2Updater>;

            _update[index].UpdateSnvtType();

        }

        private void ucDataPointControl_ValueUpdated(object sender, EventArgs e)
        {
            // Any value above 0 opens the range alarm grid, and 0 or below closes it.
            if(System.Convert.ToDouble((sender as WpfLnsControlLibrary.CustomControls.ucDataPointControl).Value) > 0)
            {
                this.OpenPanel(this.rangeAlarmGrid);
            }
            else
            {
                this.ClosePanel(this.rangeAlarmGrid);
            }
        }
    }
}
