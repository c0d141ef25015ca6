/*
 * Collects the network variables joined through a hub to one variable of a device, looking up the
 * channel, the device, its interface and the variable in turn, then wrapping each hub member as a
 * cLnsVariable. Exceptions are caught and the list built so far is returned, so callers can get a
 * partial or empty list.
 */
using System;
using System.Linq;
using Echelon.LNS.Interop;
using System.Collections.ObjectModel;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        public ObservableCollection<cLnsVariable> LoadHubVariables(short variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
        {
            var nvList = new ObservableCollection<cLnsVariable>();
            try
            {                               
                var channel = (LcaChannel)channels.ItemByHandle(channelHandleDeviceIsOn);
                var appDs = (LcaAppDevices)channel.AppDevices;
                var appD = (ILcaAppDevice)appDs.ItemByHandle(deviceHandleVariableIsOn);                
                if (!isLicensedForOtherDevices)
                {
                    // Without the license flag, only devices whose program ID, from the fifth
                    // character on, starts with the literal "C3" are read; any other device gets
                    // an empty list.
                    if (!appD.ProgramId.Substring(4).StartsWith("C3"))
                    {
                        return nvList;
                    }
                }
                var appDeviceInterface = (LcaInterface)appD.Interface;
                var nvs = (LcaNetworkVariables)appDeviceInterface.NetworkVariables;               
                LcaNetworkVariable nvHub = null;
                try
                {
                    nvHub = nvs.ItemByIndex(variableIndex);
                    int hubCount = nvHub.NVHubs.Count;
                    // NVHubs is read from 1 to Count inclusive, so a Count of 3 reads items 1, 2
                    // and 3.
                    for (int hubIndex = 1; hubIndex <= hubCount; hubIndex++)
                    {                        
                        LcaNetworkVariable nv = nvHub.NVHubs[hubIndex];
                        // Each entry carries the handles of its own device and channel, which may
                        // differ from the handles passed in.
                        var nvc = new cLnsVariable(nv._Name, nv.ProgrammaticName,
                            nv.Index, (nv.AppDevice as ILcaAppDevice).Handle, ((nv.AppDevice as ILcaAppDevice).Channel as LcaChannel).Handle,
                            (LnsNvDirection)nv.Direction, nv.TypeSpec.TypeName, nv.Length
                            ) { DeviceName = nv.AppDeviceName, ConnectionTypeName = nv.ConnectDescTemplate._Name };
                        nvList.Add(nvc);
                    }
                }
                catch (Exception)
                {
                    // A failure partway through the loop keeps the entries already added.
                    return nvList;
                }
                
                channel = null;
                appDs = null;
                appD = null;
                appDeviceInterface = null;
                nvs = null;
                nvHub = null;
                
            }
            catch (Exception)
            {
                return nvList;
            }
            return nvList;
        }        
    }
}
