/*
 * Exposes one indexed unit block of a device as bindable properties for a widget. The constructor
 * derives a one-based variable suffix from the index, registers that unit's status variables on
 * the device's update list and subscribes to the device's update-complete event, on which nine
 * status properties are re-announced through PropertyChanged and Updated. Getters read device
 * variables by name and parse them into numbers, structures or display text, falling back to an
 * error value where parsing throws. Block-level configuration is addressed through a block name
 * that carries the index in brackets, and structured or bit-packed values are written back whole
 * after one field or bit changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using WELVOBEX;
using com.DradaDor.Lon;

public class UnitVentilatorWidgetV2Updater : INotifyPropertyChanged
{
    /// <summary>
    /// Zero-based unit number: it goes in brackets in FunctionalBlockName, and displayNumber gives
    /// its one-based form for variable names.
    /// </summary>
    public int index;

    /// <summary>
    /// Index 0 gives "1", so names become e.g. "nvoSpaceTemp_1"; the constructor always replaces
    /// this initial value.
    /// </summary>
    string displayNumber = "1";

    cQ1Device device;

    //propertychange stuff.
    public event PropertyChangedEventHandler PropertyChanged;
    public event EventHandler Updated;

    /// <summary>
    /// Raises PropertyChanged for the name and then Updated, so the refresh handler fires Updated
    /// nine times per device update.
    /// </summary>
    protected void OnPropertyChange(string propertyName)
    {
        // Copying the delegate to a local keeps the null check and the call on the same delegate
        // even if a subscriber detaches in between.
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        if(Updated != null)
        {
            Updated(this, null);
        }
    }

    bool firstRun = true;

    //setup device, subscribe to events we care about and add variables to the update list.
    public UnitVentilatorWidgetV2Updater(cQ1Device d, int indx)
    {
        device = d;
        index = indx;

        // Example: indx 1 gives "2", so registered names end in "_2" while FunctionalBlockName
        // ends in "[1]".
        displayNumber = (indx + 1).ToString();

        device.VariableUpdateComplete += device_VariableUpdateComplete;

        // Only these status variables are registered; setpoints and the other configuration
        // properties below are read when a binding asks for them.
        device.LnsStringCommon.AddToUpdateList("nvoSpaceTemp_" + displayNumber); //space temp
        device.LnsStringCommon.AddToUpdateList("nviOccCmd_" + displayNumber); //sched occ
        device.LnsStringCommon.AddToUpdateList("nvoOccCmd_" + displayNumber); //active occ
        device.LnsStringCommon.AddToUpdateList("nvoUnitStatus_" + displayNumber); //cool load, heat load, auto
        device.LnsStringCommon.AddToUpdateList("nvoFanSpeed_" + displayNumber); //fan speed
        device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms_" + displayNumber); //space trip alarms, unit alarms
        device.LnsStringCommon.AddToUpdateList("nvoOADamper_" + displayNumber); //OA damper
        device.LnsStringCommon.AddToUpdateList("nvoFanRunTime_" + displayNumber); //fan run time
    }

    //when an update is completed, we're going to notify widget we need to map all the widgets,
    //as it's just easier than doing individual updates.

    void device_VariableUpdateComplete(object sender, EventArgs e)
    {
        // Only these nine are re-announced; CoolingLoad, HeatingLoad and the configuration
        // properties are not announced here.
        OnPropertyChange("ScheduledOccupancy");
        OnPropertyChange("ActiveOccupancy");
        OnPropertyChange("SpaceTemp");
        OnPropertyChange("SpaceAlarm");
        OnPropertyChange("Mode");
        OnPropertyChange("FanSpeed");
        OnPropertyChange("SFanAlarm");
        OnPropertyChange("OADamper");
        OnPropertyChange("FanTime");
    }


    public string FunctionalBlockName
    {
        get
        {
            // The program type is followed by the zero-based index in brackets; this name
            // addresses block-level configuration such as setpoints, fan operation and option
            // bits.
            return device.WhatProgramType.ToString() + "[" + index + "]";
        }
    }

    public string FunctionalBlockNameSetpoints
    {
        get
        {
            // All six setpoint properties read and write this one structured configuration
            // property.
            return FunctionalBlockName + "::SCPTsetPnts";
        }
    }

    //we have to find the actual name of the block through the lonmarkobjects list.
    public string ZoneName
    {
        get
        {
            // Searches a list copy of the device's LonMark objects for the first whose
            // programmatic name contains the block name, and returns an empty string if none does.
            foreach (cLnsLonMarkObject lmo in device.LnsStringCommon.LnsLonMarkObjects.ToList())
            {
                if (lmo.ProgrammaticName.Contains(this.FunctionalBlockName))
                    return lmo.Name;
            }
            return string.Empty;
        }
        set
        {
            foreach (cLnsLonMarkObject lmo in device.LnsStringCommon.LnsLonMarkObjects.ToList())
            {
                // The first match is renamed and the change is pushed to the device; with no match
                // nothing is written.
                if (lmo.ProgrammaticName.Contains(this.FunctionalBlockName))
                {
                    lmo.Name = value;
                    device.LnsStringCommon.UpdateLonMarkObjectName(lmo);
                    return;
                }
            }
        }
    }

    public string ScheduledOccupancy
    {
        get
        {
            return device.GetVariableValue("nviOccCmd_" + displayNumber);
        }
    }

    public string ActiveOccupancy
    {
        get
        {
            return device.GetVariableValue("nvoOccCmd_" + displayNumber);
        }
    }

    public GENERIC_ENUM FailsafeOccupancy
    {
        get
        {
            // Compared with the raw text; anything but exactly "OC_UNOCCUPIED" is reported as
            // Occupied, and with no try block a read failure reaches the caller.
            if (device.GetVariableValue("nviOccCmd_" + displayNumber + "::SCPTdefOutput") == "OC_UNOCCUPIED")
                return new GENERIC_ENUM() { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };
            else return new GENERIC_ENUM() { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
        }
        set
        {
            // The enum string is written as the whole value, with no read-modify-write.
            device.SetVariableValue("nviOccCmd_" + displayNumber + "::SCPTdefOutput", value.EnumString);
        }
    }

    public double SpaceTemp
    {
        get
        {
            try
            {
                // Current-culture parse; non-numeric text throws and yields the error flag number,
                // as in the other numeric getters.
                return Convert.ToDouble(device.GetVariableValue("nvoSpaceTemp_" + displayNumber));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
    }

    public double OccHeatSetpoint
    {
        get
        {
            try
            {
                // Each setpoint getter parses the whole structure and returns one field.
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
                return setpoints.OccHeat;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            // Read-modify-write: the structure is reparsed so the other five setpoints are written
            // back unchanged; with no try block a parse failure throws.
            cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
            setpoints.OccHeat = value;
            device.SetVariableValue(FunctionalBlockNameSetpoints, setpoints.ToString());
        }
    }

    public double OccCoolSetpoint
    {
        get
        {
            try
            {
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
                return setpoints.OccCool;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
            setpoints.OccCool = value;
            device.SetVariableValue(FunctionalBlockNameSetpoints, setpoints.ToString());
        }
    }

    public double SbyHeatSetpoint
    {
        get
        {
            try
            {
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
                return setpoints.StandbyHeat;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
            setpoints.StandbyHeat = value;
            device.SetVariableValue(FunctionalBlockNameSetpoints, setpoints.ToString());
        }
    }

    public double SbyCoolSetpoint
    {
        get
        {
            try
            {
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
                return setpoints.StandbyCool;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
            setpoints.StandbyCool = value;
            device.SetVariableValue(FunctionalBlockNameSetpoints, setpoints.ToString());
        }
    }

    public double UoccCoolSetpoint
    {
        get
        {
            try
            {
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
                return setpoints.UnOccCool;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
            setpoints.UnOccCool = value;
            device.SetVariableValue(FunctionalBlockNameSetpoints, setpoints.ToString());
        }
    }

    public double UoccHeatSetpoint
    {
        get
        {
            try
            {
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
                return setpoints.UnOccHeat;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(FunctionalBlockNameSetpoints));
            setpoints.UnOccHeat = value;
            device.SetVariableValue(FunctionalBlockNameSetpoints, setpoints.ToString());
        }
    }

    public string SpaceAlarm
    {
        get
        {
            try
            {
                // The first set bit wins: hot (bit 5) hides cold (bit 6), and both hide bit 28.
                // The bit numbers do not depend on index because this alarm variable already has a
                // per-unit suffix.
                cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms_" + displayNumber));
                if (bits.GetBit(5))
                    return "Space Temperature Hot Alarm";
                if (bits.GetBit(6))
                    return "Space Temperature Cold Alarm";
                if (bits.GetBit(28))
                    return "No Space Sensor Found";
                return "No Alarms";
            }
            catch { return "--"; }
        }
    }

    public double SpaceAlarmThreshold
    {
        get
        {
            try
            {
                // Threshold and delay are configuration properties of the space temperature output
                // and are not on the update list.
                return Convert.ToDouble(device.GetVariableValue("nvoSpaceTemp_" + displayNumber + "::UCPTtempAlarmThreshold"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nvoSpaceTemp_" + displayNumber + "::UCPTtempAlarmThreshold", value.ToString());
        }
    }

    public double SpaceAlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoSpaceTemp_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nvoSpaceTemp_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    public double CoolingLoad
    {
        get
        {
            try
            {
                // Cooling load, heating load and Mode all parse the same unit status variable,
                // each taking one field.
                SNVT_hvac_status raf = new SNVT_hvac_status(device.GetVariableValue("nvoUnitStatus_" + displayNumber));
                return raf.Cool_Output;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
    }

    public double HeatingLoad
    {
        get
        {
            try
            {
                SNVT_hvac_status raf = new SNVT_hvac_status(device.GetVariableValue("nvoUnitStatus_" + displayNumber));
                return raf.Heat_Output_Primary;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
    }

    public string Mode
    {
        get
        {
            try
            {
                SNVT_hvac_status raf = new SNVT_hvac_status(device.GetVariableValue("nvoUnitStatus_" + displayNumber));
                // Four mode strings map to words and any other shows "--"; a read or parse failure
                // shows the error flag's text instead.
                switch (raf.Mode)
                {
                    case "HVAC_COOL":
                        return "Cooling";
                    case "HVAC_HEAT":
                        return "Heating";
                    case "HVAC_AUTO":
                        return "Auto";
                    case "HVAC_OFF":
                        return "Off";
                    default:
                        return "--";

                }
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString(); }
        }
    }

    public string FanSpeed
    {
        get
        {
            return device.GetVariableValue("nvoFanSpeed_" + displayNumber);
        }
    }

    public string FanTime
    {
        get
        {
            return device.GetVariableValue("nvoFanRunTime_" + displayNumber);
        }
    }

    public GENERIC_ENUM fanMode
    {
        get
        {
            // Only two fan operation strings are recognised; any other text is reported as Cycle
            // on Cool, and with no try block a read failure reaches the caller.
            switch (device.GetVariableValue(FunctionalBlockName + "::SCPTfanOperation"))
            {
                case "HVF_CONTINUOUS":
                    return new GENERIC_ENUM() { DisplayName = "Continuous", EnumString = "HVF_CONTINUOUS" };
                case "HVF_CYCLE_HEAT":
                    return new GENERIC_ENUM() { DisplayName = "Cycle on Heat", EnumString = "HVF_CYCLE_HEAT" };
                default:
                    return new GENERIC_ENUM() { DisplayName = "Cycle on Cool", EnumString = "HVF_CYCLE_COOL" };
            }
        }
        set
        {
            // The enum string is written directly as the whole value.
            device.SetVariableValue(FunctionalBlockName + "::SCPTfanOperation", value.EnumString);
        }
    }

    public double FanStartDelay
    {
        get
        {
            try
            {
                // Start delay, status limit and alarm delay are configuration properties of the
                // fan speed output.
                return Convert.ToDouble(device.GetVariableValue("nvoFanSpeed_" + displayNumber + "::SCPTdelayTime"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nvoFanSpeed_" + displayNumber + "::SCPTdelayTime", value.ToString());
        }
    }

    public double SFanAlarmSetpoint
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoFanSpeed_" + displayNumber + "::UCPTfanStatusLimit"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nvoFanSpeed_" + displayNumber + "::UCPTfanStatusLimit", value.ToString());
        }
    }

    public double SFanAlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoFanSpeed_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nvoFanSpeed_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }

    //we have to do the internal bitwork here so weaver can just work right.

    public MOTOR_FEEDBACK_TYPES SFanAlarmType
    {
        get
        {
            // The alarm type is a two-bit field at bits 12 and 13 of the block's option bits; the
            // variable is read once for each bit.
            bool bit1 = new cSNVT_State_64BitString(device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions")).GetBit(12);
            bool bit2 = new cSNVT_State_64BitString(device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions")).GetBit(13);
            // Bit 12 clear with bit 13 set gives Fan Switch, bit 12 set with bit 13 clear gives
            // Fan Amps, and both clear or both set give Fan Command; with no try block a parse
            // failure throws.
            if (!bit1 && bit2)
                return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Switch", FirstBit = 0, SecondBit = 1 };
            else if (bit1 && !bit2)
                return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Amps", FirstBit = 1, SecondBit = 0 };
            else return new MOTOR_FEEDBACK_TYPES() { DisplayName = "Fan Command", FirstBit = 0, SecondBit = 0 };
        }
        set
        {
            // Both bits change on one parsed copy and the result of CombineArray is written, so
            // the other option bits keep their values.
            cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));
            bits.SetBit(12, value.FirstBit == 1);
            bits.SetBit(13, value.SecondBit == 1);
            device.SetVariableValue(FunctionalBlockName + "::UCPTlmoOptions", bits.CombineArray());
        }
    }

    public string SFanAlarm
    {
        get
        {
            try
            {
                // The first set bit wins, in the order 2, 34, 38, 50; e.g. with bits 2 and 50 both
                // set only Fan Proof Alarm is shown.
                cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms_" + displayNumber));
                if (bits.GetBit(2))
                    return "Fan Proof Alarm";
                if (bits.GetBit(34))
                    return "Emergency Shutdown";
                if (bits.GetBit(38))
                    return "Fan in Hand Alarm";
                if (bits.GetBit(50))
                    return "Belt Loss Alarm";
                return "Fan Normal";
            }
            catch { return "--"; }
        }
    }

    public double OADamper
    {
        get
        {
            try
            {
                // A parse failure here returns VAR_COMM.Value rather than the error flag number
                // used by the other getters.
                return Convert.ToDouble(device.GetVariableValue("nvoOADamper_" + displayNumber));
            }
            catch { return ERROR_DISPLAY.VAR_COMM.Value; }
        }
    }

    public double OADamperSetpoint
    {
        get
        {
            try
            {
                // The minimum-range configuration property of the damper output serves as this
                // setpoint and is not on the update list.
                return Convert.ToDouble(device.GetVariableValue("nvoOADamper_" + displayNumber + "::SCPTminRnge"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nvoOADamper_" + displayNumber + "::SCPTminRnge", value.ToString());
        }
    }
}
