/*
 * Converts a space-separated text of four flags and a drive time into properties, and back again.
 */
using System;

namespace WpfLnsControlLibrary.DigitalOutput
{
    public class cFloatingPointConfig
    {
        public bool Coupled { get; set; }
        public bool Inverted { get; set; }
        public bool CalClose { get; set; }
        public bool CalOpen { get; set; }
        public short DriveTime { get; set; }
        /// <summary>
        /// Null leaves all flags false and DriveTime 0. Any field other than "0" reads as true, so
        /// "1 0 2 0 30" sets Coupled, CalClose and DriveTime 30.
        /// </summary>
        public cFloatingPointConfig(string val)
        {
            if (val == null) return;
            Coupled = val.Split(' ')[0].ToString() == "0" ? false : true;
            Inverted = val.Split(' ')[1].ToString() == "0" ? false : true;
            CalClose = val.Split(' ')[2].ToString() == "0" ? false : true;
            CalOpen = val.Split(' ')[3].ToString() == "0" ? false : true;
            DriveTime = Convert.ToInt16(val.Split(' ')[4].ToString());
        }

        public override string ToString()
        {
            // Writes the fields in the order the constructor reads them, so its output parses back
            // to the same values.
            return "" + (Coupled ? "1 " : "0 ") + (Inverted ? "1 " : "0 ") + (CalClose ? "1 " : "0 ") + (CalOpen ? "1 " : "0 ") + DriveTime.ToString();
        }
    }
}
