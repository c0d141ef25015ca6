using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// An air unit's report to its zones (nvoUnitInfo) in its text form, fields separated by
    /// spaces: the unit's supply (zone inlet) temperature first, then the zone damper flow
    /// override.
    /// The gain format the callers pass is theirs; the values read the same in each.
    /// </summary>
    public class cUnitInfo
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

        private readonly string[] fields;

        public cUnitInfo(string unitInfo, GAIN_FORMAT_TYPE format)
        {
            fields = unitInfo.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public double InTemp
        {
            get { return Convert.ToDouble(fields[0], CultureInfo.InvariantCulture); }
        }

        public double FlowOvr
        {
            get { return Convert.ToDouble(fields[1], CultureInfo.InvariantCulture); }
        }
    }
}
