/*
 * Models one channel as a bindable object that holds its name, its handle and an observable list
 * of devices. LoadDevices fills that list by asking the passed cStringCommon for the devices under
 * this channel's handle. The ChannelName and Devices setters raise PropertyChanged so that bound
 * views refresh.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace com.DradaDor.Lon
{
    public class cLnsChannel : INotifyPropertyChanged
    {
        private string channelName = "";
        /// <summary>
        /// -1 marks no handle. The name-and-devices constructor and the parameterless one both
        /// leave it at -1, so LoadDevices on such a channel passes -1.
        /// </summary>
        private int channelHandle = -1;
        private ObservableCollection<cLnsDevice> devices = new ObservableCollection<cLnsDevice>();

        public cLnsChannel(string channelName, int channelHandle)
        {
            this.channelHandle = channelHandle;
            this.channelName = channelName;
        }

        public cLnsChannel()
        {
            
        }

        public cLnsChannel(string channelName, ObservableCollection<cLnsDevice> devices)
        {
            this.ChannelName = channelName;
            this.Devices = devices;
        }

        public string ChannelName
        {
            get
            {
                return channelName;
            }

            set
            {
                channelName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(
                    "ChannelName"));
            }
        }

        public int ChannelHandle
        {
            get
            {
                return channelHandle;
            }
        }

        public ObservableCollection<cLnsDevice> Devices
        {
            get
            {
                return devices;
            }

            set
            {
                devices = value;
                OnPropertyChanged(new PropertyChangedEventArgs(
                    "Devices"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        public void LoadDevices(ref cStringCommon lonHook)
        {
            // Assigns a new collection instead of filling the current one. Handlers attached to
            // the old collection's CollectionChanged therefore see nothing, and bindings learn of
            // the change through the Devices notification.
            this.Devices = lonHook.GetDevices(this.channelHandle);
        }
    }
}
