/*
 * Exposes one numbered digital output of a cQ1Device as a bindable model: every property reads or
 * writes a device variable by key when it is called, so nothing but the last written Value is
 * stored locally. The key depends on the device's program type: OEM programs use numeric keys with
 * the output or pair number after "::", or shared bit-field keys ending "::1", while other
 * programs use names built from id for the function block, command input and value output. NBIS
 * programs read the command input and expose signal type, pulse and network-input assignment
 * settings. Setters raise PropertyChanged and Updated for dependent properties, and the device's
 * VariableUpdateComplete event refreshes Value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WELVOBEX;

namespace WpfLnsControlLibrary.DigitalOutput
{
    public class cDoDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Source and target of every read and write; nearly all members dereference it without a
        /// null check.
        /// </summary>
        cQ1Device device;
        /// <summary>
        /// Used only by the Value getter to turn a switch-style variable string into a number.
        /// </summary>
        cLnsCommon lnsCmn = new cLnsCommon();
        /// <summary>
        /// -1 means nothing has been written yet. After Value is set, the getter returns this
        /// cached number instead of reading the device whenever the output is not assigned, until
        /// the next device update or override change. In OEM format the output is never assigned,
        /// because IsAssigned is always false there, and the number is kept.
        /// </summary>
        double returnValue = -1;

        /// <summary>
        /// doId is the 1-based output number. All variable names, bit positions and the tri-state
        /// pair number are derived from it. With a null device no update subscription is made.
        /// </summary>
        public cDoDataModel(cQ1Device q1Device, int doId)
        {
            id = doId;

            device = q1Device;

            if (device != null)
                device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
        }

        /// <summary>
        /// Runs after each device update. Outside OEM it clears the cached Value so the next read
        /// goes to the device. It then notifies "Value" either way.
        /// </summary>
        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            if (!IsOemFormat)
                returnValue = -1;
            OnPropertyChange("Value");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler Updated;

        /// <summary>
        /// Raises PropertyChanged and then Updated, which gets null event args. A change of
        /// "IsDigital" calls this again for "Value", so each IsDigital notification fires Updated
        /// twice.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));

            if (Updated != null)
                Updated(this, null);

            if (propertyName == "IsDigital")
                OnPropertyChange("Value");
        }

        public int id { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Queried from the device on every access, so it follows a program type change at once.
        /// Like the other empty setters here, the setter ignores its value.
        /// </summary>
        public bool IsOemFormat
        {
            get { return (device.WhatProgramType == FB_NAMES.OEM); }
            set { }
        }

        /// <summary>
        /// True for outputs 2, 4, 6 and so on. CanCouple uses this so that only the first output of
        /// each pair can couple.
        /// </summary>
        public bool DoIsEven
        {
            get { return id % 2 == 0; }
            set { }
        }

        /// <summary>
        /// Name of the value output network variable. For id 3 it is "nvoHwDoValue_3". Send-time,
        /// send-delta and non-NBIS override settings hang off it.
        /// </summary>
        public String ProgramaticOutputName
        {
            get { return "nvoHwDoValue_" + id.ToString(); }
            set { }
        }

        /// <summary>
        /// Name of the command input network variable. Receive time, default value, Value writes
        /// and NBIS override settings use it.
        /// </summary>
        public String ProgramaticInputName
        {
            get { return "nviHwDoCmd_" + id.ToString(); }
            set { }
        }

        /// <summary>
        /// Function block index is zero-based, so id 1 maps to "HwDigitalOut[0]" and id 3 to
        /// "HwDigitalOut[2]".
        /// </summary>
        public String FBProgramaticName
        {
            get { return "HwDigitalOut[" + (id - 1).ToString() + "]"; }
            set { }
        }

        /// <summary>
        /// Returns an empty string when the variable lookup throws.
        /// </summary>
        public string NVOutputName
        {
            get
            {
                try { return device.LnsStringCommon.GetNetworkVariable(ProgramaticOutputName).VariableName; }
                catch { return string.Empty; }
            }
            set
            {
                // The old name is read for the event text before renaming. If that lookup throws,
                // the rename is skipped as well, because both calls share one try.
                try
                {
                    device.UpdateEvents("Changed Point Name - From:" + device.LnsStringCommon.GetNetworkVariable(ProgramaticOutputName).VariableName + " To:" + value);
                    device.LnsStringCommon.UpdateVariablePublicName(ProgramaticOutputName, value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Same lookup as NVOutputName, for the command input. An empty string on failure leaves
        /// DisplayName as "(DOn) ".
        /// </summary>
        public string NVCommandName
        {
            get
            {
                try { return device.LnsStringCommon.GetNetworkVariable(ProgramaticInputName).VariableName; }
                catch { return ""; }
            }
            set
            {
                try
                {
                    // After the rename, dependents are notified. DisplayName contains this name,
                    // and the assignment list and its selection are built from physical output
                    // display names.
                    device.UpdateEvents("Changed Point Name - From:" + device.LnsStringCommon.GetNetworkVariable(ProgramaticInputName).VariableName + " To:" + value);
                    device.LnsStringCommon.UpdateVariablePublicName(ProgramaticInputName, value);
                    OnPropertyChange("DisplayName");
                    OnPropertyChange("NviAssignmentList");
                    OnPropertyChange("DoNviAssignment");
                }
                catch { }
            }
        }

        /// <summary>
        /// For id 2, OEM gives "DO 2" and other formats give "(DO2) " followed by the command
        /// input's public name.
        /// </summary>
        public String DisplayName
        {
            get
            {
                if (IsOemFormat)
                    return "DO " + id.ToString();

                return "(DO" + id.ToString() + ") " + NVCommandName;
            }
            set { }
        }

        /// <summary>
        /// Copies an assignment's settings to the device in a fixed order: assignment name, receive
        /// time, default, heartbeats, then throttle. These writes are outside any try. A throw,
        /// such as a failed parse, stops the method and leaves the earlier writes in place.
        /// </summary>
        public void SetAssignment(OutputAssignment assToUse, bool useDefaults)
        {
            Assignment = assToUse.Name;
            MaxReciveTime = assToUse.MaxReciveTime;
            // Only the text before the first space is parsed, so a Default of "12 x" yields 12.
            // The same applies to Throttle.
            DefaultVal = Convert.ToDouble(assToUse.Default.Split(' ')[0].ToString());
            MinSendTime = assToUse.MinHeartbeat;
            MaxSendTime = assToUse.MaxHeartbeat;
            SendDelta = Convert.ToDouble(assToUse.Throttle.Split(' ')[0].ToString());

            // Optional defaults are inside one try. A failure at any step silently skips the
            // remaining ones, such as the variable renames.
            if (useDefaults)
            {
                try
                {
                    IsInverted = assToUse.Invert;
                    device.SetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg", assToUse.floatConfig.ToString());
                    UseAnalogAsDigital = assToUse.UseAsDigital;
                    // Both names are built from the assignment's name part plus id. The renames go
                    // through the name setters, so each is also logged through UpdateEvents.
                    NVOutputName = "nvo" + assToUse.DoSnvtName + id.ToString();
                    NVCommandName = "nvi" + assToUse.DoSnvtName + id.ToString();
                }
                catch { }
            }

            // These notifications run whether or not defaults were applied, so bound views re-read
            // the settings the assignment may have changed.
            OnPropertyChange("IsInverted");            
            OnPropertyChange("IsCoupled");
            OnPropertyChange("TriStateIsInverted");
            OnPropertyChange("UseAnalogAsDigital");
            OnPropertyChange("TriStateAutoCalibClose");
            OnPropertyChange("TriStateDriveTime");

            device.UpdateEvents("Assigned DO " + id.ToString() + " to:" + Assignment + " with defaults:" + useDefaults.ToString());

        }

        /// <summary>
        /// Air compressor programs (plain, branch and master) keep the assignment in a separate
        /// configuration property. All other types use UCPToutputAssignment.
        /// </summary>
        public string Assignment
        {
            get
            {
                try
                {
                    if (device.WhatProgramType == FB_NAMES.AIR_COMP ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_MASTER)                    
                        return device.GetVariableValue(FBProgramaticName + "::UCPToutputAssignmentComp");
                    else
                        return device.GetVariableValue(FBProgramaticName + "::UCPToutputAssignment");
                }
                catch (Exception)
                {
                    // A failed read reports "OUT_NOT_USED", which IsAssigned then treats as not
                    // assigned.
                    return "OUT_NOT_USED";
                }                    
            }
            // Unlike the getter, the write is not wrapped in a try, so device errors reach the
            // caller, which includes SetAssignment.
            set
            {                
                if (device.WhatProgramType == FB_NAMES.AIR_COMP ||
                    device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH ||
                    device.WhatProgramType == FB_NAMES.AIR_COMP_MASTER)
                {
                    device.SetVariableValue(FBProgramaticName + "::UCPToutputAssignmentComp", value);
                }
                else
                    device.SetVariableValue(FBProgramaticName + "::UCPToutputAssignment", value);
                OnPropertyChange("IsAssigned");
            }
        }

        /// <summary>
        /// OEM outputs are never assigned. Otherwise any assignment other than "OUT_NOT_USED"
        /// counts, including the fallback after a read error.
        /// </summary>
        public bool IsAssigned
        {
            get
            {
                if (IsOemFormat)
                    return false;

                return (Assignment != "OUT_NOT_USED");
            }
            set {  }
        }

        /// <summary>
        /// Stored on the value output. A read or parse failure returns 0, and write failures are
        /// ignored.
        /// </summary>
        public double MaxSendTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticOutputName + "::SCPTmaxSendTime"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    device.SetVariableValue(ProgramaticOutputName + "::SCPTmaxSendTime", value.ToString());
                }
                catch { }
            }
        }

        /// <summary>
        /// Same pattern as MaxSendTime, for the minimum send time of the value output.
        /// </summary>
        public double MinSendTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticOutputName + "::SCPTminSendTime"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    device.SetVariableValue(ProgramaticOutputName + "::SCPTminSendTime", value.ToString());
                }
                catch { }
            }
        }

        /// <summary>
        /// The device string holds a number followed by a flag. Only the number is returned, so
        /// "2.5 1" reads as 2.5.
        /// </summary>
        public double SendDelta
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticOutputName + "::SCPTsndDelta").Split(' ')[0].ToString());
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // Positive values get flag 1, anything else flag 0: 2.5 becomes "2.5 1", while 0
                // and -1 become "0 0" and "-1 0". Value, DefaultVal and OverrideValue use the same
                // encoding.
                String valToReport = (value > 0 ? value.ToString() + " 1" : value.ToString() + " 0");
                try
                {
                    device.SetVariableValue(ProgramaticOutputName + "::SCPTsndDelta", valToReport);
                }
                catch { }
            }
        }

        /// <summary>
        /// Stored on the command input rather than the value output.
        /// </summary>
        public double MaxReciveTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticInputName + "::SCPTmaxRcvTime"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    device.SetVariableValue(ProgramaticInputName + "::SCPTmaxRcvTime", value.ToString());
                }
                catch { }
            } 
        }

        /// <summary>
        /// Read from the command input. The text before the first space is parsed, and failure
        /// returns 0.
        /// </summary>
        public double DefaultVal
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticInputName + "::SCPTdefOutput").Split(' ')[0].ToString());
                }
                catch
                {
                    return 0;
                }
            } 
            set
            {
                String valToReport = (value > 0 ? value.ToString() + " 1" : value.ToString() + " 0");
                try
                {
                    device.SetVariableValue(ProgramaticInputName + "::SCPTdefOutput", valToReport);
                }
                catch { }
            } 
        }

        /// <summary>
        /// A coupled output is digital only when UseAnalogAsDigital is set. An uncoupled NBIS
        /// output in PWM mode is analog. Everything else is digital.
        /// </summary>
        public bool IsDigital
        {
            get
            {
                if (IsCoupled)
                    return UseAnalogAsDigital;

                if (IsNBIS && SignalType.EnumString == "OUTPUT_PWM_TYPE")
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Checked in this order: cached write, OEM, override, NBIS input, then value output. The
        /// first match wins. Any exception not caught inside returns the shared error flag number
        /// instead of throwing.
        /// </summary>
        public double Value
        {
            get
            {
                try
                {
                    // A written value is returned while the output is unassigned. Since OEM is
                    // never assigned, an OEM output reports its last write rather than 0 once
                    // written.
                    if (returnValue > -1 && !IsAssigned)
                        return returnValue;

                    if (IsOemFormat)
                        return 0;

                    if (InOverride)
                        return OverrideValue;

                    if (IsNBIS)
                    {
                        // Digital NBIS commands look only at the flag after the space, so "100 1"
                        // gives 100 and "37 0" gives 0.
                        if (IsDigital)
                        {
                            try
                            {
                                return (device.GetVariableValue(ProgramaticInputName).Split(' ')[1] == "1" ? 100 : 0);
                            }
                            catch
                            {
                                return 0;
                            }
                        }
                        else
                            return Convert.ToDouble(lnsCmn.GetSNVT_switch(device.GetVariableValue(ProgramaticInputName), false));
                    }
                    
                    // Non-NBIS programs report the value output, not the command input.
                    return Convert.ToDouble(lnsCmn.GetSNVT_switch(device.GetVariableValue(ProgramaticOutputName), false));
                }
                catch 
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; 
                }
            }
            set
            {
                // Cached before any device write, so a failed write still leaves the cache set.
                returnValue = value;

                if (IsOemFormat)
                {
                    // OEM writes are scaled by 200 and converted to Int16, which rounds. For
                    // example, 50 becomes "10000" and 0.5 becomes "100". This branch has no try,
                    // so a conversion overflow reaches the caller.
                    device.SetVariableValue("21::" + id.ToString(), Convert.ToInt16(value * 200).ToString());
                    return;
                }

                // Written to the command input with the number-and-flag encoding. No property
                // change is raised here, and the getter may return the cache.
                String valToReport = (value > 0 ? value.ToString() + " 1" : value.ToString() + " 0");               

                try
                {
                    device.SetVariableValue(ProgramaticInputName, valToReport);
                }
                catch { }
            }
        }

        /// <summary>
        /// OEM stores inversion for all outputs in one bit field. Other formats use the function
        /// block's SCPTinvrtOut, where anything but "ST_OFF" counts as inverted.
        /// </summary>
        public bool IsInverted
        {
            get
            {
                if (IsOemFormat)
                {
                    cBitField invert = new cBitField(Convert.ToInt16(device.GetVariableValue("5030::1")));
                    return invert.GetBit(id);
                }

                try
                {
                    return (device.GetVariableValue(FBProgramaticName + "::SCPTinvrtOut") == "ST_OFF" ? 0 : 1) == 1 ? true : false;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    // Read-modify-write: the whole shared field is read, this output's bit is
                    // changed via WriteBit, and the result is written back.
                    cBitField invert = new cBitField(Convert.ToInt16(device.GetVariableValue("5030::1")));
                    device.SetVariableValue("5030::1", invert.WriteBit(id, value).ToString());
                    return;
                }

                try
                {
                    device.SetVariableValue(FBProgramaticName + "::SCPTinvrtOut", value ? "ST_ON" : "ST_OFF");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// OEM divides the stored number by 200, the inverse of the write scaling, so a stored
        /// 10000 reads as 50. NBIS reads from the command input without a try, so its errors
        /// propagate. Others read the value output and fall back to 0.
        /// </summary>
        public double OverrideValue
        {
            get
            {
                if (IsOemFormat)
                {
                    return Convert.ToDouble(device.GetVariableValue("5841::" + id.ToString())) / 200;
                }

                if (IsNBIS)
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticInputName + "::SCPTovrValue").Split(' ')[0].ToString());
                }

                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticOutputName + "::SCPTovrValue").Split(' ')[0].ToString());
                }
                catch
                {
                    return 0; 
                }
            }
            // The OEM and NBIS branches return before the final "Value" notification. Only the
            // non-NBIS, non-OEM path raises it.
            set
            {
                if (IsOemFormat)
                {
                    // Unlike the Value setter, this writes the scaled double as text without
                    // conversion to Int16, so 0.25 is written as "50".
                    device.SetVariableValue("5841::" + id.ToString(), (value * 200).ToString());
                    return;
                }

                String valToReport = (value > 0 ? value.ToString() + " 1" : value.ToString() + " 0");

                if (IsNBIS)
                {
                    device.SetVariableValue(ProgramaticInputName + "::SCPTovrValue", valToReport);
                    return;
                }

                try
                {
                    device.SetVariableValue(ProgramaticOutputName + "::SCPTovrValue", valToReport);
                }
                catch { }

                OnPropertyChange("Value");
            }
        }

        /// <summary>
        /// OEM override flags share one bit field indexed by id. Other formats treat only the text
        /// "1" as active, and read errors count as not overridden.
        /// </summary>
        public bool InOverride
        {
            get 
            {
                if (IsOemFormat)
                {
                    cBitField invert = new cBitField(Convert.ToInt16(device.GetVariableValue("5840::1")));
                    return invert.GetBit(id);
                }

                try
                {
                    return ((device.GetVariableValue(FBProgramaticName + "::UCPTioOverrideCmd")) == "1");
                }
                catch
                {
                    return false; 
                }
            }
            set 
            {
                if (IsOemFormat)
                {
                    cBitField found = new cBitField(Convert.ToInt16(device.GetVariableValue("5840::1")));
                    device.SetVariableValue("5840::1", found.WriteBit(id, value).ToString());
                }
                else
                {
                    try
                    {
                        device.SetVariableValue(FBProgramaticName + "::UCPTioOverrideCmd", value ? "1" : "0");
                    }
                    catch { }
                    // Outside OEM, changing override clears the cached value so Value reads the
                    // device again. OEM keeps its cache.
                    returnValue = -1;
                }

                OnPropertyChange("ShowOverrideValue");
                OnPropertyChange("Value");
            }
        }

        /// <summary>
        /// NBIS always shows the override value, whatever the override state.
        /// </summary>
        public bool ShowOverrideValue
        {
            get { return InOverride || IsNBIS; }
        }

        /// <summary>
        /// NBIS shows the command input, so it is labelled as logical status. Other formats read
        /// the physical output value.
        /// </summary>
        public string OutputDisplayLabel
        {
            get
            {
                if (!IsNBIS)
                    return "Physical Output Command";
                else
                    return "Logical Output Status";
            }
        }


        /// <summary>
        /// Pairs consecutive outputs: ids 1 and 2 give 1, ids 3 and 4 give 2. All tri-state and
        /// coupling settings are addressed by this pair number.
        /// </summary>
        public int TriStateId
        {
            get { return Convert.ToInt32(Math.Ceiling((double)((double)id / 2))); }
            set { }
        }

        /// <summary>
        /// OEM reads bit id of a shared field. Other formats treat any stored text except "0" as
        /// true.
        /// </summary>
        public bool UseAnalogAsDigital
        {
            get
            {
                if (IsOemFormat)
                {
                    cBitField val = new cBitField(Convert.ToInt16(device.GetVariableValue("5009::1")));
                    return val.GetBit(id);
                }

                try
                {
                    return (device.GetVariableValue(FBProgramaticName + "::UCPTuseAnalogAsDigital") != "0");
                }                    
                catch 
                {
                    return false;
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    cBitField val = new cBitField(Convert.ToInt16(device.GetVariableValue("5009::1")));
                    device.SetVariableValue("5009::1", val.WriteBit(id, value).ToString());
                    return;
                }

                try
                {
                    device.SetVariableValue(FBProgramaticName + "::UCPTuseAnalogAsDigital", value ? "1" : "0");
                }
                catch { }
                
                // IsDigital depends on this setting when coupled, so it is re-notified, which also
                // re-notifies Value.
                OnPropertyChange("IsDigital");
            }
        }

        /// <summary>
        /// Reads are unguarded, so a device or parse error propagates to the binding.
        /// </summary>
        public short TriStatePosition
        {
            get { return Convert.ToInt16(device.GetVariableValue("560::" + TriStateId.ToString())); }
        }

        public short TriStateSetpoint
        {
            get { return Convert.ToInt16(device.GetVariableValue("564::" + TriStateId.ToString())); }
            // The setpoint is written to a different key than it is read from, with the same pair
            // number.
            set { device.SetVariableValue("566::" + TriStateId.ToString(), value.ToString()); }
        }

        /// <summary>
        /// OEM keeps drive time per pair under its own key. Other formats store it inside the
        /// floating point configuration string.
        /// </summary>
        public double TriStateDriveTime
        {
            get 
            {
                if (IsOemFormat)
                    return Convert.ToInt16(device.GetVariableValue("5003::" + TriStateId.ToString()));

                try
                {
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));
                    return floatConfig.DriveTime;
                }
                catch 
                {
                    return 0;
                }
            }
            set 
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue("5003::" + TriStateId.ToString(), value.ToString());
                    return;
                }
                try
                {
                    // Read-modify-write of the whole configuration string: it is parsed, one field
                    // changed, and re-serialized, so the other fields keep the values just read.
                    // The same sequence serves the other tri-state settings.
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));

                    // Converted to Int16, so fractional drive times are rounded, and values beyond
                    // the Int16 range throw and are ignored by the catch.
                    floatConfig.DriveTime = Convert.ToInt16(value);
                    device.SetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg", floatConfig.ToString());
                }
                catch { }
            }
        }

        public bool TriStateAutoCalibClose
        {
            get
            {
                if (IsOemFormat)
                {
                    cBitField ioc = new cBitField(Convert.ToInt16(device.GetVariableValue("5002::1")));
                    // In OEM the close-calibration flag is bit 2×pair: pair 1 uses bit 2, pair 2
                    // bit 4.
                    return ioc.GetBit(TriStateId * 2);
                }
                try
                {
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));
                    return floatConfig.CalClose;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    cBitField ioc = new cBitField(Convert.ToInt16(device.GetVariableValue("5002::1")));
                    device.SetVariableValue("5002::1", ioc.WriteBit(TriStateId * 2, value).ToString());
                    return;
                }

                try
                {
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));

                    floatConfig.CalClose = value;
                    device.SetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg", floatConfig.ToString());
                }
                catch { }
            }
        }

        public bool TriStateAutoCalibOpen
        {
            get
            {
                if (IsOemFormat)
                {
                    cBitField ioc = new cBitField(Convert.ToInt16(device.GetVariableValue("5002::1")));
                    // The open-calibration flag sits one bit below close: pair 1 uses bit 1, pair
                    // 2 bit 3.
                    return ioc.GetBit((TriStateId*2-2)+1);
                }

                try
                {
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));
                    return floatConfig.CalOpen;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    cBitField ioc = new cBitField(Convert.ToInt16(device.GetVariableValue("5002::1")));
                    device.SetVariableValue("5002::1", ioc.WriteBit((TriStateId * 2) - 2 + 1, value).ToString());
                    return;
                }

                try
                {
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));

                    floatConfig.CalOpen = value;
                    device.SetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg", floatConfig.ToString());
                }
                catch { }
            }
        }

        /// <summary>
        /// OEM reads the pair's bit directly. Other formats first require CanCouple, so NBIS and
        /// even outputs always report false there, but not in OEM.
        /// </summary>
        public bool IsCoupled
        {
            get
            {
                if (IsOemFormat)
                {
                    cBitField ioc = new cBitField(Convert.ToInt16(device.GetVariableValue("5000::1")));
                    return ioc.GetBit(TriStateId);
                }

                try
                {
                    if (!CanCouple) return false;
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));
                    return floatConfig.Coupled;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    cBitField ret = new cBitField(Convert.ToInt16(device.GetVariableValue("5000::1")));
                    device.SetVariableValue("5000::1", ret.WriteBit(TriStateId, value).ToString());
                }
                else
                {
                    try
                    {
                        cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));

                        floatConfig.Coupled = value;
                        device.SetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg", floatConfig.ToString());
                    }
                    catch { }
                }
                // IsDigital depends on coupling, so it is notified first, followed by IsCoupled
                // itself.
                OnPropertyChange("IsDigital");
                OnPropertyChange("IsCoupled");
            }
        }

        /// <summary>
        /// Inversion of the coupled pair, separate from the per-output IsInverted. OEM indexes the
        /// shared field by pair number.
        /// </summary>
        public bool TriStateIsInverted
        {
            get
            {
                if (IsOemFormat)
                {
                    cBitField inv = new cBitField(Convert.ToInt16(device.GetVariableValue("5001::1")));
                    return inv.GetBit(TriStateId);
                }

                try
                {
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));
                    return floatConfig.Inverted;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    cBitField inv = new cBitField(Convert.ToInt16(device.GetVariableValue("5001::1")));
                    device.SetVariableValue("5001::1", inv.WriteBit(TriStateId, value).ToString());
                    return;
                }

                try
                {
                    cFloatingPointConfig floatConfig = new cFloatingPointConfig(device.GetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg"));

                    floatConfig.Inverted = value;
                    device.SetVariableValue(FBProgramaticName + "::UCPTfloatingPntCfg", floatConfig.ToString());
                }
                catch { }
            }
        }

        /// <summary>
        /// Only odd outputs on non-NBIS programs can couple, that is, the first output of each
        /// pair.
        /// </summary>
        public bool CanCouple
        {
            get { if (IsNBIS || DoIsEven) return false; else return true; }
        }

        /// <summary>
        /// Reads the shared calibration bit field before writing, then writes 20000 to a key offset
        /// from 560 by floor(id/2), so id 3 uses "561::1". Finally it sets bit id in the field read
        /// earlier.
        /// </summary>
        public void CalibrateTristate()
        {
            //calibrate the tristated output
            cBitField ret = new cBitField(Convert.ToInt16(device.GetVariableValue("568::1")));
            device.SetVariableValue((560+Convert.ToInt32(Math.Floor((double)id/2))).ToString() + "::1", "20000");
            device.SetVariableValue("568::1", ret.WriteBit(id, true).ToString());
        }

        public bool IsNBIS
        {
            get { return (device.WhatProgramType == FB_NAMES.NBIS_8_8); }
        }

        /// <summary>
        /// A new list is built on each access. Entries are matched by EnumString, not by reference.
        /// </summary>
        public List<GENERIC_ENUM> DoSignalTypeList
        {
            get            
            {
                return new List<GENERIC_ENUM>
                    {
                        new GENERIC_ENUM{DisplayName="Standard On/Off", EnumString ="STANDARD_OUTPUT_TYPE", ToolTip="This will configure for standard on/off output."},
                        new GENERIC_ENUM{DisplayName="Pulse Width Modulating", EnumString ="OUTPUT_PWM_TYPE", ToolTip="This will configure for a pulsed output."},
                        new GENERIC_ENUM{DisplayName="Single Shot on True Update", EnumString ="OUTPUT_SINGLE_SHOT_RISING", ToolTip="This will configure for a single shot output that listens to the rising edge."},
                        new GENERIC_ENUM{DisplayName="Single Shot on False Update", EnumString ="OUTPUT_SINGLE_SHOT_FALLING", ToolTip="This will configure for a single shot output that listens to the falling edge."},
                        new GENERIC_ENUM{DisplayName="Single Shot on Any Update", EnumString ="OUTPUT_SINGLE_SHOT_ANY", ToolTip="This will configure for a single shot output that listens to any edge."}            
                    };
            }
            set { }
        }



        /// <summary>
        /// Only NBIS stores a signal type. Other programs always report the first entry, standard
        /// on/off.
        /// </summary>
        public GENERIC_ENUM SignalType
        {
            get
            {
                if (IsNBIS)
                {
                    try
                    {
                        // The device is queried once per list entry inside the lambda. An unknown
                        // stored string gives null rather than the default entry.
                        return DoSignalTypeList.SingleOrDefault(st => st.EnumString == device.GetVariableValue(FBProgramaticName + "::UCPToutputSignalType"));                        
                    }
                    catch { }
                }
                return DoSignalTypeList[0];
               
            }
            // Writes even on non-NBIS programs, whose getter ignores the stored value. It then
            // re-notifies every property derived from the signal type.
            set
            {
                device.SetVariableValue(FBProgramaticName + "::UCPToutputSignalType", value.EnumString);
                OnPropertyChange("IsDigital");
                OnPropertyChange("ShowPulse");
                OnPropertyChange("ShowNBISAssignment");
                OnPropertyChange("PulseDurationCaption");
            }
        }

        /// <summary>
        /// Always starts with "Not Assigned" as "0". NBIS adds entries 1 to 8: entries 1–6 name the
        /// first six physical digital outputs and 7–8 the first two analog outputs. An error stops
        /// the list early and keeps the entries added so far.
        /// </summary>
        public List<GENERIC_ENUM> NviAssignmentList
        {
            get
            {
                List<GENERIC_ENUM> returnLeing = new List<GENERIC_ENUM>();

                try
                {                    
                    returnLeing.Add(new GENERIC_ENUM { DisplayName = "Not Assigned", EnumString = "0", ToolTip = "This output will not listen to any network inputs." });

                    if (IsNBIS)
                    {
                        for (int i = 1; i < 9; i++)
                        {
                            string thisDisplayName = "";
                            if (i < 7)
                                thisDisplayName = device.PhysicalDigitalOutputs[i - 1].DisplayName;
                            else
                                thisDisplayName = device.PhysicalAnalogOutputs[i - 7].DisplayName;

                            returnLeing.Add(new GENERIC_ENUM { DisplayName = thisDisplayName, EnumString = i.ToString(), ToolTip = "This output will listen to " + thisDisplayName + " for commands." });
                        }
                    }
                }
                catch { }

                return returnLeing;
            }
            set { }
        }

        /// <summary>
        /// Matched against the stored UCPTioIndex. No match yields null, while a read error or a
        /// non-NBIS program yields "Not Assigned".
        /// </summary>
        public GENERIC_ENUM DoNviAssignment
        {
            get
            {
                if (IsNBIS)
                {
                    try
                    {
                        return NviAssignmentList.SingleOrDefault(st => st.EnumString == device.GetVariableValue(FBProgramaticName + "::UCPTioIndex"));
                    }
                    catch { }
                }

                return NviAssignmentList[0];
            }
            set
            {
                device.SetVariableValue(FBProgramaticName + "::UCPTioIndex", value.EnumString);
            }
        }

        /// <summary>
        /// True for PWM and all single-shot types.
        /// </summary>
        public bool ShowPulse
        {
            get { return (SignalType.EnumString != "STANDARD_OUTPUT_TYPE"); }
        }

        /// <summary>
        /// Read only on NBIS, where parse or read failures also give 0. The setter writes on every
        /// program type and does not catch errors.
        /// </summary>
        public double PulseDuration
        {
            get
            {
                if (IsNBIS)
                {
                    try
                    {
                        return Convert.ToDouble(device.GetVariableValue(FBProgramaticName + "::SCPTtimeout"));
                    }
                    catch { }
                }
                return 0;
            }
            set
            {
                device.SetVariableValue(FBProgramaticName + "::SCPTtimeout", value.ToString());
            }
        }

        /// <summary>
        /// Visible only for the three single-shot types on NBIS.
        /// </summary>
        public bool ShowNBISAssignment
        {
            get
            {
                return (IsNBIS &&
                    SignalType.EnumString != "STANDARD_OUTPUT_TYPE" &&
                    SignalType.EnumString != "OUTPUT_PWM_TYPE");
            }
        }

        /// <summary>
        /// Any type other than PWM, including standard on/off, gets the single-shot caption.
        /// </summary>
        public string PulseDurationCaption
        {
            get
            {
                if (SignalType.EnumString == "OUTPUT_PWM_TYPE")
                    return "PWM period";
                else
                    return "Single Shot Duration";
            }
        }
    }
}
