/*
 * Exposes one zone branch of a device, chosen by index, as bindable properties for a widget. The
 * constructor derives a one-based name suffix from the index, registers the branch's variables on
 * the device's update list and subscribes to the device's update-complete event. On each update it
 * re-announces the live status properties through PropertyChanged and Updated. Getters read device
 * variables or their configuration properties by name, parse them, and fall back to an error-flag
 * value when parsing throws. Setters for structured or bit-packed values read the current value,
 * change one field or bit, and write the whole value back so the other fields survive.
 */
using System;
using System.ComponentModel;
using WELVOBEX;
using WpfLnsControlLibrary;

public class AirCompZoneWidgetV2Updater : INotifyPropertyChanged
{
    /// <summary>
    /// Zero-based branch number, used directly as a bit offset into the shared option and alarm bit
    /// strings; displayNumber gives the one-based form for variable names.
    /// </summary>
    public int index; //which branch

    /// <summary>
    /// Index 0 gives "1", so names become e.g. "nvoZnPress_1"; the constructor always replaces this
    /// initial value.
    /// </summary>
    string displayNumber = "1"; //which branch plus 1

    /// <summary>
    /// Every property reads and writes through this device by variable name; it is set once in the
    /// constructor.
    /// </summary>
    cQ1Device device;

    //set up inotify pattern for property updates.
    public event PropertyChangedEventHandler PropertyChanged;
    //and set up an event to notify the widget the update is complete.
    public event EventHandler Updated;

    /// <summary>
    /// Raises PropertyChanged for the name and then Updated, so each call fires both events and the
    /// refresh handler fires Updated five times per device update.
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

        if (Updated != null)
        {
            Updated(this, null);
        }
    }

    //when constructed, setup event to update widget, and add our variables to the update list.
    public AirCompZoneWidgetV2Updater(cQ1Device d, int indx)
    {
        device = d;
        index = indx;

        // Example: indx 2 gives "3", so every registered name ends in "_3".
        displayNumber = (indx + 1).ToString();

        device.VariableUpdateComplete += device_VariableUpdateComplete;

        // Only these variables go on the update list; the configuration properties read below (the
        // "::" names) are read only when a binding asks for them.
        device.LnsStringCommon.AddToUpdateList("nviOccCmdZn_" + displayNumber); //occcmdzn
        device.LnsStringCommon.AddToUpdateList("nvoOccCmdZn_" + displayNumber); //occcmdzn worstcase
        device.LnsStringCommon.AddToUpdateList("nvoZnPress_" + displayNumber); //pressure current
        device.LnsStringCommon.AddToUpdateList("nviBypassT_" + displayNumber); //override run time
        device.LnsStringCommon.AddToUpdateList("nvoZnVlvCmd_" + displayNumber); //valve cmd
        // The alarm variable has no branch suffix, so every branch instance registers the same
        // name and picks out its own bits in PressureAlarm.
        device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms");
    }

    //on update, we're going to tell the UI to update a bunch so we don't have to individually map these things.
    private void device_VariableUpdateComplete(object sender, EventArgs e)
    {
        // Only these five status properties are re-announced on each update; the configuration
        // properties are not announced here.
        OnPropertyChange("ScheduledOccupancy");
        OnPropertyChange("ActiveOccupancy");
        OnPropertyChange("PressureAlarm");
        OnPropertyChange("BranchPressure");
        OnPropertyChange("BranchValveCmd");
    }

    //this stuff handles translating LonMark world to widget world. a text box will update when the 
    //property changes. Most of the time, these values match the values of variables onscreen. In some
    //cases, some bit parsing was needed.

    public string FunctionalBlockName
    {
        get
        {
            // The block name carries no branch index, so UCPTlmoOptions is one bit string shared
            // by all branches, which is why ButtonType and BranchValveIsIso offset their bits by
            // index.
            return device.WhatProgramType.ToString();
        }
    }

    public string ZoneName
    {
        get
        {
            return device.GetVariableValue("nvoZnPress_" + displayNumber + "::SCPTlocation");
        }
        set
        {
            device.SetVariableValue("nvoZnPress_" + displayNumber + "::SCPTlocation", value);
        }
    }

    public string ScheduledOccupancy
    {
        get
        {
            // The raw value is parsed as a SNVT_tod_event and only its current state string is
            // shown; there is no try block, so a read or parse failure reaches the caller.
            return new SNVT_tod_event(device.GetVariableValue("nviOccCmdZn_" + displayNumber)).CurrentState;
        }
    }

    public string ActiveOccupancy
    {
        get
        {
            return device.GetVariableValue("nvoOccCmdZn_" + displayNumber);
        }
    }

    public GENERIC_ENUM FailsafeOccupancy
    {
        get
        {
            // Any current state other than exactly "OC_UNOCCUPIED" is reported as Occupied.
            if (new SNVT_tod_event(device.GetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTdefOutput")).CurrentState == "OC_UNOCCUPIED")
                return new GENERIC_ENUM() { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };
            else return new GENERIC_ENUM() { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
        }
        set
        {
            // Read-modify-write: the stored structure is parsed so that only its state changes and
            // the rest is written back as it was.
            SNVT_tod_event defOutput = new SNVT_tod_event(device.GetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTdefOutput"));
            defOutput.CurrentState = value.EnumString;
            device.SetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTdefOutput", defOutput.ToString());
        }
    }

    public double BypassTime
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviBypassT_" + displayNumber));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            // value.ToString() formats with the current culture, matching the getter's parse.
            device.SetVariableValue("nviBypassT_" + displayNumber, value.ToString());
        }
    }

    public double MaxOverrideTime
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTmanOvrTime"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTmanOvrTime", value.ToString());
        }
    }

    public double OverrideTimeInc
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTbypassTime"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTbypassTime", value.ToString());
        }
    }

    public double IndicatorLightStart
    {
        get
        {
            try
            {
                // Start maps to the divisor of the pulse value, while IndicatorLightFlash maps to
                // the multiplier of the same variable.
                SNVT_muldiv pulse = new SNVT_muldiv(device.GetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTpulseValue"));
                return pulse.Divisor;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            // The stored pulse value is reparsed so the multiplier set through IndicatorLightFlash
            // is kept; with no try block a parse failure throws.
            SNVT_muldiv pulse = new SNVT_muldiv(device.GetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTpulseValue"));
            pulse.Divisor = value;
            device.SetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTpulseValue", pulse.ToString());
        }
    }

    public double IndicatorLightFlash
    {
        get
        {
            try
            {
                SNVT_muldiv pulse = new SNVT_muldiv(device.GetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTpulseValue"));
                return pulse.Multiplier;
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            // Same read-modify-write as IndicatorLightStart, changing only the multiplier.
            SNVT_muldiv pulse = new SNVT_muldiv(device.GetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTpulseValue"));
            pulse.Multiplier = value;
            device.SetVariableValue("nviOccCmdZn_" + displayNumber + "::SCPTpulseValue", pulse.ToString());
        }
    }

    public double ButtonType
    {
        get
        {
            try
            {
                cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));
                // Button flags start at bit 1, one per branch: index 0 reads bit 1, index 3 reads
                // bit 4; the bit is returned as 1 or 0.
                return (bits.GetBit(1 + index) ? 1 : 0);
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));
            // Only exactly 1.0 sets the bit; any other value, the error flag number included,
            // clears it, and SetBit's result is what gets written.
            device.SetVariableValue(FunctionalBlockName + "::UCPTlmoOptions", bits.SetBit(1 + index, (value == 1.0)));
        }
    }

    public double BranchPressureSetpoint
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviZnPressStpt_" + displayNumber));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nviZnPressStpt_" + displayNumber, value.ToString());
        }
    }

    public double BranchPressure
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoZnPress_" + displayNumber));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
    }

    public double BranchValveIsIso
    {
        get
        {
            try
            {
                cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));
                // Valve flags start at bit 5: index 0 reads bit 5, index 2 reads bit 7.
                return (bits.GetBit(5 + index) ? 1 : 0);
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            cSNVT_State_64BitString bits = new cSNVT_State_64BitString(device.GetVariableValue(FunctionalBlockName + "::UCPTlmoOptions"));
            device.SetVariableValue(FunctionalBlockName + "::UCPTlmoOptions", bits.SetBit(5 + index, (value == 1.0)));
            // ValveIsIso is derived from this property, so it is announced by name after the
            // write, which also fires Updated.
            OnPropertyChange("ValveIsIso");
        }
    }

    public string BranchValveCmd
    {
        get
        {
            // Any failure in reading or converting falls to the catch, which returns the error
            // flag's text rather than its numeric Value because this property is a string.
            try
            {
                string percent = new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoZnVlvCmd_" + displayNumber),false);
                // With the valve bit clear the valve shows as two-state: only exactly "100.0" is
                // Open, any other percent is Closed; with the bit set, or if BranchValveIsIso
                // returned the error flag number, the percent is shown with the unit symbol.
                if (BranchValveIsIso == 0.0)
                {
                    return percent == "100.0" ? "Open" : "Closed";
                }
                else
                {
                    // If the symbol is null the null-conditional yields null, and concatenating
                    // null adds nothing, leaving just the percent.
                    return percent + UNIT_SYMBOL.PERCENT?.ToString();
                }

            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString(); }
        }
    }

    public bool ValveIsIso
    {
        get
        {
            // True when the valve bit is clear, the same case in which BranchValveCmd shows Open
            // or Closed; an error flag number from BranchValveIsIso gives false.
            return BranchValveIsIso == 0.0;
        }
    }

    public string PressureAlarm
    {
        get
        {
            try
            {
                // The checks run in order and the first set bit wins, so an out-of-range alarm
                // hides a sensor failure on the same branch.
                cSNVT_State_64BitString alarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                // Example: index 0 checks bit 25 then bit 6; index 2 checks bit 27 then bit 8.
                int offset = this.index + 25;
                if (alarms.GetBit(offset))
                    return "Pressure Out of Range";
                offset = this.index + 6;
                if (alarms.GetBit(offset))
                    return "Pressure Sensor Failure";
                return "No Alarms";
            }
            catch { return "--"; }
        }
    }

    public double PressureAlarmThreshold
    {
        get
        {
            try
            {
                // Threshold and delay are configuration properties of the branch pressure output
                // and are not on the update list.
                return Convert.ToDouble(device.GetVariableValue("nvoZnPress_" + displayNumber + "::UCPTpressAlarmThreshold"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nvoZnPress_" + displayNumber + "::UCPTpressAlarmThreshold", value.ToString());
        }
    }

    public double PressureAlarmDelay
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoZnPress_" + displayNumber + "::UCPTalarmDelay"));
            }
            catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
        }
        set
        {
            device.SetVariableValue("nvoZnPress_" + displayNumber + "::UCPTalarmDelay", value.ToString());
        }
    }
}
