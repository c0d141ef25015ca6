/*
 * Presents one compressor device object as a bindable view model. Most property getters read a
 * named device variable as a string and convert it for display, and most setters convert a value
 * back and write it to the device. The constructor registers the variables to poll and subscribes
 * to the device's update-complete event, and each completion raises change notifications for the
 * live status properties so bindings read them again. Many options are single bits of one packed
 * options variable, and many alarm limits are fields of one packed setpoint record, so those
 * setters read the whole current value, change one part and write all of it back. Many getters
 * catch read or parse failures and return an error marker instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using WELVOBEX;

public class AirCompressorWidgetV2Updater : INotifyPropertyChanged
{
    /// <summary>
    /// Every device-backed property goes through this object. It is assigned once in the
    /// constructor, and ManagedCompressors is the only member that checks it for null.
    /// </summary>
    public cQ1Device device;

    /// <summary>
    /// Backing list for ManagedCompressors, built on the first read of that property.
    /// AddManagedCompressorDevice adds to it directly, so that property must have been read, or
    /// assigned, before AddManagedCompressorDevice is called.
    /// </summary>
    private ObservableCollection<com.DradaDor.Lon.cLnsDevice> _managedCompressors;

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raised with null event arguments right after each PropertyChanged. One device update
    /// therefore fires it 34 times, once for each name sent by device_VariableUpdateComplete, and
    /// once more for each name sent by a setter.
    /// </summary>
    public event EventHandler Updated;
    /// <summary>
    /// Every notification in this class goes through here, so a subscriber to either event sees the
    /// same sequence of property names. PropertyChanged fires before Updated for each name.
    /// </summary>
    protected void OnPropertyChange(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        if (Updated != null)
        {
            Updated(this, null);
        }
    }
    //---------------------------------------------------------
    public string HubVariableName
    {
        // Name of the device variable whose targets and hubs ManagedCompressors collects.
        get
        {
            return "nviCompInfo";
        }
    }

    public string TargetVariableName
    {
        // Fixed variable name exposed for callers. Nothing shown here reads it.
        get
        {
            return "nvoCompInfo";
        }
    }
    //------------------------------------------------------------------
    public AirCompressorWidgetV2Updater(cQ1Device d)
    {
        //==========Set Device
        device = d;

        // Subscribing here is what makes live values refresh: each completed update calls
        // device_VariableUpdateComplete, which notifies all status properties at once.
        device.VariableUpdateComplete += device_VariableUpdateComplete;

        // These names are queued on the device's update list, so they are refreshed together
        // before each update-complete event. Values read from variables that are not on this list,
        // such as the setpoints, are not refreshed by that event.
        device.LnsStringCommon.AddToUpdateList("nviOccSchedule");
        device.LnsStringCommon.AddToUpdateList("nviOccCmd");
        device.LnsStringCommon.AddToUpdateList("nviOccBypassT");
        device.LnsStringCommon.AddToUpdateList("nvoEnabled");
        device.LnsStringCommon.AddToUpdateList("nvoRunHours");
        device.LnsStringCommon.AddToUpdateList("nvoLoadedHours");
        device.LnsStringCommon.AddToUpdateList("nvokWh");
        device.LnsStringCommon.AddToUpdateList("nviTankSetpoint");
        device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms");

        // nvoDisconnect is polled only when the device program version is above 1. For version 0
        // or 1 it is never added to the list.
        if (d.ProgramVersion > 1)
        {
            device.LnsStringCommon.AddToUpdateList("nvoDisconnect");
        }
    }

    /// <summary>
    /// Notifies only the read-only status and alarm properties, not the configurable setpoints, so
    /// bound setpoint fields show a new value only after they are set or read again. The order of
    /// the names sets the order in which subscribers hear about them.
    /// </summary>
    void device_VariableUpdateComplete(object sender, EventArgs e)
    {
        OnPropertyChange("ScheduledOccupancy");
        OnPropertyChange("BypassMinutes");
        OnPropertyChange("IsEnabled");
        OnPropertyChange("TankSetpoint");
        OnPropertyChange("MotorAlarm");
        OnPropertyChange("DryerAlarm");
        OnPropertyChange("FilterAlarm");
        OnPropertyChange("DryerEnabled");
        OnPropertyChange("DewPointAlarm");
        OnPropertyChange("AcVoltage");
        OnPropertyChange("AcVoltageAlarm");
        OnPropertyChange("DcVoltage");
        OnPropertyChange("DcVoltageAlarm");
        OnPropertyChange("AfterCoolerDP");
        OnPropertyChange("AfterCoolerDPAlarm");
        OnPropertyChange("InterStageDP");
        OnPropertyChange("InterStageDPAlarm");
        OnPropertyChange("CoolantFilterDeltaP");
        OnPropertyChange("CoolantFilterDeltaPAlarm");
        OnPropertyChange("SeparatorDP");
        OnPropertyChange("SeparatorDPAlarm");
        OnPropertyChange("AfterCoolerDeltaT");
        OnPropertyChange("AfterCoolerAlarm");
        OnPropertyChange("AirendTemp");
        OnPropertyChange("AirendTempAlarm");
        OnPropertyChange("CoolantTemp");
        OnPropertyChange("CoolantTempAlarm");
        OnPropertyChange("InletVacuum");
        OnPropertyChange("InletVacuumAlarm");
        OnPropertyChange("ServiceAlarm");
        OnPropertyChange("DryerHeaterTemperatureAlarm");
        OnPropertyChange("SpareDP1Alarm");
        OnPropertyChange("SpareDP2Alarm");
        OnPropertyChange("SpareDP3Alarm");

    }
    //-----------------------------------------------
    public ObservableCollection<com.DradaDor.Lon.cLnsDevice> ManagedCompressors
    {
        get
        {
            // Any exception during building is swallowed, and the field as it stands is returned.
            // Because the field is assigned before the loading calls run, a failure partway
            // through leaves the partly filled list in place, and later reads return it without
            // rebuilding.
            try
            {
                // Builds only once, and only when a device exists. With a null device and no
                // assigned list, the getter returns null.
                if (_managedCompressors == null && device != null)
                {
                    _managedCompressors = new ObservableCollection<com.DradaDor.Lon.cLnsDevice>();

                    // The host device goes in first. AddManagedCompressorDevice compares every
                    // later entry against it and against the entries already in the list, so the
                    // host is never added twice.
                    _managedCompressors.Add(device.LnsDevice);

                    var ncClass = device.LnsStringCommon.GetNetworkVariable(HubVariableName);

                    // Both loads run before TargetVariables and HubVariables are read below,
                    // because those two lists are what the loop then walks.
                    ncClass.LoadTargets(ref device.LnsStringCommon);
                    ncClass.LoadHubs(ref device.LnsStringCommon);

                    // The targets are copied into a list before iterating, so the loop walks a
                    // fixed snapshot.
                    List<com.DradaDor.Lon.cLnsTargetVariable> targetVarList = (from tv in ncClass.TargetVariables select tv).ToList();

                    foreach (com.DradaDor.Lon.cLnsTargetVariable targetVariable in targetVarList)
                    {
                        // Each target becomes a device built from its device name and two handles,
                        // and duplicates are dropped by the add method. For example, two targets
                        // bound to the same device and channel produce a single entry.
                        AddManagedCompressorDevice(new com.DradaDor.Lon.cLnsDevice(targetVariable.DeviceName, targetVariable.DeviceHandleVariableIsOn, targetVariable.ChannelHandleDeviceIsOn));
                    }

                    // Hub variables are processed after the targets, so a device that appears as
                    // both a target and a hub keeps its target-built entry.
                    List<com.DradaDor.Lon.cLnsVariable> lnsVarList = (from h in ncClass.HubVariables select h).ToList();

                    foreach (com.DradaDor.Lon.cLnsVariable hubVariable in lnsVarList)
                    {
                        AddManagedCompressorDevice(new com.DradaDor.Lon.cLnsDevice(hubVariable.DeviceName, hubVariable.DeviceHandleVariableIsOn, hubVariable.ChannelHandleDeviceIsOn));
                    }
                }
            }
            catch { }

            return _managedCompressors;
        }
        set
        {
            // Assigning a list skips the lazy build. Assigning null makes the next read rebuild
            // the list from the device, as long as the device is not null.
            _managedCompressors = value;  
        }
    }

    /// <summary>
    /// Two devices count as the same when both DeviceHandle and ChannelHandleDeviceIsOn match. For
    /// example, handle 7 on channel 2 is rejected if the host or any entry has handle 7 on channel
    /// 2, but handle 7 on channel 3 is added. The host device is checked first, and the list is
    /// scanned only when the host does not match.
    /// </summary>
    public void AddManagedCompressorDevice(com.DradaDor.Lon.cLnsDevice compressorDevice)
    {
        bool alreadyAdded = false;
        if (compressorDevice.DeviceHandle == device.LnsDevice.DeviceHandle && compressorDevice.ChannelHandleDeviceIsOn == device.LnsDevice.ChannelHandleDeviceIsOn)
        {
            alreadyAdded = true;
        }
        else
        {
            // The loop walks a ToList copy, so the collection is not enumerated while it may be
            // changed.
            foreach (com.DradaDor.Lon.cLnsDevice managedCompressor in _managedCompressors.ToList())
            {
                if (compressorDevice.DeviceHandle == managedCompressor.DeviceHandle && compressorDevice.ChannelHandleDeviceIsOn == managedCompressor.ChannelHandleDeviceIsOn)
                {
                    alreadyAdded = true;
                    break;
                }
            }
        }

        if (!alreadyAdded)
        {
            _managedCompressors.Add(compressorDevice);
        }
    }
    //-----------------------------------------------

    //==================GENERAL============
    //===Device ID===
    public double DeviceID
    {
        get
        {
            try
            {
				// Parses the packed Modbus channel record and returns its ID field. Any parse or
				// read failure returns the numeric error flag instead.
				var temp = new UCPTmodbusChannel(device.GetVariableValue("airCompressor::UCPTmodbusChannel"));
                return temp.ID;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            // Read-modify-write: only ID changes, and the other channel fields are kept. The read
            // uses the fixed "airCompressor" prefix, while the write uses device.WhatProgramType,
            // so the two refer to the same variable only when that program type is
            // "airCompressor".
            UCPTmodbusChannel temp;
            temp = new UCPTmodbusChannel(device.GetVariableValue("airCompressor::UCPTmodbusChannel"));
            temp.ID = value;
            device.SetVariableValue(device.WhatProgramType + "::UCPTmodbusChannel", temp.ToString());
        }
    }
    //===Baud Rate===
    public GENERIC_ENUM BaudRate
    {
        get
        {
            try
            {
                // Rounds the stored baud code to an integer and matches it against EnumString. For
                // example, a stored 192.0 becomes "192" and returns the "19200 baud" entry. A code
                // with no entry, or a failure, returns the first entry, 9600 baud.
                int currUserCode;
                var temp = new UCPTmodbusChannel(device.GetVariableValue("airCompressor::UCPTmodbusChannel"));
                foreach (var item in BaudRateEnumCollection.ToList())
                {
                    currUserCode = (int)Math.Round(temp.BaudRate);
                    if (item.EnumString == currUserCode.ToString())
                        return item;
                }
            }
            catch { }
            return BaudRateEnumCollection[0];
        }
        set
        {
            UCPTmodbusChannel temp;
            temp = new UCPTmodbusChannel(device.GetVariableValue("airCompressor::UCPTmodbusChannel"));
            temp.BaudRate = Convert.ToDouble(value.EnumString);
            device.SetVariableValue(device.WhatProgramType + "::UCPTmodbusChannel", temp.ToString());
        }
    }
    public List<GENERIC_ENUM> BaudRateEnumCollection
    {
        get
        {
            // Builds new objects on every call. The entry returned by BaudRate is therefore a
            // different instance from any entry in an earlier list, and only field values can be
            // matched between them.
            return new List<GENERIC_ENUM>()
            {
                new GENERIC_ENUM()
                {
                    EnumString="96",
                    DisplayName="9600 baud",
                },
                new GENERIC_ENUM()
                {
                    EnumString="192",
                    DisplayName="19200 baud",
                },
                new GENERIC_ENUM()
                {
                    EnumString="384",
                    DisplayName="38.4k baud",
                },
                new GENERIC_ENUM()
                {
                    EnumString="576",
                    DisplayName="57.6k baud",
                },
                new GENERIC_ENUM()
                {
                    EnumString="1152",
                    DisplayName="115.2k baud",
                },
                new GENERIC_ENUM()
                {
                    EnumString="2560",
                    DisplayName="256k baud",
                },
            };
        }
    }
    //===Parity===
    public GENERIC_ENUM Parity
    {
        get
        {
            try
            {
                // Same lookup as BaudRate, applied to the parity field. For example, a stored 2.0
                // returns "Even", and an unknown code or a failure returns "None".
                int currUserCode;
                var temp = new UCPTmodbusChannel(device.GetVariableValue("airCompressor::UCPTmodbusChannel"));
                foreach (var item in ParityEnumCollection.ToList())
                {
                    currUserCode = (int)Math.Round(temp.Parity);
                    if (item.EnumString == currUserCode.ToString())
                        return item;
                }
            }
            catch { }
            return ParityEnumCollection[0];
        }
        set
        {
            UCPTmodbusChannel temp;
            temp = new UCPTmodbusChannel(device.GetVariableValue("airCompressor::UCPTmodbusChannel"));
            // Read-modify-write of the channel record. Only Parity changes, and it is written
            // under the program-type prefix.
            temp.Parity = Convert.ToDouble(value.EnumString);
            device.SetVariableValue(device.WhatProgramType + "::UCPTmodbusChannel", temp.ToString());
        }
    }
    public List<GENERIC_ENUM> ParityEnumCollection
    {
        get
        {
            // Codes 0, 1 and 2 are compared as strings with the rounded stored parity value.
            return new List<GENERIC_ENUM>()
            {
                new GENERIC_ENUM()
                {
                    ToolTip="None used",
                    DisplayName="None",
                    EnumString="0"
                },
                new GENERIC_ENUM()
                {
                    ToolTip="Odd parity",
                    DisplayName="Odd",
                    EnumString="1"
                },
                new GENERIC_ENUM()
                {
                    ToolTip="Even parity",
                    DisplayName="Even",
                    EnumString="2"
                }
            };
        }
    }
    //===Stop Bit===
    public GENERIC_ENUM StopBit
    {
        get
        {
            try
            {
                // Stop bits are matched as integer codes, so a stored 15.0 returns "1.5 stop bit".
                // An unknown code or a failure falls back to the first entry, "0.5 stop bit".
                int currUserCode;
                var temp = new UCPTmodbusChannel(device.GetVariableValue("airCompressor::UCPTmodbusChannel"));
                foreach (var item in StopBitEnumCollection.ToList())
                {
                    currUserCode = (int)Math.Round(temp.StopBit);
                    if (item.EnumString == currUserCode.ToString())
                        return item;
                }
            }
            catch { }
            return StopBitEnumCollection[0];
        }
        set
        {
            UCPTmodbusChannel temp;
            temp = new UCPTmodbusChannel(device.GetVariableValue("airCompressor::UCPTmodbusChannel"));
            // Only the StopBit field changes. The code from EnumString, for example "20", is
            // stored as 20.0.
            temp.StopBit = Convert.ToDouble(value.EnumString);
            device.SetVariableValue(device.WhatProgramType + "::UCPTmodbusChannel", temp.ToString());
        }
    }
    public List<GENERIC_ENUM> StopBitEnumCollection
    {
        get
        {
            // The display text is the code divided by ten, for example "5" for 0.5 and "20" for 2
            // stop bits.
            return new List<GENERIC_ENUM>()
            {
                new GENERIC_ENUM()
                {
                    DisplayName="0.5 stop bit",
                    EnumString="5"
                },
                new GENERIC_ENUM()
                {
                    DisplayName="1 stop bit",
                    EnumString="10"
                },
                new GENERIC_ENUM()
                {
                    DisplayName="1.5 stop bit",
                    EnumString="15"
                },
                new GENERIC_ENUM()
                {
                    DisplayName="2 stop bits",
                    EnumString="20"
                }
            };
        }
    }
    //===Enabled===
    public double Enabled
    {
        get
        {
            try
            {
                // Reads bit 9 of the packed options string and reports it as 1.0 or 0. A read or
                // parse failure returns the error flag value.
                cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                if (lmoDebug_h.GetBit(9))
                    return 1.0;
                else
                    return 0;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
            // Writes nothing when the bit already matches. Only an exact 1 counts as on, so 0.5 or
            // 2 clear the bit just as 0 does.
            if (lmoDebug_h.GetBit(9) != (value == 1))
            {
                lmoDebug_h.SetBit(9, value == 1);
                device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", lmoDebug_h.CombineArray());
                // The device is reset only after the bit is set, never after it is cleared, and
                // only when the write actually happened.
                if (lmoDebug_h.GetBit(9))
                    device.LnsDevice.Reset(ref device.LnsStringCommon);
            }
        }
    }
    //===Occupancy Override Max Time===
    public double OccOvrMaxTime
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nviOccCmd::SCPTmanOvrTime"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nviOccCmd::SCPTmanOvrTime", value.ToString());
        }
    }
    //Occupancy Override per Push===
    public double OccOvrPerPush
    {
        get
        {
            try
            {
                // Reads the per-push bypass time that sits on the occupancy command variable. A
                // parse failure returns the error flag value.
                return Convert.ToDouble(device.GetVariableValue("nviOccCmd::SCPTbypassTime"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nviOccCmd::SCPTbypassTime", value.ToString());
        }
    }
    //Failsafe Occupancy
    public GENERIC_ENUM FailsafeOccupancy
    {
        get
        {
            // No try block here, so a read exception reaches the caller. Any text other than the
            // two matched codes, including null, is reported as Occupied.
            string nviOccCmd = device.GetVariableValue("nviOccCmd::SCPTdefOutput");
            switch (nviOccCmd)
            {
                case "OC_UNOCCUPIED":
                    return new GENERIC_ENUM() { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };
                case "OC_STANDBY":
                    return new GENERIC_ENUM() { DisplayName = "Standby", EnumString = "OC_STANDBY" };
                default: //OC_OCCUPIED
                    return new GENERIC_ENUM() { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
            }
        }
        set
        {
            // Writes the raw code, for example "OC_STANDBY", not the display name.
            device.SetVariableValue("nviOccCmd::SCPTdefOutput", value.EnumString);
        }
    }
    //===Occupancy Status===
    public string ScheduledOccupancy
    {
        get
        {
            // Reads nviOccCmd itself, which is on the polled list. Codes other than the four
            // handled are returned unchanged, so an unexpected code shows up raw in the UI.
            string nvoOccCmd = device.GetVariableValue("nviOccCmd");
            switch (nvoOccCmd)
            {
                case "OC_OCCUPIED":
                    return "Occupied";
                case "OC_UNOCCUPIED":
                    return "Unoccupied";
                case "OC_STANDBY":
                    return "Standby";
                case "OC_BYPASS":
                    return "Ovr-Occupied";
                default:
                    return nvoOccCmd;
            }
        }
    }

    public double OccupancyBypassSwitchType
    {
        get
        {
            try
            {
                // Bit 34 of the same options string as Enabled, reported as 1.0 or 0.
                cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                if (lmoDebug_h.GetBit(34))
                    return 1.0;
                else
                    return 0;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            // Unlike Enabled, this always writes, even when the bit already has the requested
            // value.
            cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
            lmoDebug_h.SetBit(34, value == 1);
            device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", lmoDebug_h.CombineArray());
            // After the options write, sends a request naming the index of each object whose
            // programmatic name is "airCompressor". For example, a match at index 2 writes
            // "2,RQ_ENABLE" to nviRequest. With several matches, one request is sent per match, in
            // index order. With no match, none is sent.
            for (int j = 0; j < device.LnsStringCommon.LnsLonMarkObjects.Count; j++)
            {
                if (device.LnsStringCommon.LnsLonMarkObjects[j].ProgrammaticName == "airCompressor")
                {
                    device.SetVariableValue("nviRequest", j + ",RQ_ENABLE");
                }
            }
        }
    }
    //===Occupancy Bypass Minutes===
    public double BypassMinutes
    {
        get
        {
            try
            {
                // Read-only and on the polled list. The catch is empty, so any parse failure falls
                // through to the error flag value.
                return Convert.ToDouble(device.GetVariableValue("nviOccBypassT"));
            }
            catch { }
            return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
        }
    }
    //===Dryer Enabled===
    public double DryerEnableType
    {
        get
        {
            try
            {
                // Bit 8 of the options string, reported as 1.0 or 0. DryerEnabled reads this
                // property to choose which variable decides its answer.
                cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                if (lmoDebug_h.GetBit(8))
                    return 1.0;
                else
                    return 0;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
            // Only an exact 1 sets bit 8. Every other value clears it.
            lmoDebug_h.SetBit(8, value == 1);
            device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", lmoDebug_h.CombineArray());
        }
    }

    public string DryerAlarm
    {
        get
        {
            try
            {
                // Bit 24 of the unit alarm string. A failure returns the ToString of
                // ERROR_FLAG_NUMBER itself, rather than its Value as the numeric getters do.
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                if (nvoNetAlarm_h.GetBit(24))
                    return "Active";
                else
                    return "No Alarm";
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    //Dryer Setpoint
    public double DryerAlarmSetpoint
    {
        get
        {
            try
            {
                // Alarm threshold taken from the dryer pressure variable, parsed with the current
                // culture.
                return Convert.ToDouble(device.GetVariableValue("nvoDryerPress::UCPTpressAlarmThreshold"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoDryerPress::UCPTpressAlarmThreshold", value.ToString());
        }
    }

    public string DryerEnabled
    {
        get
        {
            try           
            {                
                // When bit 8 is set, the answer comes from nvoOccCmd, not from the nviOccCmd that
                // ScheduledOccupancy reads: any text other than "OC_UNOCCUPIED" counts as enabled.
                // If DryerEnableType returns the error flag instead of 1.0, the else branch runs.
                if (DryerEnableType == 1.0)
                {
                    if (device.GetVariableValue("nvoOccCmd") != "OC_UNOCCUPIED")
                        return "Enabled";
                    else
                        return "Disabled";
                }

                else
                {

                    // An exact match on "100.0 1" is required. Other spacing or precision, for
                    // example "100 1", counts as disabled.
                    if (device.GetVariableValue("nvoEnabled") == "100.0 1")
                        return "Enabled";
                    else
                        return "Disabled";
                }
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    public double DewPointAlarmSetpoint
    {
        get
        {
            try
            {
                // High temperature limit on the dew point variable. A parse failure returns the
                // error flag value.
                return Convert.ToDouble(device.GetVariableValue("nvoDewPoint::SCPThighLimTemp"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoDewPoint::SCPThighLimTemp", value.ToString());
        }
    }

    public double DewPointAlarmDelay
    {
        get
        {
            try
            {
                // Alarm delay on the dew point variable, written back as the culture-formatted
                // value.
                return Convert.ToDouble(device.GetVariableValue("nvoDewPoint::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoDewPoint::UCPTalarmDelay", value.ToString());
        }
    }

    public string DewPointAlarm
    {
        get
        {
            try
            {
                // Bit 31 of the unit alarm string.
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                if (nvoNetAlarm_h.GetBit(31))
                    return "Active";
                else
                    return "No Alarm";
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    public string DryerHeaterTemperatureAlarm
    {
        get
        {
            try
            {
                // Bit 46 of the unit alarm string. Like the other Active or No Alarm getters, a
                // failure returns ERROR_FLAG_NUMBER.ToString().
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                if (nvoNetAlarm_h.GetBit(46))
                    return "Active";
                else
                    return "No Alarm";
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    public double DryerHeaterHiAlarmSetpoint
    {
        get
        {
            try
            {
                // High and low dryer heater limits are separate properties on the same variable,
                // each written on its own.
                return Convert.ToDouble(device.GetVariableValue("nvoDryerHtrTemp::SCPThighLimit1"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoDryerHtrTemp::SCPThighLimit1", value.ToString());
        }
    }

    public double DryerHeaterLoAlarmSetpoint
    {
        get
        {
            try
            {
                return Convert.ToDouble(device.GetVariableValue("nvoDryerHtrTemp::SCPTlowLimit1"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoDryerHtrTemp::SCPTlowLimit1", value.ToString());
        }
    }


    public string FilterAlarm
    {
        get
        {
            try
            {
                // Bit 23 of the unit alarm string.
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                if (nvoNetAlarm_h.GetBit(23))
                    return "Active";
                else
                    return "No Alarm";
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    //Filter Setpoint
    public double FilterAlarmSetpoint
    {
        get
        {
            try
            {
                // Pressure threshold on the filter pressure variable.
                return Convert.ToDouble(device.GetVariableValue("nvoFilterPress::UCPTpressAlarmThreshold"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoFilterPress::UCPTpressAlarmThreshold", value.ToString());
        }
    }

    ////Enable Hold Time
    public double EnableHoldTime
    {
        get
        {
            try
            {
                // SCPTpulseValue holds space-separated tokens, and this property is the first one.
                // For example, "30.0 1" reads as 30.
                return Convert.ToDouble(device.GetVariableValue("nvoEnabled::SCPTpulseValue").Split(' ')[0]);
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            // Replaces only the first token and rejoins with single spaces. Setting 45 on "30.0 1"
            // writes "45 1". A null read throws here, since nothing catches it.
            string[] temp = device.GetVariableValue("nvoEnabled::SCPTpulseValue").Split(' ');
            temp[0] = value.ToString();
            device.SetVariableValue("nvoEnabled::SCPTpulseValue", string.Join(" ", temp));
        }
    }

    //Disable Hold Time
    public double DisableHoldTime
    {
        get
        {
            try
            {
                // Second token of the same value. A value with a single token makes the index
                // throw, which the catch turns into the error flag.
                return Convert.ToDouble(device.GetVariableValue("nvoEnabled::SCPTpulseValue").Split(' ')[1]);
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            // Replaces only the second token. Unlike the getter this is not wrapped in a try
            // block, so a value with fewer than two tokens throws to the caller.
            string[] temp = device.GetVariableValue("nvoEnabled::SCPTpulseValue").Split(' ');
            temp[1] = value.ToString();
            device.SetVariableValue("nvoEnabled::SCPTpulseValue", string.Join(" ", temp));
        }
    }

    //Disable Delay
    public double DisableDelay
    {
        get
        {
            try
            {
                // Off delay on the enabled output, parsed with the current culture.
                return Convert.ToDouble(device.GetVariableValue("nvoEnabled::SCPTclOffDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoEnabled::SCPTclOffDelay", value.ToString());
        }
    }
    //Enable Delay
    public double EnableDelay
    {
        get
        {
            try
            {
                // On delay on the enabled output. It is paired with DisableDelay but stored in a
                // separate variable.
                return Convert.ToDouble(device.GetVariableValue("nvoEnabled::SCPTclOnDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoEnabled::SCPTclOnDelay", value.ToString());
        }
    }
    
    //===Is Enabled===
    public string IsEnabled
    {
        get
        {
            // Exact string matches only. Any other text, including a null read, reports "Unknown",
            // and no exception is caught.
            switch (device.GetVariableValue("nvoEnabled"))
            {
                case "100.0 1":
                    return "Yes";
                case "0.0 0":
                    return "No";
                default:
                    return "Unknown";
            }
        }
    }
    //===Is VFD===
    public double IsVfd
    {
        get
        {
            try
            {
                // Bit 3 of the options string, reported as 1.0 or 0.
                cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                if (lmoDebug_h.GetBit(3))
                    return 1.0;
                else
                    return 0;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
            lmoDebug_h.SetBit(3, value == 1);
            device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", lmoDebug_h.CombineArray());
        }
    }

    public string CagiData
    {
        get
        {
            try
            {
            // Returns the raw stored string with no parsing. The catch returns the numeric error
            // flag formatted as text.
            return device.GetVariableValue(device.WhatProgramType + "::UCPTcagiData");
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString();
            }
        }
        set
        {
            device.SetVariableValue(device.WhatProgramType + "::UCPTcagiData", value);
        }
    }


    public string Location
    {
        get
        {
            try
            {
                // An empty or null location falls back to channel and name joined by a dot, for
                // example "Ch1.Comp2". The fallback is only shown and is never written back.
                string tmpStr = device.GetVariableValue("NodeObject::SCPTlocation");
                if (string.IsNullOrEmpty(tmpStr))
                    return device.Channel + "." + device.Name;
                else
                    return tmpStr;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString();
            }
        }
        set
        {
            device.SetVariableValue("NodeObject::SCPTlocation", value);
        }
    }

    //===Tank Setpoint===
    public double TankSetpoint
    {
        get
        {
            try
            {
                // Polled in the constructor, so this refreshes on every update-complete event.
                return Convert.ToDouble(device.GetVariableValue("nviTankSetpoint"));  
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            // Writes the setpoint as a culture-formatted number.
            device.SetVariableValue("nviTankSetpoint", value.ToString());
        }
    }

    //===Compressor Feedback Type===
    public List<GENERIC_ENUM> CompFeedbackTypesEnumCollection
    {
        get
        {
            // Only codes 0, 1 and 3 have entries. Code 2 can be decoded from the bits but has no
            // entry to return.
            return new List<GENERIC_ENUM>()
            {
                new GENERIC_ENUM()
                {
                    DisplayName="Command",
                    EnumString="0"
                },
                new GENERIC_ENUM()
                {
                    DisplayName="Amps",
                    EnumString="1"
                },
                new GENERIC_ENUM()
                {
                    DisplayName="Modbus",
                    EnumString="3"
                }
            };
        }
    }
    public GENERIC_ENUM CompFeedBackType
    {
        get
        {
            try
            {
                int tmpValue = 0;
                cSNVT_State_64BitString lmoOptions_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));

                // The two option bits combine into one code: neither set gives 0, bit 13 alone
                // gives 1, both give 3, and bit 12 alone gives 2. Code 2 has no entry in the
                // collection, so it falls back to "Command" like a failure does.
                bool bit13 = lmoOptions_h.GetBit(13);
                bool bit12 = lmoOptions_h.GetBit(12);

                if (bit12)
                    tmpValue = bit13 ? 3 : 2;
                else if (bit13)
                    tmpValue = 1;

                foreach (var item in CompFeedbackTypesEnumCollection.ToList())
                {
                    if (item.EnumString == tmpValue.ToString())
                        return item;
                }
            }
            catch { }
            return CompFeedbackTypesEnumCollection[0];
        }
        set
        {
            cSNVT_State_64BitString lmoOptions_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
            // Encodes the reverse mapping: "1" sets bit 13 only, "3" sets both bits, and "0"
            // clears both. The whole options string is written back once, after both bits are set.
            if (value.EnumString == "1" || value.EnumString == "3")
                lmoOptions_h.SetBit(13, true);
            else
                lmoOptions_h.SetBit(13, false);

            if (value.EnumString == "2" || value.EnumString == "3")
                lmoOptions_h.SetBit(12, true);
            else
                lmoOptions_h.SetBit(12, false);

            device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", lmoOptions_h.CombineArray());
            // Choosing Modbus feedback writes 0 to the motor alarm limit after the options write,
            // and that is a second device write. Other choices leave the limit unchanged.
            if (value.EnumString == "3")
            {
                // Zero the check amp setting.
                MotorAlarmSetpoint = 0;
                OnPropertyChange("MotorAlarmSetpoint");
            }
            // Both visibility properties depend on the feedback type, so they are notified after
            // every set, whichever type was chosen.
            OnPropertyChange("ShowMotorAlarmSetpoint");
            OnPropertyChange("ShowMotorAlarmDelay");
        }
    }

    public bool ShowMotorAlarmSetpoint
    {
        get
        {
            // Reads the feedback type from the device on each call. The limit is shown only for
            // Amps, code "1".
            return CompFeedBackType.EnumString == "1";
        }
    }

    public bool ShowMotorAlarmDelay
    {
        get
        {
            // Shown for Amps and Modbus, and hidden for Command. It is also hidden when the read
            // fails, because that falls back to Command.
            return CompFeedBackType.EnumString != "0";
        }
    }
    

    //===Motor Alarm Delay===
    public double MotorAlarmDelay
    {
        get
        {
            try
            {
                // Alarm delay on the compressor speed variable.
                return Convert.ToDouble(device.GetVariableValue("nvoCompSpeed::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoCompSpeed::UCPTalarmDelay", value.ToString());
        }
    }
    
    //===Motor Alarm Setpoint===
    public double MotorAlarmSetpoint
    {
        get
        {
            try
            {
                // Status limit on the compressor speed variable. CompFeedBackType writes 0 here
                // when Modbus is chosen.
                return Convert.ToDouble(device.GetVariableValue("nvoCompSpeed::UCPTfanStatusLimit"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoCompSpeed::UCPTfanStatusLimit", value.ToString());
        }
    }
    
    //===Motor Alarm===
    public string MotorAlarm
    {
        get
        {
            try
            {
                // Bit 19 is checked before bit 29, so when both are set only "Motor Failure" is
                // reported. A failure returns the DEV_COMM marker, not the error flag used by the
                // other alarm getters.
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                if (nvoNetAlarm_h.GetBit(19))
                    return "Motor Failure";
                if (nvoNetAlarm_h.GetBit(29))
                    return "Motor In Hand";
                else
                    return "No Motor Alarms";
            }
            catch
            {
                return ERROR_DISPLAY.DEV_COMM.ToString();
            }
        }
    }

    //===Compressor Alarm Delay===
    public double CompressorAlarmDelay
    {
        get
        {
            try
            {
                // Alarm delay on the tank pressure variable.
                return Convert.ToDouble(device.GetVariableValue("nvoTankPressure::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoTankPressure::UCPTalarmDelay", value.ToString());
        }
    }

    //===Compressor Alarm Setpoint===
    public double CompressorAlarmSetpoint
    {
        get
        {
            try
            {
                // Pressure alarm threshold on the tank pressure variable.
                return Convert.ToDouble(device.GetVariableValue("nvoTankPressure::UCPTpressAlarmThreshold"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoTankPressure::UCPTpressAlarmThreshold", value.ToString());
        }
    }

    //===Manifold Setpoint===
    public double ManifoldSetpoint
    {
        get
        {
            try
            {
                // Manifold setpoint. It is not on the polled list, so it is not refreshed by the
                // update event.
                return Convert.ToDouble(device.GetVariableValue("nviMnfdSetpoint"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nviMnfdSetpoint", value.ToString());
        }
    }

    //===Staging is PID Loop===
    public double StagingIsPIDLoop
    {
        get
        {
            try
            {
                // Bit 5 of the options string, reported as 1.0 or 0.
                cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                if (lmoDebug_h.GetBit(5))
                    return 1.0;
                else
                    return 0;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
            lmoDebug_h.SetBit(5, value == 1);
            device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", lmoDebug_h.CombineArray());
        }
    }

    //===System Volume===
    public double SysVolume
    {
        get
        {
            try
            {
                // Nominal volume from the program-type prefixed variable, parsed with the current
                // culture.
                return Convert.ToDouble(device.GetVariableValue(device.WhatProgramType + "::UCPTnomVol_f"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue(device.WhatProgramType + "::UCPTnomVol_f", value.ToString());
        }
    }

    //===Compressor Rotation===
    public double RotationTime
    {
        get
        {
            try
            {
                // Rotation delay, stored under the program-type prefix.
                return Convert.ToDouble(device.GetVariableValue(device.WhatProgramType + "::UCPTrotationDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue(device.WhatProgramType + "::UCPTrotationDelay", value.ToString());
        }
    }


    public double EnableRoation
    {
        get
        {
            try
            {
                // Bit 6 of the options string. RotationTime above is stored separately from this
                // on or off bit.
                cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                if (lmoDebug_h.GetBit(6))
                    return 1.0;
                else
                    return 0;
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            cSNVT_State_64BitString lmoDebug_h = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
            lmoDebug_h.SetBit(6, value == 1);
            device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", lmoDebug_h.CombineArray());
        }
    }

    //===Pressure Alarms===
    public string PressureAlarm
    {
        get
        {
            try
            {
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                // Checks bits 21, 3 and 32 in that order and reports only the first one set. For
                // example, with bits 3 and 32 both set, the result is "Pressure Sensor Failure". A
                // failure returns "--".
                int index = 21; //Pressure Alarm 
                if (nvoNetAlarm_h.GetBit(index))
                    return "Pressure Out of Range";
                index = 3; //Sensor Failure
                if (nvoNetAlarm_h.GetBit(index))
                    return "Pressure Sensor Failure";
                index = 32; //Mnfd Press Sensor -- "Sensors OOR"
                if (nvoNetAlarm_h.GetBit(index))
                    return "No Pressure Sensor";
                return "No Alarms";
                
            }
            catch
            {
                return "--";
            }
        }
    }
    //===Pressure Alarm Threshold===
    public double PressureAlarmThreshold
    {
        get
        {
            try
            {
                // Threshold on the manifold pressure variable.
                return Convert.ToDouble(device.GetVariableValue("nvoMnfdPressure::UCPTpressAlarmThreshold"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoMnfdPressure::UCPTpressAlarmThreshold", value.ToString());
        }
    }
    
    //===Pressure Alarm Delay===
    public double PressureAlarmDelay
    {
        get
        {
            try
            {
                // Alarm delay on the manifold pressure variable.
                return Convert.ToDouble(device.GetVariableValue("nvoMnfdPressure::UCPTalarmDelay"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoMnfdPressure::UCPTalarmDelay", value.ToString());
        }
    }

    public string InletVacuum
    {
        get
        {
            // Returns the device's Modbus reading as text, unchanged.
            return device.FindModbusValue("MBR_INLET_VACUUM");
        }
    }

    public string InletVacuumAlarm
    {
        get
        {
            // Bit 33 of the unit alarm string, checked through the shared helper.
            return GetGenericModbusAlarm(33);
        }
    }

    public double InletVacuumSetpoint
    {
        get
        {
            // No try block: a read or parse failure of the setpoint record reaches the caller. The
            // same holds for every getter and setter in this file that uses UCPTcompAlarmStpnts.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));            
            return cmpAlarms.inletVacuumStpnt;
        }
        set
        {
            // Read-modify-write of the whole record. Two setters run back to back each read the
            // latest stored record, so neither overwrites the other's field, as long as each write
            // has reached the device before the next read.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.inletVacuumStpnt = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts",cmpAlarms.ToString());
        }
    }

    public string CoolantTemp
    {
        get
        {
            // Raw coolant temperature text from the Modbus readings.
            return device.FindModbusValue("MBR_INJ_COOLANT_TEMP");
        }
    }

    public string CoolantTempAlarm
    {
        get
        {
            // Bit 36 of the unit alarm string.
            return GetGenericModbusAlarm(36);
        }
    }

    public double CoolantTempSetpoint
    {
        get
        {
            // Setpoint and threshold are two separate fields of one record and are written
            // independently.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.coolantTempSet;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.coolantTempSet = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public double CoolantTempThreshold
    {
        get
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.coolantTempThres;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.coolantTempThres = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public string AirendTemp
    {
        get
        {
            // Raw airend temperature text.
            return device.FindModbusValue("MBR_AIREND_TEMP");
        }
    }

    public string AirendTempAlarm
    {
        get
        {
            // Bit 35 of the unit alarm string.
            return GetGenericModbusAlarm(35);
        }
    }

    public double AirendTempSetpoint
    {
        get
        {
            // Airend setpoint field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.airendTempSet;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.airendTempSet = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public double AirendTempThreshold
    {
        get
        {
            // Airend threshold field, in the same record as the setpoint.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.airendTempThres;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.airendTempThres = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }


    public string AfterCoolerDeltaT
    {
        get
        {
            // A missing aftercooler reading returns the NULL_VAR text at once, before the ambient
            // value is read.
            string aftACtempStr = device.FindModbusValue("MBR_AFTERCOOLER_TEMP");
            if (aftACtempStr == ERROR_DISPLAY.NULL_VAR.ToString()) return ERROR_DISPLAY.NULL_VAR.ToString();
            string atmAirTempValue = device.FindModbusValue("MBR_AMBIENT_AIR_TEMP");
            // Ambient temperature comes from Modbus first and falls back to a physical input
            // reading. The result is missing only when both sources are missing.
            if (atmAirTempValue == ERROR_DISPLAY.NULL_VAR.ToString())
                atmAirTempValue = device.FindInputValue("AMBIENT_AIR_TEMP");
            if (atmAirTempValue == ERROR_DISPLAY.NULL_VAR.ToString()) return ERROR_DISPLAY.NULL_VAR.ToString(); 
            try
            {
                // Absolute difference, so the order does not matter. For example, an aftercooler
                // at 95 and ambient at 70 give "25", and ambient at 100 gives "5". A reading that
                // is not numeric returns NULL_VAR.
                double tmpValue = Math.Abs(Convert.ToDouble(aftACtempStr) - Convert.ToDouble(atmAirTempValue));
                return tmpValue.ToString();
            }
            catch
            {
                return ERROR_DISPLAY.NULL_VAR.ToString();
            }
        }
    }

    public string AfterCoolerAlarm
    {
        get
        {
            // Bit 40 of the unit alarm string.
            return GetGenericModbusAlarm(40);
        }
    }

    public double AfterCoolerSetpoint
    {
        get
        {
            // The aftercooler temperature setpoint is a separate field from the aftercooler
            // pressure fields further below.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.afterCoolerTempStpnt;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.afterCoolerTempStpnt = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public string SeparatorDP
    {
        get
        {
            // Raw separator pressure drop text.
            return device.FindModbusValue("MBR_SEPERATOR_DP");
        }
    }

    public string SeparatorDPAlarm
    {
        get
        {
            // Bit 37 of the unit alarm string.
            return GetGenericModbusAlarm(37);
        }
    }

    public double SeparatorDPSetpoint
    {
        get
        {
            // Separator setpoint field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.sepPressSet;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.sepPressSet = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public double SeparatorDPThreshold
    {
        get
        {
            // Separator threshold field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.sepPressThres;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.sepPressThres = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public string CoolantFilterDeltaP
    {
        get
        {
            // Needs both coolant pressures, and either one missing returns NULL_VAR before any
            // arithmetic.
            string coolantPressIn = device.FindModbusValue("MBR_COOLANT_IN_PRESS");
            if (coolantPressIn == ERROR_DISPLAY.NULL_VAR.ToString()) return ERROR_DISPLAY.NULL_VAR.ToString();

            string coolantPressOut = device.FindModbusValue("MBR_COOLANT_OUT_PRESS");
            if (coolantPressOut == ERROR_DISPLAY.NULL_VAR.ToString()) return ERROR_DISPLAY.NULL_VAR.ToString();

            try
            {
                // The absolute difference makes the result positive whichever reading is higher.
                // For example, 52.5 and 48 give "4.5".
                double tmpValue = Math.Abs(Convert.ToDouble(coolantPressIn) - Convert.ToDouble(coolantPressOut));
                return tmpValue.ToString();
            }
            catch
            {
                return ERROR_DISPLAY.NULL_VAR.ToString();
            }
        }
    }

    public string CoolantFilterDeltaPAlarm
    {
        get
        {
            // Bit 38 of the unit alarm string.
            return GetGenericModbusAlarm(38);
        }
    }

    public double CoolantFilterDeltaPSetpoint
    {
        get
        {
            // Coolant filter setpoint field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.coolantFilterSet;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.coolantFilterSet = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public double CoolantFilterDeltaPThreshold
    {
        get
        {
            // Coolant filter threshold field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.coolantFilterThres;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.coolantFilterThres = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public string InterStageDP
    {
        get
        {
            // Raw interstage pressure text. Unlike the two delta properties, it is not computed.
            return device.FindModbusValue("MBR_INTERSTAGE_PRESS");
        }
    }

    public string InterStageDPAlarm
    {
        get
        {
            // Bit 39 of the unit alarm string.
            return GetGenericModbusAlarm(39);
        }
    }

    public double InterStageDPSetpoint
    {
        get
        {
            // Interstage setpoint field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.interstageSet;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.interstageSet = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public double InterStageDPThreshold
    {
        get
        {
            // Interstage threshold field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.interstageThres;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.interstageThres = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public string AfterCoolerDP
    {
        get
        {
            // Raw aftercooler pressure text.
            return device.FindModbusValue("MBR_AFTERCOOLER_PRESS");
        }
    }

    public string AfterCoolerDPAlarm
    {
        get
        {
            // Bit 43 of the unit alarm string.
            return GetGenericModbusAlarm(43);
        }
    }

    public double AfterCoolerDPSetpoint
    {
        get
        {
            // Aftercooler pressure setpoint field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.afterCoolerSet;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.afterCoolerSet = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public double AfterCoolerDPThreshold
    {
        get
        {
            // Aftercooler pressure threshold field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.afterCoolerThres;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.afterCoolerThres = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public string DcVoltage
    {
        get
        {
            // Raw DC bus voltage text.
            return device.FindModbusValue("MBR_DC_BUS_VOLTAGE"); 
        }
    }

    public string DcVoltageAlarm
    {
        get
        {
            // Bit 41 of the unit alarm string.
            return GetGenericModbusAlarm(41);
        }
    }

    public double DcVoltageSetpoint
    {
        get
        {
            // DC voltage setpoint field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.dcVoltageSet;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.dcVoltageSet = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public double DcVoltageThreshold
    {
        get
        {
            // DC voltage threshold field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.dcVoltageThres;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.dcVoltageThres = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public string AcVoltage
    {
        get
        {
            // Raw AC voltage text.
            return device.FindModbusValue("MBR_AC_VOLTAGE");
        }
    }

    public string AcVoltageAlarm
    {
        get
        {
            // Bit 42 of the unit alarm string.
            return GetGenericModbusAlarm(42);
        }
    }

    public double AcVoltageSetpoint
    {
        get
        {
            // AC voltage setpoint field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.acVoltageSet;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.acVoltageSet = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    public double AcVoltageThreshold
    {
        get
        {
            // AC voltage threshold field of the record.
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.acVoltageThres;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            cmpAlarms.acVoltageThres = value;
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    /// <summary>
    /// Shared by the Modbus-backed alarm properties. It reports "In Alarm" or "No Alarm" for one
    /// bit of the unit alarm string, and DEV_COMM when that string can't be used.
    /// </summary>
    private string GetGenericModbusAlarm(int indx)
    {
        try
        {
            cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
            // A "?" anywhere in the rebuilt alarm string means at least one position is unknown.
            // In that case every alarm using this helper reports DEV_COMM rather than trusting any
            // single bit.
            if (nvoNetAlarm_h.CombineArray().Contains("?"))
                return ERROR_DISPLAY.DEV_COMM.ToString();
            else
            {
                if (nvoNetAlarm_h.GetBit(indx))
                    return "In Alarm";
                else
                    return "No Alarm";
            }
        }
        catch
        {
            return ERROR_DISPLAY.DEV_COMM.ToString();
        }
    }

    public string ServiceAlarm
    {
        get
        {
            // Bit 45 of the unit alarm string.
            return GetGenericModbusAlarm(45);
        }
    }

    public double ServiceAlarmSetpoint
    {
        get
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            return cmpAlarms.serviceHours;
        }
        set
        {
            UCPTcompAlarmStpnts cmpAlarms = new UCPTcompAlarmStpnts(device.GetVariableValue("airCompressor::UCPTcompAlarmStpnts"));
            // The hours field is an integer, so Convert.ToInt32 rounds half to even: 1500.5 stores
            // 1500 and 1501.5 stores 1502. A value outside the int range throws OverflowException.
            cmpAlarms.serviceHours = Convert.ToInt32(value);
            device.SetVariableValue("airCompressor::UCPTcompAlarmStpnts", cmpAlarms.ToString());
        }
    }

    //Spare DP #1 Alarm

    public string SpareDP1Alarm
    {
        get
        {
            try
            {
                // Bit 47 of the unit alarm string. The spare alarms read their bits directly, so
                // unlike the helper they do not check for "?".
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                if (nvoNetAlarm_h.GetBit(47))
                    return "Active";
                else
                    return "No Alarm";
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    //Spare DP #1 Setpoint
    public double SpareDP1AlarmSetpoint
    {
        get
        {
            try
            {
                // Threshold on the first spare pressure variable.
                return Convert.ToDouble(device.GetVariableValue("nvoSpareDP_1::UCPTpressAlarmThreshold"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoSpareDP_1::UCPTpressAlarmThreshold", value.ToString());
        }
    }


    //Spare DP #2 Alarm

    public string SpareDP2Alarm
    {
        get
        {
            try
            {
                // Bit 48 of the unit alarm string.
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                if (nvoNetAlarm_h.GetBit(48))
                    return "Active";
                else
                    return "No Alarm";
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    //Spare DP #2 Setpoint
    public double SpareDP2AlarmSetpoint
    {
        get
        {
            try
            {
                // Threshold on the second spare pressure variable.
                return Convert.ToDouble(device.GetVariableValue("nvoSpareDP_2::UCPTpressAlarmThreshold"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoSpareDP_2::UCPTpressAlarmThreshold", value.ToString());
        }
    }


    //Spare DP #3 Alarm

    public string SpareDP3Alarm
    {
        get
        {
            try
            {
                // Bit 49 of the unit alarm string.
                cSNVT_State_64BitString nvoNetAlarm_h = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                if (nvoNetAlarm_h.GetBit(49))
                    return "Active";
                else
                    return "No Alarm";
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
            }
        }
    }

    //Spare DP #3 Setpoint
    public double SpareDP3AlarmSetpoint
    {
        get
        {
            try
            {
                // Threshold on the third spare pressure variable. A parse failure returns the
                // error flag value, like the other two spare setpoints.
                return Convert.ToDouble(device.GetVariableValue("nvoSpareDP_3::UCPTpressAlarmThreshold"));
            }
            catch
            {
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }
        set
        {
            device.SetVariableValue("nvoSpareDP_3::UCPTpressAlarmThreshold", value.ToString());
        }
    }
}
