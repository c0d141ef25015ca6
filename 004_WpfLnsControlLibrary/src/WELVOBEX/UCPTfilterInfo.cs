using System;
using System.Globalization;

namespace WELVOBEX
{
    /// <summary>
    /// A unit's filter data (UCPTfilterInfo) in its text form: unit velocity, clean and dirty
    /// filter pressure drop, filter width, height and depth, filter quantity and MERV rating,
    /// separated by spaces.
    /// </summary>
    public class UCPTfilterInfo
    {
        private readonly string[] fields;

        public UCPTfilterInfo(string filterInfo)
        {
            fields = filterInfo.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private double Get(int index)
        {
            return Convert.ToDouble(fields[index], CultureInfo.InvariantCulture);
        }

        private void Set(int index, double value)
        {
            fields[index] = value.ToString(CultureInfo.InvariantCulture);
        }

        public double UnitVelocity { get { return Get(0); } set { Set(0, value); } }
        public double FilterDPClean { get { return Get(1); } set { Set(1, value); } }
        public double FilterDPDilter { get { return Get(2); } set { Set(2, value); } }
        public double FilterWidth { get { return Get(3); } set { Set(3, value); } }
        public double FilterHeight { get { return Get(4); } set { Set(4, value); } }
        public double FilterDepth { get { return Get(5); } set { Set(5, value); } }
        public double FilterQuantity { get { return Get(6); } set { Set(6, value); } }
        public double FilterMerv { get { return Get(7); } set { Set(7, value); } }

        public override string ToString()
        {
            return String.Join(" ", fields);
        }
    }
}
