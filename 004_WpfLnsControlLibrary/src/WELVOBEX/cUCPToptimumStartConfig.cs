using System;
using System.Linq;

namespace WELVOBEX
{
    /// <summary>
    /// Space-separated optimum-start settings: heating flag, cooling flag, heating capacity,
    /// cooling capacity, heating max time, cooling max time.
    /// </summary>
    public class cUCPToptimumStartConfig
    {
        public string[] optimumStart;

        public cUCPToptimumStartConfig(string ucptOptimumStart)
        {
            // Throws on null input; the string is split on single spaces.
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
                return combinedKeys.TrimEnd(new char[] { ' ' });
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public bool useInHeating
        {
            get
            {
                try
                {
                    // Only the exact token "1" counts as true; any other value or a missing token
                    // is false.
                    if (optimumStart[0] == "1")
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    optimumStart[0] = (value == true ? "1" : "0");
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public bool useInCooling
        {
            get
            {
                try
                {
                    if (optimumStart[1] == "1")
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    optimumStart[1] = (value == true? "1" : "0");
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }        
        public double heatCap
        {
            get
            {
                try
                {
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
                    // Negative capacities are stored as 0; the text is written in the current
                    // culture's number format.
                    optimumStart[2] = (Math.Max(0, value).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public double coolCap 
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
        public int maxTimeHeat 
        {
            get
            {
                try
                {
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
                    // Unlike the other setters, this one swallows an out-of-range index, so a
                    // short array drops the value silently.
                    optimumStart[4] = (Math.Max(0, value).ToString());
                }
                catch { }
            }
        }
        public int maxTimeCool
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
            set
            {
                try
                {
                    optimumStart[5] = (Math.Max(0, value).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
