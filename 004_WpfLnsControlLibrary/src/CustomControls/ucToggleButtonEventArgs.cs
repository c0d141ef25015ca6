/*
 * Carries a toggle's state to Click handlers, as Value typed object and as IsOn typed bool.
 */
using System;


namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Value Updated event
    /// </summary>
    public class ucToggleButtonEventArgs : EventArgs
    {

        public object Value { get; set; }
        
        public bool IsOn { get; set; }
    }
}
