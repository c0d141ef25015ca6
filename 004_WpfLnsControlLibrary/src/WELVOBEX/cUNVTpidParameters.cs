/*
 * Splits a space-separated PID parameter string into tokens and exposes each position as a typed
 * property that reads and writes the token array in place. A string of exactly 11 tokens is the
 * new layout: its first token is skipped through the offset newTypeAdd, so every property index
 * shifts by one. For that layout CombinedPid rejoins the tokens with the first token written back
 * as "1". Getters return 0 (100 for maximum) when a token is missing or unparsable, and setters
 * swallow failures. Only control and pGain raise PropertyChanged.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace WELVOBEX
{
    public class cUNVTpidParameters : INotifyPropertyChanged
    {
        public string[] unvtPid;
        private bool isNewType;
        /// <summary>
        /// Is 1 for the 11-token layout and 0 otherwise, and every property adds it to its base
        /// index.
        /// </summary>
        private int newTypeAdd = 0;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public cUNVTpidParameters(string unvtPid)
        {
            this.unvtPid = unvtPid.Split(' ');
            // Any other length, including a 10-token string, uses offsets from zero; a shorter
            // array leaves later properties reading their catch defaults.
            isNewType = this.unvtPid.Length == 11;
            if(isNewType)
                newTypeAdd = 1;
        }

        public override string ToString()
        {
            try
            {
                return CombinedPid();
            }
            catch
            {
                return string.Empty;
            }
        }

        public string CombinedPid()
        {
            try
            {
                string ret = string.Empty;
                // For the new layout the loop starts at index 1 and the "1 " prefix replaces the
                // skipped token, so "3 0 5 …" rebuilds as "1 0 5 …". The trailing space is trimmed
                // at the end.
                for (int i = (isNewType) ? 1 : 0; i < unvtPid.Length; i++)
                    ret = ret + unvtPid[i] + " ";
                if (isNewType)
                    ret = "1 " + ret;
                return ret.TrimEnd(' ');
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Bypass 0
        /// Occupied 1
        /// Unoccupied 2
        /// 
        /// Occ-Cooling  PID_2_PVID pame pei setpoint 0
        /// Occ-Heating  PID_2_PVID pame pei setpoint 1
        /// Unocc-Heating PID_2_PVID pame pei setpoint 2
        /// </summary>
        public short control { 
            get
            {
                try
                {
                    return Convert.ToInt16(unvtPid[0 + newTypeAdd].ToString());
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
                    unvtPid[0 + newTypeAdd] = value.ToString();
                    OnPropertyChange("control");
                }
                catch
                {}
            }
        }

        public ushort pvID
        {
            get
            {
                try
                {
                    // For example, in "1 0 5 6 7 150 20 0 100 0 100" the offset is 1, so pvID
                    // reads token 2 and gives 5.
                    return Convert.ToUInt16(unvtPid[1 + newTypeAdd].ToString());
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
                    // Values above 32700 are stored as 32700, so writing 40000 reads back as
                    // 32700; setID and outID clamp the same way.
                    unvtPid[1 + newTypeAdd] = Math.Min(32700, (int)value).ToString();
                }
                catch
                { }
            }
        }

        public ushort setID
        {
            get
            {
                try
                {
                    return Convert.ToUInt16(unvtPid[2 + newTypeAdd].ToString());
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
                    unvtPid[2 + newTypeAdd] = Math.Min(32700, (int)value).ToString();
                }
                catch
                { }
            }
        }

        public ushort outID
        {
            get
            {
                try
                {
                    return Convert.ToUInt16(unvtPid[3 + newTypeAdd].ToString());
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
                    unvtPid[3 + newTypeAdd] = Math.Min(32700, (int)value).ToString();
                }
                catch
                { }
            }
        }

        public double pGain {
            get
            {
                try
                {
                    // Gains and time are stored as hundredths, so token "150" reads as 1.5.
                    return Convert.ToDouble(unvtPid[4 + newTypeAdd].ToString()) / 100.0;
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
                    // Writing 1.234 stores Math.Round(123.4, 0), the token "123", so two decimals
                    // survive a round trip. Unlike iGain, dGain and time, this setter raises
                    // PropertyChanged.
                    unvtPid[4 + newTypeAdd] = Math.Round(value * 100.0, 0).ToString();
                    OnPropertyChange("pGain");
                }
                catch
                { }
            }
        }

        public double iGain
        {
            get
            {
                try
                {
                    return Convert.ToDouble(unvtPid[5 + newTypeAdd].ToString()) / 100.0;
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
                    // No PropertyChanged is raised here, so bound views of iGain are not told
                    // about this write.
                    unvtPid[5 + newTypeAdd] = Math.Round(value * 100.0, 0).ToString();
                }
                catch
                { }
            }
        }

        public double dGain
        {
            get
            {
                try
                {
                    return Convert.ToDouble(unvtPid[6 + newTypeAdd].ToString()) / 100.0;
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
                    unvtPid[6 + newTypeAdd] = Math.Round(value * 100.0, 0).ToString();
                }
                catch
                { }
            }
        }

        public double time
        {
            get
            {
                try
                {
                    // Uses the same hundredths scale as the gains, so "100" reads as 1.0.
                    return Convert.ToDouble(unvtPid[7 + newTypeAdd].ToString()) / 100.0;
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
                    unvtPid[7 + newTypeAdd] = Math.Round(value * 100.0, 0).ToString();
                }
                catch
                { }
            }
        }

        public double minimum
        {
            get
            {
                try
                {
                    // minimum and maximum are stored unscaled, and their setters round to three
                    // decimals.
                    return Convert.ToDouble(unvtPid[8 + newTypeAdd].ToString());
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
                    unvtPid[8 + newTypeAdd] = Math.Round(value, 3).ToString();
                }
                catch
                { }
            }
        }

        public double maximum
        {
            get
            {
                try
                {
                    return Convert.ToDouble(unvtPid[9 + newTypeAdd].ToString());
                }
                catch
                {
                    // An unreadable maximum falls back to 100 rather than 0, so when both tokens
                    // are missing the range reads as 0 to 100.
                    return 100;
                }
            }
            set
            {
                try
                {
                    unvtPid[9 + newTypeAdd] = Math.Round(value, 3).ToString();
                }
                catch
                { }
            }
        }


    }
}
