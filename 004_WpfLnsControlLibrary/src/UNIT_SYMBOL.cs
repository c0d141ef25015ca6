/*
 * Holds measurement unit labels, each with a metric and a US form, and picks one of them when
 * converted to text. ToString reads the isMeteric flag from the application settings on every
 * call, so a shared instance follows any change to that setting. No numeric value is converted;
 * only the label changes. IntToSymbol maps the integer codes 0 to 35 back to the static instances
 * below.
 */
using System;

namespace WpfLnsControlLibrary
{
    public sealed class UNIT_SYMBOL
    {
        private readonly string symbolSI;
        private readonly int value;
        private readonly string symbolUS;
        /// <summary>
        /// Taken per instance, at construction, from the settings default object. ToString and
        /// IsMetric both read isMeteric through it.
        /// </summary>
        private Properties.Settings sett = Properties.Settings.Default;

        /// <summary>
        /// Builds a blank symbol with value 0 and empty labels. Its content matches NONE, but it is
        /// a different object, so a reference comparison with NONE is false.
        /// </summary>
        public UNIT_SYMBOL() : this(0, String.Empty, String.Empty)
        {
        }

        /// <summary>
        /// Public, unlike the other lookup classes here, so callers can build symbols outside the
        /// static set. IntToSymbol never returns such an instance.
        /// </summary>
        public UNIT_SYMBOL(int value, string symbolSI, string symbolUS)
        {
            this.symbolSI = symbolSI;
            this.symbolUS = symbolUS;
            this.value = value;
        }
        #region "Overrides"
        /// <summary>
        /// Each label carries its own spacing. TEMPERATURE gives "°C" or "°F" with no leading
        /// space, while AIR_FLOW gives " l/s" or " cfm". In US mode, appending to 72 and 500 yields
        /// "72°F" and "500 cfm".
        /// </summary>
        public override string ToString()
        {
            return (sett.isMeteric) ? this.symbolSI : this.symbolUS;
        }

        /// <summary>
        /// An instance method that ignores its own instance, so any symbol can be the receiver:
        /// NONE.IntToSymbol(7) returns AIR_FLOW. Each case returns the static entry built with that
        /// same value. Any other number, such as -1 or 36, falls through to NONE.
        /// </summary>
        public UNIT_SYMBOL IntToSymbol(int i)
        {
            switch(i)
            {
                case 0: return UNIT_SYMBOL.NONE;
                case 1: return UNIT_SYMBOL.TEMPERATURE;
                case 2: return UNIT_SYMBOL.PRESSURE;
                case 3: return UNIT_SYMBOL.PERCENT;
                case 4: return UNIT_SYMBOL.LENGTH_CM_INCH;
                case 5: return UNIT_SYMBOL.ENERGY_PER_WEIGHT;
                case 6: return UNIT_SYMBOL.PART_PER_MIL;
                case 7: return UNIT_SYMBOL.AIR_FLOW;
                case 8: return UNIT_SYMBOL.WATER_FLOW;
                case 9: return UNIT_SYMBOL.AMPERES;
                case 10: return UNIT_SYMBOL.MILLI_AMPERES;
                case 11: return UNIT_SYMBOL.ANGLE;
                case 12: return UNIT_SYMBOL.AREA;
                case 13: return UNIT_SYMBOL.VOLTS_DC; ;
                case 14: return UNIT_SYMBOL.VOLTS_AC; ;
                case 15: return UNIT_SYMBOL.VOLTS;
                case 16: return UNIT_SYMBOL.MILLI_VOLTS;
                case 17: return UNIT_SYMBOL.VOLUME;
                case 18: return UNIT_SYMBOL.OHM;
                case 19: return UNIT_SYMBOL.MILLI_OHM;
                case 20: return UNIT_SYMBOL.KILO_OHM;
                case 21: return UNIT_SYMBOL.WATTS;
                case 22: return UNIT_SYMBOL.KILO_WATTS;
                case 23: return UNIT_SYMBOL.LENGTH_M_FEET;
                case 24: return UNIT_SYMBOL.LENGTH_KILO_MILES;
                case 25: return UNIT_SYMBOL.VELOCITY;
                case 26: return UNIT_SYMBOL.PRESSURE_HIGH;
                case 27: return UNIT_SYMBOL.TIME_SEC;
                case 28: return UNIT_SYMBOL.TIME_MIN;
                case 29: return UNIT_SYMBOL.TIME_HOUR;
                case 30: return UNIT_SYMBOL.SPEED;
                case 31: return UNIT_SYMBOL.SPEED_MIL;
                case 32: return UNIT_SYMBOL.ENERGY_THERMAL;
                case 33: return UNIT_SYMBOL.ENERGY_THERMAL_MEGA;
                case 34: return UNIT_SYMBOL.ENERGY_THERMAL_KILO;
                case 35: return UNIT_SYMBOL.LUX;
                // Unknown codes give NONE rather than an exception, so a bad code shows as an
                // empty label.
                default: return UNIT_SYMBOL.NONE;
            }
        }

        /// <summary>
        /// Reports the current setting rather than a choice stored in the symbol, so it is the same
        /// for every instance.
        /// </summary>
        public bool IsMetric
        {
            get
            {
                return this.sett.isMeteric;
            }
        }
        #endregion

        public static readonly UNIT_SYMBOL NONE = new UNIT_SYMBOL(0, String.Empty, String.Empty);
        public static readonly UNIT_SYMBOL TEMPERATURE= new UNIT_SYMBOL(1, "°C", "°F");
        public static readonly UNIT_SYMBOL PRESSURE= new UNIT_SYMBOL(2, " kPa", " \"w.c.");
        /// <summary>
        /// Some entries have identical metric and US text, such as PERCENT, AMPERES and the time
        /// units, so the setting does not change them.
        /// </summary>
        public static readonly UNIT_SYMBOL PERCENT= new UNIT_SYMBOL(3, "%", "%");
        public static readonly UNIT_SYMBOL LENGTH_CM_INCH= new UNIT_SYMBOL(4, " mm", " \"");
        public static readonly UNIT_SYMBOL ENERGY_PER_WEIGHT= new UNIT_SYMBOL(5, " kJoules/kg", " BTU/lb");
        public static readonly UNIT_SYMBOL PART_PER_MIL= new UNIT_SYMBOL(6, " ppm", " ppm");
        /// <summary>
        /// AIR_FLOW and WATER_FLOW both show " l/s" in metric mode, so the text alone cannot tell
        /// them apart there. VELOCITY, SPEED and SPEED_MIL likewise share " m/s".
        /// </summary>
        public static readonly UNIT_SYMBOL AIR_FLOW= new UNIT_SYMBOL(7, " l/s", " cfm");
        public static readonly UNIT_SYMBOL WATER_FLOW= new UNIT_SYMBOL(8, " l/s", " gpm");
        public static readonly UNIT_SYMBOL AMPERES= new UNIT_SYMBOL(9, " A", " A");
        public static readonly UNIT_SYMBOL MILLI_AMPERES= new UNIT_SYMBOL(10, " mA", " mA");
        public static readonly UNIT_SYMBOL ANGLE= new UNIT_SYMBOL(11, "°", "°");
        public static readonly UNIT_SYMBOL AREA = new UNIT_SYMBOL(12, " m²", " f²"); 
        public static readonly UNIT_SYMBOL VOLTS_DC=new UNIT_SYMBOL(13, " VDC", " VDC");
        public static readonly UNIT_SYMBOL VOLTS_AC=new UNIT_SYMBOL(14, " VAC", " VAC");
        public static readonly UNIT_SYMBOL VOLTS = new UNIT_SYMBOL(15, " V", " V");
        public static readonly UNIT_SYMBOL MILLI_VOLTS= new UNIT_SYMBOL(16, " mV", " mV");
        public static readonly UNIT_SYMBOL VOLUME= new UNIT_SYMBOL(17, " l", " g");
        public static readonly UNIT_SYMBOL OHM = new UNIT_SYMBOL(18, " Ω", " Ω");
        public static readonly UNIT_SYMBOL MILLI_OHM = new UNIT_SYMBOL(19, " mΩ", " mΩ");
        public static readonly UNIT_SYMBOL KILO_OHM= new UNIT_SYMBOL(20, " kΩ", " kΩ");
        public static readonly UNIT_SYMBOL WATTS= new UNIT_SYMBOL(21, " W", " W");
        public static readonly UNIT_SYMBOL KILO_WATTS= new UNIT_SYMBOL(22, " kW", " kW");
        public static readonly UNIT_SYMBOL LENGTH_M_FEET= new UNIT_SYMBOL(23, " m", " '");
        public static readonly UNIT_SYMBOL LENGTH_KILO_MILES= new UNIT_SYMBOL(24, " km", " mile");
        public static readonly UNIT_SYMBOL VELOCITY= new UNIT_SYMBOL(25, " m/s", " fpm");
        public static readonly UNIT_SYMBOL PRESSURE_HIGH = new UNIT_SYMBOL(26, " Kpa", " psi");
        public static readonly UNIT_SYMBOL TIME_SEC= new UNIT_SYMBOL(27, " Sec(s)", " Sec(s)");
        public static readonly UNIT_SYMBOL TIME_MIN= new UNIT_SYMBOL(28, " Min(s)", " Min(s)");
        public static readonly UNIT_SYMBOL TIME_HOUR= new UNIT_SYMBOL(29, " Hr(s)", " Hr(s)");
        public static readonly UNIT_SYMBOL SPEED= new UNIT_SYMBOL(30, " m/s", " FPM");
        public static readonly UNIT_SYMBOL SPEED_MIL= new UNIT_SYMBOL(31, " m/s", " FPS");
        public static readonly UNIT_SYMBOL ENERGY_THERMAL= new UNIT_SYMBOL(32, " Joules", " BTUH");
        public static readonly UNIT_SYMBOL ENERGY_THERMAL_MEGA= new UNIT_SYMBOL(33, " M/Joules", " MBTUH");
        public static readonly UNIT_SYMBOL ENERGY_THERMAL_KILO = new UNIT_SYMBOL(34, " K/Joules", " KBTUH");
        /// <summary>
        /// Code 35 is the last one IntToSymbol recognises.
        /// </summary>
        public static readonly UNIT_SYMBOL LUX = new UNIT_SYMBOL(35, " lx", " lx");
    }
}
