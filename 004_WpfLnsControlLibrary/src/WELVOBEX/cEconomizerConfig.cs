using System;
using System.Collections.Generic;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// An air unit's economizer setup (UCPTeconConfig) in its text form, separated by spaces:
    /// enable type, minimum outside air flow type, minimum value, T24 value and outside air damper
    /// position. The flow type gives the format the minimum values and the PID gains are shown in.
    /// </summary>
    public class cEconomizerConfig
    {
        public enum GAIN_FORMAT_TYPE
        {
            NULL,
            TEMPERATURE,
            AIRSIDE,
            PRESSURE,
            PSI,
            FLOW,
            PERCENTAGE
        }

        /// <summary>
        /// What starts economizing, by its enumeration name, with the text the type box shows.
        /// </summary>
        public class ECON_ENABLE_TYPE
        {
            public string Enum { get; set; }
            public string DisplayName { get; set; }
        }

        /// <summary>
        /// How the minimum outside air is given, by its enumeration name, with the text the type
        /// box shows and the format of its values.
        /// </summary>
        public class MIN_FLOW_TYPE
        {
            public string Enum { get; set; }
            public string DisplayName { get; set; }
            public GAIN_FORMAT_TYPE Format { get; set; }
        }

        public class EconoEnableTypesCollection : List<ECON_ENABLE_TYPE>
        {
            public EconoEnableTypesCollection()
            {
                Add(new ECON_ENABLE_TYPE { Enum = "EC_EN_TYPE_NONE", DisplayName = "None" });
                Add(new ECON_ENABLE_TYPE { Enum = "EC_EN_TYPE_DRYBULB", DisplayName = "Dry Bulb" });
                Add(new ECON_ENABLE_TYPE { Enum = "EC_EN_TYPE_ENTHALPY", DisplayName = "Enthalpy" });
            }
        }

        public class MinimumOaFlowTypesCollection : List<MIN_FLOW_TYPE>
        {
            public MinimumOaFlowTypesCollection()
            {
                Add(new MIN_FLOW_TYPE { Enum = "MF_TYPE_PRESSURE", DisplayName = "Pressure", Format = GAIN_FORMAT_TYPE.PRESSURE });
                Add(new MIN_FLOW_TYPE { Enum = "MF_TYPE_FLOW", DisplayName = "Flow", Format = GAIN_FORMAT_TYPE.FLOW });
                Add(new MIN_FLOW_TYPE { Enum = "MF_TYPE_PERCENT", DisplayName = "Percentage", Format = GAIN_FORMAT_TYPE.PERCENTAGE });
            }
        }

        private readonly string[] fields;

        public cEconomizerConfig(string econConfig)
        {
            fields = econConfig.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private double Get(int index)
        {
            return Convert.ToDouble(fields[index], CultureInfo.InvariantCulture);
        }

        private void Set(int index, double value)
        {
            fields[index] = value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A name not in the list is shown by itself.
        /// </summary>
        public ECON_ENABLE_TYPE EnableType
        {
            get
            {
                foreach (ECON_ENABLE_TYPE type in new EconoEnableTypesCollection())
                {
                    if (type.Enum == fields[0])
                        return type;
                }
                return new ECON_ENABLE_TYPE { Enum = fields[0], DisplayName = fields[0] };
            }
            set { fields[0] = value.Enum; }
        }

        public MIN_FLOW_TYPE MinFlowType
        {
            get
            {
                foreach (MIN_FLOW_TYPE type in new MinimumOaFlowTypesCollection())
                {
                    if (type.Enum == fields[1])
                        return type;
                }
                return new MIN_FLOW_TYPE { Enum = fields[1], DisplayName = fields[1], Format = GAIN_FORMAT_TYPE.NULL };
            }
            set { fields[1] = value.Enum; }
        }

        public GAIN_FORMAT_TYPE formatType
        {
            get { return MinFlowType.Format; }
        }

        public double MinVal { get { return Get(2); } set { Set(2, value); } }
        public double T24Val { get { return Get(3); } set { Set(3, value); } }
        public double OaDamperPos { get { return Get(4); } set { Set(4, value); } }

        public override string ToString()
        {
            return String.Join(" ", fields);
        }
    }
}
