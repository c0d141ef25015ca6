namespace WELVOBEX
{
    /// <summary>
    /// A PID record read in the form the PID adjustment screens use: the gains, time and limits
    /// under their names there, and gain labels in the unit of what the loop controls.
    /// </summary>
    public class cPidParameters : cUNVTpidParameters
    {
        /// <summary>
        /// What the loop controls; it picks the unit the gain labels are given per.
        /// </summary>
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

        private readonly GAIN_FORMAT_TYPE format;

        public cPidParameters(string unvtPid, GAIN_FORMAT_TYPE format) : base(unvtPid)
        {
            this.format = format;
        }

        public double Pgain { get { return pGain; } set { pGain = value; } }
        public double Igain { get { return iGain; } set { iGain = value; } }
        public double Dgain { get { return dGain; } set { dGain = value; } }
        public double Time { get { return time; } set { time = value; } }
        public double Minimum { get { return minimum; } set { minimum = value; } }
        public double Maximum { get { return maximum; } set { maximum = value; } }

        /// <summary>
        /// The gain labels read "PGain %per 1" and the unit, e.g. "PGain %per 1°F" for a
        /// temperature loop; a loop with no format has no unit.
        /// </summary>
        public string PLabel { get { return GainLabel("PGain"); } }
        public string ILabel { get { return GainLabel("IGain"); } }
        public string DLabel { get { return GainLabel("DGain"); } }

        private string GainLabel(string gain)
        {
            switch (format)
            {
                case GAIN_FORMAT_TYPE.TEMPERATURE:
                case GAIN_FORMAT_TYPE.AIRSIDE:
                    return gain + " %per 1" + WpfLnsControlLibrary.UNIT_SYMBOL.TEMPERATURE;
                case GAIN_FORMAT_TYPE.PRESSURE:
                    return gain + " %per 1" + WpfLnsControlLibrary.UNIT_SYMBOL.PRESSURE;
                case GAIN_FORMAT_TYPE.PSI:
                    return gain + " %per 1" + WpfLnsControlLibrary.UNIT_SYMBOL.PRESSURE_HIGH;
                case GAIN_FORMAT_TYPE.FLOW:
                    return gain + " %per 1" + WpfLnsControlLibrary.UNIT_SYMBOL.AIR_FLOW;
                case GAIN_FORMAT_TYPE.PERCENTAGE:
                    return gain + " %per 1" + WpfLnsControlLibrary.UNIT_SYMBOL.PERCENT;
                default:
                    return gain;
            }
        }
    }
}
