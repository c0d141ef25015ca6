using System;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Value Updated event
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {

        /// <summary>
        /// Carries the changed value as an object, so receivers must cast it to the type they
        /// expect.
        /// </summary>
        public object Value { get; set; }
    }
}
