/*
 * Converts between LNS interop network variable objects and the app's cLnsVariable records, lists
 * the variables held in the active system's connections, and removes one subscriber from a
 * connection. Each lookup walks the shared channels collection by channel handle, then the
 * channel's app devices by device handle, then the device interface's network variables by index.
 * The conversions swallow exceptions and return null, so callers must check for null, while
 * RemoveConnection reports failure as text.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {

        /// <summary>
        /// Any failure along the channel, device and index lookup leaves retV null, because the
        /// catch block is empty.
        /// </summary>
        public LcaNetworkVariable ConvertcLnsVariableToLcaVariable(cLnsVariable myVar)
        {
            LcaNetworkVariable retV = null;
            try
            {
                LcaChannel c = (LcaChannel)channels.ItemByHandle(myVar.ChannelHandleDeviceIsOn);
                LcaAppDevices aps = (LcaAppDevices)c.AppDevices;
                ILcaAppDevice ad = (LcaAppDevice)aps.ItemByHandle(myVar.DeviceHandleVariableIsOn);
                LcaInterface i = (LcaInterface)ad.Interface;
                LcaNetworkVariables vs = (LcaNetworkVariables)i.NetworkVariables;
                retV = vs.ItemByIndex((short)myVar.VariableIndex);
            }
            catch (Exception ex)
            {
            }
            return retV;
        }

        public cLnsVariable ConvertcLcaVariableToLnsVariable(LcaNetworkVariable lcaVar)
        {
            cLnsVariable retV = null;
            try
            {
                // Direction is cast by number to LnsNvDirection, so both enums must share the same
                // numeric values.
                retV = new cLnsVariable(lcaVar._Name, lcaVar.ProgrammaticName, lcaVar.Index, lcaVar.AppDevice.Handle,
                                                         lcaVar.AppDevice.Channel.Handle, (LnsNvDirection)lcaVar.Direction, lcaVar.TypeSpec.TypeName,
                                                         lcaVar.TypeSpec.Length);
                // The display names are set after construction, and any throw here still returns
                // null.
                retV.DeviceName = lcaVar.AppDeviceName;
                retV.ChannelName = lcaVar.AppDevice.Channel.Name;
            }
            catch (Exception Ex)
            {

            }
            return retV;
        }
        public ObservableCollection<cLnsVariable> GetAllBindings()
        {
            ObservableCollection<cLnsVariable> UIDataSource = new ObservableCollection<cLnsVariable>();

            LcaConnections conns = activeSystem.Connections;
            LcaNetworkVariables netvars = conns.NetworkVariables;
            // The collection is read from index 1 through Count inclusive.
            for (int i = 1; i <= netvars.Count; i++)
            {
                LcaNetworkVariable o = netvars[i];
                cLnsVariable retV = ConvertcLcaVariableToLnsVariable(o);
                // A variable that fails conversion is skipped, so the list can be shorter than
                // netvars.Count.
                if (retV != null)
                {
                    // This read is outside any try block, so an exception here leaves
                    // GetAllBindings.
                    retV.ConnectionTypeName = o.ConnectDescTemplate._Name;
                    UIDataSource.Add(retV);
                }
            }
            return UIDataSource;
        }
        /// <summary>
        /// Returns an empty string on success, or "Error: " followed by the exception text on
        /// failure.
        /// </summary>
        public string RemoveConnection(cLnsTargetVariable targetVariable)
        {
            string s = "";
            bool transactionStarted = false;
            try
            {
                // Figure out which NV is the Target
                LcaChannel c = (LcaChannel)channels.ItemByHandle(targetVariable.HubVariable.ChannelHandleDeviceIsOn);
                LcaAppDevices aps = (LcaAppDevices)c.AppDevices;
                LcaAppDevice ad = (LcaAppDevice)aps.ItemByHandle(targetVariable.HubVariable.DeviceHandleVariableIsOn);
                LcaNetworkVariables vs = (LcaNetworkVariables)ad.Interface.NetworkVariables;
                LcaNetworkVariable targV = vs.ItemByIndex((short)targetVariable.HubVariable.VariableIndex);

                // Remove the member of the subscription.
                c = (LcaChannel)channels.ItemByHandle(targetVariable.ChannelHandleDeviceIsOn);
                aps = (LcaAppDevices)c.AppDevices;
                ad = (LcaAppDevice)aps.ItemByHandle(targetVariable.DeviceHandleVariableIsOn);
                vs = (LcaNetworkVariables)ad.Interface.NetworkVariables;
                LcaNetworkVariable subV = vs.ItemByIndex((short)targetVariable.VariableIndex);
                // Start, target setup and disconnect run in one transaction, so they commit
                // together. If any call throws, the transaction is cancelled and the error text
                // is returned.
                activeSystem.StartTransaction();
                transactionStarted = true;
                targV.AddTarget(subV);
                targV.Disconnect();
                activeSystem.CommitTransaction();
            }
            catch (Exception ex)
            {
                s = "Error: " + ex.ToString();
                // Lookup failures happen before StartTransaction, so a cancel is only attempted
                // once a transaction is open.
                if (transactionStarted)
                {
                    // Errors from the cancel are ignored so that the first error's text is still
                    // the one returned.
                    try { activeSystem.CancelTransaction(); } catch (Exception) { }
                }
            }
            return s;
        }
    }
}
