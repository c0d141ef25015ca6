/*
 * Holds one network's in-memory model for screens to bind to: channels, device templates,
 * subsystems, bindings, pending bindings and connection hubs, each as an observable collection.
 * Each collection setter replaces the whole collection and raises PropertyChanged with the
 * property's name. BindPending and GetAllBindings pass work to a cStringCommon supplied by the
 * caller and swap in the collection it returns. GetAllBindings then walks channels, devices and
 * variables to mark the variables that act as hubs, so Channels must be filled before it runs.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace com.DradaDor.Lon
{
    public class cLnsNetwork : INotifyPropertyChanged
    {
        private ObservableCollection<cLnsChannel> channels = new ObservableCollection<cLnsChannel>();

        public ObservableCollection<cLnsChannel> Channels
        {
            get
            {
                return channels;
            }
            set
            {
                channels = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Channels"));
            }
        }

        private ObservableCollection<cLnsDeviceTemplate> deviceTemplates = new ObservableCollection<cLnsDeviceTemplate>();

        public ObservableCollection<cLnsDeviceTemplate> DeviceTemplates
        {
            get
            {
                return deviceTemplates;
            }
            set
            {
                deviceTemplates = value;

                OnPropertyChanged(new PropertyChangedEventArgs("DeviceTemplates"));
            }
        }

        private ObservableCollection<cLnsSubsystem> subsystems = new ObservableCollection<cLnsSubsystem>();

        public ObservableCollection<cLnsSubsystem> Subsystems
        {
            get
            {
                return subsystems;
            }
            set
            {
                subsystems = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Subsystems"));
            }
        }

        /// <summary>
        /// Bindings waiting to be created; BindPending replaces this collection with the one the
        /// access layer returns.
        /// </summary>
        private ObservableCollection<cLnsBinding> bindingsPending = new ObservableCollection<cLnsBinding>();

        public ObservableCollection<cLnsBinding> BindingsPending
        {
            get
            {
               return bindingsPending;
           }
            set
            {
                bindingsPending = value;
                OnPropertyChanged(new PropertyChangedEventArgs("BindingsPending"));
            }

        }

        private string networkName = "";
        public string NetworkName
        {
            get
            {
                return networkName;
            }
        }

        /// <summary>
        /// Leaves Channels as an empty collection until a caller fills or replaces it.
        /// </summary>
        public cLnsNetwork(string name, int securityLevel)
        {
            networkName = name;
            SecurityLevel = securityLevel;
        }

        /// <summary>
        /// Goes through the Channels setter, but no handler can be subscribed yet during
        /// construction, so no notice reaches anyone. A null list becomes the channel collection,
        /// and the GetAllBindings methods would then throw when they filter it.
        /// </summary>
        public cLnsNetwork(string name, ObservableCollection<cLnsChannel> channels)
        {
            Channels = channels;
            networkName = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        public string NetInterfaceName { get; set; }
        public int SecurityLevel { get; set; }
        /// <summary>
        /// LonHook is not reassigned here, so ref only requires the caller to pass a variable.
        /// Which pending bindings stay in the new collection is decided by the access layer's
        /// BindPending.
        /// </summary>
        public void BindPending(ref cStringCommon LonHook, string strConnectionTemplateName)
        {

            BindingsPending = LonHook.BindPending(BindingsPending, strConnectionTemplateName);

        }

        /// <summary>
        /// The credit fields are plain auto-properties, so changing them raises no PropertyChanged.
        /// </summary>
        public short creditInfoDaysRemaining { get; set; }

        public int creditInfoDeficitCredits { get; set; }

        public int creditInfoLicensedCredits { get; set; }

        public int creditInfoMaxDeficitCredits { get; set; }

        public int creditInfoUsedCredits { get; set; }



        private ObservableCollection<cLnsBinding> bindings = new ObservableCollection<cLnsBinding>();
        public ObservableCollection<cLnsBinding> Bindings
        {
            get
            {
                return bindings;
            }
            set
            {
                bindings = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Bindings"));
            }

        }

        /// <summary>
        /// Backing field for ConnectionHubs, despite its different name.
        /// </summary>
        private ObservableCollection<cLnsVariable> connections = new ObservableCollection<cLnsVariable>();

        public ObservableCollection<cLnsVariable> ConnectionHubs
        {
            get
            {
                return connections;
            }
            set
            {
                connections = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ConnectionHubs"));
            }

        }

        /// <summary>
        /// Each hub is matched to model variables on three keys: channel handle, device handle and
        /// variable index. Example: a hub on channel 3, device 12, index 5 marks every variable
        /// with index 5 on device 12 of channel 3, then loads that variable's targets. If several
        /// channels or devices share a handle, each match is marked. Variables that match no hub
        /// keep their earlier IsBound value, because nothing here sets it to false.
        /// </summary>
        public void GetAllBindings(ref cStringCommon LonHook)
        {

            ConnectionHubs = LonHook.GetAllBindings();
            foreach (cLnsVariable bindingVar in ConnectionHubs)
            {
                foreach (cLnsChannel m in this.channels.Where(m => m.ChannelHandle == bindingVar.ChannelHandleDeviceIsOn))
                {
                    foreach (cLnsDevice d in m.Devices.Where(d => d.DeviceHandle == bindingVar.DeviceHandleVariableIsOn))
                    {
                        foreach (cLnsVariable v in d.Variables.Where(v => v.VariableIndex == bindingVar.VariableIndex))
                        {

                            v.IsBound = true;
                            v.LoadTargets(ref LonHook);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Same walk as GetAllBindings, except that devices with zero or one variable are skipped.
        /// Example: a device whose only variable is a hub is never marked and loads no targets.
        /// </summary>
        public void GetAllBindings2(ref cStringCommon LonHook)
        {

            ConnectionHubs = LonHook.GetAllBindings();
            foreach (cLnsVariable bindingVar in ConnectionHubs)
            {
                foreach (cLnsChannel m in this.channels.Where(m => m.ChannelHandle == bindingVar.ChannelHandleDeviceIsOn))
                {
                    foreach (cLnsDevice d in m.Devices.Where(d => d.DeviceHandle == bindingVar.DeviceHandleVariableIsOn))
                    {
                        // Count must be at least 2 to go on, so single-variable devices are left
                        // untouched.
                        if (d.Variables.Count > 1)
                        {
                            foreach (cLnsVariable v in d.Variables.Where(v => v.VariableIndex == bindingVar.VariableIndex))
                            {

                                v.IsBound = true;
                                v.LoadTargets(ref LonHook);
                            }
                        }
                    }
                }
            }
        }

    }
}
