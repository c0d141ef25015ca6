/*
 * Wraps an open network object: the constructor keeps its channel collection and its first system,
 * q1GenerateInetNetwork walks the channels and their application devices to build a cLnsNetwork
 * snapshot, UpdateDeviceProperties edits the cached DeviceProperties XML and hands it to
 * SetExtension, and AppDevice with DeviceCommunicating resolve one device from ChannelHandle and
 * DeviceHandle and report its state. The network collections are read with indexes from 1 up to
 * Count. Most steps swallow exceptions, so failures show up as null values or missing entries
 * rather than errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Echelon.LNS.Interop;
using System.ComponentModel;
using LnsCommon;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        BackgroundWorker bw = new BackgroundWorker();
        public LcaNetwork net;
        private LcaChannels channels;
        private bool isLicensedForOtherDevices;
        private LcaSystem activeSystem;

        bool deviceIsCommunicating = true;
        public int ProgressAmount = -1;

        public ObservableCollection<cLnsVariable> LnsNetworkVariables;
        // USED TO REBUILD THE TREE
        public ObservableCollection<cLnsLonMarkObject> LnsLonMarkObjects;
        //
        public XElement DeviceProperties = null;
        /// <summary>
        /// Key under which UpdateDeviceProperties passes the serialized DeviceProperties XML to
        /// SetExtension.
        /// </summary>
        public const string DEV_PROPERTIES = "ELLALIX_DEV_PROPERTIES";
        List<LnsDataObject> LnsDataObjects;
        public List<string> LnsObjectsToUpdateList;

        /// <summary>
        /// Handles that AppDevice uses to find the channel and then the device within it; until
        /// they are set they are 0, and they must be set before AppDevice is first read.
        /// </summary>
        int ChannelHandle;
        int DeviceHandle;
        LcaAppDevice _AppDevice;
        private bool fixUcptPid;
        /// <summary>
        /// Takes the network by ref but only keeps the reference. If reading Systems or its item 1
        /// throws, activeSystem stays null and q1GenerateInetNetwork then throws at its first use
        /// of it.
        /// </summary>
        public cStringCommon(ref LcaNetwork currentNet, bool isLicensedForOtherDevices)
        {
            net = currentNet;
            channels = net.Channels;
            this.isLicensedForOtherDevices = isLicensedForOtherDevices;
            try
            {
                LcaSystems systems = currentNet.Systems;
                activeSystem = systems[1];
            }
            catch { }
        }
        /// <summary>
        /// returns a structure of channels that contain all the
        /// channels and devices that the current network has.
        /// </summary>
        /// <returns>cLnsNetworkinstance</returns>
        public cLnsNetwork q1GenerateInetNetwork()
        {
            // Copies the system name, security level and credit counts into the snapshot before
            // any channel is read.
            cLnsNetwork newNetwork = new cLnsNetwork(activeSystem._Name, (int)activeSystem.SecurityLevel);
            LcaCreditInfo activeCreditInfo = activeSystem.CreditInfo;
            newNetwork.creditInfoDaysRemaining = activeCreditInfo.DaysRemaining;
            newNetwork.creditInfoDeficitCredits = activeCreditInfo.DeficitCredits;
            newNetwork.creditInfoLicensedCredits = activeCreditInfo.LicensedCredits;
            newNetwork.creditInfoMaxDeficitCredits = activeCreditInfo.MaxDeficitCredits;
            newNetwork.creditInfoUsedCredits = activeCreditInfo.UsedCredits;

            string [] rootnode = {"^"};
            LcaChannel oneChannel;

            // Runs from 1 to Count inclusive. Each channel has its own try, so a channel that
            // fails before it is added is left out while later channels are still read.
            for (int i = 1, channelsLen = channels.Count; i <= channelsLen; ++i)
            {
                try
                {
                    oneChannel = (LcaChannel)channels[i];

                    cLnsChannel channel = null;
                    try
                    {
                        channel = new cLnsChannel(oneChannel._Name.ToString(), (int)oneChannel.Handle);
                    }
                    catch (Exception)
                    {
                    }
                    // Device errors are caught here, after the channel object exists, so a channel
                    // whose device loop throws is still added with the devices read before the
                    // error.
                    try
                    {
                        LcaAppDevices devices = (LcaAppDevices)oneChannel.AppDevices;
                        for (int j = 1, devicesLen = devices.Count; j <= devicesLen; ++j)
                        {

                            LcaAppDevice oneDevice = (LcaAppDevice)devices[j];

                            cLnsDevice device = new cLnsDevice(oneDevice._Name, oneDevice.Handle, (int)oneChannel.Handle);
                            // Every device gets one placeholder variable named "-1" in place of
                            // its real variables, which this method does not read.
                            cLnsVariable foo = new cLnsVariable();
                            foo.VariableName = "-1";

                            device.SubnetID = oneDevice.SubnetId;
                            device.DeviceTemplate = new cLnsDeviceTemplate()
                            {
                                DeviceTemplateName = oneDevice.DeviceTemplate.Name,
                                XifPath = oneDevice.DeviceTemplate.XifPath,
                            };

                            device.NeuronID = oneDevice.NeuronId;
                            device.Variables.Add(foo);

                            channel.Devices.Add(device);
                        }
                    }
                    catch
                    {
                    }

                    newNetwork.Channels.Add(channel);
                    oneChannel = null;
                }
                catch
                {
                }
                // Runs once per channel and overwrites the same NetInterfaceName each time; with
                // zero channels it is never set.
                try
                {
                    LcaNetworkServiceDevice nsd = activeSystem.NetworkServiceDevice;
                    LcaNetworkInterface ni = nsd.NetworkInterface;
                    newNetwork.NetInterfaceName = ni._Name;
                }
                catch { }
            }
            return newNetwork;
        }

        /// <summary>
        /// Matches who by its type: a variable by ProgName among the Interface Nv elements, a
        /// config property by Handle among Cp, an object by ProgName among Fb, then copies its name
        /// and type fields onto that element's attributes. If who is none of these three types,
        /// nothing is edited but the unchanged XML is still passed to SetExtension. Does nothing
        /// while DeviceProperties is null.
        /// </summary>
        private void UpdateDeviceProperties(object who)
        {
            if (DeviceProperties == null) return;
            try
            {
                if (who is cLnsVariable)
                {
                    // First throws when no element matches, and a missing Interface element or
                    // attribute also throws; in each case the outer catch skips the SetExtension
                    // call.
                    XElement child =
                                            (from el in DeviceProperties.Element("Interface").Elements("Nv")
                                             where el.Attribute("ProgName").Value == (who as cLnsVariable).ProgrammaticName
                                             select el).First();
                    if (child != null)
                    {
                        child.Attribute("Name").Value = (who as cLnsVariable).VariableName;
                        child.Attribute("TypeIndex").Value = (who as cLnsVariable).TypeIndex.ToString();
                        child.Attribute("TypeName").Value = (who as cLnsVariable).TypeName;
                    }
                }
                else if (who is cLnsConfigProp)
                {
                    XElement Cp =
                                            (from el in DeviceProperties.Element("Interface").Elements("Cp")
                                             where el.Attribute("Handle").Value == (who as cLnsConfigProp).ConfigPropHandle.ToString()
                                             select el).First();
                    if (Cp != null)
                    {
                        Cp.Attribute("Name").Value = (who as cLnsConfigProp).ConfigPropName;
                        Cp.Attribute("TypeIndex").Value = (who as cLnsConfigProp).TypeIndex.ToString();
                    }
                }
                else if (who is cLnsLonMarkObject)
                {
                    XElement child =
                                            (from el in DeviceProperties.Element("Interface").Elements("Fb")
                                             where el.Attribute("ProgName").Value == (who as cLnsLonMarkObject).ProgrammaticName
                                             select el).First();
                    if (child != null)
                    {
                        child.Attribute("Name").Value = (who as cLnsLonMarkObject).Name;
                    }
                }
                SetExtension(DEV_PROPERTIES, DeviceProperties.ToString());
            } catch {
            }
        }


        /// <summary>
        /// Lazily looks up the device and caches it; once _AppDevice is set it is returned without
        /// checking ChannelHandle or DeviceHandle again.
        /// </summary>
        LcaAppDevice AppDevice
        {
            get
            {
                if (_AppDevice != null)
                {
                    return _AppDevice;
                }
                // On any lookup error it returns null without caching, so the next read tries the
                // lookup again.
                try
                {
                    LcaChannel ch = net.Channels.ItemByHandle(ChannelHandle);
                    _AppDevice = ch.AppDevices.ItemByHandle(DeviceHandle);
                    return _AppDevice;
                }
                catch { return null; }
            }
        }
        /// <summary>
        /// Returns whether the AppDevice is configured on line or soft off line.
        /// 
        /// Relies upon a valid value for the AppDevice property of the active
        /// cStringCommon object.
        /// </summary>
        public bool DeviceCommunicating
        {
            get
            {
                /*
                    State 	LcaAppDevice.State
                    2 	lcaAppDeviceUnconfigured
                    3 	lcaAppDeviceNoApplicationUnconfigured
                    4 	lcaAppDeviceConfiguredOnline
                    6 	lcaAppDeviceConfiguredOffline
                    12 	lcaAppDeviceSoftOffline
                    140 	lcaAppDeviceConfiguredBypass */
                try
                {
                    if (AppDevice == null)
                    {
                        return false;
                    }
                    // This second read of AppDevice returns the device cached by the null check
                    // above, so no new lookup is made.
                    int state = AppDevice.State;
                    // True only for configured on line (4) or soft off line (12); every other state, a
                    // missing device and any thrown error all give false, so callers cannot tell a
                    // healthy device from one that could not be read.
                    return (state==(int)lcaAppDeviceStatus.lcaAppDeviceConfiguredOnline) ||
                        (state==(int)lcaAppDeviceStatus.lcaAppDeviceSoftOffline);
                }
                catch { return false; }
            }
        }
}
}
