/*
 * Wraps one device so a WPF view can bind to its manifold pressure settings, its compressor
 * rotation settings and its pressure alarm. Each numeric getter reads a named variable from the
 * device when asked, converts it to double, and returns ERROR_DISPLAY.ERROR_FLAG_NUMBER if the
 * read or the conversion throws. The setters write the value back as a string and have no error
 * handling. The constructor subscribes to the device's VariableUpdateComplete event and passes
 * nvoUnitAlarms to AddToUpdateList, so each completed update raises PropertyChanged and Updated
 * for PressureAlarm. It also builds four station updaters over the same device, one for each air
 * station.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using WELVOBEX;
using com.DradaDor.Lon;

namespace WpfLnsControlLibrary
{
    public class AirCompressorMasterWidgetV2Updater : INotifyPropertyChanged
    {
        private WELVOBEX.cQ1Device device;

        /// <summary>
        /// Filled by the constructor with four entries, indices 0 to 3. Each entry shares this
        /// object's device and subscribes to the device's update event itself.
        /// </summary>
        public List<AirCompressorStationWidgetV2Updater> AirStationList;

        /// <summary>
        /// Fixed stems of the device-level hub and target variables. The station updaters append _1
        /// to _4 to the same stems.
        /// </summary>
        public string HubVariableName
        {
            get { return "nviCompInfo"; }
        }

        public string TargetVariableName
        {
            get { return "nvoCompInfo"; }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Allows for an interface call
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Raises PropertyChanged for the named property and then Updated with null event args, so
        /// every call fires Updated once. The handler is copied to a local first, so an unsubscribe
        /// between the null check and the call cannot leave it null.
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

        public AirCompressorMasterWidgetV2Updater(WELVOBEX.cQ1Device d)
        {
            device = d;
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            device.LnsStringCommon.AddToUpdateList("nvoUnitAlarms");

            AirStationList = new List<AirCompressorStationWidgetV2Updater>();

            // Example: i = 2 gives a station that reads variables with the suffix _3 and addresses
            // the block airCompStation[2].
            for (int i = 0; i < 4; i++)
            {
                AirStationList.Add(new AirCompressorStationWidgetV2Updater(device, i));
            }
        }

        /// <summary>
        /// Only PressureAlarm is announced here, so bound settings properties are not re-read when
        /// the device updates.
        /// </summary>
        private void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            OnPropertyChange("PressureAlarm");
        }


        public double ManifoldSetpoint
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue("nviMnfdSetpoint"));
                }
                catch
                {
                    // Returned when GetVariableValue throws or the text is not a number, so the
                    // view gets a sentinel value instead of an exception.
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                device.SetVariableValue("nviMnfdSetpoint", value.ToString());
            }
        }


        /// <summary>
        /// Staging Is PID Loop, Q1 reading, UCPT
        /// </summary>
        public double StagingIsPIDLoop
        {
            get
            {
                try
                {
                    // The UCPTlmoOptions variable is named with the device's program type as a
                    // prefix. Bit 5 of it is exposed as 1 or 0.
                    cSNVT_State_64BitString result = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                    bool bitFlag = result.GetBit(5);
                    if (bitFlag == true)
                        return (double)1;
                    else
                        return (double)0;

                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                // Read-modify-write: only bit 5 changes, and the other bits are written back as
                // they were read. Any value other than exactly 1, such as 0.5, clears the bit.
                // This is not wrapped in try, so read or write failures reach the caller.
                cSNVT_State_64BitString result = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                result.SetBit(5, (value == (double)1) ? true : false);
                device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", result.CombineArray());
            }
        }

        public double SysVolume
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(device.WhatProgramType + "::UCPTnomVol_f"));      
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                device.SetVariableValue(device.WhatProgramType + "::UCPTnomVol_f",  value.ToString());
            }
        }

        public double RotationTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(device.WhatProgramType + "::UCPTrotationDelay"));
                    
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                device.SetVariableValue(device.WhatProgramType + "::UCPTrotationDelay", value.ToString());
            }
        }


         
        /// <summary>
        /// Enable Rotation, Q1 reading UCPT
        /// </summary>
        public double EnableRoation
        {
            get
            {
                try
                {
                    // Uses the same UCPTlmoOptions bit string as StagingIsPIDLoop, but bit 6. Each
                    // of the two setters rewrites the whole string from a fresh read.
                    cSNVT_State_64BitString result = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                    bool bitFlag = result.GetBit(6);
                    if (bitFlag == true)
                        return (double)1;
                    else
                        return (double)0;
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                cSNVT_State_64BitString result = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                result.SetBit(6, (value == (double)1) ? true : false);
                device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", result.CombineArray());
            }
        }


        /// <summary>
        /// Return an alarm as a string
        /// </summary>
        /// 
        //nvoUnitAlarms
        //
        // 3 - Pressure Sensor Failure - Red
        // 21 - Pressure Out of Range - Orange
        // 32 - No Pressure Sensor - 
        //      Orange, system does not function without a
        //      pressure sensor

        public string PressureAlarm
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString result = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));

                    // See Important Points of DS001 ASN expansion report, page 42

                    int port = 21;
                    // Bits are checked in priority order 21, 3, 32, and the first set bit wins.
                    // For example, if bits 3 and 21 are both set, the result is Pressure Out of
                    // Range.
                    if (result.GetBit(port) == true)
                        return "Pressure Out of Range";

                    port = 3;
                    if (result.GetBit(port) == true)
                        return "Pressure Sensor Failure";

                    port = 32;
                    if (result.GetBit(port) == true)
                        return "No Pressure Sensor";

                    return "No Alarms";
                }
                catch
                {
                    // A failed read or parse shows as -- here, not as the numeric error flag the
                    // double properties return.
                    return "--";
                }
            }
        }



        public double PressureAlarmThreshold
        {
            get
            {
                try
                {
                    // Addressed as nvoMnfdPressure::UCPTpressAlarmThreshold, without the
                    // program-type prefix that the rotation settings use.
                    return Convert.ToDouble(device.GetVariableValue("nvoMnfdPressure::UCPTpressAlarmThreshold"));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                device.SetVariableValue("nvoMnfdPressure::UCPTpressAlarmThreshold", value.ToString());
            }
        }


        public double PressureAlarmDelay
        {
            get
            {
                try
                {
                    // Same addressing as the threshold, on the same nvoMnfdPressure variable. The
                    // setter writes value.ToString() and does not catch errors.
                    return Convert.ToDouble(device.GetVariableValue("nvoMnfdPressure::UCPTalarmDelay"));
                }
                catch
                {
                    return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
                }
            }
            set
            {
                device.SetVariableValue("nvoMnfdPressure::UCPTalarmDelay", value.ToString());
            }
        }

   
}
}
