/*
 * Declares two EventArgs types, each carrying one string Value for event handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls.CustomComboBox
{
    public class ucMinFlowTypeEventArg : EventArgs
    {
        public string Value { get; set; }
    }

    public class ucEconoTypeEventArg : EventArgs
    {
        public string Value { get; set; }
    }

}
