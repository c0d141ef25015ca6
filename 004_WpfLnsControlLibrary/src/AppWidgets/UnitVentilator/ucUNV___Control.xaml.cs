/*
 * Shows and edits one zone of a unit ventilator, chosen by the zero-based index passed to the
 * constructor. The constructor fills three combo boxes. The Loaded handler later binds mainGrid to
 * the matching entry of the widget's updater list, but only once and only while the hosting dock
 * window is selected. The heartbeat button opens a modal editor for the zone's occupancy input,
 * and changing the alarm type opens or closes the delay and setpoint panels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.DradaDor.Lon;
using WpfLnsControlLibrary.HeartbeatControls;

namespace WpfLnsControlLibrary.AppWidgets.UnitVentilator
{
    /// <summary>
    /// Interaction logic for ucUNVentControl.xaml
    /// </summary>
    public partial class ucUNVentControl : UserControl
    {
        public string ID = "UnVentControl2";
        /// <summary>
        /// Zero-based; display text and variable names add 1, so index 0 gives "Zone Control 1" and
        /// nviOccCmd_1.
        /// </summary>
        public int index;


        public ucUNVentControl(int indx)
        {
            InitializeComponent();
            index = indx;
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
            fanMode.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
            {
                DisplayName = "Continuous",
                EnumString = "HVF_CONTINUOUS"
            };
            fanMode.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
            {
                DisplayName = "Cycle on Heat",
                EnumString = "HVF_CYCLE_HEAT"
            };
            fanMode.ComboBoxItems = new WELVOBEX.GENERIC_ENUM()
            {
                DisplayName = "Cycle on Cool",
                EnumString = "HVF_CYCLE_COOL"
            };
            // The FirstBit/SecondBit pairs set here (Command 0/0, Amps 1/0, Switch 0/1) are what
            // alarmType_ValueUpdated switches on.
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES()
            {
                DisplayName = "Fan Command",
                FirstBit = 0,
                SecondBit = 0
            };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES()
            {
                DisplayName = "Fan Amps",
                FirstBit = 1,
                SecondBit = 0
            };
            alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES()
            {
                DisplayName = "Fan Switch",
                FirstBit = 0,
                SecondBit = 1
            };
        }

        public string DisplayName
        {
            get
            {
                return "Zone Control " + (index + 1).ToString();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // An already bound grid is left alone, and a control not hosted in a selected
            // DockWindow stays unbound until a later Loaded event.
            if (mainGrid.DataContext == null)
            {
                var dockWindow = Parent as DevComponents.WpfDock.DockWindow;
                if (dockWindow != null && dockWindow.IsSelected)
                {
                    // Background priority queues the binding behind pending layout and render
                    // work.
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        try
                        {
                            // If the updater is not a List<UnitVentilatorWidgetV2Updater>, the as
                            // cast yields null and the indexing throws. That exception, like an
                            // index past the list's end, is caught and ignored, leaving the grid
                            // unbound and Visibility unchanged.
                            List<UnitVentilatorWidgetV2Updater> lstUpdater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as List<UnitVentilatorWidgetV2Updater>;
                            mainGrid.DataContext = lstUpdater[index];
                            Visibility = System.Windows.Visibility.Visible;
                        }
                        catch { }
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        private void failoverSchedule_HeartbeatClick(object sender, EventArgs e)
        {
            WELVOBEX.cCommon cmn = new WELVOBEX.cCommon();
            WELVOBEX.cQ1Device myDevice = cmn.GetActiveQ1Device(this);
            WELVOBEX.cNewWindow newWind = new WELVOBEX.cNewWindow();
            // The variable name is built from the zone number, so index 2 opens the editor for
            // nviOccCmd_3.
            ucNetworkInputHeartbeat heartBeatControl = new ucNetworkInputHeartbeat(ref myDevice, "nviOccCmd_" + (index + 1).ToString());
            newWind.NewModalWindow(this, heartBeatControl);
        }

        private void ClosePanel(Panel who)
        {
            WELVOBEX.cAnimateContainer animateContainer = new WELVOBEX.cAnimateContainer();
            animateContainer.ContainerDoubleAnimation(who, WELVOBEX.cAnimateContainer.ACTION.CLOSE);
        }

        private void OpenPanel(Panel who)
        {
            WELVOBEX.cAnimateContainer animateContainer = new WELVOBEX.cAnimateContainer();
            animateContainer.ContainerDoubleAnimation(who, WELVOBEX.cAnimateContainer.ACTION.OPEN);
        }

        private void alarmType_ValueUpdated(object sender, EventArgs e)
        {
            try
            {
                // The feedback setpoint is switched to amps on every change, whatever type was
                // picked.
                fanFeedbackSetpoint.SnvtType = "SNVT_amp";
                // Amps (1/0) opens both panels. Switch (0/1) opens the delay panel and closes the
                // setpoint panel. Command (0/0) closes both unless ThirdBit is 1, in which case
                // nothing changes. A Value that is not MOTOR_FEEDBACK_TYPES throws on the cast,
                // and the catch leaves the panels as they were.
                switch ((alarmType.Value as MOTOR_FEEDBACK_TYPES).FirstBit)
                {
                    case 0:
                        if ((alarmType.Value as MOTOR_FEEDBACK_TYPES).SecondBit == 1)
                        {
                            OpenPanel(alarmDelayGrid);
                            ClosePanel(alarmSetpointGrid);
                        }
                        else if ((alarmType.Value as MOTOR_FEEDBACK_TYPES).ThirdBit != 1)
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
            catch { }
        }
    }
}
