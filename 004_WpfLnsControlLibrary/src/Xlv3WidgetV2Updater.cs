/*
 * Exposes only a cQ1Device's location as a bindable property. It reads NodeObject::SCPTlocation
 * and falls back to Channel.Name when that is blank. The constructor registers the amps, volts and
 * watts outputs for updates and hooks VariableUpdateComplete.
 */
using System;
using System.ComponentModel;

namespace WpfLnsControlLibrary
{
    public class Xlv3WidgetV2Updater : INotifyPropertyChanged
    {
        private WELVOBEX.cQ1Device device;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;
        /// <summary>
        /// callback to update property
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChange(string propertyName)
        {
            // fire the event if its not null
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            // notify parent that an update occurred
            if (this.Updated != null)
            {
                this.Updated(this, null);
            }
        }

        public Xlv3WidgetV2Updater(WELVOBEX.cQ1Device d)
        {
            device = d;
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            device.LnsStringCommon.AddToUpdateList("nvoAmps");
            device.LnsStringCommon.AddToUpdateList("nvoVolts");
            device.LnsStringCommon.AddToUpdateList("nvoWatts");
        }

        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            // Each completed update raises PropertyChanged with this fixed name, then Updated with
            // null args, whatever actually changed.
            OnPropertyChange("ScheduledOccupancy");
        }

        public string Location
        {
            get
            {
                try
                {
                    string location = device.GetVariableValue("NodeObject::SCPTlocation");
                    // A null or empty location falls back to Channel + "." + Name. Any exception
                    // returns the error flag number as text.
                    if (string.IsNullOrEmpty(location))
                        return device.Channel + "." + device.Name;
                    else
                        return location;
                }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value.ToString(); }
            }
            set
            {
                // The value is written unchanged; an empty string brings back the fallback.
                device.SetVariableValue("NodeObject::SCPTlocation", value);
            }
        }
    }
}
