/*
 * Declares two plain data holders: event arguments carrying one double Value, and a round duct
 * size paired with a text label.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    public class ucDuctAreaCalcEventArgs : EventArgs
    {
        #region Properties

        public double Value { get; set; }
        #endregion

        public ucDuctAreaCalcEventArgs()
        {
        }
    }

    public class RoundDuctSizes
    {
        public double Size { get; set; }
        public string DisplayLabel { get; set; }
    }
}
