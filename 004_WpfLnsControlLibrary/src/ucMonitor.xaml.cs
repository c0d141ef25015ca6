/*
 * Shows a live snapshot of a Q1 device: space temperature, effective setpoints, terminal, cooling
 * and heating loads, occupancy, fan speed and up to four cooling and heating output stages.
 * initialize must be called with the device first; it builds the WELVOBEX helper objects and eight
 * StageInfo entries and starts two five-second timers. updateVars reads the device on a worker
 * thread into the helpers' properties and the coolDisplay/heatDisplay strings. updateDisplay
 * copies those stored values into the text boxes on the UI thread and then reruns
 * GetIOTypeAndIndex, so changed output assignments are picked up. The saved refresh checkbox
 * starts and stops only the read timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WELVOBEX;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using com.DradaDor.Lon;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucMonitor.xaml
    /// </summary>
    public partial class ucMonitor : UserControl
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        /// <summary>
        /// Drives updateVars; ApplicationIdle priority means its ticks are dispatched only when the
        /// UI thread has nothing more urgent to do.
        /// </summary>
        DispatcherTimer updateTmr = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
        /// <summary>
        /// Drives updateDisplay; initialize starts it and the shown code never stops it, so text
        /// boxes keep updating from stored values even with auto refresh off.
        /// </summary>
        DispatcherTimer displayTmr = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
        Properties.Settings sett = Properties.Settings.Default;
        cTerminalLoad tload;
        cOcc occ;
        cCool cool;
        cHeat heat;
        StageInfo[] heatStages;
        StageInfo[] coolStages;
        /// <summary>
        /// Stage texts written by updateVars on a worker thread and read by updateDisplay; they
        /// start as "N/A" so the display has text before the first read completes.
        /// </summary>
        String[] heatDisplay = new string[] { "N/A", "N/A", "N/A", "N/A" };
        String[] coolDisplay = new string[] { "N/A", "N/A", "N/A", "N/A" };
        cFan fan;
        cQ1Device device;

        public ucMonitor()
        {
            cmnLns = new com.DradaDor.Lon.cCommon();
            InitializeComponent();
            // Restored here so that initialize can read the checkbox to decide whether to start
            // the read timer.
            chkRefresh.IsChecked = sett.autoRefreshMonitor;
        }

        /// <summary>
        /// The display timer is started before the helpers exist, which works because its first
        /// tick cannot be dispatched until this method has returned on the UI thread.
        /// </summary>
        public void initialize(ref WELVOBEX.cQ1Device q1Device )
        {
            device = q1Device;
            displayTmr.Interval = TimeSpan.FromSeconds(5);
            updateTmr.Interval = TimeSpan.FromSeconds(5);
            displayTmr.Tick += (s, a) => { updateDisplay(); };
            updateTmr.Tick += (s, a) => { updateVars(); };
            displayTmr.Start();

            tload = new WELVOBEX.cTerminalLoad(ref device);
            occ = new WELVOBEX.cOcc(ref device);
            cool = new WELVOBEX.cCool(ref device);
            heat = new WELVOBEX.cHeat(ref device);
            fan = new WELVOBEX.cFan(ref device);

            // Elements 0 to 3 stand for stages 1 to 4; each starts with Type NULL, so its Value is
            // "N/A" until GetIOTypeAndIndex assigns an output.
            heatStages = new StageInfo[] { new StageInfo(ref device), new StageInfo(ref device), new StageInfo(ref device), new StageInfo(ref device) };
            coolStages = new StageInfo[] { new StageInfo(ref device), new StageInfo(ref device), new StageInfo(ref device), new StageInfo(ref device) };
            // The mapping has to be resolved before the first updateVars call, otherwise every
            // stage would still read as "N/A".
            GetIOTypeAndIndex();
            if (chkRefresh.IsChecked.Value) { updateTmr.Start(); };
            // One immediate read so values appear even when auto refresh is off; the returned
            // Task<bool> is not awaited.
            updateVars();
        }

        /// <summary>
        /// Shows the values updateVars last assigned, so the text lags the device by up to one read
        /// period.
        /// </summary>
        void updateDisplay()
        {
            txt_SpaceTemp.Text = tload.nvoSpaceTemp.ToString() + UNIT_SYMBOL.TEMPERATURE;
            txt_CoolSetpoint.Text = tload.nvoEffectClSetPt.ToString() + UNIT_SYMBOL.TEMPERATURE;
            txt_HeatSetpoint.Text = tload.nvoEffectHtSetPt.ToString() + UNIT_SYMBOL.TEMPERATURE;
            txt_Tload.Text = tload.nvoTerminalLoad.ToString() + UNIT_SYMBOL.PERCENT;
            txt_CoolLoad.Text = cool.CoolingLoad.ToString() + UNIT_SYMBOL.PERCENT;
            txt_HeatLoad.Text = heat.HeatingLoad.ToString() + UNIT_SYMBOL.PERCENT;
            txt_occ.Text = occ.EffectiveOcc;
            txt_fan.Text = fan.nvoFanSpeed + UNIT_SYMBOL.PERCENT + "";

            txt_cool_1.Text = coolDisplay[0];
            txt_cool_2.Text = coolDisplay[1];
            txt_cool_3.Text = coolDisplay[2];
            txt_cool_4.Text = coolDisplay[3];
            txt_heat_1.Text = heatDisplay[0];
            txt_heat_2.Text = heatDisplay[1];
            txt_heat_3.Text = heatDisplay[2];
            txt_heat_4.Text = heatDisplay[3];

            // Remapping after the text is written means a changed assignment affects the next
            // updateVars read, not the values just shown.
            GetIOTypeAndIndex();
        }

        /// <summary>
        /// Runs on the thread pool; each assignment copies an underscore-prefixed member of a
        /// helper into its matching property. An exception stops the remaining copies and resolves
        /// the task to false, while fields already assigned keep their new values.
        /// </summary>
        Task<bool> updateVars()
        {
            return Task.Run(() =>
            {
                try
                {
                    tload.nvoSpaceTemp = tload._nvoSpaceTemp;
                    tload.nvoSpaceTemp = tload._nvoSpaceTemp;
                    tload.nvoEffectClSetPt = tload._nvoEffectClSetPt;
                    tload.nvoEffectHtSetPt = tload._nvoEffectHtSetPt;
                    tload.nvoTerminalLoad = tload._nvoTerminalLoad;
                    cool.CoolingLoad = cool._CoolingLoad;
                    heat.HeatingLoad = heat._HeatingLoad;
                    occ.EffectiveOcc = occ._EffectiveOcc;
                    fan.nvoFanSpeed = fan._nvoFanSpeed;

                    // Each Value reads the physical output picked by that stage's Type and Index.
                    coolDisplay[0] = coolStages[0].Value;
                    coolDisplay[1] = coolStages[1].Value;
                    coolDisplay[2] = coolStages[2].Value;
                    coolDisplay[3] = coolStages[3].Value;
                    heatDisplay[0] = heatStages[0].Value;
                    heatDisplay[1] = heatStages[1].Value;
                    heatDisplay[2] = heatStages[2].Value;
                    heatDisplay[3] = heatStages[3].Value;

                    return true;
                }
                catch
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// Saving the setting lets the next ucMonitor start with the same checkbox state; only the
        /// read timer is toggled.
        /// </summary>
        private void chkRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (chkRefresh.IsChecked.Value) { sett.autoRefreshMonitor = true; updateTmr.Start(); }
            else { sett.autoRefreshMonitor = false; updateTmr.Stop(); };
            sett.Save();
        }

        /// <summary>
        /// For each stage n the output assignments are searched in order COOL_STG_n, TWO_P_V_STG_n,
        /// COMP_STG_n, where -1 means not assigned and the out parameter gives the output type. A
        /// COOL match sets only coolStages; a two-position valve or compressor match sets both
        /// coolStages and heatStages for that stage. When nothing matches, only the cooling entry
        /// is set to -1 and NULL. Example: COOL_STG_2 and TWO_P_V_STG_2 unassigned, COMP_STG_2 on
        /// digital output 5, so coolStages[1] and heatStages[1] both get Index 5 and DIGITAL_OUT.
        /// </summary>
        void GetIOTypeAndIndex()
        {
            // Overwritten by each lookup's out parameter; the starting value is only needed to
            // satisfy definite assignment.
            IO_TYPE type = IO_TYPE.NULL;
            if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COOL_STG_1, out type) == -1)
            {
                if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.TWO_P_V_STG_1, out type) == -1)
                {
                    if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COMP_STG_1, out type) == -1)
                    {
                        coolStages[0].Index = -1;
                        coolStages[0].Type = IO_TYPE.NULL;
                    }
                    else
                    {
                        // The lookup is repeated here to obtain the index, and its out parameter
                        // sets type again for the line below.
                        heatStages[0].Index = coolStages[0].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COMP_STG_1, out type);
                        heatStages[0].Type = coolStages[0].Type = type;
                    }
                }
                else
                {
                    heatStages[0].Index = coolStages[0].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.TWO_P_V_STG_1, out type);
                    heatStages[0].Type = coolStages[0].Type = type;
                }
            }
            else
            {
                coolStages[0].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COOL_STG_1, out type);
                coolStages[0].Type = type;
            }

            // The same three-step search for stage two, written to element 1.
            if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COOL_STG_2, out type) == -1)
            {
                if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.TWO_P_V_STG_2, out type) == -1)
                {
                    if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COMP_STG_2, out type) == -1)
                    {
                        coolStages[1].Index = -1;
                        coolStages[1].Type = IO_TYPE.NULL;
                    }
                    else
                    {
                        heatStages[1].Index = coolStages[1].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COMP_STG_2, out type);
                        heatStages[1].Type = coolStages[1].Type = type;
                    }
                }
                else
                {
                    heatStages[1].Index = coolStages[1].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.TWO_P_V_STG_2, out type);
                    heatStages[1].Type = coolStages[1].Type = type;
                }
            }
            else
            {
                coolStages[1].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COOL_STG_2, out type);
                coolStages[1].Type = type;
            }

            // The same search for stage three, written to element 2.
            if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COOL_STG_3, out type) == -1)
            {
                if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.TWO_P_V_STG_3, out type) == -1)
                {
                    if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COMP_STG_3, out type) == -1)
                    {
                        coolStages[2].Index = -1;
                        coolStages[2].Type = IO_TYPE.NULL;
                    }
                    else
                    {
                        heatStages[2].Index = coolStages[2].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COMP_STG_3, out type);
                        heatStages[2].Type = coolStages[2].Type = type;
                    }
                }
                else
                {
                    heatStages[2].Index = coolStages[2].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.TWO_P_V_STG_3, out type);
                    heatStages[2].Type = coolStages[2].Type = type;
                }
            }
            else
            {
                coolStages[2].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COOL_STG_3, out type);
                coolStages[2].Type = type;
            }

            // The same search for stage four, written to element 3.
            if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COOL_STG_4, out type) == -1)
            {
                if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.TWO_P_V_STG_4, out type) == -1)
                {
                    if (device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COMP_STG_4, out type) == -1)
                    {
                        coolStages[3].Index = -1;
                        coolStages[3].Type = IO_TYPE.NULL;
                    }
                    else
                    {
                        heatStages[3].Index = coolStages[3].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COMP_STG_4, out type);
                        heatStages[3].Type = coolStages[3].Type = type;
                    }
                }
                else
                {
                    heatStages[3].Index = coolStages[3].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.TWO_P_V_STG_4, out type);
                    heatStages[3].Type = coolStages[3].Type = type;
                }
            }
            else
            {
                coolStages[3].Index = device.PublicOutputSelector.AssignmentIndexByAssignment(UCPToutputAssignment.COOL_STG_4, out type);
                coolStages[3].Type = type;
            }

        }
    }

    /// <summary>
    /// Binds one stage to a single physical output of the device by output type and position.
    /// </summary>
    public class StageInfo
    {
        /// <summary>
        /// Position in PhysicalDigitalOutputs or PhysicalAnalogOutputs, depending on Type; it is
        /// not read while Type is NULL.
        /// </summary>
        public int Index = 0;
        public IO_TYPE Type = IO_TYPE.NULL;
        WELVOBEX.cQ1Device device;

        public StageInfo(ref WELVOBEX.cQ1Device q1Device)
        {
            device = q1Device;
        }

        /// <summary>
        /// NULL gives "N/A", DIGITAL_OUT reads the digital output array, and every other type reads
        /// the analog output array; assignments to this property are ignored.
        /// </summary>
        public String Value
        {
            get
            {
                if (Type == IO_TYPE.NULL) { return "N/A"; }
                if (Type == IO_TYPE.DIGITAL_OUT) { return device.PhysicalDigitalOutputs[Index].Value.ToString(); }
                else { return device.PhysicalAnalogOutputs[Index].Value.ToString(); }
            }
            set { }
        }


    }
}
