/*
 * Exposes one numbered stage-controller block of a device as bindable properties for a WPF widget.
 * The constructor derives a one-based suffix from the zero-based index, registers the block's live
 * network variables for refresh, and subscribes to the device's VariableUpdateComplete event. Each
 * completed refresh then raises PropertyChanged and Updated for the live values, so bindings read
 * them again. Getters look values up by name through device.GetVariableValue and parse them into
 * numbers or display text, returning error sentinels when parsing fails. Setters format values
 * back into strings and write them with SetVariableValue. Option flags and alarm states are
 * decoded as bits of a cSNVT_State_64BitString.
 */
using System;
using System.Windows;
using WELVOBEX;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// Keeps no copies of device values: every getter goes back to the device, so one binding refresh
/// costs at least one device lookup per bound property, and some getters (ActiveOccupancy,
/// ControlAlarmThreshold, StageName) make several.
/// </summary>
public class StageControllerWidgetV2Updater : INotifyPropertyChanged
{
    /// <summary>
    /// Zero-based position of the block. FunctionalBlockName uses it unchanged, while every
    /// variable name uses displayNumber, which is one higher, so the two numberings must not be
    /// mixed when adding properties.
    /// </summary>
    public int index;

    /// <summary>
    /// Suffix appended to every variable name this class builds. For example, index 2 gives "3" and
    /// names such as nviSetpoint_3. The constructor always overwrites the "1" initializer.
    /// </summary>
    private string displayNumber = "1";
    /// <summary>
    /// Source of every value and target of every write; all reads and writes go through it by
    /// variable name.
    /// </summary>
    private cQ1Device device;
    private bool firstRun = true;

    /// <summary>
    /// Must finish before any property is read, because every variable name depends on
    /// displayNumber. The same device may be shared by several updaters with different indexes,
    /// each registering its own suffixed names.
    /// </summary>
    public StageControllerWidgetV2Updater(cQ1Device d, int indx)
    {
        device = d;
        index = indx;
        // Converts the zero-based index to the one-based suffix, e.g. indx 0 becomes "1" and indx
        // 5 becomes "6".
        displayNumber = (indx + 1).ToString();
        // After this subscription, every VariableUpdateComplete on the device triggers the full
        // round of notifications in device_VariableUpdateComplete for this block.
        device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
        // Registers the 19 live variables of this block, one per line, so the device refreshes
        // them. A new live property needs its variable added here and its name added to
        // device_VariableUpdateComplete, or it will neither be refreshed nor re-announced.
        device.LnsStringCommon.AddToUpdateList("nviEnable_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nviOccCmd_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nviSetpoint_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoPidOutput_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoProcVar_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoRunning_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStage1Val_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStage2Val_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStage3Val_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStage4Val_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStage5Val_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStage6Val_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStg1RunHrs_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStg2RunHrs_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStg3RunHrs_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStg4RunHrs_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStg5RunHrs_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoStg6RunHrs_" + displayNumber);
        device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms_" + displayNumber);

    }

    /// <summary>
    /// Raised once for every property notification, with null EventArgs, so a listener receives one
    /// call per property name rather than one per device refresh.
    /// </summary>
    public event EventHandler Updated;

    public event PropertyChangedEventHandler PropertyChanged;


    /// <summary>
    /// Raises PropertyChanged for the given name first and then Updated. Each event is skipped when
    /// it has no subscribers, so calling this with no listeners is harmless.
    /// </summary>
    protected void OnPropertyChange(string propertyName)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        // Listeners must not read the EventArgs parameter; it is always null here.
        if (Updated != null)
            Updated(this, null);
    }

    //WIDGET STUFF    
    void device_VariableUpdateComplete(object sender, EventArgs e)
    {
        // Announces 27 property names each time the device finishes updating variables, which
        // makes bound views re-run these getters. Configuration properties such as Setpoint, the
        // thresholds, delays, alarm types, StageName and the option flags are not announced here.
        // Their displayed values change only through UpdateSnvtType or when the view rebinds.
        OnPropertyChange("ActiveOccupancy");
        OnPropertyChange("ScheduledOccupancy");
        OnPropertyChange("ProcVar");
        OnPropertyChange("ControlAlarm");
        OnPropertyChange("RangeAlarm");
        OnPropertyChange("EShutdownAlarm");
        OnPropertyChange("Stage1");
        OnPropertyChange("Stage2");
        OnPropertyChange("Stage3");
        OnPropertyChange("Stage4");
        OnPropertyChange("Stage5");
        OnPropertyChange("Stage6");
        OnPropertyChange("Stage1Hours");
        OnPropertyChange("Stage2Hours");
        OnPropertyChange("Stage3Hours");
        OnPropertyChange("Stage4Hours");
        OnPropertyChange("Stage5Hours");
        OnPropertyChange("Stage6Hours");
        OnPropertyChange("PidOutput");
        OnPropertyChange("Running");
        OnPropertyChange("EnableCommand");
        OnPropertyChange("Stage1Alarm");
        OnPropertyChange("Stage2Alarm");
        OnPropertyChange("Stage3Alarm");
        OnPropertyChange("Stage4Alarm");
        OnPropertyChange("Stage5Alarm");
        OnPropertyChange("Stage6Alarm");
    }

    /// <summary>
    /// Builds the block's name from the device's program type and the zero-based index. For
    /// example, with index 1 the result is the program type's text followed by "[1]". StageName and
    /// the option-flag properties match or address the block by this name.
    /// </summary>
    public string FunctionalBlockName
    {
        get
        {
            return device.WhatProgramType.ToString() + "[" + index.ToString() + "]";
        }
    }

    /// <summary>
    /// Looks up the display name of the LonMark object whose programmatic name contains
    /// FunctionalBlockName, and renames that object on set.
    /// </summary>
    public string StageName
    {
        get
        {
            // ToList builds a new list before the loop, so the loop does not walk the device's
            // collection directly.
            foreach (var v in device.LnsStringCommon.LnsLonMarkObjects.ToList())
            {
                // Substring match: the first object whose programmatic name contains the block
                // name wins, so the collection's order decides between several matches.
                if (v.ProgrammaticName.Contains(FunctionalBlockName))
                {
                    return v.Name;
                }
            }
            // No matching object gives an empty name rather than an exception.
            return string.Empty;
        }
        // With no matching object the setter does nothing and raises no error, so the caller
        // cannot tell that the rename did not happen.
        set
        {
            foreach (var v in device.LnsStringCommon.LnsLonMarkObjects.ToList())
            {
                if (v.ProgrammaticName.Contains(FunctionalBlockName))
                {
                    v.Name = value;
                    // Changing v.Name alone is not enough to rename the object; this call is also
                    // needed so the device records the new name.
                    device.LnsStringCommon.UpdateLonMarkObjectName(v);

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns the raw string of the occupancy command with no parsing and no try/catch, so any
    /// exception from the device lookup reaches the caller.
    /// </summary>
    public string ScheduledOccupancy
    {
        get
        {
            return device.GetVariableValue("nviOccCmd_" + displayNumber);
        }
    }

    /// <summary>
    /// Falls back to the configured default output when the command reads "OC_NUL". For example, a
    /// command of "OC_NUL" with a default of "OC_UNOCCUPIED" yields "OC_UNOCCUPIED", while
    /// "OC_OCCUPIED" is returned as is.
    /// </summary>
    public string ActiveOccupancy
    {
        get
        {
            // Reads ScheduledOccupancy, which does a device lookup, and may read it a second time
            // on the else branch.
            if (this.ScheduledOccupancy == "OC_NUL")
            {
                return device.GetVariableValue("nviOccCmd_" + displayNumber + "::SCPTdefOutput");
            }
            else
            {
                return this.ScheduledOccupancy;
            }
        }
    }

    /// <summary>
    /// Maps the default output into one of only two choices for a picker. Any stored value other
    /// than "OC_UNOCCUPIED", including "OC_NUL" or an empty string, shows as Occupied.
    /// </summary>
    public GENERIC_ENUM FailsafeOccupancy
    {
        get
        {
            if (device.GetVariableValue("nviOccCmd_" + displayNumber + "::SCPTdefOutput") == "OC_UNOCCUPIED")
            {
                return new GENERIC_ENUM { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };
            }
            else
            {
                return new GENERIC_ENUM { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
            }
        }
        // Writes only value.EnumString, so the caller must pass one of the two objects produced by
        // the getter, or another object carrying a valid enum string.
        set
        {
            device.SetVariableValue("nviOccCmd_" + displayNumber + "::SCPTdefOutput", value.EnumString);
        }
    }

    public double ProcVar
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoProcVar_" + displayNumber));

            }
            catch
            {
                // Bound views receive this sentinel as an ordinary number, so they must test for
                // it rather than treat it as a reading.
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
    }

    /// <summary>
    /// Returns the type name of the process variable. ControlAlarmThreshold and UpdateSnvtType
    /// depend on it, so a failed lookup changes their behaviour too.
    /// </summary>
    public string ProcVarType
    {
        get
        {
            try
            {
                return device.LnsStringCommon.GetNetworkVariable("nvoProcVar_" + displayNumber).TypeName;
            }
            catch
            {
                // On failure returns the error flag's string form, which never equals
                // "SNVT_temp_p", so the threshold offset is skipped.
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    /// <summary>
    /// Only builds the name; it does not touch the device.
    /// </summary>
    public string ProcVarName
    {
        get
        {
            return "nvoProcVar_" + displayNumber;
        }
    }

    /// <summary>
    /// Type index paired with ProcVarType; UpdateSnvtType passes both together, so they must
    /// describe the same variable.
    /// </summary>
    public int ProcVarTypeId
    {
        get
        {
            try
            {
                return device.LnsStringCommon.GetNetworkVariable("nvoProcVar_" + displayNumber).TypeIndex;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
    }

    /// <summary>
    /// The getter parses with the current culture and returns the error flag on failure. The setter
    /// has no try/catch, so write errors reach the caller.
    /// </summary>
    public double Setpoint
    {
        get
        {
            try
            {
                double outDouble = Convert.ToDouble(device.GetVariableValue("nviSetpoint_" + displayNumber));
                return outDouble;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            // double.ToString also uses the current culture, so a value written here parses back
            // correctly in the same culture.
            device.SetVariableValue("nviSetpoint_" + displayNumber, value.ToString());
        }
    }
    
    /// <summary>
    /// Reports a single alarm text from the unit alarm bits, checked in priority order: bit 3, then
    /// bit 4, then bit 2. For example, with bits 2 and 4 both set, only the bit 4 text is returned.
    /// </summary>
    public string ControlAlarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                // The order of these tests decides which alarm is shown when several bits are set;
                // reordering them changes the displayed alarm.
                if (loopAlarms.GetBit(3) == true)
                {
                    return "Process Variable High Alarm";
                }
                else if (loopAlarms.GetBit(4) == true)
                {
                    return "Process Variable Low Alarm";
                }
                else if (loopAlarms.GetBit(2) == true)
                {
                    return "No Sensor Found Alarm";
                }
                else
                {
                    return "No Alarms";
                }
            }
            catch
            {
                // "--" covers both a failed lookup and a bit string that cannot be decoded.
                return "--";
            }
        }
    }

    /// <summary>
    /// Reads and writes a limit on nviProcVar_, shifting it by 32 when the process variable type is
    /// SNVT_temp_p and leaving it unchanged for other types.
    /// </summary>
    public double ControlAlarmThreshold
    {
        get
        {
            try
            {
                double outDouble = Convert.ToDouble(device.GetVariableValue("nviProcVar_" + displayNumber + "::SCPThighLimit2"));
                // Calls ProcVarType, so each read makes a second device lookup. For example, a
                // stored 100 with type SNVT_temp_p is returned as 68.
                if (ProcVarType == "SNVT_temp_p")
                {
                    outDouble -= 32;
                }
                return outDouble;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            // The reverse shift of the getter: setting 68 for SNVT_temp_p writes 100, so a value
            // round-trips unchanged.
            if (ProcVarType == "SNVT_temp_p")
            {
                value += 32;
            }
            device.SetVariableValue("nviProcVar_" + displayNumber + "::SCPThighLimit2", value.ToString());
        }
    }

    /// <summary>
    /// Plain numeric configuration property; the value is written as given, with no range check.
    /// </summary>
    public double ControlAlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviProcVar_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nviProcVar_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    /// <summary>
    /// Looks only at bit 6 of the unit alarms, giving a two-state text, or "--" on failure.
    /// </summary>
    public string RangeAlarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                if (loopAlarms.GetBit(6) == true)
                {
                    return "Process Variable High Alarm";
                }
                else
                {
                    return "No Alarm";
                }
            }
            catch
            {
                return "--";
            }
        }
    }

    /// <summary>
    /// High limit of the range alarm. Unlike ControlAlarmThreshold it applies no type-dependent
    /// offset.
    /// </summary>
    public double RangeAlarmThresholdHigh
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviProcVar_" + displayNumber + "::SCPThighLimit1"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nviProcVar_" + displayNumber + "::SCPThighLimit1", value.ToString());
        }
    }

    /// <summary>
    /// Low counterpart of RangeAlarmThresholdHigh, written the same way with no check against the
    /// high limit.
    /// </summary>
    public double RangeAlarmThresholdLow
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviProcVar_" + displayNumber + "::SCPTlowLimit1"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nviProcVar_" + displayNumber + "::SCPTlowLimit1", value.ToString());
        }
    }

    /// <summary>
    /// Exposes bit 3 of the block's option bits as 1 or 0, so a toggle can bind to a number.
    /// </summary>
    public double RangeAlarmEnable
    {
        get
        {
            try
            {
                cSNVT_State_64BitString opts = new cSNVT_State_64BitString(device.GetVariableValue(this.FunctionalBlockName + "::UCPTlmoOptions"));
                if (opts.GetBit(3) == true)
                {
                    return 1; //Enabled
                }
                else { return 0; } //Disabled
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            // Read-modify-write: the current option bits are read first so that changing bit 3
            // keeps all other bits, including bit 1 used by ReverseLoop.
            cSNVT_State_64BitString opts = new cSNVT_State_64BitString(device.GetVariableValue(this.FunctionalBlockName + "::UCPTlmoOptions"));
            // Only exactly 1 sets the bit; any other value, such as 0 or 0.5, clears it.
            opts.SetBit(3, (value == 1));
            // CombineArray turns the bits back into the string form that SetVariableValue writes.
            device.SetVariableValue(this.FunctionalBlockName + "::UCPTlmoOptions", opts.CombineArray());
        }
    }

    /// <summary>
    /// Numeric delay stored on nviProcVar_; the getter returns the error flag if it cannot be
    /// parsed.
    /// </summary>
    public double RangeAlarmRecoverDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviProcVar_" + displayNumber + "::SCPTdelayTime"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nviProcVar_" + displayNumber + "::SCPTdelayTime", value.ToString());
        }
    }

    /// <summary>
    /// Looks only at bit 5 of the same unit alarm bits used by ControlAlarm and RangeAlarm.
    /// </summary>
    public string EShutdownAlarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                if (loopAlarms.GetBit(5) == true)
                {
                    return "Emergency Shutdown Alarm";
                }
                else
                {
                    return "No Alarm";
                }
            }
            catch
            {
                return "--";
            }
        }
    }

    /// <summary>
    /// Stage1 to Stage6 share one pattern: read the stage output, convert it through
    /// GetSNVT_switch, then parse it as a double. On failure they return VAR_COMM, not the
    /// ERROR_FLAG_NUMBER used by most other getters.
    /// </summary>
    public double Stage1
    {
        get
        {
            try
            {
                // Creates a new cLnsCommon on every read just to call GetSNVT_switch; no instance
                // is kept between reads.
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStage1Val_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage2
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStage2Val_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage3
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStage3Val_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage4
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStage4Val_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage5
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStage5Val_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage6
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStage6Val_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    /// <summary>
    /// The run-hour getters use the same switch conversion and VAR_COMM fallback as the stage
    /// values, but read the nvoStgNRunHrs_ variables.
    /// </summary>
    public double Stage1Hours
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStg1RunHrs_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage2Hours
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStg2RunHrs_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage3Hours
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStg3RunHrs_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage4Hours
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStg4RunHrs_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage5Hours
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStg5RunHrs_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    public double Stage6Hours
    {
        get
        {
            try
            {
                return Convert.ToDouble(new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoStg6RunHrs_" + displayNumber), false));
            }
            catch
            {
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
        }
    }

    /// <summary>
    /// Parses the PID output directly, with no switch conversion; failure yields the error flag.
    /// </summary>
    public double PidOutput
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoPidOutput_" + displayNumber));

            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
    }

    /// <summary>
    /// Maps only two exact strings to text; spacing and decimals must match exactly.
    /// </summary>
    public string Running
    {
        get
        {
            try
            {
                string nvoRunning = device.GetVariableValue("nvoRunning_" + displayNumber);

                // "0.0 0" is Off and "100.0 1" is On; for example, "100.0 1 " with a trailing
                // space matches neither.
                if (nvoRunning == "0.0 0")
                {
                    return "Off";
                }
                else if (nvoRunning == "100.0 1")
                {
                    return "On";
                }
                else
                {
                    // Any other readable value, such as "50.0 1", gives the null-variable display
                    // text.
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                }
            }
            catch
            {
                // Exceptions give the error flag's string form, which is distinct from the
                // null-variable text above.
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    /// <summary>
    /// Same option bits and read-modify-write as RangeAlarmEnable, but on bit 1, so both properties
    /// must keep writing back the full set of bits.
    /// </summary>
    public double ReverseLoop
    {
        get
        {
            try
            {
                cSNVT_State_64BitString opts = new cSNVT_State_64BitString(device.GetVariableValue(this.FunctionalBlockName + "::UCPTlmoOptions"));
                if (opts.GetBit(1) == true)
                {
                    return 1; //Enabled
                }
                else { return 0; } //Disabled
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            cSNVT_State_64BitString opts = new cSNVT_State_64BitString(device.GetVariableValue(this.FunctionalBlockName + "::UCPTlmoOptions"));
            // Only exactly 1 sets the bit; every other value clears it.
            opts.SetBit(1, (value == 1));
            device.SetVariableValue(this.FunctionalBlockName + "::UCPTlmoOptions", opts.CombineArray());
        }
    }

    /// <summary>
    /// Resolves the enable command to On, Off or Auto. "0.0 -1" defers to the default-behaviour
    /// property; there is no try/catch, so lookup errors reach the caller.
    /// </summary>
    public string EnableCommand
    {
        get
        {
            string startCommand = device.GetVariableValue("nviEnable_" + displayNumber);
            if (startCommand == "100.0 1")
            {
                return "On";
            }
            else if (startCommand == "0.0 0")
            {
                return "Off";
            }
            else if (startCommand == "0.0 -1")
            {
                // Example: the command reads "0.0 -1" and the default reads "100.0 1", so the
                // result is "On"; if the default is also "0.0 -1" the result is "Auto".
                startCommand = device.GetVariableValue("nviEnable_" + displayNumber + "::SCPTdefltBehave");
                if (startCommand == "100.0 1")
                {
                    return "On";
                }
                else if (startCommand == "0.0 0")
                {
                    return "Off";
                }
                else if (startCommand == "0.0 -1")
                {
                    return "Auto";
                }
            }
            // Reached for any unrecognised command, or for a deferral whose default matches none
            // of the three strings.
            return ERROR_DISPLAY.NULL_VAR.ToString();
        }
    }

    /// <summary>
    /// Turns the default behaviour into one of three choices for a picker; EnumString holds the
    /// exact string written back by the setter.
    /// </summary>
    public GENERIC_ENUM DefaultEnable
    {
        get
        {
            string value = device.GetVariableValue("nviEnable_" + displayNumber + "::SCPTdefltBehave");
            switch (value)
            {
                case "0.0 0":
                    return new GENERIC_ENUM { DisplayName = "Off", EnumString = "0.0 0" };
                case "100.0 1":
                    return new GENERIC_ENUM { DisplayName = "On", EnumString = "100.0 1" };
                // Any unrecognised stored value, including an empty string, shows as Auto, and
                // saving it without a change writes "0.0 -1".
                default:
                    return new GENERIC_ENUM { DisplayName = "Auto", EnumString = "0.0 -1" };
            }
        }
        set
        {
            device.SetVariableValue("nviEnable_" + displayNumber + "::SCPTdefltBehave", value.EnumString);
        }
    }

    /// <summary>
    /// Stages use three consecutive unit alarm bits each, starting at 7: stage n checks 7+3(n-1),
    /// then 8+3(n-1), then 9+3(n-1). Stage 1 uses bits 7 to 9 and stage 6 bits 22 to 24.
    /// </summary>
    public string Stage1Alarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                // Failure has priority over In Hand, which has priority over Belt Loss; when
                // several bits are set only the first is reported.
                if (loopAlarms.GetBit(7) == true)
                {
                    return "Failure Alarm";
                }
                else if (loopAlarms.GetBit(8) == true)
                {
                    return "In Hand Alarm";
                }
                else if (loopAlarms.GetBit(9) == true)
                {
                    return "Belt Loss Alarm";
                }
                else
                {
                    return "No Alarm";
                }
            }
            catch
            {
                return "--";
            }
        }
    }

    /// <summary>
    /// Alarm delay of stage 1, stored as a property of the stage output variable.
    /// </summary>
    public double Stage1AlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage1Val_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage1Val_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    /// <summary>
    /// Numeric limit stored as a property of the stage output; written as given, with no range
    /// check.
    /// </summary>
    public double Stage1AlarmThreshold
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage1Val_" + displayNumber + "::UCPTfanStatusLimit"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage1Val_" + displayNumber + "::UCPTfanStatusLimit", value.ToString());
        }
    }

    /// <summary>
    /// Chooses among three alarm source kinds stored as "0", "1" or "2".
    /// </summary>
    public GENERIC_ENUM Stage1AlarmType
    {
        get
        {
            string value = device.GetVariableValue("nvoStage1Val_" + displayNumber + "::UCPTboxType");
            switch (value)
            {
                case "0":
                    return new GENERIC_ENUM { DisplayName = "Command", EnumString = "0" };
                case "1":
                    return new GENERIC_ENUM { DisplayName = "Switch", EnumString = "1" };
                // Every value other than "0" or "1" shows as Amps, so an unreadable or empty value
                // is shown and saved back as "2".
                default:
                    return new GENERIC_ENUM { DisplayName = "Amps", EnumString = "2" };
            }
        }
        set
        {
            device.SetVariableValue("nvoStage1Val_" + displayNumber + "::UCPTboxType", value.EnumString);
        }
    }

    /// <summary>
    /// Stage 2 checks bits 10, 11 and 12, in that priority.
    /// </summary>
    public string Stage2Alarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                if (loopAlarms.GetBit(10) == true)
                {
                    return "Failure Alarm";
                }
                else if (loopAlarms.GetBit(11) == true)
                {
                    return "In Hand Alarm";
                }
                else if (loopAlarms.GetBit(12) == true)
                {
                    return "Belt Loss Alarm";
                }
                else
                {
                    return "No Alarm";
                }
            }
            catch
            {
                return "--";
            }
        }
    }

    /// <summary>
    /// Same delay pattern as stage 1, addressed through nvoStage2Val_.
    /// </summary>
    public double Stage2AlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage2Val_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage2Val_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    public double Stage2AlarmThreshold
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage2Val_" + displayNumber + "::UCPTfanStatusLimit"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage2Val_" + displayNumber + "::UCPTfanStatusLimit", value.ToString());
        }
    }

    public GENERIC_ENUM Stage2AlarmType
    {
        get
        {
            string value = device.GetVariableValue("nvoStage2Val_" + displayNumber + "::UCPTboxType");
            switch (value)
            {
                case "0":
                    return new GENERIC_ENUM { DisplayName = "Command", EnumString = "0" };
                case "1":
                    return new GENERIC_ENUM { DisplayName = "Switch", EnumString = "1" };
                default:
                    return new GENERIC_ENUM { DisplayName = "Amps", EnumString = "2" };
            }
        }
        set
        {
            device.SetVariableValue("nvoStage2Val_" + displayNumber + "::UCPTboxType", value.EnumString);
        }
    }

    /// <summary>
    /// Stage 3 checks bits 13, 14 and 15, in that priority.
    /// </summary>
    public string Stage3Alarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                if (loopAlarms.GetBit(13) == true)
                {
                    return "Failure Alarm";
                }
                else if (loopAlarms.GetBit(14) == true)
                {
                    return "In Hand Alarm";
                }
                else if (loopAlarms.GetBit(15) == true)
                {
                    return "Belt Loss Alarm";
                }
                else
                {
                    return "No Alarm";
                }
            }
            catch
            {
                return "--";
            }
        }
    }

    public double Stage3AlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage3Val_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage3Val_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    public double Stage3AlarmThreshold
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage3Val_" + displayNumber + "::UCPTfanStatusLimit"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage3Val_" + displayNumber + "::UCPTfanStatusLimit", value.ToString());
        }
    }

    public GENERIC_ENUM Stage3AlarmType
    {
        get
        {
            string value = device.GetVariableValue("nvoStage3Val_" + displayNumber + "::UCPTboxType");
            switch (value)
            {
                case "0":
                    return new GENERIC_ENUM { DisplayName = "Command", EnumString = "0" };
                case "1":
                    return new GENERIC_ENUM { DisplayName = "Switch", EnumString = "1" };
                default:
                    return new GENERIC_ENUM { DisplayName = "Amps", EnumString = "2" };
            }
        }
        set
        {
            device.SetVariableValue("nvoStage3Val_" + displayNumber + "::UCPTboxType", value.EnumString);
        }
    }

    /// <summary>
    /// Stage 4 checks bits 16, 17 and 18, in that priority.
    /// </summary>
    public string Stage4Alarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                if (loopAlarms.GetBit(16) == true)
                {
                    return "Failure Alarm";
                }
                else if (loopAlarms.GetBit(17) == true)
                {
                    return "In Hand Alarm";
                }
                else if (loopAlarms.GetBit(18) == true)
                {
                    return "Belt Loss Alarm";
                }
                else
                {
                    return "No Alarm";
                }
            }
            catch
            {
                return "--";
            }
        }
    }

    public double Stage4AlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage4Val_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage4Val_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    public double Stage4AlarmThreshold
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage4Val_" + displayNumber + "::UCPTfanStatusLimit"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage4Val_" + displayNumber + "::UCPTfanStatusLimit", value.ToString());
        }
    }

    public GENERIC_ENUM Stage4AlarmType
    {
        get
        {
            string value = device.GetVariableValue("nvoStage4Val_" + displayNumber + "::UCPTboxType");
            switch (value)
            {
                case "0":
                    return new GENERIC_ENUM { DisplayName = "Command", EnumString = "0" };
                case "1":
                    return new GENERIC_ENUM { DisplayName = "Switch", EnumString = "1" };
                default:
                    return new GENERIC_ENUM { DisplayName = "Amps", EnumString = "2" };
            }
        }
        set
        {
            device.SetVariableValue("nvoStage4Val_" + displayNumber + "::UCPTboxType", value.EnumString);
        }
    }

    /// <summary>
    /// Stage 5 checks bits 19, 20 and 21, in that priority.
    /// </summary>
    public string Stage5Alarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                if (loopAlarms.GetBit(19) == true)
                {
                    return "Failure Alarm";
                }
                else if (loopAlarms.GetBit(20) == true)
                {
                    return "In Hand Alarm";
                }
                else if (loopAlarms.GetBit(21) == true)
                {
                    return "Belt Loss Alarm";
                }
                else
                {
                    return "No Alarm";
                }
            }
            catch
            {
                return "--";
            }
        }
    }

    public double Stage5AlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage5Val_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage5Val_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    public double Stage5AlarmThreshold
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage5Val_" + displayNumber + "::UCPTfanStatusLimit"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage5Val_" + displayNumber + "::UCPTfanStatusLimit", value.ToString());
        }
    }

    public GENERIC_ENUM Stage5AlarmType
    {
        get
        {
            string value = device.GetVariableValue("nvoStage5Val_" + displayNumber + "::UCPTboxType");
            switch (value)
            {
                case "0":
                    return new GENERIC_ENUM { DisplayName = "Command", EnumString = "0" };
                case "1":
                    return new GENERIC_ENUM { DisplayName = "Switch", EnumString = "1" };
                default:
                    return new GENERIC_ENUM { DisplayName = "Amps", EnumString = "2" };
            }
        }
        set
        {
            device.SetVariableValue("nvoStage5Val_" + displayNumber + "::UCPTboxType", value.EnumString);
        }
    }

    /// <summary>
    /// Stage 6 checks bits 22, 23 and 24, the highest bits this class reads from the unit alarms.
    /// </summary>
    public string Stage6Alarm
    {
        get
        {
            try
            {
                string strValue = device.GetVariableValue("nvoUnitAlarms_" + displayNumber);
                cSNVT_State_64BitString loopAlarms = new cSNVT_State_64BitString(strValue);
                if (loopAlarms.GetBit(22) == true)
                {
                    return "Failure Alarm";
                }
                else if (loopAlarms.GetBit(23) == true)
                {
                    return "In Hand Alarm";
                }
                else if (loopAlarms.GetBit(24) == true)
                {
                    return "Belt Loss Alarm";
                }
                else
                {
                    return "No Alarm";
                }
            }
            catch
            {
                return "--";
            }
        }
    }

    /// <summary>
    /// Last per-stage delay; like the others, its setter lets write errors reach the caller.
    /// </summary>
    public double Stage6AlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage6Val_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }

        set
        {
            device.SetVariableValue("nvoStage6Val_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    public double Stage6AlarmThreshold
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoStage6Val_" + displayNumber + "::UCPTfanStatusLimit"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoStage6Val_" + displayNumber + "::UCPTfanStatusLimit", value.ToString());
        }
    }

    public GENERIC_ENUM Stage6AlarmType
    {
        get
        {
            string value = device.GetVariableValue("nvoStage6Val_" + displayNumber + "::UCPTboxType");
            switch (value)
            {
                case "0":
                    return new GENERIC_ENUM { DisplayName = "Command", EnumString = "0" };
                case "1":
                    return new GENERIC_ENUM { DisplayName = "Switch", EnumString = "1" };
                default:
                    return new GENERIC_ENUM { DisplayName = "Amps", EnumString = "2" };
            }
        }
        set
        {
            device.SetVariableValue("nvoStage6Val_" + displayNumber + "::UCPTboxType", value.EnumString);
        }
    }

    /// <summary>
    /// Gives the setpoint and process variable inputs the current type of the process variable
    /// output, refreshes the three limit properties, and then announces the affected properties.
    /// </summary>
    public void UpdateSnvtType()
    {
        // Both inputs receive the same name and index from ProcVarType and ProcVarTypeId, each
        // read again from the device.
        device.LnsStringCommon.UpdateVariableType("nviSetpoint_" + displayNumber, this.ProcVarType, this.ProcVarTypeId);
        device.LnsStringCommon.UpdateVariableType("nviProcVar_" + displayNumber, this.ProcVarType, this.ProcVarTypeId);
        
        // The limit objects are replaced after the types change, so they are rebuilt under the new
        // type before any view reads them again.
        device.LnsStringCommon.ReplaceLnsDataObject("nviProcVar_" + displayNumber + "::SCPThighLimit1");
        device.LnsStringCommon.ReplaceLnsDataObject("nviProcVar_" + displayNumber + "::SCPThighLimit2");
        device.LnsStringCommon.ReplaceLnsDataObject("nviProcVar_" + displayNumber + "::SCPTlowLimit1");
        // These names are not in the regular refresh list, so without these calls views would keep
        // showing limits formatted for the old type; ControlAlarmThreshold is included because its
        // offset depends on ProcVarType.
        OnPropertyChange("ProcVarType");
        OnPropertyChange("RangeAlarmThresholdHigh");
        OnPropertyChange("RangeAlarmThresholdLow");
        OnPropertyChange("ControlAlarmThreshold");
    }


    
}
