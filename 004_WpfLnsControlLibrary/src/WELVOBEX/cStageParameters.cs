/*
 * Holds space-separated stage parameters as strings and exposes five integer properties: minOff,
 * minOn and stage2 to stage4 at indexes 0 to 4. Getters convert with the current culture and
 * return 0 for a missing or non-integer token. Setters clamp negatives to 0 and write the token
 * back. ToString and CombinedUcpt give the same space-joined form for sending back.
 */
using System;
using System.Linq;

namespace WELVOBEX
{
    public class cStageParameters
    {
        public string[] unvtStageParam;
        /// <summary>
        /// Split on a null string throws, so callers must pass a non-null value.
        /// </summary>
        public cStageParameters(string unvtStages)
        {
            // Consecutive spaces give empty tokens: "5  10" becomes {"5","","10"}, so minOn reads
            // 0 and stage2 reads 10.
            unvtStageParam = unvtStages.Split(new char[] { ' ' });
        }

        public override string ToString()
        {
            try
            {
                string combinedKeys = "";
                for (int i = 0; i < unvtStageParam.Length; i++)
                {
                    combinedKeys = combinedKeys + unvtStageParam[i] + " ";
                }
                // TrimEnd removes all trailing spaces, so trailing empty tokens disappear from the
                // result.
                return combinedKeys.TrimEnd(new char[] { ' ' });
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        
        public string CombinedUcpt()
        {
            try
            {
                string combinedKeys = "";
                for (int i = 0; i < unvtStageParam.Length; i++)
                {
                    combinedKeys = combinedKeys + unvtStageParam[i] + " ";
                }
                return combinedKeys.TrimEnd(new char[] { ' ' });
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public int minOff
        {
            get
            {
                try
                {
                    // A fractional token such as "2.5" fails Convert.ToInt32 and reads as 0.
                    return Convert.ToInt32(unvtStageParam[0].ToString());
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            // A token beyond the array length makes the setter throw, and the catch rethrows it to
            // the caller.
            set
            {
                try
                {
                    // Negative values are stored as 0: setting -3 writes "0".
                    unvtStageParam[0] = (Math.Max(value, 0).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public int minOn
        {
            get
            {
                try
                {
                    return Convert.ToInt32(unvtStageParam[1].ToString());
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
                    unvtStageParam[1] = (Math.Max(0, value).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public int stage2
        {
            get
            {
                try
                {
                    return Convert.ToInt32(unvtStageParam[2].ToString());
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
                    unvtStageParam[2] = (Math.Max(0, value).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public int stage3
        {
            get
            {
                try
                {
                    return Convert.ToInt32(unvtStageParam[3].ToString());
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
                    unvtStageParam[3] = (Math.Max(0, value).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public int stage4
        {
            get
            {
                try
                {
                    return Convert.ToInt32(unvtStageParam[4].ToString());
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

                    unvtStageParam[4] = (Math.Max(0, value).ToString());
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
