using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// A zone's report to its air unit (nvoZoneInfo) in its text form, sixteen fields separated
    /// by spaces. Cooling required, zone flow, heating required, flow setpoint, damper position,
    /// CO2, occupancy and the dehumidification call sit at fields 0, 1, 3, 4, 6, 9, 10 and 11.
    /// The gain format the callers pass is theirs; the values read the same in each.
    /// </summary>
    public class cZoneInfo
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

        public cZoneInfo(string zoneInfo, GAIN_FORMAT_TYPE format)
        {
            fields = zoneInfo.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private double Get(int index)
        {
            return Convert.ToDouble(fields[index], CultureInfo.InvariantCulture);
        }

        public double CoolRequired { get { return Get(0); } }
        public double Flow { get { return Get(1); } }
        public double HeatRequired { get { return Get(3); } }
        public double FlowSetpoint { get { return Get(4); } }
        public double DamperPos { get { return Get(6); } }
        public double CO2 { get { return Get(9); } }
        public string Occupancy { get { return fields[10]; } }
        public double DeHumidCall { get { return Get(11); } }
    }
}
