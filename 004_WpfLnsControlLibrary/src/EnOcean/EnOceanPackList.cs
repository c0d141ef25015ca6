/*
 * Keeps one EnOcean packet per device ID in an observable collection, replacing the stored entry
 * when a newer packet for that device arrives. AddPacket skips a packet whose raw value repeats
 * the previous call's, clears the last-update flag on every entry, then inserts or replaces and
 * marks the result. RemovePacket matches on device ID and teach value. Change notifications go to
 * each subscriber on its own dispatcher thread when that differs from the caller's.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;

namespace WpfLnsControlLibrary.EnOcean
{
    public class EnOceanPackList : ObservableCollection<EnOceanPacket>
    {
        /// <summary>
        /// Only back-to-back repeats are dropped: raw values A, B, A are all processed.
        /// </summary>
        string lastPacket = "";
        public EnOceanPackList():base()
        {
        }

        public EnOceanPacket AddPacket(EnOceanPacket packet)
        {
            EnOceanPacket deviceExsist = null;

            // A repeat returns null without touching any flags.
            if (lastPacket == packet._rawValue)
                return deviceExsist;
            lastPacket = packet._rawValue;

            bool newPacketIsTeachIn = packet.IsTeach.ToLower() == "yes";
            bool oldPacketIsTeachIn = false;

            try
            {
                // If several entries share the ID, the last one found becomes the match.
                foreach (EnOceanPacket pack in this.ToList())
                {
                    if (pack.DeviceID == packet.DeviceID)
                    {
                        deviceExsist = pack;
                        // Read before the clearing below, so the matched entry's teach flag
                        // survives into the replacement.
                        oldPacketIsTeachIn = deviceExsist.IsNewTeach;
                    }

                    // A teach-in packet clears the flag on all other entries.
                    if (newPacketIsTeachIn)
                        pack.IsNewTeach = false;

                    pack.IsLastUpdate = false;
                }

                if (deviceExsist == null)
                {
                    deviceExsist = packet;
                    this.Add(deviceExsist);
                }
                else
                {
                    // Carries teach data and EEP fields forward so a later data packet keeps the
                    // profile learned at teach-in.
                    if (deviceExsist.IsTeach.ToLower() == "yes")
                    {
                        packet.TeachDataString = deviceExsist.TeachDataString;
                        packet.EEPfuntion = deviceExsist.EEPfuntion;
                        packet.EEPtype = deviceExsist.EEPtype;
                        packet.EEPProfile = deviceExsist.EEPProfile;
                    } 
                    // Replacing by index keeps the device's position in the list.
                    this[this.IndexOf(deviceExsist)] = packet;
                    deviceExsist = packet;
                }
                if (newPacketIsTeachIn|| oldPacketIsTeachIn)
                    deviceExsist.IsNewTeach = true;
                deviceExsist.IsLastUpdate = true;
                return deviceExsist;
            }
            catch { }

            return deviceExsist;
        }
        public void RemovePacket(EnOceanPacket packet)
        {
            EnOceanPacket deviceExsist = null;
            try
            {
                // IsTeach is compared as an exact string, so "Yes" and "yes" do not match.
                deviceExsist = this.FirstOrDefault<EnOceanPacket>(s => s.DeviceID == packet.DeviceID && s.IsTeach == packet.IsTeach);
            }
            catch { }
            try
            {
                if (deviceExsist == null) return;
                this.Remove(deviceExsist);
            }
            catch { }
        }

        /// <summary>
        /// Overridden so OnCollectionChanged can walk the subscriber list itself.
        /// </summary>
        public override event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;        
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                var eventHandler = this.CollectionChanged;
                if (eventHandler != null)
                {
                    foreach (System.Collections.Specialized.NotifyCollectionChangedEventHandler handler in eventHandler.GetInvocationList())
                    {
                        DispatcherObject dispatcherObject = handler.Target as DispatcherObject;
                        // Invoke is synchronous, so a background caller waits until the UI handler
                        // finishes.
                        if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                        { 
                            // If the subscriber is a DispatcherObject on a different thread
                            // then raise the event on the subscriber's dispatcher thread
                            dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
                        }
                        else
                        {
                            // If the subscriber is not a DispatcherObject or is on the same thread
                            handler(this, e);
                        }
                    }
                }
            }
        }
    }
}
