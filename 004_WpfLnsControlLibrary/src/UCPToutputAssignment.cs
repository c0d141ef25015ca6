/*
 * Lists the fixed set of output assignments, each a static read-only instance pairing a signed
 * integer value with a constant-style name and a readable label. The constructor is private, so
 * the fields below are the only instances, and callers compare assignments by reference or by
 * Value. Ten user-defined slots take negative values. A null marker and a not-assigned entry take
 * -1 and 0, and the named functions count upward from 1.
 */
using System;

namespace WpfLnsControlLibrary
{
    public sealed class UCPToutputAssignment
    {
        /// <summary>
        /// Same text as the field identifier; returned by ToString.
        /// </summary>
        private readonly String name;
        /// <summary>
        /// Unique across all entries: -127 to -118, then -1, then 0 to 45 with no gaps in that last
        /// run.
        /// </summary>
        private readonly int value;
        /// <summary>
        /// The readable label returned by LogicName. It is empty for every entry from value 30
        /// upward.
        /// </summary>
        private readonly string logicName;
        /// <summary>
        /// Private, so the static fields are the only instances. The argument order is value, name,
        /// label.
        /// </summary>
        private UCPToutputAssignment(int value, String name, string logicname)
        {
            this.name = name;
            this.value = value;
            this.logicName = logicname;
        }

        /// <summary>
        /// The public numeric code. Every value here, from -127 to 45, fits in a signed byte (-128
        /// to 127).
        /// </summary>
        public int Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Returns the constant-style name, such as "FANSPD_1", not the readable label.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Returns an empty string for the pump, boiler, return fan and damper entries from value
        /// 30 onward. For those, ToString gives the only non-empty text.
        /// </summary>
        public string LogicName
        {
            get
            {
                return logicName;
            }
        }
        #region "Getter/Setter Member Variables"

        /// <summary>
        /// USER_OUTPUT_n has value n - 128. USER_OUTPUT_1 gives 1 - 128 = -127 and USER_OUTPUT_10
        /// gives 10 - 128 = -118, so all user slots lie below the -1 and 0 markers.
        /// </summary>
        public static readonly UCPToutputAssignment USER_OUTPUT_1 = new UCPToutputAssignment(-127, "USER_OUTPUT_1", "User Defined 1");
        public static readonly UCPToutputAssignment USER_OUTPUT_2 = new UCPToutputAssignment(-126, "USER_OUTPUT_2", "User Defined 2");
        public static readonly UCPToutputAssignment USER_OUTPUT_3 = new UCPToutputAssignment(-125, "USER_OUTPUT_3", "User Defined 3");
        public static readonly UCPToutputAssignment USER_OUTPUT_4 = new UCPToutputAssignment(-124, "USER_OUTPUT_4", "User Defined 4");
        public static readonly UCPToutputAssignment USER_OUTPUT_5 = new UCPToutputAssignment(-123, "USER_OUTPUT_5", "User Defined 5");
        public static readonly UCPToutputAssignment USER_OUTPUT_6 = new UCPToutputAssignment(-122, "USER_OUTPUT_6", "User Defined 6");
        public static readonly UCPToutputAssignment USER_OUTPUT_7 = new UCPToutputAssignment(-121, "USER_OUTPUT_7", "User Defined 7");
        public static readonly UCPToutputAssignment USER_OUTPUT_8 = new UCPToutputAssignment(-120, "USER_OUTPUT_8", "User Defined 8");
        public static readonly UCPToutputAssignment USER_OUTPUT_9 = new UCPToutputAssignment(-119, "USER_OUTPUT_9", "User Defined 9");
        public static readonly UCPToutputAssignment USER_OUTPUT_10 = new UCPToutputAssignment(-118, "USER_OUTPUT_10", "User Defined 10");

        /// <summary>
        /// Two separate markers: OUT_NULL (-1, "Null Value") and OUT_NOT_USED (0, "Not Assigned").
        /// They are distinct instances, so a check for one does not match the other.
        /// </summary>
        public static readonly UCPToutputAssignment OUT_NULL = new UCPToutputAssignment(-1, "OUT_NULL", "Null Value");
        public static readonly UCPToutputAssignment OUT_NOT_USED = new UCPToutputAssignment(0, "OUT_NOT_USED", "Not Assigned");
        /// <summary>
        /// Fan speeds 1 to 4 take values 1 to 4, and the modulating speed follows at 5.
        /// </summary>
        public static readonly UCPToutputAssignment FANSPD_1 = new UCPToutputAssignment(1, "FANSPD_1", "Fan Speed 1");
        public static readonly UCPToutputAssignment FANSPD_2 = new UCPToutputAssignment(2, "FANSPD_2", "Fan Speed 2");
        public static readonly UCPToutputAssignment FANSPD_3 = new UCPToutputAssignment(3, "FANSPD_3", "Fan Speed 3");
        public static readonly UCPToutputAssignment FANSPD_4 = new UCPToutputAssignment(4, "FANSPD_4", "Fan Speed 4");
        public static readonly UCPToutputAssignment FANSPD_MOD = new UCPToutputAssignment(5, "FANSPD_MOD", "Modulating Fan Speed");
        public static readonly UCPToutputAssignment OSA_DAMPER = new UCPToutputAssignment(6, "OSA_DAMPER", "Outside Air Damper");
        /// <summary>
        /// Each staged group holds four consecutive values. Cooling stage k is 6 + k (stage 3 is
        /// 9), heating stage k is 10 + k (stage 2 is 12), and compressor stage k is 14 + k (stage 4
        /// is 18).
        /// </summary>
        public static readonly UCPToutputAssignment COOL_STG_1 = new UCPToutputAssignment(7, "COOL_STG_1", "Stg1 Cooling");
        public static readonly UCPToutputAssignment COOL_STG_2 = new UCPToutputAssignment(8, "COOL_STG_2", "Stg2 Cooling");
        public static readonly UCPToutputAssignment COOL_STG_3 = new UCPToutputAssignment(9, "COOL_STG_3", "Stg3 Cooling");
        public static readonly UCPToutputAssignment COOL_STG_4 = new UCPToutputAssignment(10, "COOL_STG_4", "Stg4 Cooling");
        public static readonly UCPToutputAssignment HEAT_STG_1 = new UCPToutputAssignment(11, "HEAT_STG_1", "Stg1 Heating");
        public static readonly UCPToutputAssignment HEAT_STG_2 = new UCPToutputAssignment(12, "HEAT_STG_2", "Stg2 Heating");
        public static readonly UCPToutputAssignment HEAT_STG_3 = new UCPToutputAssignment(13, "HEAT_STG_3", "Stg3 Heating");
        public static readonly UCPToutputAssignment HEAT_STG_4 = new UCPToutputAssignment(14, "HEAT_STG_4", "Stg4 Heating");
        public static readonly UCPToutputAssignment COMP_STG_1 = new UCPToutputAssignment(15, "COMP_STG_1", "Stg1 Compressor");
        public static readonly UCPToutputAssignment COMP_STG_2 = new UCPToutputAssignment(16, "COMP_STG_2", "Stg2 Compressor");
        public static readonly UCPToutputAssignment COMP_STG_3 = new UCPToutputAssignment(17, "COMP_STG_3", "Stg3 Compressor");
        public static readonly UCPToutputAssignment COMP_STG_4 = new UCPToutputAssignment(18, "COMP_STG_4", "Stg4 Compressor");
        public static readonly UCPToutputAssignment REV_VALVE = new UCPToutputAssignment(19, "REV_VALVE", "Reversing Valve");
        public static readonly UCPToutputAssignment WATER_PUMP = new UCPToutputAssignment(20, "WATER_PUMP", "Water Pump");
        public static readonly UCPToutputAssignment REHEAT = new UCPToutputAssignment(21, "REHEAT", "Re-Heat");
        /// <summary>
        /// Two-pipe valve stage k is 21 + k, so stage 1 is 22 and stage 4 is 25. This group comes
        /// after REHEAT rather than next to the other staged groups.
        /// </summary>
        public static readonly UCPToutputAssignment TWO_P_V_STG_1 = new UCPToutputAssignment(22, "TWO_P_V_STG_1", "Stg1 2-Pipe Valve");
        public static readonly UCPToutputAssignment TWO_P_V_STG_2 = new UCPToutputAssignment(23, "TWO_P_V_STG_2", "Stg2 2-Pipe Valve");
        public static readonly UCPToutputAssignment TWO_P_V_STG_3 = new UCPToutputAssignment(24, "TWO_P_V_STG_3", "Stg3 2-Pipe Valve");
        public static readonly UCPToutputAssignment TWO_P_V_STG_4 = new UCPToutputAssignment(25, "TWO_P_V_STG_4", "Stg4 2-Pipe Valve");
        /// <summary>
        /// Humidifier and dehumidifier each have a start entry followed by a modulating entry, at
        /// 26/27 and 28/29.
        /// </summary>
        public static readonly UCPToutputAssignment HUM_SS = new UCPToutputAssignment(26, "HUM_SS", "Humdifier Start Cmd");
        public static readonly UCPToutputAssignment HUM_MOD = new UCPToutputAssignment(27, "HUM_MOD", "Humdifier Modulating");
        public static readonly UCPToutputAssignment DEHUM_SS = new UCPToutputAssignment(28, "DEHUM_SS", "De-Humdifier Start Cmd");
        public static readonly UCPToutputAssignment DEHUM_MOD = new UCPToutputAssignment(29, "DEHUM_MOD", "De-Humdifier Modulating");

        /// <summary>
        /// Pumps, isolation valves and boilers come in pairs numbered 1 and 2. PUMP_n_SS is 29 + n
        /// and PUMP_n_MOD is 31 + n, so PUMP_2_MOD is 33.
        /// </summary>
        public static readonly UCPToutputAssignment PUMP_1_SS = new UCPToutputAssignment(30, "PUMP_1_SS", "");
        public static readonly UCPToutputAssignment PUMP_2_SS = new UCPToutputAssignment(31, "PUMP_2_SS", "");
        public static readonly UCPToutputAssignment PUMP_1_MOD = new UCPToutputAssignment(32, "PUMP_1_MOD", "");
        public static readonly UCPToutputAssignment PUMP_2_MOD = new UCPToutputAssignment(33, "PUMP_2_MOD", "");
        public static readonly UCPToutputAssignment ISO_VLV_1 = new UCPToutputAssignment(34, "ISO_VLV_1", "");
        public static readonly UCPToutputAssignment ISO_VLV_2 = new UCPToutputAssignment(35, "ISO_VLV_2", "");
        public static readonly UCPToutputAssignment BOILER_SS_1 = new UCPToutputAssignment(36, "BOILER_SS_1", "");
        public static readonly UCPToutputAssignment BOILER_SS_2 = new UCPToutputAssignment(37, "BOILER_SS_2", "");

        /// <summary>
        /// RETURN_FANSPD_k is 37 + k for k from 1 to 4 (speed 2 is 39), with the modulating entry
        /// at 42. This repeats the layout of the supply fan block at 1 to 5.
        /// </summary>
        public static readonly UCPToutputAssignment RETURN_FANSPD_1 = new UCPToutputAssignment(38, "RETURN_FANSPD_1", "");
        public static readonly UCPToutputAssignment RETURN_FANSPD_2 = new UCPToutputAssignment(39, "RETURN_FANSPD_2", "");
        public static readonly UCPToutputAssignment RETURN_FANSPD_3 = new UCPToutputAssignment(40, "RETURN_FANSPD_3", "");
        public static readonly UCPToutputAssignment RETURN_FANSPD_4 = new UCPToutputAssignment(41, "RETURN_FANSPD_4", "");
        public static readonly UCPToutputAssignment RETURN_FANSPD_MOD = new UCPToutputAssignment(42, "RETURN_FANSPD_MOD", "");

        /// <summary>
        /// The three damper entries close the list. MIN_OSA_DAMPER at 45 is the highest value in
        /// use and is separate from OSA_DAMPER at 6.
        /// </summary>
        public static readonly UCPToutputAssignment RELIEF_DAMPER = new UCPToutputAssignment(43, "RELIEF_DAMPER", "");
        public static readonly UCPToutputAssignment RETURN_DAMPER = new UCPToutputAssignment(44, "RETURN_DAMPER", "");
        public static readonly UCPToutputAssignment MIN_OSA_DAMPER = new UCPToutputAssignment(45, "MIN_OSA_DAMPER", "");

        #endregion
    }
}
