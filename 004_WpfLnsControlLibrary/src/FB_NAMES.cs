/*
 * Defines a closed set of device models, each a static read-only instance with a numeric value, a
 * short object name, a program ID string, a display title and four capability flags. The
 * constructor is private, so the static fields below are the only instances; callers compare
 * models by reference and read their traits through the properties. Several models share one name,
 * so ToString alone cannot single out a model. The program IDs differ across the entries, and one
 * model also carries an alternate ID.
 */
using System;

namespace WpfLnsControlLibrary
{
    public sealed class FB_NAMES
    {
        /// <summary>
        /// Returned by ToString. Several entries repeat it, for example "nbis" for values 11 and 12
        /// and "NodeObject" for 29, 31 and 32, and it is empty for OEM.
        /// </summary>
        private readonly string name;
        /// <summary>
        /// Set from the first constructor argument. Values run 0 to 9 and 11 to 33 in the entries
        /// below, and no two entries share one.
        /// </summary>
        private readonly int value;
        private readonly string pid;
        private readonly string apid;
        private readonly string title;
        /// <summary>
        /// The four flags are set independently. Every entry with hasIO false also has the other
        /// three false, while NBIS_16 (value 32) has IO but no registers.
        /// </summary>
        private readonly bool hasIO;
        private readonly bool hasOptionBoard;
        private readonly bool hasRegs;
        private readonly bool hasLmoOptions;

        /// <summary>
        /// Private, so no code outside this class can add a model. The argument order is value,
        /// name, program ID, title, which is not the field order. altPid defaults to an empty
        /// string, so AltProgramId is never null for entries that omit it.
        /// </summary>
        private FB_NAMES(int value, string name, string p, string title, 
            bool hasIO, bool hasOptionBoard, bool hasRegs, bool hasLmoOptions, 
            string altPid = "")
        {
            this.name = name;
            this.value = value;
            this.pid = p;
            this.title = title;
            this.hasIO = hasIO;
            this.hasOptionBoard = hasOptionBoard;
            this.hasRegs = hasRegs;
            this.hasLmoOptions = hasLmoOptions;
            this.apid = altPid;
        }

        public string Title
        {
            get
            {
                return this.title;
            }
        }
        /// <summary>
        /// Gives the short object name, not the title. For OEM this is an empty string, and entries
        /// such as 15 and 16 return equal strings.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Tells apart models that share a name: MULTI_ZONE and MULTI_ZONE_Q2 both report
        /// spaceComfortCont but have different program IDs. OEM's program ID is empty.
        /// </summary>
        public string ProgramId
        {
            get
            {
                return this.pid;
            }
        }

        /// <summary>
        /// Second program ID that also maps to this model. Only ELLALIX_LIGHT_CONTROLLER sets a
        /// non-empty value. Matching code that checks both IDs must skip the empty string, or every
        /// model without an alternate would match an empty ID.
        /// </summary>
        public string AltProgramId
        {
            get
            {
                return this.apid;
            }
        }

        public bool HasIO
        {
            get
            {
                return this.hasIO;
            }
        }
        public bool HasOptionBoard
        {
            get
            {
                return this.hasOptionBoard;
            }
        }
        public bool HasRegisters
        {
            get
            {
                return this.hasRegs;
            }
        }
        /// <summary>
        /// True only for values 1, 2, 3, 6, 7, 9, 13, 20, 26 and 30 among the entries below.
        /// </summary>
        public bool HasLmoOptions
        {
            get
            {
                return this.hasLmoOptions;
            }
        }

        #region "Getter/Setter Member Variables"

        /// <summary>
        /// Value 0 with an empty name and an empty program ID, yet its IO, option board and
        /// register flags are set.
        /// </summary>
        public static readonly FB_NAMES OEM = new FB_NAMES(0, String.Empty, String.Empty, "OEM Type- ", true, true, true, false);
        public static readonly FB_NAMES HEAT_PUMP = new FB_NAMES(1, "heatPump", "8000C350338404", "Heat Pump Unit- ", true, true, true, true);
        public static readonly FB_NAMES ROOF_TOP = new FB_NAMES(2, "roofTopUnit", "8000C3501E8404", "Roof Top Unit- ", true, true, true, true);
        public static readonly FB_NAMES FAN_COIL = new FB_NAMES(3, "fanCoilUnit", "8000C350148404", "Fan Coil Unit- ", true, true, true, true);
        public static readonly FB_NAMES PID_CONTROLLER = new FB_NAMES(4, "PidCntr", "9000C305008604", "PID Controller- ", true, true, true, false);
        public static readonly FB_NAMES NET_STAT = new FB_NAMES(5, "Input_Counter", "9000C301288604", "NetStat- ", true, true, true, false);
        public static readonly FB_NAMES AIR_HANDLER = new FB_NAMES(6, "dischargeAirCont", "8000C3560A8404", "Air Handling Unit- ", true, true, true, true);
        public static readonly FB_NAMES HHW = new FB_NAMES(7, "pumpController", "8000C351148404", "Heating Water- ", true, false, true, true);
        public static readonly FB_NAMES IRRIGATION = new FB_NAMES(8, "irrigationObject", "9000C305508604", "Irrigation- ", true, false, true, false);
        public static readonly FB_NAMES VAV = new FB_NAMES(9, "vavUnit", "8000C3500A8604", "Variable Air Volume- ", true, true, true, true);

        /// <summary>
        /// Same name and title as the next entry but a different program ID and value. Equality is
        /// by reference, so the two are distinct models.
        /// </summary>
        public static readonly FB_NAMES NBIS_8_8_old = new FB_NAMES(11, "nbis", "9000C3050A8304", "NS 8 Input, 8 Output- ", true, false, true, false);
        public static readonly FB_NAMES NBIS_8_8 = new FB_NAMES(12, "nbis", "904C2C050A8304", "NS 8 Input, 8 Output- ", true, false, true, false);
        public static readonly FB_NAMES AIR_COMP = new FB_NAMES(13, "airCompressor", "9000C3C81A8404", "Air Compressor- ", true, false, true, true);
        public static readonly FB_NAMES AIR_COMP_BRANCH = new FB_NAMES(14, "airCmprBranch", "9000C3C81C8404", "Air Compressor Branch- ", true, false, true, false);
        public static readonly FB_NAMES MULTI_ZONE = new FB_NAMES(15, "spaceComfortCont", "8000C355008404", "Multi-Zone Controller- ", true, false, true, false);
        public static readonly FB_NAMES MULTI_ZONE_Q2 = new FB_NAMES(16, "spaceComfortCont", "8000C355008604", "Multi-Zone Controller- ", true, false, true, false);
        public static readonly FB_NAMES UNIT_VENT = new FB_NAMES(17, "unitVentilator", "8000C355058404", "Unit Ventilator Controller- ", true, false, true, false);
        public static readonly FB_NAMES AIR_COMP_MASTER = new FB_NAMES(18, "cmpStationMaster", "9000C3C81B8404", "Air Compressor Station Master- ", true, false, true, false);
        public static readonly FB_NAMES BTU_METER = new FB_NAMES(19, "btuMeter", "9000C30A5A8404", "BTU Meter- ", true, false, true, false);
        public static readonly FB_NAMES NRG_MANAGER = new FB_NAMES(20, "energyManager", "8000C3140A8404", "Energy Manager - ", true, false, true, true);
        public static readonly FB_NAMES STAGE_CONTROLLER = new FB_NAMES(21, "stagedOutput", "9000C305038404", "Stage Controller - ", true, false, true, false);

        /// <summary>
        /// The two gateway entries share the name eoMangerObject and have all flags false. Only
        /// their value and program ID tell them apart.
        /// </summary>
        public static readonly FB_NAMES NBIS_EO_GATEWAY = new FB_NAMES(22, "eoMangerObject", "804C2C47008404", "EnOcean Gateway - ", false, false, false, false);
        public static readonly FB_NAMES ELLALIX_EO_GATEWAY = new FB_NAMES(23, "eoMangerObject", "9000C347008604", "EnOcean Gateway - ", false, false, false, false);

        public static readonly FB_NAMES NBIS_LIGHT_CONTROLLER = new FB_NAMES(24, "eoManagerObject", "904C2C22000604", "EnOcean Lighting Controller - ", false, false, false, false);
        /// <summary>
        /// Passes the optional ninth argument. ROTATION below passes an empty string explicitly,
        /// which gives the same result as omitting it.
        /// </summary>
        public static readonly FB_NAMES ELLALIX_LIGHT_CONTROLLER = new FB_NAMES(25, "eoManagerObject", "9000C322000404", "Lighting Controller - ", false, false, false, false, "9000C322008404");
        public static readonly FB_NAMES ROTATION = new FB_NAMES(26, "unitRotationCnt", "9000C301248404", "Rotation Controller - ", true, false, true, true, "");
        public static readonly FB_NAMES NBIS_LIGHT_CONTROLLER_HVAC = new FB_NAMES(27, "eoManagerObject", "904C2C22008104", "EnOcean Lighting Controller w/HVAC - ", false, false, false, false);
        public static readonly FB_NAMES NBIS_LIGHT_CONTROLLER_DIM = new FB_NAMES(28, "eoManagerObject", "904C2C22008404", "EnOcean Dimmable Lighting Controller - ", false, false, false, false);
        public static readonly FB_NAMES ELLALIX_MODBUS_GATEWAY = new FB_NAMES(29, "NodeObject", "9000C347008404", "Modbus Gateway - ", false, false, false, false);
        public static readonly FB_NAMES CHW = new FB_NAMES(30, "pumpController", "8000C350288404", "Chilled Water- ", true, false, true, true);
        public static readonly FB_NAMES XLV3 = new FB_NAMES(31, "NodeObject", "9000C305468404", "LED Driver- ", true, false, true, false);
        /// <summary>
        /// The title ends in a plain space rather than the "- " that most titles end with.
        /// </summary>
        public static readonly FB_NAMES NBIS_16 = new FB_NAMES(32, "NodeObject", "904C2C05188304", "NBIS 16 Input ", true, false, false, false);
        /// <summary>
        /// Value 33 is the highest in use. Values are distinct across entries, so a new model would
        /// take one not already listed.
        /// </summary>
        public static readonly FB_NAMES P1 = new FB_NAMES(33, "prgOptions", "9000C3040A8404", "P1 Programmable Controller - ", false, false, false, false);

        #endregion
    }
}
