using System;
using System.Collections.Generic;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// A six-stage output's staging setup (UCPTstageParams2) in its text form, separated by
    /// spaces: staging type, number of stages, minimum on time, minimum off time and the delay
    /// between stages.
    /// </summary>
    public class cSixStageParmeters
    {
        /// <summary>
        /// How the stages are brought on, by its enumeration name, with the text the type box
        /// shows.
        /// </summary>
        public class STAGE_TYPE
        {
            public string Enum { get; set; }
            public string DisplayName { get; set; }
        }

        public class StageTypesCollection : List<STAGE_TYPE>
        {
            public StageTypesCollection()
            {
                Add(new STAGE_TYPE { Enum = "STG_SEQUENTIAL", DisplayName = "Sequential" });
                Add(new STAGE_TYPE { Enum = "STG_ROTATING", DisplayName = "Rotating" });
                Add(new STAGE_TYPE { Enum = "STG_BINARY", DisplayName = "Binary" });
            }
        }

        private readonly string[] fields;

        public cSixStageParmeters(string stageParams)
        {
            fields = stageParams.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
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
        public STAGE_TYPE Type
        {
            get
            {
                foreach (STAGE_TYPE type in new StageTypesCollection())
                {
                    if (type.Enum == fields[0])
                        return type;
                }
                return new STAGE_TYPE { Enum = fields[0], DisplayName = fields[0] };
            }
            set { fields[0] = value.Enum; }
        }

        public double StageCount { get { return Get(1); } set { Set(1, value); } }
        public double MinOnTime { get { return Get(2); } set { Set(2, value); } }
        public double MinOffTime { get { return Get(3); } set { Set(3, value); } }
        public double StageDelay { get { return Get(4); } set { Set(4, value); } }

        public override string ToString()
        {
            return String.Join(" ", fields);
        }
    }
}
