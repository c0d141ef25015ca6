using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// A multiplier and divisor pair (SNVT_muldiv) in its text form, "multiplier divisor".
    /// </summary>
    public class SNVT_muldiv
    {
        private readonly string[] fields;

        public SNVT_muldiv(string muldiv)
        {
            // Needs at least two fields. On shorter text the getters throw, and extra fields are
            // written back by ToString.
            fields = muldiv.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public double Multiplier
        {
            get { return Convert.ToDouble(fields[0], CultureInfo.InvariantCulture); }
            // Rounds to a whole number to even: 2.5 is stored as "2" and 3.5 as "4".
            set { fields[0] = Math.Round(value).ToString(CultureInfo.InvariantCulture); }
        }

        public double Divisor
        {
            get { return Convert.ToDouble(fields[1], CultureInfo.InvariantCulture); }
            // Rounds the same way. The shown code allows a divisor of 0.
            set { fields[1] = Math.Round(value).ToString(CultureInfo.InvariantCulture); }
        }

        public override string ToString()
        {
            return String.Join(" ", fields);
        }
    }
}
