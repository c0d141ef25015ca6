using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// An energy event in its text form, separated by spaces: start date (yyyy/MM/dd), start time
    /// (HH:mm:ss), duration, level 1 setpoint and level 2 setpoint.
    /// </summary>
    public class SNVT_EnergyEvent
    {
        private const string START_FORMAT = "yyyy/MM/dd HH:mm:ss";
        private readonly string[] fields;

        public SNVT_EnergyEvent(string energyEvent)
        {
            // Runs of spaces collapse. The field count is not checked here, so on short text the
            // getters throw: call Parse first.
            fields = energyEvent.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// True when the text has the five fields, a valid start and numbers after it.
        /// </summary>
        public static bool Parse(string energyEvent)
        {
            // Only checks the text. No instance is built.
            if (energyEvent == null)
                return false;
            string[] parts = energyEvent.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            DateTime start;
            double number;
            // Needs exactly five fields. The start must match yyyy/MM/dd HH:mm:ss exactly, so a
            // one-digit month or hour fails.
            if (parts.Length != 5
                || !DateTime.TryParseExact(parts[0] + " " + parts[1], START_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
                return false;
            for (int i = 2; i < 5; i++)
            {
                // Invariant culture: a decimal point is accepted, a decimal comma is not.
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return false;
            }
            return true;
        }

        public DateTime StartTime
        {
            get { return DateTime.ParseExact(fields[0] + " " + fields[1], START_FORMAT, CultureInfo.InvariantCulture); }
            set
            {
                // With the invariant culture, "/" and ":" stay literal instead of becoming the
                // current culture's date and time separators.
                string[] start = value.ToString(START_FORMAT, CultureInfo.InvariantCulture).Split(' ');
                fields[0] = start[0];
                fields[1] = start[1];
            }
        }

        public double Duration
        {
            get { return Convert.ToDouble(fields[2], CultureInfo.InvariantCulture); }
            set { fields[2] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double L1Setpoint
        {
            get { return Convert.ToDouble(fields[3], CultureInfo.InvariantCulture); }
            set { fields[3] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double L2Setpoint
        {
            get { return Convert.ToDouble(fields[4], CultureInfo.InvariantCulture); }
            set { fields[4] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public override string ToString()
        {
            return String.Join(" ", fields);
        }
    }
}
