/*
 * Holds EnOcean device profile data and several closed sets of named constants: telegram kinds
 * keyed by their RORG byte, two alarm catalogs, color pairs, a coefficient holder and input signal
 * types. A profile keeps its function and type codes as hex text and turns them into integers
 * again on every read. It also owns a list of data fields, and each field can own a list of
 * enumerated values. Each constant class has a private constructor and exposes only static
 * readonly instances, so code outside the class can create no other values. None of these classes
 * override Equals, so two references are equal only when they are the same instance.
 */
using System;
using System.Collections.Generic;
#pragma warning disable
namespace WpfLnsControlLibrary
{
    public class EnOceanProfile
    {
        /// <summary>
        /// Parses FunctionHex again on every read and never caches the result. Only a lowercase
        /// "0x" prefix is removed, because NumberStyles.HexNumber does not accept a prefix. So
        /// "0x02" gives 2 and "A5" gives 165, but "0X02" fails to parse and gives 0. A null
        /// FunctionHex throws inside the try and also gives 0. So does a value too long for Int32.
        /// Eight hex digits such as "FFFFFFFF" parse as a negative two's-complement number (-1). A
        /// result of 0 can mean either a real code of 0 or a failed parse.
        /// </summary>
        public int FunctionNumber
        {
            get
            {
                try
                {
                    // Copied into a local so that removing the prefix leaves the stored
                    // FunctionHex text unchanged.
                    string hex = this.FunctionHex;
                    if (hex.StartsWith("0x"))
                    {
                        hex = hex.Substring(2);
                    }
                    return Int32.Parse(hex, System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    // This catch swallows every exception, including the NullReferenceException
                    // from a null FunctionHex and the OverflowException from too many digits.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Works the same way as FunctionNumber but reads TypeHex. "0x05" gives 5, while null,
        /// empty, "0X" prefixed or non-hex text gives 0.
        /// </summary>
        public int TypeNumber
        {
            get
            {
                try
                {
                    string hex = this.TypeHex;
                    if (hex.StartsWith("0x"))
                    {
                        hex = hex.Substring(2);
                    }
                    return Int32.Parse(hex, System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Starts as null. Nothing in this class sets it or keeps it consistent with EEP or the hex
        /// fields.
        /// </summary>
        public EnOceanTelegramType TelegramType;
        public string TelegramTitle;
        /// <summary>
        /// Text from which FunctionNumber is derived. It may be stored with or without a lowercase
        /// "0x" prefix.
        /// </summary>
        public string FunctionHex;
        public string FunctionName;
        /// <summary>
        /// Text from which TypeNumber is derived, with the same prefix rule as FunctionHex.
        /// </summary>
        public string TypeHex;
        public string TypeName;
        /// <summary>
        /// Stored separately from TelegramType, FunctionHex and TypeHex. Changing one of those does
        /// not update this string.
        /// </summary>
        public string EEP;
        /// <summary>
        /// Created empty with the profile, so callers can add fields straight away without a null
        /// check. The profile owns this list instance.
        /// </summary>
        public List<EnOceanDatafield> DataFields = new List<EnOceanDatafield>();

    }

    /// <summary>
    /// Describes one value inside a telegram payload. Offset and Size place the value,
    /// RangeMin/RangeMax and ScaleMin/ScaleMax hold paired raw and scaled limits, and the public
    /// fields below carry switch, button and enumeration details. All numeric members default to 0,
    /// and nothing here checks that a minimum is below its maximum. No code in this class uses
    /// these values.
    /// </summary>
    public class EnOceanDatafield
    {
        public string Shortcut { get; set; }
        public string Description { get; set; }
        public int Offset { get; set; }
        public int Size { get; set; }
        public double RangeMin { get; set; }
        public double RangeMax { get; set; }
        public double ScaleMin { get; set; }
        public double ScaleMax { get; set; }

        /// <summary>
        /// These members are public fields, not properties. WPF data binding resolves properties
        /// only, so a binding path cannot reach these members.
        /// </summary>
        public bool IsSwitch;
        public int ButtonStyle;
        public int Button;
        public bool ForceOff;
        /// <summary>
        /// Starts as an empty list owned by this field object. An empty list means no enumerated
        /// values are defined for the field.
        /// </summary>
        public List<EnOceanEnumeration> Enums = new List<EnOceanEnumeration>();
        public bool ForceNoScale;
    }

    /// <summary>
    /// Pairs one raw integer with its text label. Nothing prevents duplicate Value entries in a
    /// field's Enums list.
    /// </summary>
    public class EnOceanEnumeration
    {
        public int Value;
        public string Description;
    }

    /// <summary>
    /// Closed set of telegram kinds. Each instance holds the RORG byte as a number, a short name,
    /// and the same byte as hex text both with and without the "0x" prefix. For example, RPS has
    /// Value 0xF6 (246), Name "RPS", RORG "0xF6" and RORGNumber "F6". This class has no lookup from
    /// a byte or a string back to an instance.
    /// </summary>
    public sealed class EnOceanTelegramType
    {
        /// <summary>
        /// The field name is spelled UNKOWN. Its Value is 0, its RORG is "0x0" and its RORGNumber
        /// is "0", which is one digit where the other entries have two.
        /// </summary>
        public static readonly EnOceanTelegramType UNKOWN = new EnOceanTelegramType(0, "UNKNOWN","0x0","0");
        public static readonly EnOceanTelegramType RPS = new EnOceanTelegramType(0xF6, "RPS", "0xF6","F6");
        public static readonly EnOceanTelegramType ONE_BS = new EnOceanTelegramType(0xD5, "1BS", "0xD5","D5");
        public static readonly EnOceanTelegramType FOUR_BS = new EnOceanTelegramType(0xA5, "4BS", "0xA5","A5");
        public static readonly EnOceanTelegramType VLD = new EnOceanTelegramType(0xD2, "VLD", "0xD2", "D2");
        /// <summary>
        /// The short name is "UTI", not the field name, so ToString and Name give "UTI" for this
        /// instance.
        /// </summary>
        public static readonly EnOceanTelegramType UNI_TEACH = new EnOceanTelegramType(0xD4, "UTI", "0xD4","D4");
        private readonly string name;
        private readonly int value;
        private readonly string rorg;
        private readonly string rorgSmall;

        /// <summary>
        /// The constructor takes its arguments in the order value, name, hex, small. This differs
        /// from the order of the field declarations above.
        /// </summary>
        private EnOceanTelegramType(int value, string name, string hex, string small)
        {
            this.name = name;
            this.value = value;
            this.rorg = hex;
            this.rorgSmall = small;
        }

        /// <summary>
        /// Returns the hex text without the prefix, such as "D2" for VLD, as a string and not as a
        /// number.
        /// </summary>
        public string RORGNumber
        {
            get
            {
                return this.rorgSmall;
            }
        }


        /// <summary>
        /// Returns the short name, so ONE_BS shows as "1BS" and FOUR_BS as "4BS" wherever the
        /// object is turned into text.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public int Value
        {
            get
            {
                return value;
            }
        }

        public string RORG
        {
            get
            {
                return rorg;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }



    }

    /// <summary>
    /// Closed catalog of compressor alarm codes. Each entry holds a numeric index, its display
    /// text, a severity of type ALARM_TYPE, and a flag that is false for every entry shown. The
    /// indices are not contiguous: they run from 0 to 8, skip 9 to 16, and then run from 17 to 48.
    /// This class has no lookup from an index to an entry.
    /// </summary>
    public sealed class ALARM_INFO_COMPRESSOR
    {
        /// <summary>
        /// Index 0 is the entry for a state with no active alarm or alert.
        /// </summary>
        public static readonly ALARM_INFO_COMPRESSOR No_Alarms = new ALARM_INFO_COMPRESSOR(0, "No active alarms or alerts", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO_COMPRESSOR Comp_Pressure_Sensor_Failure = new ALARM_INFO_COMPRESSOR(1, "Compressor Pressure Sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Tank_Pressure_Sensor_Failure = new ALARM_INFO_COMPRESSOR(2, "Tank Pressure Sensor Failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Manifold_Pressure_Sensor_Failure = new ALARM_INFO_COMPRESSOR(3, "Manifold Pressure Sensor Failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Discharge_Temp_Sensor_Failure = new ALARM_INFO_COMPRESSOR(4, "Discharge Temperature Sensor Failure", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Branch_1_Sensor_Failure = new ALARM_INFO_COMPRESSOR(5, "Branch 1 Pressure Sensor Failure", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO_COMPRESSOR Branch_2_Sensor_Failure = new ALARM_INFO_COMPRESSOR(6, "Branch 2 Pressure Sensor Failure", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO_COMPRESSOR Branch_3_Sensor_Failure = new ALARM_INFO_COMPRESSOR(7, "Branch 3 Pressure Sensor Failure", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO_COMPRESSOR Branch_4_Sensor_Failure = new ALARM_INFO_COMPRESSOR(8, "Branch 4 Pressure Sensor Failure", ALARM_TYPE.ALARM, false);
        /// <summary>
        /// The numbering continues at 17, so indices 9 through 16 have no compressor entry.
        /// </summary>
        public static readonly ALARM_INFO_COMPRESSOR Compressor_Failure = new ALARM_INFO_COMPRESSOR(17, "Compressor Failure", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO_COMPRESSOR Compressor_Motor_Failure = new ALARM_INFO_COMPRESSOR(18, "Compressor Motor Failure", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO_COMPRESSOR Tank_Pressure_Out_Of_Range = new ALARM_INFO_COMPRESSOR(19, "Tank Pressure Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Manifold_Pressure_Out_Of_Range = new ALARM_INFO_COMPRESSOR(20, "Manifold Pressure Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR No_Compressor_Pressure = new ALARM_INFO_COMPRESSOR(21, "No Compressor Pressure Sensor", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO_COMPRESSOR General_Filter_Alarm = new ALARM_INFO_COMPRESSOR(22, "Filter Alarm", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO_COMPRESSOR Dryer_Pressure_Alarm = new ALARM_INFO_COMPRESSOR(23, "Dryer Pressure Alarm", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO_COMPRESSOR Branch_1_Pressure_Out_Of_Range = new ALARM_INFO_COMPRESSOR(24, "Branch 1 Pressure Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Branch_2_Pressure_Out_Of_Range = new ALARM_INFO_COMPRESSOR(25, "Branch 2 Pressure Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Branch_3_Pressure_Out_Of_Range = new ALARM_INFO_COMPRESSOR(26, "Branch 3 Pressure Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Branch_4_Pressure_Out_Of_Range = new ALARM_INFO_COMPRESSOR(27, "Branch 4 Pressure Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Compressor_Motor_In_Hand = new ALARM_INFO_COMPRESSOR(28, "Compressor Motor in Hand", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Compressor_Modbus_Alarm = new ALARM_INFO_COMPRESSOR(29, "Modbus Comm Alarm", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR DewPoint_Alarm = new ALARM_INFO_COMPRESSOR(30, "Dew Point High", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR No_Manifold_Pressure = new ALARM_INFO_COMPRESSOR(31, "No Manifold Pressure", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Inlet_Vacuum_High_Alarm = new ALARM_INFO_COMPRESSOR(32, "Inlet Vacuum High", ALARM_TYPE.WARNING, false);
        /// <summary>
        /// Uses index 33, the same number as ALARM_INFO.Emerg_Shutdown_Active. The severity here is
        /// ALARM while the other catalog marks it INFO, so the index alone does not show which
        /// catalog an entry comes from.
        /// </summary>
        public static readonly ALARM_INFO_COMPRESSOR Emerg_Shutdown_Active = new ALARM_INFO_COMPRESSOR(33, "Emergency Shutdown Active", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO_COMPRESSOR AirEnd_Temp_Alarm = new ALARM_INFO_COMPRESSOR(34, "Airend Temperature Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Coolant_Temp_Alarm = new ALARM_INFO_COMPRESSOR(35, "Coolant Temperature Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Separator_Diff_Press_Alarm = new ALARM_INFO_COMPRESSOR(36, "Separator Pressure High", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Coolant_Fltr_Diff_Press_Alarm = new ALARM_INFO_COMPRESSOR(37, "Coolant Filter DP Alarm", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Interstage_Diff_Press_Alarm = new ALARM_INFO_COMPRESSOR(38, "Interstage DP Alarm", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR AfterCooler_Disch_Temp_Alarm = new ALARM_INFO_COMPRESSOR(39, "Aftercooler Discharge Temperature Alarm", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR DC_Bus_Voltage_Alarm = new ALARM_INFO_COMPRESSOR(40, "DC Bus Voltage Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR AC_Voltage_Alarm = new ALARM_INFO_COMPRESSOR(41, "AC Voltage Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR AfterCooler_Disch_Press_Alarm = new ALARM_INFO_COMPRESSOR(42, "Aftercooler Pressure Out of Range", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR IO_In_Override = new ALARM_INFO_COMPRESSOR(43, "Inputs or Outputs are in override", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO_COMPRESSOR Service_Time_Alarm = new ALARM_INFO_COMPRESSOR(44, "Time for Service", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO_COMPRESSOR Dryer_Heater_Out_Of_Range = new ALARM_INFO_COMPRESSOR(45, "Dryer Heater Temperature Out of Range", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO_COMPRESSOR Spare_DP_1_Alarm = new ALARM_INFO_COMPRESSOR(46, "Spare DP 1 High Alarm", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Spare_DP_2_Alarm = new ALARM_INFO_COMPRESSOR(47, "Spare DP 2 High Alarm", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO_COMPRESSOR Spare_DP_3_Alarm = new ALARM_INFO_COMPRESSOR(48, "Spare DP 3 High Alarm", ALARM_TYPE.WARNING, false);

        private readonly int _index;
        private readonly string _display;
        private readonly ALARM_TYPE _type;
        private readonly bool _hasProperties;

        private ALARM_INFO_COMPRESSOR(int index, string display, ALARM_TYPE type, bool hasProperties)
        {
            _index = index;
            _display = display;
            _type = type;
            _hasProperties = hasProperties;
        }


        /// <summary>
        /// Returns the display text, such as "Tank Pressure Out of Range" for index 19.
        /// </summary>
        public override string ToString()
        {
            return _display;
        }

        /// <summary>
        /// Index, Type and HasProperties are methods, not properties, so a WPF binding path cannot
        /// reach them.
        /// </summary>
        public int Index()
        {
            return this._index;
        }

        public ALARM_TYPE Type()
        {
            return this._type;
        }

        /// <summary>
        /// Returns false for every compressor entry defined above.
        /// </summary>
        public bool HasProperties()
        {
            return this._hasProperties;
        }
    }

    /// <summary>
    /// Closed catalog of alarm codes for air-handling, pump and zone equipment, with the same
    /// members as the compressor catalog. The indices span 0 to 50, but two numbers are shared: 1
    /// by Supply_Fan_Proof_Alarm and Primary_Pump_1_Alarm, and 30 by Return_Fan_Proof_Alarm and
    /// Primary_Pump_2_Alarm. An index on its own therefore does not pick a single entry.
    /// HasProperties is true for indices 4, 5, 6, 8, 9, 12 to 17 and 31, and false for all others.
    /// </summary>
    public sealed class ALARM_INFO
    {
        public static readonly ALARM_INFO No_Alarms = new ALARM_INFO(0, "No active alarms or alerts", ALARM_TYPE.INFO, false);
        /// <summary>
        /// Shares index 1 with the next entry. Code that maps an incoming number to an entry has to
        /// choose between the two by some other means.
        /// </summary>
        public static readonly ALARM_INFO Supply_Fan_Proof_Alarm = new ALARM_INFO(1, "Air flow proof failed", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Primary_Pump_1_Alarm = new ALARM_INFO(1, "Primary Pump 1 failed", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Freeze_Stat_Active = new ALARM_INFO(2, "Freeze-stat activated", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Freeze_Protection_Mode_Active = new ALARM_INFO(3, "Mixed air protection active", ALARM_TYPE.INFO, false);
        /// <summary>
        /// The first entry whose HasProperties flag is true. The flagged entries are the ones about
        /// a measured value being too high, too low or out of range.
        /// </summary>
        public static readonly ALARM_INFO Space_Temperature_Value_High = new ALARM_INFO(4, "Space Temperature too hot", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Space_Temperature_Value_Low = new ALARM_INFO(5, "Space temperature too cold", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Space_CO2_Value_High = new ALARM_INFO(6, "Space CO2 level to high", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Space_CO2_Flush_Mode_Active = new ALARM_INFO(7, "CO2 flush mode active", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Space_Humidity_Level_High = new ALARM_INFO(8, "Space humidity to high", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Space_Humidity_Level_Low = new ALARM_INFO(9, "Space humidity to low", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Dehumidification_Mode_Active = new ALARM_INFO(10, "De-humidification mode active", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Humidification_Mode_Active = new ALARM_INFO(11, "Humidification mode active", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Excessive_Cooling_Alarm = new ALARM_INFO(12, "Excessive cooling", ALARM_TYPE.WARNING, true);
        public static readonly ALARM_INFO Insufficient_Cooling_Alarm = new ALARM_INFO(13, "Insufficient cooling", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Excessive_Heating_Alarm = new ALARM_INFO(14, "Excessive heating", ALARM_TYPE.WARNING, true);
        public static readonly ALARM_INFO Insufficient_Heating_Alarm = new ALARM_INFO(15, "Insufficient heating", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Duct_Pressure_Out_Of_Range_Alarm = new ALARM_INFO(16, "Duct pressure out of range", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Duct_Excessive_Pressure_Alarm = new ALARM_INFO(17, "Extreme duct pressure detected", ALARM_TYPE.ALARM, true);
        public static readonly ALARM_INFO Duct_Pressure_Sensor_Failure = new ALARM_INFO(18, "Physical duct pressure sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Water_Temperature_Sensor_Failure = new ALARM_INFO(19, "Physical water temperature sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Space_Temperature_Sensor_Failure = new ALARM_INFO(20, "Physical space temperature sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Space_Humidity_Sensor_Failure = new ALARM_INFO(21, "Physical space humidity sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO CO2_Sensor_Failure = new ALARM_INFO(22, "Physical space CO2 sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO SA_Temperature_Sensor_Failure = new ALARM_INFO(23, "Physical discharge temperature sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO OA_Temperature_Sensor_Failure = new ALARM_INFO(24, "Physical outside temperature sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO OA_Humidity_Sensor_Failure = new ALARM_INFO(25, "Physical outside humidity sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Mixed_Temperature_Sensor_Failure = new ALARM_INFO(26, "Physical mixed temperature sensor failed", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO No_Space_Temperature_Alarm = new ALARM_INFO(27, "No space temperature value found", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Pump_1_Failure = new ALARM_INFO(28, "Pump 1 failed", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Pump_2_Failure = new ALARM_INFO(29, "Pump 2 failed", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Return_Fan_Proof_Alarm = new ALARM_INFO(30, "Return fan failed", ALARM_TYPE.ALARM, false);
        /// <summary>
        /// Shares index 30 with Return_Fan_Proof_Alarm on the line above.
        /// </summary>
        public static readonly ALARM_INFO Primary_Pump_2_Alarm = new ALARM_INFO(30, "Primary Pump 2 failed", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Bldg_Pressure_Out_Of_Range_Alarm = new ALARM_INFO(31, "Building pressure is out of range", ALARM_TYPE.WARNING, true);
        public static readonly ALARM_INFO RA_Temperature_Sensor_Failure = new ALARM_INFO(32, "Physical return air temperature sensor failed", ALARM_TYPE.ALARM, false);
        /// <summary>
        /// Marked INFO here, while the compressor catalog gives index 33 the ALARM severity.
        /// </summary>
        public static readonly ALARM_INFO Emerg_Shutdown_Active = new ALARM_INFO(33, "Emergency shutdown is active", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Excessive_AirFlow_Alarm = new ALARM_INFO(34, "The air flow value is too high", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Insufficient_AirFlow_Alarm = new ALARM_INFO(35, "The air flow value is to low", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO No_AirFlow_Alarm = new ALARM_INFO(36, "No readable air flow sensor", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Supply_Fan_In_Hand = new ALARM_INFO(37, "The supply fan is in hand", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Return_Fan_In_Hand = new ALARM_INFO(38, "The return fan is in hand", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Pump_1_In_Hand = new ALARM_INFO(39, "Pump 1 is in hand", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Pump_2_In_Hand = new ALARM_INFO(40, "Pump 2 is in hand", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Filter_Alarm = new ALARM_INFO(41, "The filter is dirty", ALARM_TYPE.WARNING, false);
        public static readonly ALARM_INFO Box_Damper_Failure = new ALARM_INFO(42, "Box damper is stuck", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO IO_In_Override = new ALARM_INFO(43, "Inputs or Outputs are in override", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Economizer_Enabled = new ALARM_INFO(44, "Economizer has been enabled", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Zone_Ignored_For_Alarm = new ALARM_INFO(45, "Zone data is being ignored", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Cooling_Reset_Active = new ALARM_INFO(46, "Cooling Setpoint in Reset", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Heating_Reset_Active = new ALARM_INFO(47, "Heating Setpoint in Reset", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Duct_Pressure_Reset_Active = new ALARM_INFO(48, "Duct Pressure Setpoint in Reset", ALARM_TYPE.INFO, false);
        public static readonly ALARM_INFO Supply_Fan_Belt_Loss_Alarm = new ALARM_INFO(49, "Supply Fan Belt Failure", ALARM_TYPE.ALARM, false);
        public static readonly ALARM_INFO Return_Fan_Belt_Loss_Alarm = new ALARM_INFO(50, "Return Fan Belt Failure", ALARM_TYPE.ALARM, false);

        private readonly int _index;
        private readonly string _display;
        private readonly ALARM_TYPE _type;
        private readonly bool _hasProperties;

        /// <summary>
        /// Takes its arguments in the same order as ALARM_INFO_COMPRESSOR, so entries can be moved
        /// between the two catalogs without reordering them.
        /// </summary>
        private ALARM_INFO(int index, string display, ALARM_TYPE type, bool hasProperties)
        {
            _index = index;
            _display = display;
            _type = type;
            _hasProperties = hasProperties;
        }


        public override string ToString()
        {
            return _display;
        }

        public int Index()
        {
            return this._index;
        }

        public ALARM_TYPE Type()
        {
            return this._type;
        }

        public bool HasProperties()
        {
            return this._hasProperties;
        }
    }

    /// <summary>
    /// Fixed pairs of WPF colors, each with a base color and a border color. Both instances are
    /// given the same id of 0, so only the instance itself tells them apart. Every color is fully
    /// opaque, with alpha 255.
    /// </summary>
    public sealed class CUSTOM_COLOR
    {
        public static readonly CUSTOM_COLOR SunShineYellow = new CUSTOM_COLOR(0, System.Windows.Media.Color.FromArgb(255, 255, 255, 141), System.Windows.Media.Color.FromArgb(255, 255, 214, 0));
        public static readonly CUSTOM_COLOR BlueGrey = new CUSTOM_COLOR(0, System.Windows.Media.Color.FromArgb(255, 96, 125, 139), System.Windows.Media.Color.FromArgb(255, 69, 90, 100));

        private readonly int id;
        private readonly System.Windows.Media.Color baseValue;
        private readonly System.Windows.Media.Color borderValue;

        private CUSTOM_COLOR(int id, System.Windows.Media.Color value, System.Windows.Media.Color border)
        {
            this.id = id;
            this.baseValue = value;
            this.borderValue = border;
        }

        /// <summary>
        /// System.Windows.Media.Color is a struct, so each read returns a copy and cannot change
        /// the stored color.
        /// </summary>
        public System.Windows.Media.Color BaseValue
        {
            get
            {
                return baseValue;
            }
        }

        public System.Windows.Media.Color BorderValue
        {
            get
            {
                return borderValue;
            }
        }
    }

    /// <summary>
    /// Plain holder of three coefficients. All three default to 0.0, and no code here applies them
    /// or sets the order in which they are used.
    /// </summary>
    public class MathOffset
    {
        public double Multiply;
        public double Divide;
        public double Add;
    }

    /// <summary>
    /// Closed set of universal input signal types. Each instance holds a numeric Index, an Enum
    /// name and a DisplayName. The entries from NUL to PLUG_IN_PRESS_2 use distinct indices, from
    /// -1 up to 126. The range presets after them use negative indices -1 to -6 and reuse the Enum
    /// names SCALED_VOLTAGE or SCALED_AMPERAGE. So Index is not unique, since -1 belongs to both
    /// NUL and _0_10VDC, and neither is Enum.
    /// </summary>
    public sealed class UI_SIGNALTYPE
    {
        public static readonly UI_SIGNALTYPE NUL = new UI_SIGNALTYPE(-1, "NUL", "Null Value");
        public static readonly UI_SIGNALTYPE NOT_USED = new UI_SIGNALTYPE(0, "NOT_USED", "Not Assigned");
        public static readonly UI_SIGNALTYPE DIGITAL_RESISTIVE = new UI_SIGNALTYPE(16, "DIGITAL_RESISTIVE", "Digital Resistive");
        public static readonly UI_SIGNALTYPE THERM_10k_TYPE2 = new UI_SIGNALTYPE(17, "THERM_10k_TYPE2", "10k-2 Thermistor");
        public static readonly UI_SIGNALTYPE THERM_10k_TYPE3 = new UI_SIGNALTYPE(18, "THERM_10k_TYPE3", "10k-3 Thermistor");
        public static readonly UI_SIGNALTYPE THERM_3k = new UI_SIGNALTYPE(19, "THERM_3k", "3k Thermistor");
        public static readonly UI_SIGNALTYPE THERM_TABLE = new UI_SIGNALTYPE(20, "THERM_TABLE", "Custom Thermistor");
        public static readonly UI_SIGNALTYPE SCALED_RESISTIVE = new UI_SIGNALTYPE(21, "SCALED_RESISTIVE", "Custom Scaled Resistive");
        public static readonly UI_SIGNALTYPE PULSE_RESISTIVE = new UI_SIGNALTYPE(22, "PULSE_RESISTIVE", "Pulse Resistive");
        public static readonly UI_SIGNALTYPE DIGITAL_VOLTAGE = new UI_SIGNALTYPE(32, "DIGITAL_VOLTAGE", "Digital Voltage");
        public static readonly UI_SIGNALTYPE SCALED_VOLTAGE = new UI_SIGNALTYPE(37, "SCALED_VOLTAGE", "Custom Scaled Voltage");
        public static readonly UI_SIGNALTYPE DIGITAL_AMPERAGE = new UI_SIGNALTYPE(48, "DIGITAL_AMPERAGE", "Digital Amperage");
        public static readonly UI_SIGNALTYPE SCALED_AMPERAGE = new UI_SIGNALTYPE(53, "SCALED_AMPERAGE", "Custom Scaled Amperage");
        /// <summary>
        /// Both plug-in pressure entries have an empty DisplayName, so code that shows DisplayName
        /// in a list will show blank text for them.
        /// </summary>
        public static readonly UI_SIGNALTYPE PLUG_IN_PRESS_1 = new UI_SIGNALTYPE(125, "PLUG_IN_PRESS_1", "");
        public static readonly UI_SIGNALTYPE PLUG_IN_PRESS_2 = new UI_SIGNALTYPE(126, "PLUG_IN_PRESS_2", "");
        /// <summary>
        /// Range presets keep the generic Enum name but carry their own negative Index. For
        /// example, _4_20mA has Index -6, Enum "SCALED_AMPERAGE" and DisplayName "4-20 mAmps". Its
        /// Enum matches SCALED_AMPERAGE, whose Index is 53.
        /// </summary>
        public static readonly UI_SIGNALTYPE _0_10VDC = new UI_SIGNALTYPE(-1, "SCALED_VOLTAGE", "0-10 Volts");
        public static readonly UI_SIGNALTYPE _2_10VDC = new UI_SIGNALTYPE(-2, "SCALED_VOLTAGE", "2-10 Volts");
        public static readonly UI_SIGNALTYPE _0_5VDC = new UI_SIGNALTYPE(-3, "SCALED_VOLTAGE", "0-5 Volts");
        public static readonly UI_SIGNALTYPE _1_5VDC = new UI_SIGNALTYPE(-4, "SCALED_VOLTAGE", "1-5 Volts");
        public static readonly UI_SIGNALTYPE _0_20mA = new UI_SIGNALTYPE(-5, "SCALED_AMPERAGE", "0-20 mAmps");
        public static readonly UI_SIGNALTYPE _4_20mA = new UI_SIGNALTYPE(-6, "SCALED_AMPERAGE", "4-20 mAmps");
        private readonly string displayName;
        private readonly int value;
        private readonly string name;

        /// <summary>
        /// The name argument is exposed as Enum and logicname as DisplayName. Swapping the two
        /// arguments in a new entry would swap what the user sees with the code name.
        /// </summary>
        private UI_SIGNALTYPE(int value, string name, string logicname)
        {
            this.name = name;
            this.value = value;
            displayName = logicname;
        }

        /// <summary>
        /// The raw code, which is -1 for NUL, 0 for NOT_USED, and between 16 and 126 for the
        /// physical types.
        /// </summary>
        public int Index
        {
            get
            {
                return this.value;
            }
        }
        /// <summary>
        /// Returns the code name string, not a .NET enum value.
        /// </summary>
        public string Enum
        {
            get
            {
                return this.name;
            }
        }
        /// <summary>
        /// The human-readable label. It is empty for the two plug-in pressure entries.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }

    }

}
