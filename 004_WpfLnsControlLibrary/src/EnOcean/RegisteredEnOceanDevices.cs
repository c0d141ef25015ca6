/*
 * Keeps a WPF-observable list of registered EnOcean devices, updates entries from incoming
 * packets, and raises change notifications on each subscriber's own thread. AddPacket copies
 * packet data into the device with a matching ID and clears the last-update flag on all other
 * entries. ReplaceDevice overwrites an existing entry's fields in place.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Dynamic;
using System.Windows;

namespace WpfLnsControlLibrary.EnOcean
{
    public class RegisteredEnOceanDevices : ObservableCollection<RegisteredEnOceanDevice>
    {
        #region Events

        /// <summary>
        /// Overriding the event means subscribers attach here, which lets OnCollectionChanged
        /// choose the thread for each handler.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion

        #region Constructors

        public RegisteredEnOceanDevices()
        { }
        #endregion

        public void AddDevice(EnOceanProfile eep, int equipObjectID, WELVOBEX.cQ1Device q1Dev)
        {
            this.Add(new RegisteredEnOceanDevice(eep, equipObjectID, q1Dev));
        }

        public RegisteredEnOceanDevice AddPacket(EnOceanPacket packet)
        {
            RegisteredEnOceanDevice newPacket = null;
            try
            {
                //update our registered devices
                foreach (RegisteredEnOceanDevice device in this)
                {
                    // If several entries share the ID, each one is updated and the last is
                    // returned. With no match, null is returned.
                    if (device.DeviceID == packet.DeviceID)
                    {
                        device.FullDevicePacket = packet.DataHexString;
                        device.DataString = packet.DataHexString;
                        device.IsLastUpdate = true;
                        device.RSSI = packet.RSSI;
                        newPacket = device;
                    }
                    else
                    {
                        device.IsLastUpdate = false;
                    }
                }
            }
            catch
            {
            }
            return newPacket;
        }

        public void ReplaceDevice(RegisteredEnOceanDevice oldDev, RegisteredEnOceanDevice newDev)
        {
            // Copying fields into oldDev, rather than swapping list entries, leaves membership
            // unchanged, so no collection-changed event is raised.
            oldDev.DeviceName = newDev.DeviceName;
            oldDev.DeviceID = newDev.DeviceID;
            oldDev.DeviceHeartbeat = newDev.DeviceHeartbeat;
            oldDev.EEPProfile = newDev.EEPProfile;
            oldDev.RSSI = newDev.RSSI;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                NotifyCollectionChangedEventHandler eventHandler = CollectionChanged;
                if (eventHandler == null) return;
                foreach (NotifyCollectionChangedEventHandler handler in eventHandler.GetInvocationList())
                {
                    // Handlers on a DispatcherObject without thread access run synchronously
                    // through its dispatcher at DataBind priority. Other handlers run on the
                    // caller's thread.
                    if (handler.Target is System.Windows.Threading.DispatcherObject dispObj && !dispObj.CheckAccess())
                        dispObj.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, handler, this, e);
                    else
                        handler(this, e);
                }
            }
        }
    }
}
