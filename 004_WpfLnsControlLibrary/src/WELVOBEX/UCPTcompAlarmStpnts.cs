using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// An air compressor's alarm setpoints (UCPTcompAlarmStpnts) in its text form, separated by
    /// spaces: inlet vacuum; coolant temperature setpoint and threshold; airend temperature
    /// setpoint and threshold; aftercooler temperature; separator pressure, coolant filter,
    /// interstage and aftercooler pressure, DC and AC voltage, each setpoint and threshold; and
    /// service hours.
    /// </summary>
    public class UCPTcompAlarmStpnts
    {
        private readonly string[] fields;

        public UCPTcompAlarmStpnts(string compAlarmStpnts)
        {
            // Expects 19 fields, indexes 0 to 18. A missing field throws only when it is read, and
            // extra fields are kept and written back.
            fields = compAlarmStpnts.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Invariant culture: "12.5" reads as twelve and a half, and "12,5" throws.
        /// </summary>
        private double Get(int index)
        {
            return Convert.ToDouble(fields[index], CultureInfo.InvariantCulture);
        }

        private void Set(int index, double value)
        {
            // Written back with a decimal point whatever the current culture is.
            fields[index] = value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each property is bound to its field position. Reordering these indexes changes which
        /// setpoint is read and written.
        /// </summary>
        public double inletVacuumStpnt { get { return Get(0); } set { Set(0, value); } }
        public double coolantTempSet { get { return Get(1); } set { Set(1, value); } }
        public double coolantTempThres { get { return Get(2); } set { Set(2, value); } }
        public double airendTempSet { get { return Get(3); } set { Set(3, value); } }
        public double airendTempThres { get { return Get(4); } set { Set(4, value); } }
        public double afterCoolerTempStpnt { get { return Get(5); } set { Set(5, value); } }
        public double sepPressSet { get { return Get(6); } set { Set(6, value); } }
        public double sepPressThres { get { return Get(7); } set { Set(7, value); } }
        public double coolantFilterSet { get { return Get(8); } set { Set(8, value); } }
        public double coolantFilterThres { get { return Get(9); } set { Set(9, value); } }
        public double interstageSet { get { return Get(10); } set { Set(10, value); } }
        public double interstageThres { get { return Get(11); } set { Set(11, value); } }
        public double afterCoolerSet { get { return Get(12); } set { Set(12, value); } }
        public double afterCoolerThres { get { return Get(13); } set { Set(13, value); } }
        public double dcVoltageSet { get { return Get(14); } set { Set(14, value); } }
        public double dcVoltageThres { get { return Get(15); } set { Set(15, value); } }
        public double acVoltageSet { get { return Get(16); } set { Set(16, value); } }
        public double acVoltageThres { get { return Get(17); } set { Set(17, value); } }
        public double serviceHours { get { return Get(18); } set { Set(18, value); } }

        public override string ToString()
        {
            // Fields are written in read order with single spaces, so runs of spaces in the source
            // text do not come back.
            return String.Join(" ", fields);
        }
    }
}
