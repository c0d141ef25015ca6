using System;
using System.ComponentModel;
using WELVOBEX;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// The value a timing row shows and edits: one heartbeat or throttle time of the device, read
    /// and written through the device each time.
    /// </summary>
    public class HeartbeatUpdater : INotifyPropertyChanged
    {
        private readonly cQ1Device device;
        private readonly string varName;

        public event PropertyChangedEventHandler PropertyChanged;

        public HeartbeatUpdater(cQ1Device d, string who)
        {
            device = d;
            varName = who;
        }

        /// <summary>
        /// A value that cannot be read reads as the error flag number.
        /// </summary>
        public double Value
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(varName));
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                device.SetVariableValue(varName, value.ToString());
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
    }
}
