/*
 * Represents one zone of a multi-zone device for WPF binding, selected by a zero-based index; the
 * one-based displayNumber is appended to the zone's variable names. Status values are read from
 * the device when asked, converted to double, and replaced by ERROR_DISPLAY.ERROR_FLAG_NUMBER when
 * reading or parsing fails. Setpoints and load strengths are packed values: their setters read the
 * current value, change one field and write the whole value back. The constructor subscribes to
 * VariableUpdateComplete and adds space temperature and terminal load to the update list, and the
 * first read of TerminalLoad adds five more names. Each completed update re-raises eight status
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using WELVOBEX;
using com.DradaDor.Lon;
using System.Windows;

namespace WpfLnsControlLibrary
{
    public class MultiZoneWidgetV2Updater : INotifyPropertyChanged
    {
        /// <summary>
        /// Zero-based. It is used inside the block names spaceComfortCont[index] and &lt;program
        /// type&gt;[index], while variable names use displayNumber instead.
        /// </summary>
        public int index;
        private WELVOBEX.cQ1Device device;
        private string displayNumber = "1";
        /// <summary>
        /// Cleared only after TerminalLoad's registration block has run to its end.
        /// </summary>
        private bool firstRun = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Allows for an interface call
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Fires PropertyChanged and then Updated, so each device update raises Updated eight times
        /// for this zone.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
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

        public MultiZoneWidgetV2Updater(WELVOBEX.cQ1Device d, int indx)
        {
            device = d;
            index = indx;
            displayNumber = (indx + 1).ToString();

            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);

            device.LnsStringCommon.AddToUpdateList("nvoSpaceTemp_" + displayNumber);
            device.LnsStringCommon.AddToUpdateList("nvoTerminalLoad_" + displayNumber);
        }

        /// <summary>
        /// Refreshes all the properties
        /// </summary>
        private void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            // The setpoints, load strengths, delays and alarm thresholds are not re-raised here,
            // so bound views read them again only through their own bindings.
            OnPropertyChange("ScheduledOccupancy");
            OnPropertyChange("SpaceTemp");
            OnPropertyChange("EffectHtSetPt");
            OnPropertyChange("EffectClSetPt");
            OnPropertyChange("TerminalLoad");
            OnPropertyChange("CoolingLoad");
            OnPropertyChange("HeatingLoad");
            OnPropertyChange("SpaceAlarm");
        }

        // Home
        public string ZoneName
        {
            get
            {
                // Have to search through all the names for "spaceComfortCont[1]"
                List<cLnsLonMarkObject> lonMarkNameList;
                // Scans a snapshot of all LonMark objects. The first one whose programmatic name
                // contains spaceComfortCont[index] supplies the name; if none matches, an empty
                // string is returned.
                lonMarkNameList = device.LnsStringCommon.LnsLonMarkObjects.ToList();
                foreach (cLnsLonMarkObject item in lonMarkNameList)
                {
                    if (item.ProgrammaticName.Contains("spaceComfortCont[" + index.ToString() + "]"))
                    {
                        return item.Name;
                    }
                }
                return string.Empty;
            }
            set
            {
                // Have to search through all the names for "spaceComfortCont[1]"
                List<cLnsLonMarkObject> lonMarkNameList;
                lonMarkNameList = device.LnsStringCommon.LnsLonMarkObjects.ToList();
                foreach (cLnsLonMarkObject item in lonMarkNameList)
                {
                    if (item.ProgrammaticName.Contains("spaceComfortCont[" + index.ToString() + "]"))
                    {
                        // Renames the matched object and passes it to UpdateLonMarkObjectName. If
                        // nothing matches, the setter does nothing.
                        item.Name = value;
                        device.LnsStringCommon.UpdateLonMarkObjectName(item);
                        return;
                    }
                }
            }
        }


        public string ScheduledOccupancy
        {
            get
            {
                string resultString = device.GetVariableValue("nvoOccCmd_" + displayNumber);
                // OC_BYPASS is shown as Ovr-Occupied, and unknown values pass through as raw text.
                // This getter has no try/catch.
                switch (resultString)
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
                        return resultString;
                }
            }
        }

        public double SpaceTemp
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue("nvoSpaceTemp_" + displayNumber));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
        }

        public double EffectHtSetPt
        {
            get
            {
                try
                {
                    // This variable is added to the update list only by the first TerminalLoad
                    // read, not by the constructor.
                    return Convert.ToDouble(device.GetVariableValue("nvoEffectHtSetPt_" + displayNumber));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
        }

        public double EffectClSetPt
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue("nvoEffectClSetPt_" + displayNumber));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
        }

        public double TerminalLoad
        {
            get
            {
                try
                {
                    // If it's the first run there, make sure we're updating the variables we need
                    if (firstRun == true)
                    {
                        // Runs once per instance, on the first TerminalLoad read, adding the
                        // occupancy, effective setpoint and output variables to the update list.
                        // If a call throws, firstRun stays true and the next read tries again.
                        device.LnsStringCommon.AddToUpdateList("nvoOccCmd_" + displayNumber);
                        device.LnsStringCommon.AddToUpdateList("nvoEffectHtSetPt_" + displayNumber);
                        device.LnsStringCommon.AddToUpdateList("nvoEffectClSetPt_" + displayNumber);
                        device.LnsStringCommon.AddToUpdateList("nvoCoolOutput_" + displayNumber);
                        device.LnsStringCommon.AddToUpdateList("nvoHeatOutput_" + displayNumber);
                        firstRun = false;
                    }
                    // Read after the registration step, so a failure in either step returns the
                    // error flag.
                    return Convert.ToDouble(device.GetVariableValue("nvoTerminalLoad_" + displayNumber));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
        }

        public double CoolingLoad
        {
            get
            {
                try
                {
                    // Like the heating output, this variable is registered by TerminalLoad's first
                    // read.
                    return Convert.ToDouble(device.GetVariableValue("nvoCoolOutput_" + displayNumber));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
        }

        public double HeatingLoad
        {
            
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue("nvoHeatOutput_" + displayNumber));                       
                }
                catch 
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER; 
                }
            }
        }




        // Settings

        /// <summary>
        /// Normal occupied heat setpoint, see SCPT 6001
        /// </summary>
        public double OccHeatSetpoint
        {
            get
            {
                try
                {
                    // All six setpoint properties share this one SCPTsetPnts value, addressed as
                    // <program type>[index]::SCPTsetPnts. cSCPTsetPnts is built from the raw
                    // string and exposes each setpoint as a field.
                    cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                    return setpoints.OccHeat;
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER; ;
                }
            }
            set
            {
                // Read-modify-write: the value is read again, one field is replaced, and the whole
                // structure is written back with ToString, so the other five setpoints keep what
                // was read. This is not wrapped in try.
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                setpoints.OccHeat = value;
                device.SetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts", setpoints.ToString());
            }
        }

        /// <summary>
        /// Normal occupied cool setpoint, see SCPT 6001
        /// </summary>
        public double OccCoolSetpoint
        {
            get
            {
                try
                {
                    cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                    return setpoints.OccCool;
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER; ;
                }
            }
            set
            {
                // Only OccCool changes; the rest of the shared structure is written back as it was
                // read.
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                setpoints.OccCool = value;
                device.SetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts", setpoints.ToString());
            }
        }



        /// <summary>
        /// Standby occupied heat setpoint, see SCPT 6001
        /// </summary>
        public double SbyHeatSetpoint
        {
            get
            {
                try
                {
                    cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                    return setpoints.StandbyHeat;
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER; ;
                }
            }
            set
            {
                // Only StandbyHeat changes; the rest of the shared structure is written back as it
                // was read.
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                setpoints.StandbyHeat = value;
                device.SetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts", setpoints.ToString());
            }
        }




        /// <summary>
        /// Standby occupied cool setpoint, see SCPT 6001
        /// </summary>
        public double SbyCoolSetpoint
        {
            get
            {
                try
                {
                    cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                    return setpoints.StandbyCool;
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER; ;
                }
            }
            set
            {
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                setpoints.StandbyCool = value;
                device.SetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts", setpoints.ToString());
            }
        }




        /// <summary>
        /// Normal unoccupied cool setpoint, see SCPT 6001
        /// </summary>
        public double UoccCoolSetpoint
        {
            get
            {
                try
                {
                    cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                    return setpoints.UnOccCool;
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER; ;
                }
            }
            set
            {
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                setpoints.UnOccCool = value;
                device.SetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts", setpoints.ToString());
            }
        }




        /// <summary>
        /// Normal unoccupied heat setpoint, see SCPT 6001
        /// </summary>
        public double UoccHeatSetpoint
        {
            get
            {
                try
                {
                    cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                    return setpoints.UnOccHeat;
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER; ;
                }
            }
            set
            {
                cSCPTsetPnts setpoints = new cSCPTsetPnts(device.GetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts"));
                setpoints.UnOccHeat = value;
                device.SetVariableValue(device.WhatProgramType + "[" + index + "]::SCPTsetPnts", setpoints.ToString());
            }
        }





        public double TLoadChangeOverDelay
        {
            get
            {
                try
                {
                    // Attached to nvoTerminalLoad_n with the :: separator, so it uses
                    // displayNumber rather than the program-type block name.
                    return Convert.ToDouble(device.GetVariableValue("nvoTerminalLoad_" + displayNumber + "::SCPTdelayTime"));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                device.SetVariableValue("nvoTerminalLoad_" + displayNumber + "::SCPTdelayTime", value.ToString());
            }

        }


        public double TLoadFailSafe
        {
            get
            {
                try
                {
                    // Default output of the same terminal load variable, read and written as a
                    // plain number.
                    return Convert.ToDouble(device.GetVariableValue("nvoTerminalLoad_" + displayNumber + "::SCPTdefOutput"));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                device.SetVariableValue("nvoTerminalLoad_" + displayNumber + "::SCPTdefOutput", value.ToString());
            }
        }





        public double HeatStrength
        {
            get
            {
                try
                {
                    // UCPTzoneLoadRanges is a space-separated list, and heat strength is field 1
                    // divided by 2000. Example: 0 1000 0 3000 gives heat 0.5 and cool 1.5. With
                    // fewer than two fields the index throws and the error flag is returned.
                    string zoneLoadRanges = device.GetVariableValue(device.WhatProgramType + "[" + index + "]::UCPTzoneLoadRanges");
                    string[] values = zoneLoadRanges.Split(' ');
                    return (Convert.ToDouble(values[1]) / 2000.0);
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                // Reads the current cool strength first so that the rewrite keeps it. If that read
                // returned the error flag, nothing is written.
                double cool = CoolStrength;
                if (cool == (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER) return;
                // Fields 0 and 2 are always written as 0. Example: value 0.75 with cool 1.5 writes
                // 0 1500 0 3000.
                string strengthString = "0 " + (value * 2000).ToString() + " 0 " + (cool * 2000.0).ToString();
                device.SetVariableValue(device.WhatProgramType + "[" + index + "]::UCPTzoneLoadRanges", strengthString);
            }
        }



        public double CoolStrength
        {
            get
            {
                try
                {
                    string zoneLoadRanges = device.GetVariableValue(device.WhatProgramType + "[" + index + "]::UCPTzoneLoadRanges");
                    string[] values = zoneLoadRanges.Split(' ');
                    // Field 3 divided by 2000. A string with fewer than four fields gives the
                    // error flag.
                    return (Convert.ToDouble(values[3]) / 2000.0);
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                double heat = HeatStrength;
                if (heat == (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER) return;
                // Mirrors the HeatStrength setter with the roles swapped: heat is read again and
                // kept, and value fills field 3.
                string strengthString = "0 " + (heat * 2000).ToString() + " 0 " + (value*2000.0).ToString();
                device.SetVariableValue(device.WhatProgramType + "[" + index + "]::UCPTzoneLoadRanges", strengthString);
            }
        }






        /// <summary>
        /// Return the space  alarm type as a string
        /// </summary>
        // Flags in bit array:
        // 5    Space Temp Hot Alarm
        // 6    Space Temp Cold Alarm
        // 28   No Zone Temp Sensor
        public string SpaceAlarm
        {
            get
            {
                try
                {
                    // Reads the zone's own nvoUnitAlarms_n, not the device-level nvoUnitAlarms
                    // that the compressor master reads.
                    cSNVT_State_64BitString alarmBits = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms_" + displayNumber));

                    // Bits are checked in the order 5, 6, 28, and the first set bit wins. For
                    // example, a zone with bits 5 and 28 set shows the hot alarm.
                    if (alarmBits.GetBit(5)) return "Space Temperature Hot Alarm";
                    if (alarmBits.GetBit(6)) return "Space Temperature Cold Alarm";
                    if (alarmBits.GetBit(28)) return "No Space Sensor Found";

                    return "No Alarms";
                }
                catch
                {
                    // A failed read or parse shows as -- rather than the numeric error flag.
                    return "--";
                }
            }
        }


        public double SpaceAlarmThreshold
        {
            get
            {
                try
                {
                    // The threshold and the delay below are attached to nvoSpaceTemp_n. Their
                    // setters write value.ToString() and do not catch errors.
                    return Convert.ToDouble(device.GetVariableValue("nvoSpaceTemp_" + displayNumber + "::UCPTtempAlarmThreshold"));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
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
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                device.SetVariableValue("nvoSpaceTemp_" + displayNumber + "::UCPTalarmDelay", value.ToString());
            }
        }



    }
}
