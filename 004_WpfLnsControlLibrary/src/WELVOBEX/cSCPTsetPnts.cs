/*
 * Holds six comma-separated setpoints as strings in cp and exposes them as double properties.
 * Indexes 0 to 5 are occupied, standby and unoccupied cooling, then the same three for heating.
 * Getters parse with the invariant culture and return 0 for a missing or unparsable entry. Setters
 * write invariant strings back, so ToString and Combine rebuild the comma-separated form. Null
 * input, or input containing '?' or '-', becomes six zeros.
 */
using System;
using System.Linq;
using System.Globalization;

namespace WELVOBEX
{
    public class cSCPTsetPnts
    {
        /// <summary>
        /// Its length follows the input and may be other than six. A missing index makes the getter
        /// return 0 and the setter throw IndexOutOfRangeException.
        /// </summary>
        public string[] cp;
        
        public cSCPTsetPnts(string unvt)
        {
            // Any '-' counts, so a negative value such as "-1,22,24,20,18,16" also resets all six
            // fields to "0".
            if (unvt == null || unvt.Contains('?') || unvt.Contains('-'))
            {
                cp = new string[] { "0", "0" , "0" , "0", "0", "0" };
            }
            else
            {
                // Empty fields are kept: "21.5,,24" gives three strings, and the middle one reads
                // as 0.
                cp = unvt.Split(new char[] { ',' });
            }
        }

        /// <summary>
        /// Identical to Combine. TrimEnd removes every trailing comma, so trailing empty fields are
        /// dropped: {"1","",""} becomes "1".
        /// </summary>
        public override string ToString()
        {
            try
            {
                string combinedKeys = "";
                for (int i = 0; i < cp.Length; i++)
                {
                    combinedKeys = combinedKeys + cp[i] + ",";
                }
                return combinedKeys.TrimEnd(new char[] { ',' });
            }
            catch
            {
                return string.Empty;
            }
        }
        
        public string Combine()
        {
            try
            {
                string combinedKeys = "";
                for (int i = 0; i < cp.Length; i++)
                {
                    combinedKeys = combinedKeys + cp[i] + ",";
                }
                return combinedKeys.TrimEnd(new char[] { ',' });
            }
            catch
            {
                return string.Empty;
            }
        }


        public double OccCool
        {
            get
            {
                try
                {
                    return Convert.ToDouble(cp[0].ToString(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {

                    // ToString uses the invariant culture, so no decimal comma can split into an
                    // extra field on the next parse.
                    cp[0] = value.ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public double StandbyCool
        {
            get
            {
                try
                {
                    return Convert.ToDouble(cp[1].ToString(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    return 0;
                }
            }
            // Setters only rethrow, so an index error from a short cp array reaches the caller.
            set
            {
                try
                {
                    cp[1] = value.ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public double UnOccCool
        {
            get
            {
                try
                {
                    return Convert.ToDouble(cp[2].ToString(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    cp[2] = value.ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }     

        public double OccHeat
        {
            get
            {
                try
                {
                    return Convert.ToDouble(cp[3].ToString(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {

                    cp[3] = value.ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public double StandbyHeat
        {
            get
            {
                try
                {
                    return Convert.ToDouble(cp[4].ToString(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    cp[4] = value.ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public double UnOccHeat
        {
            get
            {
                try
                {
                    return Convert.ToDouble(cp[5].ToString(), CultureInfo.InvariantCulture);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    cp[5] = value.ToString(CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
