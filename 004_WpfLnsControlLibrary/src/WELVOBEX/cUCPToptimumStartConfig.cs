/*
 * Holds six space-separated optimum-start settings and exposes them all as doubles. Index 0 is the
 * heat use flag and index 1 the cool use flag. Indexes 2 and 3 are heat and cool capacity, and
 * indexes 4 and 5 are heat and cool maximum time. Getters return 0 for a missing or unparsable
 * token. Setters store non-negative values. Capacities parse as doubles and times as integers,
 * both with the current culture.
 */
using System;
using System.Linq;

namespace WELVOBEX
{
    public class cOptimumStartConfig
    {
        public string[] optimumStart;

        public cOptimumStartConfig(string ucptOptimumStart)
        {
            // A null string makes Split throw, and several spaces in a row produce empty tokens
            // that read as 0.
            optimumStart = ucptOptimumStart.Split(new char[] { ' ' });
        }

        public override string ToString()
        {
            try
            {
                string combinedKeys = "";
                for (int i = 0; i < optimumStart.Length; i++)
                {
                    combinedKeys = combinedKeys + optimumStart[i] + " ";
                }
                // Trailing empty tokens are dropped along with the trailing space.
                return combinedKeys.TrimEnd(new char[] { ' ' });
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public double UseHeat
        {
            get
            {
                try
                {
                    // Only the exact token "1" counts as on (1); any other value or a missing token
                    // is off (0).
                    if (optimumStart[0] == "1")
                    {
                        return 1;
                    }
                    return 0;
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
                    // Any nonzero value counts as on, including negatives and NaN (NaN != 0 is
                    // true), so it writes "1".
                    optimumStart[0] = (value != 0 ? "1" : "0");
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public double UseCool
        {
            get
            {
                try
                {
                    if (optimumStart[1] == "1")
                    {
                        return 1;
                    }
                    return 0;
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
                    optimumStart[1] = (value != 0 ? "1" : "0");
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }        
        public double HeatCapacity
        {
            get
            {
                try
                {
                    // This uses the current culture, unlike the invariant parsing in cSCPTsetPnts.
                    return Convert.ToDouble(optimumStart[2].ToString());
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
                    // Negatives become 0; the value is written in current-culture format, so
                    // reading it back parses the same way.
                    optimumStart[2] = (Math.Max(0, value).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public double CoolCapacity
        {
            get
            {
                try
                {
                    return Convert.ToDouble(optimumStart[3].ToString());
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            set
            {
                try
                {

                    optimumStart[3] = (Math.Max(0, value).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public double HeatMaxTime
        {
            get
            {
                try
                {
                    // The token must be an integer: "12.5" fails and reads as 0.
                    return Convert.ToInt32(optimumStart[4].ToString());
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
                    // Convert.ToInt32 rounds half to even, so 2.5 stores "2" and 3.5 stores "4".
                    // NaN or an out-of-range value, or a missing index, is swallowed and leaves
                    // the token unchanged.
                    optimumStart[4] = (Math.Max(0, Convert.ToInt32(value)).ToString());
                }
                catch { }
            }
        }
        public double CoolMaxTime
        {
            get
            {
                try
                {
                    return Convert.ToInt32(optimumStart[5].ToString());
                }
                catch 
                {
                    return 0;
                }
            }
            // Unlike HeatMaxTime, failures here are rethrown to the caller.
            set
            {
                try
                {
                    optimumStart[5] = (Math.Max(0, Convert.ToInt32(value)).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
