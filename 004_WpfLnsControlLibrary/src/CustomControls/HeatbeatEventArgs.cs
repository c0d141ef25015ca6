using System;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Value Updated event
    /// </summary>
    public class HeatbeatEventArgs : EventArgs
    {
    }
}
