using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// A setpoint reset (UCPTsetpointReset) in its text form, separated by spaces: reset type,
    /// input minimum and maximum, output minimum and maximum, linear (1) or stepped (0), and
    /// inverted bump (1 or 0); further fields, the stepped reset's bump settings, are kept as
    /// read. Every change raises Updated.
    /// The output type the callers pass is theirs (it sets the editors' limits); the record reads the
    /// same for each.
    /// </summary>
    public class cSetpointReset
    {
        public enum SETPOINT_OUTPUT_TYPE
        {
            NULL,
            TEMPERATURE,
            PRESSURE,
            PERCENTAGE
        }

        /// <summary>
        /// A reset source by its enumeration name; enumDisplayArray pairs each name (column 1) with
        /// the text the reset type box shows (column 0).
        /// </summary>
        public class RESET_TYPES
        {
            public static readonly RESET_TYPES RESET_NONE = new RESET_TYPES("RESET_NONE");

            public readonly string[,] enumDisplayArray = new string[,]
            {
                { "None", "RESET_NONE" },
                { "Auto", "RESET_AUTO" },
                { "Box Load", "RESET_BY_BOX_LOAD" },
                { "Box Load Maximum", "RESET_BY_BOX_LOAD_MAX" },
                { "Box Load Minimum", "RESET_BY_BOX_LOAD_MIN" },
                { "Space Temperature", "RESET_BY_SPACE_TEMP" },
                { "Return Temperature", "RESET_BY_RETURN_TEMP" },
                { "Outside Air Temperature", "RESET_BY_OSA_TEMP" },
                { "Space Humidity", "RESET_BY_SPACE_RH" },
                { "Return Humidity", "RESET_BY_RETURN_RH" }
            };

            private readonly string name;

            public RESET_TYPES(string name)
            {
                this.name = name;
            }

            public string Value
            {
                get { return name; }
            }

            /// <summary>
            /// A name not in the table is shown by itself.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    for (int i = 0; i < enumDisplayArray.GetLength(0); i++)
                    {
                        if (enumDisplayArray[i, 1] == name)
                            return enumDisplayArray[i, 0];
                    }
                    return name;
                }
            }

            public override string ToString()
            {
                return name;
            }
        }

        private readonly string[] fields;

        public event EventHandler Updated;

        public cSetpointReset(string setpointReset, SETPOINT_OUTPUT_TYPE outputType)
        {
            fields = setpointReset.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private double Get(int index)
        {
            return Convert.ToDouble(fields[index], CultureInfo.InvariantCulture);
        }

        private void Set(int index, string value)
        {
            fields[index] = value;
            if (Updated != null)
                Updated(this, EventArgs.Empty);
        }

        public RESET_TYPES Type
        {
            get { return new RESET_TYPES(fields[0]); }
            set { Set(0, value.Value); }
        }

        public double InMin { get { return Get(1); } set { Set(1, value.ToString(CultureInfo.InvariantCulture)); } }
        public double InMax { get { return Get(2); } set { Set(2, value.ToString(CultureInfo.InvariantCulture)); } }
        public double OutMin { get { return Get(3); } set { Set(3, value.ToString(CultureInfo.InvariantCulture)); } }
        public double OutMax { get { return Get(4); } set { Set(4, value.ToString(CultureInfo.InvariantCulture)); } }

        public bool Linear
        {
            get { return fields[5] == "1"; }
            set { Set(5, value ? "1" : "0"); }
        }

        public bool InvertBump
        {
            get { return fields[6] == "1"; }
            set { Set(6, value ? "1" : "0"); }
        }

        public override string ToString()
        {
            return String.Join(" ", fields);
        }
    }
}
