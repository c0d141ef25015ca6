/*
 * Supply fan settings view whose panels open and close to match two dropdowns: the speed control
 * mode and the fan feedback alarm type. Both dropdowns are filled in the constructor with items
 * whose EnumString or bit fields drive the switch statements in their ValueUpdated handlers. The
 * data context is fetched on the first Loaded inside a selected DockWindow. A PID size change
 * re-runs the speed-mode layout through cTimeOut.
 */
using System;
using DevComponents.WpfDock;
using WELVOBEX;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.Timers;

namespace WpfLnsControlLibrary.AppWidgets
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ucFanV2 : UserControl
    {
        // ReSharper disable once InconsistentNaming
        public string ID = "Fan2";
        public string DisplayName = "Supply Fan";

        public ucFanV2()
        {
            InitializeComponent();
            Visibility = Visibility.Collapsed;
            // alarmType_ValueUpdated switches on FirstBit, SecondBit and ThirdBit, not on names.
            // Fan Command and Duct Pressure share bits 0,0 and differ only in ThirdBit, which only
            // Duct Pressure sets to 1 here.
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Command", FirstBit = 0, SecondBit = 0 };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Amps", FirstBit = 1, SecondBit = 0 };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Switch", FirstBit = 0, SecondBit = 1 };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Network Feedback", FirstBit = 1, SecondBit = 1 };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Duct Pressure", FirstBit = 0, SecondBit = 0, ThirdBit = 1 };
            alarmType.DisplayMemberPath = "DisplayName";

            // speedControlType_ValueUpdated matches the EnumString values "0" to "3". Each ToolTip
            // reaches the user through ToolTipMemberPath below.
            speedControlType.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Digital Fan Only", EnumString = "0", ToolTip = "This is a standard ON/Off type of fan, typical of a fan coil unit.\nMultiple stages(speeds) can be applied, but there is no control for duct pressure." };
            speedControlType.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Digital Fan w/Control", EnumString = "1", ToolTip = "This is a standard ON/OFF type of fan, but the unit will\ncommand children zones to increase their minimum damper position to maintain a minimum duct pressure setpoint." };
            speedControlType.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Modulating Fan Speed", EnumString = "2", ToolTip = "This is for fan speed control to maintain duct pressure,\ntypical of a built-up AHU with VFD fan controllers." };
            speedControlType.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Load Based Modulating", EnumString = "3", ToolTip = "This is for fan speed control that will modulate based on terminal load,\ntypical of a single zone AHU with VFD fan controllers." };

            speedControlType.DisplayMemberPath = "DisplayName";
            speedControlType.ToolTipMemberPath = "ToolTip";
            pid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.PRESSURE;
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            // Editor for the duct static pressure setpoint reset, in pressure units, shown modally
            // with this view passed as the first argument.
            var r = new ucReset
            {
                ActiveSetpointName = "nvoDuctStatPress",
                UseMaxAsDefault = true,
                SetpointUnits = UNIT_SYMBOL.PRESSURE,
                ActiveResetName = "nvoDuctStaticSP::UCPTsetpointReset",
                OutputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE
            };
            var q = new cNewWindow();
            q.NewModalWindow(this, r, "Duct Static Pressure Setpoint Reset");
        }

        /// <summary>
        /// Public, and also called with null arguments from ResizeForPid; that works because only
        /// speedControlType.Value is read. A null Value or an unknown EnumString matches no case
        /// and leaves every panel as it was. Exceptions are swallowed.
        /// </summary>
        public void speedControlType_ValueUpdated(object sender, EventArgs e)
        {
            try
            {
                switch ((speedControlType.Value as GENERIC_ENUM)?.EnumString)
                {
                    
                    case "0":
                        // DFO
                        ZoneDamperOverride.Visibility = Visibility.Collapsed;
                        analogPressureGrid.Visibility = Visibility.Collapsed;
                        // In both digital modes ductPressureGrid is left in whatever state the
                        // last modulating mode gave it.
                        ClosePanel(pressureGrid);
                        break;
                    case "1":
                        // DFWC
                        ZoneDamperOverride.Visibility = Visibility.Visible;
                        analogPressureGrid.Visibility = Visibility.Collapsed;
                        OpenPanel(pressureGrid);
                        break;
                    case "2":
                        // MFS
                        ZoneDamperOverride.Visibility = Visibility.Collapsed;
                        analogPressureGrid.Visibility = Visibility.Visible;
                        OpenPanel(ductPressureGrid);
                        OpenPanel(pressureGrid);
                        break;
                    // Differs from mode "2" only in closing ductPressureGrid instead of opening
                    // it.
                    case "3":
                        // LBM
                        ZoneDamperOverride.Visibility = Visibility.Collapsed;
                        analogPressureGrid.Visibility = Visibility.Visible;
                        ClosePanel(ductPressureGrid);
                        OpenPanel(pressureGrid);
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
            // A new cAnimateContainer is made per call; OpenPanel below does the same with OPEN.
            new cAnimateContainer().ContainerDoubleAnimation(who, cAnimateContainer.ACTION.CLOSE);
        }
        private void OpenPanel(Panel who)
        {
            new cAnimateContainer().ContainerDoubleAnimation(who, cAnimateContainer.ACTION.OPEN);
        }

        /// <summary>
        /// Traces: Fan Command (0,0) closes both grids; Fan Switch (0,1) opens only the delay grid;
        /// Duct Pressure (0,0,1) opens both; Fan Amps and Network Feedback (FirstBit 1) open both.
        /// </summary>
        private void alarmType_ValueUpdated(object sender, EventArgs e)
        {
            try
            {
                // Reset on every selection so that leaving Duct Pressure returns the setpoint to
                // amps.
                fanFeedbackSetpoint.SnvtType = "SNVT_amp";
                switch ((alarmType.Value as MOTOR_FEEDBACK_TYPES)?.FirstBit)
                {
                    case 0:
                        // SecondBit is tested before ThirdBit, so an item with both set would take
                        // this branch.
                        if ((alarmType.Value as MOTOR_FEEDBACK_TYPES)?.SecondBit == 1)
                        {
                            OpenPanel(alarmDelayGrid);
                            ClosePanel(alarmSetpointGrid);
                        }
                        else if ((alarmType.Value as MOTOR_FEEDBACK_TYPES)?.ThirdBit == 1)
                        {
                            OpenPanel(alarmDelayGrid);
                            OpenPanel(alarmSetpointGrid);
                            fanFeedbackSetpoint.SnvtType = "SNVT_press_p";
                        }
                        else
                        {
                            ClosePanel(alarmDelayGrid);
                            ClosePanel(alarmSetpointGrid);
                        }
                        break;
                    case 1:
                        OpenPanel(alarmDelayGrid);
                        OpenPanel(alarmSetpointGrid);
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
            // A data context already set means an earlier Loaded ran, so nothing is fetched again.
            if (mainGrid.DataContext != null) return;

            var parent = Parent as DockWindow;
            if (parent == null) return;
            if (!parent.IsSelected) return;

            // The fetch is deferred to Background priority; the view stays collapsed from the
            // constructor until this runs.
            Dispatcher?.BeginInvoke((Action)(
                () =>
                {
                    mainGrid.DataContext = (new cCommon()).GetActiveWidgetUpdater(this);
                    Visibility = Visibility.Visible;
                }
            ), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void pid_SizeChanged(object sender, EventArgs e)
        {
            // cTimeOut receives 850, ResizeForPid and this view's Dispatcher, so the layout
            // refresh goes through cTimeOut rather than running inside this handler.
            new cTimeOut(850, new Action(ResizeForPid), Dispatcher);
        }
        private void ResizeForPid()
        {
            // Reapplies the panel states of the current speed mode after the PID control changes
            // size.
            speedControlType_ValueUpdated(null, null);
        }
    }
}
