/*
 * Shows and edits heating hot water settings of one LON device in a WPF control. On load, when no
 * device is held yet and the control sits in a selected DockWindow, initialize is queued: it looks
 * up the active device and builds a cHHWValueUpdateder, which starts a BackgroundWorker and, once
 * that finishes without error, calls UpdateAll to copy device values into the GUI fields. Each
 * field's DownloadValue handler writes its value back through the updater, which reads or writes
 * named device variables or setpoint-reset and PID configuration on every property access. Three
 * settings share one options bitfield, and each setter re-reads it before changing its own bit.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevComponents.WpfDock;
using com.DradaDor.Lon;
using WELVOBEX;
using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.Monitoring
{
    /// <summary>
    /// Interaction logic for ucHHW.xaml
    /// </summary>
    public partial class ucHHW : UserControl
    {
        /// <summary>
        /// Create out Timer
        /// </summary>
        cAutoUploadTimer ValueTimer = new cAutoUploadTimer();
        /// <summary>
        /// This is where we update all the values to the lon network. We made this seperate from the ucBlowDown file so that when we get new graphics, we can reuse this code.
        /// </summary>
        cHHWValueUpdateder valueUpdater;


        /// <summary>
        /// The Device we will pass to the computer
        /// </summary>
        public cQ1Device device;

        /// <summary>
        /// ID is a Nav Key to look up in the translations tables so we know what sequence to display this particular control.
        /// </summary>
        public string ID = "HHW";

        /// <summary>
        /// The actual Display name in the nav, it is suggested to have this match the ID.
        /// </summary>
        public string DisplayName = "Heating Hot Water";

        /// <summary>
        /// Acts only while device is still null and the direct parent is a DockWindow whose
        /// IsSelected is true. In any other case this handler loads nothing, so the data stays
        /// unfilled until initialize is called some other way.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //If we havent' got a device yet
            //and the parent is a dockwindow
            //aka we are in an HVAC machine window vs on the page itself.
            if (device == null && Parent is DockWindow)
            {
                //If the window we are in is the active window
                //then we should make the update our priority and update it NOW!
                if ((Parent as DockWindow).IsSelected)
                {
                    // Queued at Background priority rather than run inside Loaded, so initialize
                    // waits until the dispatcher has handled higher-priority work such as layout
                    // and rendering.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        initialize();
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        public ucHHW()
        {
            InitializeComponent();
            //Create our timer to update the graphics
            //Note since we are using several types of user controls, we can't really generalize a whole lot.
            this.Loaded += ValueTimer.UserControl_LoadUnloadHandler;
            // The same timer handler is subscribed to both Loaded and Unloaded, so the timer is
            // told of every load and unload of this control.
            this.Unloaded += ValueTimer.UserControl_LoadUnloadHandler;
            ValueTimer.IsEnabled = true;
            // Each timer tick calls UpdateVals.
            ValueTimer.TickEventHandler = UpdateVals;
            //Set the Pid Gain Style
            pumpPid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.PRESSURE;
            // FormatType picks how each PID editor shows its gains: pressure for the pump loop and
            // temperature for the bypass valve loop.
            bypassVlvPid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.TEMPERATURE;
        }

        /// <summary>
        /// This function just stres the actual device to this user control.
        /// </summary>
        public void initialize()
        {
            WELVOBEX.cCommon cm = new WELVOBEX.cCommon();
            // The device is resolved from this control's position, and every later handler relies
            // on it and on valueUpdater set below. Handlers fired before initialize has run find
            // both unset.
            device = cm.GetActiveQ1Device(this);

            // The updater copies the reference into its own field. Assigning this.device again
            // later does not change the device the updater talks to.
            valueUpdater = new cHHWValueUpdateder(ref device);
            // UpdateAll is handed over as a Func<bool> and runs only after the updater's
            // background worker ends without an exception. Its result is kept in the updater's
            // IsFilled.
            valueUpdater.GetAllVariables(this.UpdateAll);
        }
        /// <summary>
        /// The function that handles all the current values that are not nessisary to update as often.
        /// </summary>
        private void UpdateVals()
        {
        }

        /// <summary>
        /// Each property read below may query the device synchronously. The first exception stops
        /// the remaining assignments and returns false, so fields set before the failure show new
        /// values while later ones keep their old ones.
        /// </summary>
        private bool UpdateAll()
        {
            try
            {
                //Update all the vals then assign the GUI fields, this will help it look more 'live'
                UpdateVals();


                pumpType.Value = valueUpdater.PumpType;
                OutsideSet.Value = valueUpdater.OASetpoint;
                oaEnableSwitchDirection.Value = valueUpdater.OAEnableDirection;

                priPumpFreeze.Value = valueUpdater.PriPumpFreezeProtection;
                freezeSetpnt.Value = valueUpdater.FreezeProtectionSetpoint;

                // FlowSetpoint is a string built from the reset's OutMin. If it cannot be parsed,
                // the exception lands in the catch and UpdateAll returns false.
                flowSetpoint.Value = System.Convert.ToDouble(valueUpdater.FlowSetpoint);

                resetType.Value = valueUpdater.ResetType;

                return true;
            }
            catch
            {
                return false;
            }
        }

        private void bypassVlvPid_DownloadValue(object sender, EventArgs e)
        {
            // Sends the bypass PID held by the updater. Nothing is written if that PID object is
            // null.
            valueUpdater.SetBypassValvePid();
        }
        private void tempResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens a reset editor with its default settings. Unlike the two reset handlers
            // further down, no setpoint name, units or output type are assigned.
            ucReset reset = new ucReset();
            cNewWindow cnw = new cNewWindow();
            cnw.NewModalWindow(this, reset);
        }

        private void pumpPid_DownloadValue(object sender, EventArgs e)
        {
            valueUpdater.SetPumpPid();
        }

        private void flowPid_DownloadValue(object sender, EventArgs e)
        {
            valueUpdater.SetMinFlowPid();
        }

        private void flowSetpoint_DownloadValue(object sender, EventArgs e)
        {
            valueUpdater.FlowSetpoint = flowSetpoint.Value.ToString();
        }

        private void pumpType_DownloadValue(object sender, EventArgs e)
        {
            try
            {
                // Both the cast and the device write sit inside the try, and any failure is
                // dropped, so the field keeps showing the value the user entered.
                valueUpdater.PumpType = (double)pumpType.Value;
            }
            catch
            {
            }
        }

        private void OutsideSet_DownloadValue(object sender, EventArgs e)
        {
            valueUpdater.OASetpoint = (double)OutsideSet.Value;
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            // Opens the reset editor for the nvoPressure output, bound to its UCPTsetpointReset
            // config and using pressure units and output type, in a modal window titled for
            // pressure.
            ucReset reset = new ucReset();
            reset.ActiveSetpointName = "nvoPressure";
            reset.UseMaxAsDefault = false;
            reset.SetpointUnits = UNIT_SYMBOL.PRESSURE;
            reset.ActiveResetName = "nvoPressure::UCPTsetpointReset";
            reset.OutputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE;
            cNewWindow cnw = new cNewWindow();
            cnw.NewModalWindow(this, reset, "Pressure Setpoint Reset");
        }

        private void ucDataPointControlButtonOnly_Click_1(object sender, EventArgs e)
        {
            // Same as the pressure reset editor, but for nvoSetpoint with temperature units and
            // output type.
            ucReset reset = new ucReset();
            reset.ActiveSetpointName = "nvoSetpoint";
            reset.UseMaxAsDefault = false;
            reset.SetpointUnits = UNIT_SYMBOL.TEMPERATURE;
            reset.ActiveResetName = "nvoSetpoint::UCPTsetpointReset";
            reset.OutputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.TEMPERATURE;
            cNewWindow cnw = new cNewWindow();
            cnw.NewModalWindow(this, reset, "Discharge Temperature Setpoint Reset");
        }

        private void resetType_DownloadValue_1(object sender, EventArgs e)
        {
            valueUpdater.ResetType = (double)resetType.Value;
        }

        private void ucDataPointControlButtonOnly_Click_2(object sender, EventArgs e)
        {
            // Writes straight to the device rather than through the updater, sending the fixed
            // value "0.0 1" to nviManLeadSwap.
            device.SetVariableValue("nviManLeadSwap", "0.0 1");
        }

        private void oaEnableSwitchDirection_DownloadValue(object sender, EventArgs e)
        {
            valueUpdater.OAEnableDirection = (double)oaEnableSwitchDirection.Value;
        }

        private void priPumpFreeze_DownloadValue(object sender, EventArgs e)
        {
            valueUpdater.PriPumpFreezeProtection = (double)priPumpFreeze.Value;
        }

        private void freezeSetpnt_DownloadValue(object sender, EventArgs e)
        {
            valueUpdater.FreezeProtectionSetpoint = (double)freezeSetpnt.Value;
        }
    }

    /// <summary>
    /// Wraps one cQ1Device and exposes its HHW settings as properties. The nvo string properties
    /// return cached backing fields; every other property reads or writes the device or its
    /// configuration on each access, with nothing cached.
    /// </summary>
    public class cHHWValueUpdateder
    {
        /// <summary>
        /// THe Instance of our active q1Device!
        /// </summary>
        public cQ1Device device;

        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();
        /// <summary>
        /// bw serves the full load and reports completion; nvo_bw serves the nvo-only load and has
        /// no completion handler.
        /// </summary>
        BackgroundWorker bw = new BackgroundWorker();
        BackgroundWorker nvo_bw = new BackgroundWorker();

        /// <summary>
        /// Holds the result returned by the completion callback.
        /// </summary>
        private bool IsFilled;
        private Func<bool> _callWhenDone;

        /// <summary>
        /// Every backing string starts out as the VAR_COMM error text, so the nvo properties show
        /// that text until a real value is stored.
        /// </summary>
        private string _nvoPump1Cmd = ERROR_DISPLAY.VAR_COMM.ToString();
        private string _nvoPump2Cmd = ERROR_DISPLAY.VAR_COMM.ToString();
        private string _nvoPressure = ERROR_DISPLAY.VAR_COMM.ToString();
        private string _nvoPressStpnt = ERROR_DISPLAY.VAR_COMM.ToString();
        private string _nvoBypassValve = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _nvoSupplyTemp = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _nvoSetpoint = ERROR_DISPLAY.VAR_COMM.ToString();
        public cSetpointReset _SupplyTempReset;
        public cUNVTpidParameters _MinFlowPid;
        public cUNVTpidParameters _PumpPid;
        public cUNVTpidParameters _BypassPid;

        public cHHWValueUpdateder(ref cQ1Device q1Device)
        {
            device = q1Device;
            bw.DoWork += GetAllVariables;
            bw.RunWorkerCompleted += bw_RunWorkerCompleted;
            nvo_bw.DoWork += GetOnlyNvoVariables;
        }

        /// <summary>
        /// Runs only after bw finishes. When bw was started from the UI thread, BackgroundWorker
        /// raises this on that thread, so the callback may touch controls. The callback is skipped
        /// if DoWork threw.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                IsFilled = _callWhenDone();
            }
        }

        /// <summary>
        /// This is the DoWork handler for bw, separate from the public GetAllVariables overload
        /// that takes a callback.
        /// </summary>
        private void GetAllVariables(object sender, DoWorkEventArgs e)
        {
        }

        private void GetOnlyNvoVariables(object sender, DoWorkEventArgs e)
        {
        }

        public void GetOnlyNvoVariables()
        {
            // No callback follows this run. RunWorkerAsync throws InvalidOperationException if
            // nvo_bw is still busy.
            nvo_bw.RunWorkerAsync();
        }

        public void GetAllVariables(Func<bool> callWhenDone)
        {
            // The callback is stored before the worker starts so the completion handler always
            // sees it. Calling again while bw is busy makes RunWorkerAsync throw
            // InvalidOperationException.
            _callWhenDone = callWhenDone;
            bw.RunWorkerAsync();
        }


        public string nvoPump1Cmd
        {
            get
            {
                // Any text containing "error" in any letter case, for example "Error 12", is
                // replaced by the VAR_COMM text so the display shows one uniform message.
                if (_nvoPump1Cmd.ToLower().Contains("error"))
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
                return _nvoPump1Cmd;
            }
        }


        public string nvoPump2Cmd
        {
            get
            {
                if (_nvoPump2Cmd.ToLower().Contains("error"))
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
                return _nvoPump2Cmd;
            }
        }


        public string nvoPressure
        {
            get
            {
                if (_nvoPressure.ToLower().Contains("error"))
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
                return _nvoPressure;
            }
        }

        public double OASetpoint
        {
            get
            {
                try
                {
                    // Read from the device on each access. Any failure in the read or the number
                    // conversion returns 0, so the field shows 0 instead of an error. The setter
                    // has no catch, so write failures reach the calling handler.
                    return System.Convert.ToDouble(device.GetVariableValue("boilerController::SCPTheatSetpt"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                device.SetVariableValue("boilerController::SCPTheatSetpt", value.ToString());
            }
        }

        public double FreezeProtectionSetpoint
        {
            get
            {
                try
                {
                    return System.Convert.ToDouble(device.GetVariableValue("boilerController::SCPTlowLimTemp"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                device.SetVariableValue("boilerController::SCPTlowLimTemp", value.ToString());
            }
        }

        public double OAEnableDirection
        {
            get {
                try
                {
                    // Bit 3 of the shared options value gives 1.0 when set and 0.0 when clear. A
                    // failed read gives 0.
                    cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                    return bits.GetBit(3) ? 1.0 : 0.0;
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // The current options value is read fresh so that only bit 3 changes. Bits 1 and
                // 4, used by ResetType and PriPumpFreezeProtection, are written back unchanged.
                cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                // Only exactly 1.0 sets the bit; any other value, such as 0.5 or 2, clears it.
                bits.SetBit(3, value == 1.0);
                device.SetVariableValue("boilerController::UCPTlmoOptions", bits.CombineArray());
            }
        }

        public double PriPumpFreezeProtection
        {
            get
            {
                try
                {
                    // Same read-modify-write scheme as OAEnableDirection, but on bit 4 of the
                    // shared options value.
                    cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                    return bits.GetBit(4) ? 1.0 : 0.0;
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                bits.SetBit(4, value == 1.0);
                device.SetVariableValue("boilerController::UCPTlmoOptions", bits.CombineArray());
            }
        }

        public double PumpType
        {
            get
            {
                try
                {
                    // The second space-separated token is parsed. A negative number maps to 1,
                    // otherwise 0: "100.0 -1" gives -1 and returns 1, while "100.0 1" returns 0. A
                    // value with no second token throws and returns 0.
                    return System.Convert.ToDouble(device.GetVariableValue("nviPumpSetpoint::SCPTdefOutput").Split(' ')[1]) < 0 ? 1 : 0;
                }
                catch
                {
                    return 0;
                }
            }
            // Any positive value writes the "-1" form and anything else writes the "1" form. Both
            // the default output config and the live input are written, so PumpType = 1 reads back
            // as 1 through the getter above.
            set
            {
                //Set the default value to just remind us that it's not going to work forth the needed time otherwise.
                if (value > 0)
                {
                    device.SetVariableValue("nviPumpSetpoint::SCPTdefOutput", "100.0 -1");
                    device.SetVariableValue("nviPumpSetpoint", "100.0 -1");
                }
                else
                {
                    device.SetVariableValue("nviPumpSetpoint::SCPTdefOutput", "100.0 1");
                    device.SetVariableValue("nviPumpSetpoint", "100.0 1");
                }
            }
        }

        public string nvoPressStpnt
        {
            get {
                // Parses nvoPressure's UCPTsetpointReset config as a pressure reset and returns
                // its OutMax.
                cSetpointReset HHWPress = new cSetpointReset(
                    cmnLns.GetConfigValue(ref device.AppDevice, "UCPTsetpointReset", "nvoPressure"),
                     cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE);
                return HHWPress.OutMax.ToString();
            }
            set
            {
                // The setter rounds to one decimal, so "12.34" becomes 12.3. It changes only
                // OutMax and writes the whole reset back, so the other reset fields keep the
                // values just read.
                double DoubeVal = Math.Round(System.Convert.ToDouble(value), 1);
                cSetpointReset HHWPress = new cSetpointReset(
                    cmnLns.GetConfigValue(ref device.AppDevice, "UCPTsetpointReset", "nvoPressure"),
                    cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE);
                HHWPress.OutMax = DoubeVal;
                cmnLns.SetConfigValue(ref device.AppDevice, HHWPress.ToString(), "UCPTsetpointReset", "nvoPressure");
            }
        }

        public string nvoBypassValve
        {
            get {
                if (_nvoBypassValve.ToLower().Contains("error"))
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
                return _nvoBypassValve;
            }
        }

        public string nvoSupplyTemp
        {
            get { 
                if(_nvoSupplyTemp.ToLower().Contains("error"))
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
                return _nvoSupplyTemp;
            }
        }


        public string nvoSetpoint
        {
            get {
                if (_nvoSetpoint.ToLower().Contains("error"))
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
                return _nvoSetpoint;
            }
        }


        public string Flow
        {
           get 
            {
                // Finds the first input assigned to MINIMUM_FLOW and returns the physical input at
                // the same index. This relies on both lists sharing indexes. When no input has
                // that assignment, the result is "???".
                for (int i = 0; i < device.PublicInputSelector.InputAsignmentArray.Count; i++)
                {
                    if (device.PublicInputSelector.InputAsignmentArray[i] == UCPTinputAssignment.MINIMUM_FLOW.ToString())
                    {
                        return device.PhysicalInputs[i].Value;
                    }
                }
                return "???";
            }
        }

        public string FlowSetpoint
        {
            get
            {
                // Uses nvoFlow's reset config with OutMin as the flow setpoint, parsed with the
                // pressure output type.
                cSetpointReset HHWPress = new cSetpointReset(
                    cmnLns.GetConfigValue(ref device.AppDevice, "UCPTsetpointReset", "nvoFlow"),
                     cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE);
                return HHWPress.OutMin.ToString();
            }
            set
            {
                cSetpointReset HHWPress = new cSetpointReset(
                    cmnLns.GetConfigValue(ref device.AppDevice, "UCPTsetpointReset", "nvoFlow"),
                     cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE);
                HHWPress.OutMin = Convert.ToDouble(value);
                cmnLns.SetConfigValue(ref device.AppDevice, HHWPress.ToString(), "UCPTsetpointReset", "nvoFlow");
            }
        }

        public void SetSupplyReset()
        {
            // Writes _SupplyTempReset into nvoSetpoint's reset config, so that field must be
            // assigned before this is called.
            cmnLns.SetConfigValue(ref device.AppDevice, _SupplyTempReset.ToString(), "UCPTsetpointReset", "nvoSetpoint");
        }


        public double ResetType
        {
            get 
            {
                // Bit 1 of the shared options value. Unlike the other bit properties there is no
                // try/catch, so a failed read propagates; inside UpdateAll that makes it return
                // false.
                cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                return bits.GetBit(1) ? 1 : 0;
            }
            set 
            {
                cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                bits.SetBit(1, value == 1);
                device.SetVariableValue("boilerController::UCPTlmoOptions", bits.CombineArray());
            }
        }

        /// <summary>
        /// Each PID setter writes the combined PID string into the UCPTpidParameters2 config of its
        /// output, and only when its PID object is non-null.
        /// </summary>
        public void SetMinFlowPid()
        {
            if (_MinFlowPid != null)
            {
                cmnLns.SetConfigValue(ref device.AppDevice, _MinFlowPid.CombinedPid(), "UCPTpidParameters2", "nvoMinFlowValve");
            }
        }

        public void SetPumpPid()
        {
            if (_PumpPid != null)
            {
                cmnLns.SetConfigValue(ref device.AppDevice, _PumpPid.CombinedPid(), "UCPTpidParameters2", "nvoPumpCapacity");
            }
        }

        public void SetBypassValvePid()
        {
            if (_BypassPid != null)
            {
                // The bypass valve PID is stored under the nvoSetpoint output's configuration.
                cmnLns.SetConfigValue(ref device.AppDevice, _BypassPid.CombinedPid(), "UCPTpidParameters2", "nvoSetpoint");
            }
        }
    }
}
