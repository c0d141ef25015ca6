/*
 * Reads and writes a device's alarm settings and tests bits in its unit alarm string. Initialize
 * must run first, because every member goes through the stored device. GetAlarms parses the
 * nvoUnitAlarms text so GetAlarmValue can test single positions. Each threshold and delay property
 * is one config-property lookup through cmnLns, keyed by a property name and the network variable
 * it belongs to. Delay properties hold minutes while the device stores seconds, and ToSeconds and
 * ToMinutes convert between them. Getters swallow failures and return an error flag number, false
 * or 0; setters have no try block, so failures reach the caller.
 */
using com.DradaDor.Lon;
using System;
using WpfLnsControlLibrary;

namespace WELVOBEX
{
    public class cAlarms
    {
        /// <summary>
        /// Shared by every threshold and delay property to read and write config values; created
        /// once in the constructor.
        /// </summary>
        private com.DradaDor.Lon.cCommon cmnLns;
        #region Declarations

        /// <summary>
        /// Set only by Initialize. Before that it is null, so getters fall into their catch values
        /// and setters throw.
        /// </summary>
        public cQ1Device device;
        /// <summary>
        /// Parsed result of the last successful GetAlarms; a failed read leaves the previous value,
        /// or null if none succeeded.
        /// </summary>
        private cSNVT_State_64BitString UnitAlarms;
        /// <summary>
        /// Cached by the UseSetpointForDischargeTempAlarm getter. The setter reads it again
        /// before editing it.
        /// </summary>
        private cSNVT_State_64BitString UCPTlmoOptions;
        /// <summary>
        /// Used only to turn the device's ProgramID into the block name that holds UCPTlmoOptions.
        /// </summary>
        private cLnsCommon lns;

        #endregion Declarations

        #region Constructors

        public cAlarms()
        {
            cmnLns = new com.DradaDor.Lon.cCommon();
            lns = new cLnsCommon();
        }

        #endregion Constructors

        #region Methods

        public void Initialize(ref cQ1Device q1Device)
        {
            // The ref parameter only lets the caller pass its variable; the field keeps a
            // reference to the same device object.
            device = q1Device; //Assign your devicee to the communication
        }

        public void GetAlarms()
        {
            // Any failure reading or parsing the variable is ignored and leaves UnitAlarms
            // unchanged.
            try
            {
                UnitAlarms = new cSNVT_State_64BitString(device.GetVariableValue("nvoUnitAlarms"));
                return; //The alarm string was obtained
            }
            catch { }
        }

        public bool GetAlarmValue(int index)
        {
            try
            {
                // The index is zero-based while GetBit is one-based, so index 0 reads the first
                // space-separated token. A null UnitAlarms throws here and yields false.
                return UnitAlarms.GetBit(index + 1);
            }
            catch
            {
                return false;
            }
        }

        //private variables use a lower case for the first letter.
        //public properties use a upper case for the first letter.
        //cooling variables
        public double CoolingThreshold
        {
            get
            {
                try
                {
                    // The value comes back as text and is parsed; a failed read or non-numeric
                    // text returns the error flag number instead.
                    return Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTtempAlarmThreshold", "nvoCoolOutput"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            // Writes value.ToString() as is. Heating and space temp use the same property name,
            // and only the network variable argument tells them apart.
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, value.ToString(), "UCPTtempAlarmThreshold", "nvoCoolOutput");
            }
        }

        public int CoolingDelay
        {
            get
            {
                try
                {
                    // The device stores seconds, so 150 reads back as 2 minutes because ToMinutes
                    // truncates.
                    return ToMinutes(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTalarmDelay", "nvoCoolOutput"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            // Minutes are multiplied by 60 before writing, so 5 is written as 300.
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, ToSeconds(value).ToString(), "UCPTalarmDelay", "nvoCoolOutput");
            }
        }

        //heating variable
        public double HeatingThreshold
        {
            get
            {
                try
                {
                    // Same threshold property as cooling, read from the heat output variable.
                    return Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTtempAlarmThreshold", "nvoHeatOutput"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, value.ToString(), "UCPTtempAlarmThreshold", "nvoHeatOutput");
            }
        }

        public int HeatingDelay
        {
            get
            {
                try
                {
                    // Same seconds-to-minutes path as CoolingDelay, on the heat output variable.
                    return ToMinutes(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTalarmDelay", "nvoHeatOutput"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, ToSeconds(value).ToString(), "UCPTalarmDelay", "nvoHeatOutput");
            }
        }

        //Discharge Air Temp
        public bool UseSetpointForDischargeTempAlarm
        {
            get
            {
                try
                {
                    // Rereads UCPTlmoOptions from the block named after the device's program ID
                    // and caches the parsed tokens in the field.
                    UCPTlmoOptions = new cSNVT_State_64BitString(cmnLns.GetConfigValue("UCPTlmoOptions", ref device.AppDevice, lns.ProgramIdToLonmarkName(device.ProgramID).ToString()));
                    // Air handler programs keep this option at position 22 and every other program
                    // type at position 16, both one-based in the token string.
                    return (device.WhatProgramType == FB_NAMES.AIR_HANDLER ? UCPTlmoOptions.GetBit(22) : UCPTlmoOptions.GetBit(16)); //return setting
                }
                catch
                {
                    return false;
                }
            }
            // There is no try block, so a failed read or write throws to the caller.
            set
            {
                //update
                int bitLocation = device.WhatProgramType == FB_NAMES.AIR_HANDLER ? 22 : 16;
                // The options are read fresh instead of reusing the cached field, so other
                // positions changed since the last get are kept. Only the chosen token is
                // replaced, and the whole string is written back.
                UCPTlmoOptions = new cSNVT_State_64BitString(cmnLns.GetConfigValue("UCPTlmoOptions", ref device.AppDevice, lns.ProgramIdToLonmarkName(device.ProgramID).ToString()));
                cmnLns.SetConfigValue("UCPTlmoOptions", ref device.AppDevice, lns.ProgramIdToLonmarkName(device.ProgramID).ToString(), UCPTlmoOptions.SetBit(bitLocation, value));
            }
        }

        //Space Temp
        public double SpaceTempThreshold
        {
            get
            {
                try
                {
                    // Space temp threshold, on nvoSpaceTemp, with the error flag on any failure.
                    return Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTtempAlarmThreshold", "nvoSpaceTemp"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, value.ToString(), "UCPTtempAlarmThreshold", "nvoSpaceTemp");
            }
        }

        public int SpaceTempDelay
        {
            get
            {
                try
                {
                    return ToMinutes(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTalarmDelay", "nvoSpaceTemp"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, ToSeconds(value).ToString(), "UCPTalarmDelay", "nvoSpaceTemp");
            }
        }

        //Space CO2
        public int SpaceCO2Threshold
        {
            get
            {
                try
                {
                    // The CO2 threshold is parsed as an integer, so text such as "800.5" fails
                    // Convert.ToInt32 and returns the error flag.
                    return Convert.ToInt32(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTco2AlarmThreshold", "nvoCO2"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, value.ToString(), "UCPTco2AlarmThreshold", "nvoCO2");
            }
        }

        public int SpaceCO2Delay
        {
            get
            {
                try
                {
                    return ToMinutes(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTalarmDelay", "nvoCO2"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, ToSeconds(value).ToString(), "UCPTalarmDelay", "nvoCO2");
            }
        }

        //Space Hum
        public double SpaceHumThreshold
        {
            get
            {
                try
                {
                    // The humidity threshold has its own property name but keeps the shared delay
                    // property below.
                    return Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "UCPThumAlarmThreshold", "nvoSpaceRH"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, value.ToString(), "UCPThumAlarmThreshold", "nvoSpaceRH");
            }
        }

        public int SpaceHumDelay
        {
            get
            {
                try
                {
                    return ToMinutes(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTalarmDelay", "nvoSpaceRH"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, ToSeconds(value).ToString(), "UCPTalarmDelay", "nvoSpaceRH");
            }
        }

        //Duct Pressure
        public double DuctPressThreshold
        {
            get
            {
                try
                {
                    // The duct threshold and delay are keyed to the nvoDuctStatPress output.
                    return Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTductAlarmThreshold", "nvoDuctStatPress"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, value.ToString(), "UCPTductAlarmThreshold", "nvoDuctStatPress");
            }
        }

        public int DuctPressDelay
        {
            get
            {
                try
                {
                    return ToMinutes(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTalarmDelay", "nvoDuctStatPress"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, ToSeconds(value).ToString(), "UCPTalarmDelay", "nvoDuctStatPress");
            }
        }

        //Max Duct Pressure
        public double MaxDuctPressThreshold
        {
            get
            {
                try
                {
                    // Unlike the other getters, a failed read returns 0 instead of the error flag
                    // number.
                    return Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "SCPTductStaticPressureLimit", "nvoDuctStatPress"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, value.ToString(), "SCPTductStaticPressureLimit", "nvoDuctStatPress");
            }
        }

        //Bldg St Pressure
        public double BldgPressThreshold
        {
            get
            {
                try
                {
                    // Building pressure reuses the duct alarm threshold property, but on the
                    // nviBldgStatPress input variable.
                    return Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTductAlarmThreshold", "nviBldgStatPress"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, value.ToString(), "UCPTductAlarmThreshold", "nviBldgStatPress");
            }
        }

        public int BldgPressDelay
        {
            get
            {
                try
                {
                    // Same minutes conversion, keyed to nviBldgStatPress.
                    return ToMinutes(cmnLns.GetConfigValue(ref device.AppDevice, "UCPTalarmDelay", "nviBldgStatPress"));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                //update
                cmnLns.SetConfigValue(ref device.AppDevice, ToSeconds(value).ToString(), "UCPTalarmDelay", "nviBldgStatPress");
            }
        }

        /// <summary>
        /// Convert minutes to seconds.
        /// </summary>
        /// <param name="i">minutes</param>
        /// <returns></returns>
        private int ToSeconds(int i)
        {
            // For example, 3 minutes becomes 180 seconds.
            return (int)(i * 60);
        }

        /// <summary>
        /// Convert seconds to minutes.
        /// </summary>
        /// <param name="i">Convert Seconds to minutes</param>
        /// <returns></returns>
        private int ToMinutes(string i)
        {
            // Integer division truncates, so 119 seconds gives 1 minute. Non-numeric or decimal
            // text throws, and every calling getter catches that.
            return Convert.ToInt32(i) / 60;
        }

        #endregion Methods
    }
}
