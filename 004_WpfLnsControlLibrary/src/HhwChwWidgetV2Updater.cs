using System;
using System.ComponentModel;
using System.Linq;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Caches no values: every getter goes to the device on each call, so a binding that re-reads a
    /// property always sees the device's current text.
    /// </summary>
    public class HhwChwWidgetV2Updater : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned once in the constructor; every property reads from and writes to this device.
        /// </summary>
        private WELVOBEX.cQ1Device device;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised after PropertyChanged on every notification, even when nothing is subscribed to
        /// PropertyChanged.
        /// </summary>
        public event EventHandler Updated;
        /// <summary>
        /// callback to update property
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChange(string propertyName)
        {
            // fire the event if its not null
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            // notify parent that an update occurred
            if (this.Updated != null)
            {
                // The event args are passed as null, so handlers must not dereference e.
                this.Updated(this, null);
            }
        }

        public HhwChwWidgetV2Updater(WELVOBEX.cQ1Device d)
        {
            device = d;
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            // ScheduledOccupancy reads nviOccTod, so registering it here is what gives the change
            // notification below fresh schedule data to show.
            device.LnsStringCommon.AddToUpdateList("nviOccTod");
        }

        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            // Each completed device update re-announces ScheduledOccupancy, whichever variables
            // changed; the other properties are only re-read when a binding asks for them.
            OnPropertyChange("ScheduledOccupancy");
        }

        public string Location
        {
            get
            {
                try
                {
                    // A null or empty location falls back to Channel + "." + Name, so Channel "A"
                    // and Name "B" give "A.B". Any exception returns the error flag number as
                    // text.
                    string location = device.GetVariableValue("NodeObject::SCPTlocation");
                    if (string.IsNullOrEmpty(location))
                        return device.Channel + "." + device.Name;
                    else
                        return location;
                }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString(); }
            }
            set
            {
                // The value is written unchanged, so storing an empty string makes the getter show
                // the Channel.Name fallback.
                device.SetVariableValue("NodeObject::SCPTlocation", value);
            }
        }
        public double BoilerRunTimeSwitch
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("boilerController::UCPTswitchDelay")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("boilerController::UCPTswitchDelay", value.ToString());
            }
        }

        public double BoilerLeadStyle
        {
            get
            {
                // Reads bit 2 of the boiler options. There is no try here, so any exception from
                // reading or parsing the options reaches the caller, unlike OaStyle and
                // PriPumpFreeze, which return 0.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                if (state.GetBit(2))
                    return 1;
                else
                    return 0;
            }
            set
            {
                // Re-reads the option string before changing bit 2, so the other flags are written
                // back exactly as just read. Only exactly 1 sets the bit; 0, 2 or 0.5 all clear
                // it.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                state.SetBit(2, (value == 1));
                device.SetVariableValue("boilerController::UCPTlmoOptions", state.CombineArray());
            }
        }

        public double DisableBoilerRotation
        {
            get
            {
                // Bit 5 of the same boilerController options, read without a try.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                if (state.GetBit(5))
                    return 1;
                else
                    return 0;
            }
            set
            {
                // The same read-modify-write as BoilerLeadStyle, on bit 5.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                state.SetBit(5, (value == 1));
                device.SetVariableValue("boilerController::UCPTlmoOptions", state.CombineArray());
            }
        }

        public double RotateBoilerOnlyUnOcc
        {
            get
            {
                // Bit 6 of the boilerController options, read without a try.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                if (state.GetBit(6))
                    return 1;
                else
                    return 0;
            }
            set
            {
                // The same read-modify-write, on bit 6.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                state.SetBit(6, (value == 1));
                device.SetVariableValue("boilerController::UCPTlmoOptions", state.CombineArray());
            }
        }
        public double OccOvrMaxTime
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("nviOccCmd::SCPTmanOvrTime")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                // No range check happens here, so any double, negative ones included, is passed to
                // the device as text.
                device.SetVariableValue("nviOccCmd::SCPTmanOvrTime", value.ToString());
            }
        }
        public double OccOvrPerPush
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("nviOccCmd::SCPTbypassTime")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviOccCmd::SCPTbypassTime", value.ToString());
            }
        }
        public WELVOBEX.GENERIC_ENUM FailsafeOccupancy
        {
            get
            {
                // Only two strings map explicitly. OC_OCCUPIED, and every unrecognised or empty
                // value, show as Occupied.
                switch (device.GetVariableValue("nviOccCmd::SCPTdefOutput"))
                {
                    case ("OC_UNOCCUPIED"):
                        return new WELVOBEX.GENERIC_ENUM { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };
                    case ("OC_STANDBY"):
                        return new WELVOBEX.GENERIC_ENUM { DisplayName = "Standby", EnumString = "OC_STANDBY" };
                    default:
                        return new WELVOBEX.GENERIC_ENUM { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
                }

            }
            set
            {
                // Only EnumString is written and DisplayName is ignored, so the caller's
                // GENERIC_ENUM must carry a string the device accepts.
                device.SetVariableValue("nviOccCmd::SCPTdefOutput", value.EnumString);
            }
        }
        public string ScheduledOccupancy
        {
            get
            {
                // The first comma-separated field of nviOccTod is the state shown; for example,
                // "OC_STANDBY,x" gives "Standby".
                string[] values = device.GetVariableValue("nviOccTod").Split(',');
                // Text with no comma is returned as it is, because Split yields a single element
                // holding the whole string.
                if (values.Length > 1)
                {
                    // An OC_NUL first field is replaced by the whole nviOccCmd value, which is not
                    // split. It therefore matches a case only if it holds a bare state name;
                    // otherwise the raw text is shown.
                    if (values[0].Contains("OC_NUL"))
                        values[0] = device.GetVariableValue("nviOccCmd");
                    switch (values[0])
                    {
                        case ("OC_OCCUPIED"):
                            return "Occupied";
                        case ("OC_UNOCCUPIED"):
                            return "Unoccupied";
                        case ("OC_STANDBY"):
                            return "Standby";
                        case ("OC_BYPASS"):
                            return "Ovr-Occupied";
                        default:
                            // States not listed here are shown as their raw enum text.
                            return values[0];
                    }
                }
                else
                    return values[0];
            }
        }

        public double OaSetpoint
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("boilerController::SCPTheatSetpt")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("boilerController::SCPTheatSetpt", value.ToString());
            }
        }

        public double OaStyle
        {
            get
            {
                try
                {
                    WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                    // A failure here yields 0, not an exception or the error flag, so a read error
                    // looks the same as a cleared bit 3.
                    return state.GetBit(3) ? 1 : 0;
                }
                catch { return 0; }
            }
            set
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                // Read-modify-write on bit 3; only a value of exactly 1 sets it.
                state.SetBit(3, (value == 1));
                device.SetVariableValue("boilerController::UCPTlmoOptions", state.CombineArray());
            }
        }

        public double FreezeSetpoint
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("boilerController::SCPTlowLimTemp")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("boilerController::SCPTlowLimTemp", value.ToString());
            }
        }

        public double PriPumpFreeze
        {
            get
            {
                try
                {
                    WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                    // Like OaStyle, a failure yields 0, so a read error cannot be told apart from
                    // a cleared bit 4.
                    return state.GetBit(4) ? 1 : 0;
                }
                catch { return 0; }
            }
            set
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                // Read-modify-write on bit 4 of the boiler options, which is separate from bit 4
                // of the pump options used by PumpOutputType.
                state.SetBit(4, (value == 1));
                device.SetVariableValue("boilerController::UCPTlmoOptions", state.CombineArray());
            }
        }

        public double PriPump1AlarmDelay
        {
            get
            {
                // Pumps 1 and 2 have separate delay and limit paths, each under its own status
                // input.
                try
                { return Convert.ToDouble(device.GetVariableValue("nviPriPmp1St::UCPTalarmDelay")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviPriPmp1St::UCPTalarmDelay", value.ToString());
            }
        }
        public double PriPump2AlarmDelay
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("nviPriPmp2St::UCPTalarmDelay")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviPriPmp2St::UCPTalarmDelay", value.ToString());
            }
        }
        public double PriPump1AlarmSetpoint
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("nviPriPmp1St::UCPTfanStatusLimit")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviPriPmp1St::UCPTfanStatusLimit", value.ToString());
            }
        }
        public double PriPump2AlarmSetpoint
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("nviPriPmp2St::UCPTfanStatusLimit")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviPriPmp2St::UCPTfanStatusLimit", value.ToString());
            }
        }

        public double PumpType
        {
            get
            {
                try
                {
                    string outputDefVal = device.GetVariableValue("nviPumpSetpoint::SCPTdefOutput");
                    string[] values = outputDefVal.Split(' ');
                    // The sign of the second space-separated field picks the type: "100.0 -1"
                    // gives 1 and "100.0 1" gives 0. Fewer than two fields, or a second field that
                    // is not numeric, ends in the catch.
                    if (Convert.ToDouble(values[1]) < 0)
                        return 1;
                    else
                        return 0;
                }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                // Any positive value, not only 1, selects the negative form. The live
                // nviPumpSetpoint input is given the same string as its default-output
                // configuration.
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
        public double ResetType
        {
            get
            {
                // Bit 1 of the boilerController options, read without a try.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                if (state.GetBit(1))
                    return 1;
                else
                    return 0;
            }
            set
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("boilerController::UCPTlmoOptions"));
                // Read-modify-write on bit 1; only a value of exactly 1 sets it.
                state.SetBit(1, value == 1);
                device.SetVariableValue("boilerController::UCPTlmoOptions", state.CombineArray());
            }
        }
        #region V2 Pump variables

        public double DisablePumpRotation
        {
            get
            {
                // Pump flags live in pumpController's option string, which is separate from
                // boilerController's, even though bits 5 and 6 mirror the boiler rotation flags.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("pumpController::UCPTlmoOptions"));
                if (state.GetBit(5))
                    return 1;
                else
                    return 0;
            }
            set
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("pumpController::UCPTlmoOptions"));
                state.SetBit(5, (value == 1));
                device.SetVariableValue("pumpController::UCPTlmoOptions", state.CombineArray());
            }
        }

        public double RotateOnlyUnOcc
        {
            get
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("pumpController::UCPTlmoOptions"));
                if (state.GetBit(6))
                    return 1;
                else
                    return 0;
            }
            set
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("pumpController::UCPTlmoOptions"));
                state.SetBit(6, (value == 1));
                device.SetVariableValue("pumpController::UCPTlmoOptions", state.CombineArray());
            }
        }
        public double PumpOutputType
        {
            get
            {
                // Bit 4 of the pump options.
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("pumpController::UCPTlmoOptions"));
                if (state.GetBit(4))
                    return 1;
                else
                    return 0;
            }
            set
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("pumpController::UCPTlmoOptions"));
                state.SetBit(4, (value == 1));
                device.SetVariableValue("pumpController::UCPTlmoOptions", state.CombineArray());
            }
        }

        public MOTOR_FEEDBACK_TYPES PumpAlarmType
        {
            get
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("pumpController::UCPTlmoOptions"));
                // Bits 1 and 2 together encode four feedback types, with bit 1 first: 00 Pump
                // Command, 01 Pump Switch, 10 Pump Amps, 11 Network Feedback.
                if (!state.GetBit(1) && !state.GetBit(2))
                    return new MOTOR_FEEDBACK_TYPES { DisplayName = "Pump Command", FirstBit = 0, SecondBit = 0 };
                else if (!state.GetBit(1) && state.GetBit(2))
                    return new MOTOR_FEEDBACK_TYPES { DisplayName = "Pump Switch", FirstBit = 0, SecondBit = 1 };
                else if (state.GetBit(1) && !state.GetBit(2))
                    return new MOTOR_FEEDBACK_TYPES { DisplayName = "Pump Amps", FirstBit = 1, SecondBit = 0 };
                else
                    return new MOTOR_FEEDBACK_TYPES { DisplayName = "Network Feedback", FirstBit = 1, SecondBit = 1 };
            }
            set
            {
                WELVOBEX.cSNVT_State_64BitString state = new WELVOBEX.cSNVT_State_64BitString(device.GetVariableValue("pumpController::UCPTlmoOptions"));
                // Only FirstBit and SecondBit equal to 1 set their bits, and DisplayName is never
                // written. A value with FirstBit 0 and SecondBit 1 selects Pump Switch.
                state.SetBit(1, (value.FirstBit == 1));
                state.SetBit(2, (value.SecondBit == 1));
                device.SetVariableValue("pumpController::UCPTlmoOptions", state.CombineArray());
                //Zero Setpoint For Pump Switch
                if (!state.GetBit(1) && state.GetBit(2))
                {
                    // Runs after the option write and goes through the property setters, so two
                    // more device writes of "0" follow. The test uses the in-memory state, not a
                    // fresh read.
                    Pump1AlarmSetpoint = 0;
                    Pump2AlarmSetpoint = 0;
                }
            }
        }

        public double PumpAlarmDelay
        {
            get
            {
                // The delay is stored under nvoPumpCapacity and shared by both pumps, unlike the
                // per-pump limits below.
                try
                { return Convert.ToDouble(device.GetVariableValue("nvoPumpCapacity::UCPTalarmDelay")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nvoPumpCapacity::UCPTalarmDelay", value.ToString());
            }
        }
        /// <summary>
        /// PumpAlarmType's setter zeroes this limit when Pump Switch is chosen.
        /// </summary>
        public double Pump1AlarmSetpoint
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("nviPump1Status::UCPTfanStatusLimit")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviPump1Status::UCPTfanStatusLimit", value.ToString());
            }
        }
        public double Pump2AlarmSetpoint
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("nviPump2Status::UCPTfanStatusLimit")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviPump2Status::UCPTfanStatusLimit", value.ToString());
            }
        }

        public double PumpRunTimeSwitch
        {
            get
            {
                try
                { return Convert.ToDouble(device.GetVariableValue("pumpController::UCPTswitchDelay")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("pumpController::UCPTswitchDelay", value.ToString());
            }
        }
        #endregion
        #region condenser setpoint
        public double CondensingWaterSetpoint
        {
            get
            {
                // Reads and writes the nviCDWSetpnt input itself rather than a configuration
                // property under it.
                try
                { return Convert.ToDouble(device.GetVariableValue("nviCDWSetpnt")); }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                device.SetVariableValue("nviCDWSetpnt", value.ToString());
            }
        }
        #endregion
    }
}
