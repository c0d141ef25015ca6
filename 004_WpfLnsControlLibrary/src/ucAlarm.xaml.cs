/*
 * Displays the alarm and alert list for the active device. initialize loads the device, picks the
 * alarm indices that apply from its program type, builds one ucAlertAlarm row per index in
 * gdMainGrid, and then fills the rows once. Each row is named "_" plus its alarm index.
 * updateDisplay finds rows by that name and sets their Value from cAlarms and their visibility
 * from the saved showAllAlarms setting. The cAutoUploadTimer calls updateDisplay on each tick once
 * initialize has set its handler, and the auto-refresh checkbox starts and stops it. Clicking a
 * row's properties button opens a modal configuration window chosen by alarm index.
 */
using WELVOBEX;
using System;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.Properties;
using WpfLnsControlLibrary.AlarmProperties;


namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucAlarm.xaml
    /// </summary>
    public partial class ucAlarm : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Timer whose tick handler is set to updateDisplay in initialize; it is started on load
        /// and by the auto-refresh checkbox, and stopped when that checkbox is cleared.
        /// </summary>
        cAutoUploadTimer updateTmr = new cAutoUploadTimer();
        /// <summary>
        /// Active device, null until initialize runs; UserControl_Loaded tests it for null to
        /// decide whether initialize still has to be queued.
        /// </summary>
        cQ1Device device;
        /// <summary>
        /// Reads alarm states from the device; it is given the device through Initialize before
        /// GetAlarms or GetAlarmValue are called here.
        /// </summary>
        cAlarms alarms = new cAlarms();

        /// <summary>
        /// Alarm indices shown for the current device, in row order. It holds a single 0 until
        /// initialize replaces it with one of the per-type arrays below. Each entry is at once the
        /// row name suffix and the index passed to GetAlarmValue, GetByIndex and
        /// GetByIndexCompressor.
        /// </summary>
        int[] alarmArray = new int[1];
        /// <summary>
        /// Fallback list for every program type not matched in initialize. All the lists start with
        /// 0, which maps to No_Alarms in both lookup methods, so that row always comes first.
        /// </summary>
        int[] FCU_HPU_RTU_Alarms = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 43 };
        /// <summary>
        /// Air handler list; it is the only list read through GetByIndex that reaches 44 to 50, the
        /// economizer, reset and belt loss entries.
        /// </summary>
        int[] AHU_Alarms = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 22, 23, 24, 25, 26, 30, 31, 32, 33, 37, 38, 41, 43, 44, 45, 46, 47, 48, 49, 50 };
        int[] VAV_Alarms = new int[] { 0, 3, 4, 5, 6, 7, 8, 9, 12, 13, 14, 15, 19, 20, 21, 22, 23, 27, 33, 34, 35, 36, 42, 43 };
        /// <summary>
        /// Shared by HHW and CHW. Order is not ascending, so rows appear as 0, 1, 30, 28, 29, 43;
        /// indices 1 and 30 resolve to pump alarms when the program type is HHW or CHW.
        /// </summary>
        int[] HHW_Alarms = new int[] { 0, 1, 30, 28, 29, 43 };
        /// <summary>
        /// Compressor lists are resolved through GetByIndexCompressor, not GetByIndex, so the same
        /// number names a different alarm. For example, 17 is Compressor_Failure here rather than
        /// Duct_Excessive_Pressure_Alarm.
        /// </summary>
        int[] Air_Comp_Alarms = new int[] { 0, 17, 18, 19, 20, 21, 22, 23, 28, 29, 30, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48 };
        /// <summary>
        /// Branch list: 5 to 8 are branch sensor failures and 24 to 27 are branch pressures out of
        /// range.
        /// </summary>
        int[] Air_Comp_Zone_Alarms = new int[] { 0, 5, 6, 7, 8, 24, 25, 26, 27, 33, 43 };


        /// <summary>
        /// Application settings saved with Save; showAllAlarms is read and written here,
        /// autoRefreshAlarms only written.
        /// </summary>
        Settings sett = Settings.Default;
        public string ID = "Alarm";
        public string DisplayName = "Alerts and Alarms";
        public ucAlarm()
        {
            InitializeComponent();
            // Restores the last saved choice between showing all alarms and only active ones.
            if (sett.showAllAlarms)
            {
                rbShowAll.IsChecked = true;
            }
            else
            {
                rbShowActive.IsChecked = true;
            }
        }


        /// <summary>
        /// Loads the device, selects the alarm list, builds the rows and paints them once. The
        /// order matters: alarmArray must be chosen before makeAlarmDisplays creates rows, and the
        /// rows must exist before updateDisplay, which looks them up by name.
        /// </summary>
        public void initialize()
        {
            device = new cCommon().GetActiveQ1Device(this);
            // From here on, each timer tick refreshes the rows.
            updateTmr.TickEventHandler = new Action(updateDisplay);

            // Registers the nvoUnitAlarms variable for updates; this is skipped when the device
            // has no LnsStringCommon.
            if (device.LnsStringCommon != null)
                device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms");

            // Must precede updateDisplay, whose GetAlarms and GetAlarmValue calls read through
            // this device.
            alarms.Initialize(ref device);

            // Program type picks the list. HHW and CHW share one list, and any type not tested
            // here falls to FCU_HPU_RTU_Alarms.
            if (device.WhatProgramType == FB_NAMES.AIR_HANDLER)
            {
                alarmArray = AHU_Alarms;
            }
            else if (device.WhatProgramType == FB_NAMES.VAV)
            {
                alarmArray = VAV_Alarms;
            }
            else if (device.WhatProgramType == FB_NAMES.HHW || device.WhatProgramType == FB_NAMES.CHW)
            {
                alarmArray = HHW_Alarms;
            }
            else if (device.WhatProgramType == FB_NAMES.AIR_COMP)
            {
                alarmArray = Air_Comp_Alarms;
            }
            else if (device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH)
            {
                alarmArray = Air_Comp_Zone_Alarms;
            }
            else
            {
                alarmArray = FCU_HPU_RTU_Alarms;
            }

            makeAlarmDisplays();

            updateDisplay();
        }
        /// <summary>
        /// Reads the current alarm states once, then for each index in alarmArray scans
        /// gdMainGrid's children for the ucAlertAlarm named "_" + index. With showAllAlarms off, a
        /// row is collapsed while its value is false and shown while it is true. With the setting
        /// on, every row is visible. An index with no matching row is passed over.
        /// </summary>
        private void updateDisplay()
        {
            alarms.GetAlarms();

            for (int i = 0; i < alarmArray.Length; i++)
            {
                // Scans all grid children for each index; children that are not ucAlertAlarm are
                // skipped by the type test.
                foreach (object obj in gdMainGrid.Children)
                {
                    if (obj is ucAlertAlarm)
                    {
                        ucAlertAlarm alert = obj as ucAlertAlarm;
                        if (alert.Name == "_" + alarmArray[i])
                        {
                            alert.Value = alarms.GetAlarmValue((int)alarmArray[i]);
                            if (!sett.showAllAlarms)
                                alert.Visibility = (alert.Value == false) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                            else
                                alert.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates one ucAlertAlarm per entry of alarmArray and places entry i in grid row i + 4,
        /// column 1, spanning five columns. Compressor and compressor-branch devices take the type,
        /// properties flag and label from GetByIndexCompressor; all other devices take them from
        /// GetByIndex. For example, on an HHW device the fourth entry, 28, lands in row 7 labelled
        /// from Pump_1_Failure.
        /// </summary>
        private void makeAlarmDisplays()
        {
            for (int i = 0; i < alarmArray.Length; i++)
            {
                if (device.WhatProgramType == FB_NAMES.AIR_COMP || device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH)
                {
                    // Name is "_" plus the index because a WPF element name cannot start with a
                    // digit; updateDisplay finds the row by this exact string.
                    ucAlertAlarm alertA = new ucAlertAlarm
                    {
                        Index = alarmArray[i],
                        Type = GetByIndexCompressor(alarmArray[i]).Type(),
                        HasProperties = GetByIndexCompressor(alarmArray[i]).HasProperties(),
                        Name = "_" + alarmArray[i],
                        Display = GetByIndexCompressor(alarmArray[i]).ToString()

                    };

                    // Every row gets the same handler, which tells rows apart by their Index.
                    alertA.OpenProperties += new ucAlertAlarm.PropertiesClickHandler(alert_alarm_OpenProperties);

                    gdMainGrid.Children.Add(alertA);
                    // Rows start at grid row 4, so grid rows 0 to 3 are left to the controls above
                    // the list.
                    Grid.SetRow(alertA, i + 4);
                    Grid.SetColumn(alertA, 1);
                    Grid.SetColumnSpan(alertA, 5);
                    Grid.SetRowSpan(alertA, 1);
                }
                else
                {
                    ucAlertAlarm alert = new ucAlertAlarm
                    {
                        Index = alarmArray[i],
                        Type = GetByIndex(alarmArray[i]).Type(),
                        HasProperties = GetByIndex(alarmArray[i]).HasProperties(),
                        Name = "_" + alarmArray[i],
                        Display = GetByIndex(alarmArray[i]).ToString()

                    };

                    alert.OpenProperties += new ucAlertAlarm.PropertiesClickHandler(alert_alarm_OpenProperties);

                    gdMainGrid.Children.Add(alert);
                    Grid.SetRow(alert, i + 4);
                    Grid.SetColumn(alert, 1);
                    Grid.SetColumnSpan(alert, 5);
                    Grid.SetRowSpan(alert, 1);
                }
            }
        }
        /// <summary>
        /// Opens the configuration window for the clicked row, chosen by alarm index alone. Paired
        /// indices share one window: 4 and 5 open the space temperature window, and 16 and 17 open
        /// the duct pressure window. Indices with no case, such as 7, 10 and 11, do nothing. Each
        /// window gets the device by reference and is shown modally over this control.
        /// </summary>
        private void alert_alarm_OpenProperties(object sender)
        {
            int index = (sender as ucAlertAlarm).Index;
            switch (index)
            {
                case 4:
                case 5:
                    ucSpaceTempAlarmConfig ucSTAlarm = new ucSpaceTempAlarmConfig();
                    ucSTAlarm.initialize(ref device);
                    new cNewWindow().NewModalWindow(this, ucSTAlarm, "Space Temperature Alarm Configuration");
                    break;
                case 6:
                    ucSpaceCO2AlarmConfig ucCO2Alarm = new ucSpaceCO2AlarmConfig();
                    ucCO2Alarm.initialize(ref device);
                    new cNewWindow().NewModalWindow(this, ucCO2Alarm, "Space CO2 Alarm Configuration");
                    break;
                case 8:
                case 9:
                    ucSpaceHumAlarmConfig ucHumAlarm = new ucSpaceHumAlarmConfig();
                    ucHumAlarm.initialize(ref device);
                    new cNewWindow().NewModalWindow(this, ucHumAlarm, "Space Humidity Alarm Configuration");
                    break;
                case 12:
                case 13:
                    ucDischargeAlarmConfig ucCoolAlarm = new ucDischargeAlarmConfig();
                    // true selects the cooling variant of the shared discharge window; the heating
                    // cases below pass false.
                    ucCoolAlarm.initialize(ref device, true);
                    new cNewWindow().NewModalWindow(this, ucCoolAlarm, "Cooling Discharge Temperature Alarm Configuration");
                    break;
                case 14:
                case 15:
                    ucDischargeAlarmConfig ucHeatAlarm = new ucDischargeAlarmConfig();
                    ucHeatAlarm.initialize(ref device, false);
                    new cNewWindow().NewModalWindow(this, ucHeatAlarm, "Heating Discharge Temperature Alarm Configuration");
                    break;
                case 16:
                case 17:
                    ucDuctPressAlarmConfig ucDuctAlarm = new ucDuctPressAlarmConfig();
                    ucDuctAlarm.initialize(ref device);
                    new cNewWindow().NewModalWindow(this, ucDuctAlarm, "Duct Pressure Alarm Configuration");
                    break;
                    
                case 31:
                    ucBldgPressAlarmConfig ucBldgAlarm = new ucBldgPressAlarmConfig();
                    ucBldgAlarm.initialize(ref device);
                    new cNewWindow().NewModalWindow(this, ucBldgAlarm, "Building Pressure Alarm Configuration");
                    break;
                case 7: 
                case 10: 
                case 11:                default:
                    break;
            }
        }
        /// <summary>
        /// Maps an alarm index to the ALARM_INFO member that supplies the row's type, properties
        /// flag and label. Index 0, and any index without a case such as one above 50, returns
        /// No_Alarms.
        /// </summary>
        private ALARM_INFO GetByIndex(int indx)
        {
            switch (indx)
            {
                case 1:
                    // Index 1 and index 30 depend on program type: HHW and CHW give pump alarms,
                    // every other type gives fan proof alarms.
                    if (device.WhatProgramType == FB_NAMES.HHW || device.WhatProgramType == FB_NAMES.CHW)
                        return ALARM_INFO.Primary_Pump_1_Alarm;
                    else
                        return ALARM_INFO.Supply_Fan_Proof_Alarm;
                case 2:
                    return ALARM_INFO.Freeze_Stat_Active;
                case 3:
                    return ALARM_INFO.Freeze_Protection_Mode_Active;
                case 4:
                    return ALARM_INFO.Space_Temperature_Value_High;
                case 5:
                    return ALARM_INFO.Space_Temperature_Value_Low;
                case 6:
                    return ALARM_INFO.Space_CO2_Value_High;
                case 7:
                    return ALARM_INFO.Space_CO2_Flush_Mode_Active;
                case 8:
                    return ALARM_INFO.Space_Humidity_Level_High;
                case 9:
                    return ALARM_INFO.Space_Humidity_Level_Low;
                case 10:
                    return ALARM_INFO.Dehumidification_Mode_Active;
                case 11:
                    return ALARM_INFO.Humidification_Mode_Active;
                case 12:
                    return ALARM_INFO.Excessive_Cooling_Alarm;
                case 13:
                    return ALARM_INFO.Insufficient_Cooling_Alarm;
                case 14:
                    return ALARM_INFO.Excessive_Heating_Alarm;
                case 15:
                    return ALARM_INFO.Insufficient_Heating_Alarm;
                case 16:
                    return ALARM_INFO.Duct_Pressure_Out_Of_Range_Alarm;
                case 17:
                    return ALARM_INFO.Duct_Excessive_Pressure_Alarm;
                case 18:
                    return ALARM_INFO.Duct_Pressure_Sensor_Failure;
                case 19:
                    return ALARM_INFO.Water_Temperature_Sensor_Failure;
                case 20:
                    return ALARM_INFO.Space_Temperature_Sensor_Failure;
                case 21:
                    return ALARM_INFO.Space_Humidity_Sensor_Failure;
                case 22:
                    return ALARM_INFO.CO2_Sensor_Failure;
                case 23:
                    return ALARM_INFO.SA_Temperature_Sensor_Failure;
                case 24:
                    return ALARM_INFO.OA_Temperature_Sensor_Failure;
                case 25:
                    return ALARM_INFO.OA_Humidity_Sensor_Failure;
                case 26:
                    return ALARM_INFO.Mixed_Temperature_Sensor_Failure;
                case 27:
                    return ALARM_INFO.No_Space_Temperature_Alarm;
                case 28:
                    return ALARM_INFO.Pump_1_Failure;
                case 29:
                    return ALARM_INFO.Pump_2_Failure;
                case 30:
                    if (device.WhatProgramType == FB_NAMES.HHW || device.WhatProgramType == FB_NAMES.CHW)
                        return ALARM_INFO.Primary_Pump_2_Alarm;
                    else
                        return ALARM_INFO.Return_Fan_Proof_Alarm;
                case 31:
                    return ALARM_INFO.Bldg_Pressure_Out_Of_Range_Alarm;

                case 32:
                    return ALARM_INFO.RA_Temperature_Sensor_Failure;
                case 33:
                    return ALARM_INFO.Emerg_Shutdown_Active;
                case 34:
                    return ALARM_INFO.Excessive_AirFlow_Alarm;
                case 35:
                    return ALARM_INFO.Insufficient_AirFlow_Alarm;
                case 36:
                    return ALARM_INFO.No_AirFlow_Alarm;
                case 37:
                    return ALARM_INFO.Supply_Fan_In_Hand;
                case 38:
                    return ALARM_INFO.Return_Fan_In_Hand;
                case 39:
                    return ALARM_INFO.Pump_1_In_Hand;
                case 40:
                    return ALARM_INFO.Pump_2_In_Hand;
                case 41:
                    return ALARM_INFO.Filter_Alarm;
                case 42:
                    return ALARM_INFO.Box_Damper_Failure;
                case 43:
                    return ALARM_INFO.IO_In_Override;
                case 44:
                    return ALARM_INFO.Economizer_Enabled;
                case 45:
                    return ALARM_INFO.Zone_Ignored_For_Alarm;
                case 46:
                    return ALARM_INFO.Cooling_Reset_Active;
                case 47:
                    return ALARM_INFO.Heating_Reset_Active;
                case 48:
                    return ALARM_INFO.Duct_Pressure_Reset_Active;
                case 49:
                    return ALARM_INFO.Supply_Fan_Belt_Loss_Alarm;
                case 50:
                    return ALARM_INFO.Return_Fan_Belt_Loss_Alarm;

                default:
                    return ALARM_INFO.No_Alarms;

            }
        }

        /// <summary>
        /// Compressor counterpart of GetByIndex. Indices 0, 9 to 16 and anything above 48 have no
        /// case and return No_Alarms.
        /// </summary>
        private ALARM_INFO_COMPRESSOR GetByIndexCompressor(int indx)
        {
            switch (indx)
            {

                case 1:
                    return ALARM_INFO_COMPRESSOR.Comp_Pressure_Sensor_Failure;
                case 2:
                    return ALARM_INFO_COMPRESSOR.Tank_Pressure_Sensor_Failure;
                case 3:
                    return ALARM_INFO_COMPRESSOR.Manifold_Pressure_Sensor_Failure;
                case 4:
                    return ALARM_INFO_COMPRESSOR.Discharge_Temp_Sensor_Failure;
                case 5:
                    return ALARM_INFO_COMPRESSOR.Branch_1_Sensor_Failure;
                case 6:
                    return ALARM_INFO_COMPRESSOR.Branch_2_Sensor_Failure;
                case 7:
                    return ALARM_INFO_COMPRESSOR.Branch_3_Sensor_Failure;
                case 8:
                    return ALARM_INFO_COMPRESSOR.Branch_4_Sensor_Failure;
                case 17:
                    return ALARM_INFO_COMPRESSOR.Compressor_Failure;
                case 18:
                    return ALARM_INFO_COMPRESSOR.Compressor_Motor_Failure;
                case 19:
                    return ALARM_INFO_COMPRESSOR.Tank_Pressure_Out_Of_Range;
                case 20:
                    return ALARM_INFO_COMPRESSOR.Manifold_Pressure_Out_Of_Range;
                case 21:
                    return ALARM_INFO_COMPRESSOR.No_Compressor_Pressure;
                case 22:
                    return ALARM_INFO_COMPRESSOR.General_Filter_Alarm;
                case 23:
                    return ALARM_INFO_COMPRESSOR.Dryer_Pressure_Alarm;
                case 24:
                    return ALARM_INFO_COMPRESSOR.Branch_1_Pressure_Out_Of_Range;
                case 25:
                    return ALARM_INFO_COMPRESSOR.Branch_2_Pressure_Out_Of_Range;
                case 26:
                    return ALARM_INFO_COMPRESSOR.Branch_3_Pressure_Out_Of_Range;
                case 27:
                    return ALARM_INFO_COMPRESSOR.Branch_4_Pressure_Out_Of_Range;
                case 28:
                    return ALARM_INFO_COMPRESSOR.Compressor_Motor_In_Hand;
                case 29:
                    return ALARM_INFO_COMPRESSOR.Compressor_Modbus_Alarm;
                case 30:
                    return ALARM_INFO_COMPRESSOR.DewPoint_Alarm;
                case 31:
                    return ALARM_INFO_COMPRESSOR.No_Manifold_Pressure;
                case 32:
                    return ALARM_INFO_COMPRESSOR.Inlet_Vacuum_High_Alarm;
                case 33:
                    return ALARM_INFO_COMPRESSOR.Emerg_Shutdown_Active;
                case 34:
                    return ALARM_INFO_COMPRESSOR.AirEnd_Temp_Alarm;
                case 35:
                    return ALARM_INFO_COMPRESSOR.Coolant_Temp_Alarm;
                case 36:
                    return ALARM_INFO_COMPRESSOR.Separator_Diff_Press_Alarm;
                case 37:
                    return ALARM_INFO_COMPRESSOR.Coolant_Fltr_Diff_Press_Alarm;
                case 38:
                    return ALARM_INFO_COMPRESSOR.Interstage_Diff_Press_Alarm;
                case 39:
                    return ALARM_INFO_COMPRESSOR.AfterCooler_Disch_Temp_Alarm;
                case 40:
                    return ALARM_INFO_COMPRESSOR.DC_Bus_Voltage_Alarm;
                case 41:
                    return ALARM_INFO_COMPRESSOR.AC_Voltage_Alarm;
                case 42:
                    return ALARM_INFO_COMPRESSOR.AfterCooler_Disch_Press_Alarm;
                case 43:
                    return ALARM_INFO_COMPRESSOR.IO_In_Override;
                case 44:
                    return ALARM_INFO_COMPRESSOR.Service_Time_Alarm;
                case 45:
                    return ALARM_INFO_COMPRESSOR.Dryer_Heater_Out_Of_Range;
                case 46:
                    return ALARM_INFO_COMPRESSOR.Spare_DP_1_Alarm;
                case 47:
                    return ALARM_INFO_COMPRESSOR.Spare_DP_2_Alarm;
                case 48:
                    return ALARM_INFO_COMPRESSOR.Spare_DP_3_Alarm;
                default:
                    return ALARM_INFO_COMPRESSOR.No_Alarms;
            }
        }

        /// <summary>
        /// Saves the radio choice and repaints at once, so rows collapse or reappear without
        /// waiting for a timer tick. The value is read from rbShowAll itself, not from the sender.
        /// </summary>
        private void rbShowAll_Checked(object sender, RoutedEventArgs e)
        {
            if (rbShowAll.IsChecked.Value)
                sett.showAllAlarms = true;
            else
                sett.showAllAlarms = false;

            sett.Save();
            updateDisplay();
        }

        /// <summary>
        /// Starts or stops periodic refresh to match the checkbox and saves the choice.
        /// </summary>
        private void chkRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (chkRefresh.IsChecked.Value)
            {
                sett.autoRefreshAlarms = true;
                updateTmr.Start();
            }
            else
            {
                sett.autoRefreshAlarms = false;
                updateTmr.Stop();
            }
            sett.Save();
        }

        /// <summary>
        /// When the control loads without a device, initialize is queued at Background priority,
        /// but only if the parent is a DockWindow that is currently selected. In any other case
        /// initialize is not called here. The timer is started on every load either way.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                DevComponents.WpfDock.DockWindow dock = this.Parent as DevComponents.WpfDock.DockWindow;
                if (dock != null && dock.IsSelected)
                {
                    // BeginInvoke lets loading finish before initialize reads the device and
                    // builds the rows.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        initialize();
                    })
                    , System.Windows.Threading.DispatcherPriority.Background
                    );
                }
            }
            updateTmr.Start();
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            // Writes the fixed value "-6" to device variable "398::0" through SetVariableValue.
            device.SetVariableValue("398::0", "-6");
        }
    }
}
