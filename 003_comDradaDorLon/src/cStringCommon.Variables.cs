/*
 * Reads the network variables of one LNS application device, in two forms. The first overload
 * finds the device by channel and device handle and returns cLnsVariable objects, optionally with
 * current values. The second finds it by channel and device name and returns the variables'
 * programmatic names joined by '^'. Both go from channel to AppDevices to the device Interface and
 * loop over its NetworkVariables. Neither throws: the first returns what it has collected so far,
 * and the second returns the exception text.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {

        public ObservableCollection<cLnsVariable> GetVariables(bool preLoadVariableValues, int channelHandleDeviceIsOn, int deviceHandle)
        {
            var variables = new ObservableCollection<cLnsVariable>();
            int excepCount = 0;
            try
            {
                var channel = (Echelon.LNS.Interop.LcaChannel)channels.ItemByHandle(channelHandleDeviceIsOn);
                var appDevices = (Echelon.LNS.Interop.LcaAppDevices)channel.AppDevices;
                var AppDevice = (Echelon.LNS.Interop.LcaAppDevice)appDevices.ItemByHandle(deviceHandle);
                // Unless isLicensedForOtherDevices is set, a device whose ProgramId does not begin
                // with "C3" from the fifth character on yields an empty collection. A ProgramId
                // shorter than four characters throws, and the outer catch then returns the same
                // empty collection.
                if (!isLicensedForOtherDevices && !AppDevice.ProgramId.Substring(4).StartsWith("C3")) { return variables; }
                var Interface4Device = (Echelon.LNS.Interop.LcaInterface)AppDevice.Interface;
                
                int networkVariableCount =
                        ((Echelon.LNS.Interop.LcaNetworkVariables)Interface4Device.NetworkVariables).Count;
                // Indexes run from 1 to Count inclusive, matching the collection's 1-based
                // indexing.
                for (var idx = 1; idx <= networkVariableCount; idx++)
                {
                    // The count comes from Interface4Device, but each variable is fetched again
                    // through activeSystem's "All" subsystem using the same device handle.
                    Echelon.LNS.Interop.LcaNetworkVariable ProgVar = activeSystem.Subsystems["All"].AppDevices.ItemByHandle(deviceHandle).Interface.NetworkVariables[idx];

                    var programVariableAdded = new cLnsVariable(
                        ProgVar._Name,
                        ProgVar.ProgrammaticName,
                        ProgVar.Index,
                        AppDevice.Handle,
                        channelHandleDeviceIsOn,
                        (LnsNvDirection)ProgVar.Direction,
                        ProgVar.TypeSpec.TypeName,
                        ProgVar.Length);

                    programVariableAdded.DeviceName = ProgVar.AppDeviceName;
                    programVariableAdded.ChannelName = ProgVar.AppDevice.Channel.Name;
                    try
                    {
                        if (preLoadVariableValues) {

                            // After the first failed read, no more reads are tried. For example,
                            // if variable 3 throws, it holds the exception text, and variables 4
                            // onward get the placeholder.
                            if (excepCount < 1)
                            {
                                programVariableAdded.VariableValue = (string) ProgVar.Value;
                            }

                            else
                            {
                                programVariableAdded.VariableValue = "Error reading value";
                            }
                        }
                       
                    }
                    
                    catch (Exception ex)
                    {
                        // The variable is still added below, with the exception text as its value.
                        programVariableAdded.VariableValue = ex.ToString();
                        excepCount = excepCount+1;
                    }

                    variables.Add(programVariableAdded);

                }
            }
            catch { return variables; }

            return variables;
        }

        public string GetVariables(string channelName, string deviceName)
        {
            string results = "";
            try
            {
                var channel = (Echelon.LNS.Interop.LcaChannel)channels[channelName];
                var appDevices = (Echelon.LNS.Interop.LcaAppDevices)channel.AppDevices;
                var AppDevice = (Echelon.LNS.Interop.LcaAppDevice)appDevices.get__Item(deviceName);
                var Interface4Device = (Echelon.LNS.Interop.LcaInterface)AppDevice.Interface;
                var netVars = (Echelon.LNS.Interop.LcaNetworkVariables)Interface4Device.NetworkVariables;
                int netVarCount = netVars.Count;
                for (var idx = 1; idx <= netVarCount; idx++)
                {
                    var nv = (Echelon.LNS.Interop.LcaNetworkVariable)netVars[(object)idx];
                    // Names are each followed by '^'. For example, names a and b build "a^b^",
                    // which the trim below turns into "a^b".
                    results += nv.ProgrammaticName.ToString() + "^";
                    nv = null;
                }
                if (results.EndsWith("^"))
                {
                    results = results.TrimEnd('^');
                }
                channel = null;
                appDevices = null;
                AppDevice = null;
            }
            catch (Exception ex)
            {
                // The exception text is returned in place of the name list.
                return (ex.ToString());
            }
            return results;
        }
    }
}
