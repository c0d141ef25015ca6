/*
 * Return fan settings view that opens and closes grids to match the return fan speed mode and the
 * fan feedback alarm type. Both dropdowns are filled in the constructor with bit-coded items that
 * the two ValueUpdated handlers switch on. The first Loaded inside a selected DockWindow sets the
 * PID gain formats and queues the data context fetch at background priority. A size change of
 * buildingPid re-runs the speed-mode layout at once.
 */
using System;
using DevComponents.WpfDock;
using WELVOBEX;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ucRFanV2 : UserControl
    {
        // ReSharper disable once InconsistentNaming
        public string ID = "RFan2";
        public string DisplayName = "Return Fan";

        public ucRFanV2()
        {
            InitializeComponent();
            // The list holds no Duct Pressure item, and the alarm handler here does not read
            // ThirdBit.
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Command", FirstBit = 0, SecondBit = 0 };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Amps", FirstBit = 1, SecondBit = 0 };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Switch", FirstBit = 0, SecondBit = 1 };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Network Feedback", FirstBit = 1, SecondBit = 1 };
            alarmType.DisplayMemberPath = "DisplayName";
            // Bits (0,0), (0,1) and (1,0) select building pressure, speed and flow grids in
            // speedControlType_ValueUpdated.
            speedControlType.ComboBoxItems = new RETURN_FAN_SPEED_TYPE() { DisplayName = "Building Pressure", FirstBit = 0, SecondBit = 0 };
            speedControlType.ComboBoxItems = new RETURN_FAN_SPEED_TYPE() { DisplayName = "Speed Tracking", FirstBit = 0, SecondBit = 1 };
            speedControlType.ComboBoxItems = new RETURN_FAN_SPEED_TYPE() { DisplayName = "Volumetric Tracking", FirstBit = 1, SecondBit = 0 };
            speedControlType.DisplayMemberPath = "DisplayName";
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            // ActiveResetName uses the same network variable name as ActiveSetpointName, with the
            // reset suffix.
            var r = new ucReset
            {
                ActiveSetpointName = "nvoDuctStatPress",
                UseMaxAsDefault = true,
                SetpointUnits = UNIT_SYMBOL.PRESSURE,
                ActiveResetName = "nvoDuctStatPress::UCPTsetpointReset",
                OutputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE
            };
            var q = new cNewWindow();
            q.NewModalWindow(this, r, "Duct Static Pressure Setpoint Reset");
        }

        // Animate the opening and closing of the panels
        private void speedControlType_ValueUpdated(object sender, EventArgs e)
        {
            try
            {
                // Each listed item opens exactly one of the three grids and closes the other two.
                // A null Value matches no case and changes nothing, and exceptions are swallowed.
                switch ((speedControlType.Value as RETURN_FAN_SPEED_TYPE)?.FirstBit)
                {
                    case 0:
                        if ((speedControlType.Value as RETURN_FAN_SPEED_TYPE)?.SecondBit == 1)
                        {
                            // Speed tracking
                            ClosePanel(buildingPressureGrid);
                            OpenPanel(speedGrid);
                            ClosePanel(flowGrid);
                        }
                        else
                        {
                            // Building pressure control
                            OpenPanel(buildingPressureGrid);
                            ClosePanel(speedGrid);
                            ClosePanel(flowGrid);
                        }
                        break;
                    case 1:
                        ClosePanel(buildingPressureGrid);
                        ClosePanel(speedGrid);
                        OpenPanel(flowGrid);
                        break;
                }
            }
            catch
            {
                // ignored
            }
        }

        private void ClosePanel(Panel who)
        {
            new cAnimateContainer().ContainerDoubleAnimation(who, cAnimateContainer.ACTION.CLOSE);
        }
        private void OpenPanel(Panel who)
        {
            new cAnimateContainer().ContainerDoubleAnimation(who, cAnimateContainer.ACTION.OPEN);
        }

        private void alarmType_ValueUpdated(object sender, EventArgs e)
        {
            try
            {
                // Traces: Fan Command (0,0) and Network Feedback (1,1) close both grids. Fan
                // Switch (0,1) opens only the delay grid. Fan Amps (1,0) opens both.
                switch ((alarmType.Value as MOTOR_FEEDBACK_TYPES)?.FirstBit)
                {
                    case 0:
                        if ((alarmType.Value as MOTOR_FEEDBACK_TYPES)?.SecondBit == 1)
                        {
                            OpenPanel(alarmDelayGrid);
                            ClosePanel(alarmSetpointGrid);
                        }
                        else
                        {
                            ClosePanel(alarmDelayGrid);
                            ClosePanel(alarmSetpointGrid);
                        }
                        break;
                    case 1:
                        if ((alarmType.Value as MOTOR_FEEDBACK_TYPES)?.SecondBit == 1)
                        {
                            ClosePanel(alarmDelayGrid);
                            ClosePanel(alarmSetpointGrid);
                        }
                        else
                        {
                            OpenPanel(alarmDelayGrid);
                            OpenPanel(alarmSetpointGrid);
                        }
                        break;
                }
            }
            catch
            {
                // ignored
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A data context already set ends the handler, so the formats below and the fetch run
            // once per successful load.
            if (mainGrid.DataContext != null) return;

            var parent = Parent as DockWindow;
            if (parent == null) return;
            if (!parent.IsSelected) return;
            // Formats are assigned only after the guards pass, so a view not loaded inside a
            // selected DockWindow keeps the PID controls' own defaults.
            buildingPid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.PRESSURE;
            flowPid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.FLOW;
            Dispatcher?.BeginInvoke((Action)(
                () =>
                {
                    mainGrid.DataContext = (new cCommon()).GetActiveWidgetUpdater(this);
                    Visibility = Visibility.Visible;
                }
            ), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Runs synchronously with null arguments; only speedControlType.Value is read, so the
        /// current mode's grids are reapplied.
        /// </summary>
        private void buildingPid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            speedControlType_ValueUpdated(null, null);
        }
    }
}
