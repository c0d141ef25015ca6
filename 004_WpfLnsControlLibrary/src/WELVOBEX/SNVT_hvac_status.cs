using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// An HVAC unit status (SNVT_hvac_status) in its text form: mode, primary heat output,
    /// secondary heat output, cool output, economizer output, fan output (percent) and the alarm
    /// flag, separated by spaces.
    /// </summary>
    public class SNVT_hvac_status
    {
        private readonly string[] fields;

        public SNVT_hvac_status(string hvacStatus)
        {
            fields = hvacStatus.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string Mode
        {
            get { return fields[0]; }
        }

        public double Heat_Output_Primary
        {
            get { return Convert.ToDouble(fields[1], CultureInfo.InvariantCulture); }
        }

        public double Cool_Output
        {
            get { return Convert.ToDouble(fields[3], CultureInfo.InvariantCulture); }
        }
    }
}
