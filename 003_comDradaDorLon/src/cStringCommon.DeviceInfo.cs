/*
 * Finds a LON device by channel (name or handle) and device name through the shared `channels`
 * collection, then reads one of its properties as text or de-commissions it. Most methods first
 * apply a license gate: unless `isLicensedForOtherDevices` is set, they refuse any device whose
 * ProgramId, after its first four characters, does not begin with "C3". Failures are caught and
 * returned as text, or as a numeric code in `GetDeviceHandle`, so callers must inspect the return
 * value instead of catching exceptions. The handle-based `GetDeviceState` overload and the three
 * internal methods skip the license gate.
 */
using System;
using Echelon.LNS.Interop;
using Microsoft.CSharp.RuntimeBinder;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// De-commissions the device only after the license gate passes, and returns a message
        /// naming the device. Its error text is "Error" followed directly by the exception text,
        /// with no colon or space, unlike the other methods here.
        /// </summary>
        public string Device_DeCommission(string channelName, string deviceName)
        {
            string stringResult = "";
            try
            {
                // An unknown channel or device name ends in the catch block, whether the indexer
                // throws or the null result fails on the next member access.
                LcaChannel myLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                ILcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];

                // Example: a ProgramId of "ABCDC3XY" becomes "C3XY" and passes, while "C3XYABCD"
                // becomes "ABCD" and is refused. A ProgramId shorter than four characters makes
                // Substring throw, and the catch block returns that as error text.
                if (!isLicensedForOtherDevices && appDevice.ProgramId.Substring(4).StartsWith("C3") == false) { return "Invalid License"; }

                appDevice.DeCommission();
                stringResult = "Successfully de-commissioned device: " + deviceName;
            }
            catch (Exception e)
            {
                stringResult = "Error" + e.ToString();
            }

            return stringResult;
        }

        public string GetDeviceNeuronId(string channelName, string deviceName)
        {
            string stringReturn = "";

            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                LcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];

                // The NeuronId is read before the license check, but an unlicensed device still
                // gets "Invalid License" instead of the id.
                stringReturn = appDevice.NeuronId;

                if (!isLicensedForOtherDevices && appDevice.ProgramId.Substring(4).StartsWith("C3") == false) { return "Invalid License"; }

                myLcaChannel = null;
                appDevices = null;
                appDevice = null;

                return stringReturn; 
            }
            catch(Exception e)
            {
                // The exception text is returned without an "Error" prefix, so callers cannot spot
                // failures here by a prefix as they can in the sibling methods.
                return e.ToString();
            }
          }

        /// <summary>
        /// Returns the device Description after the license gate, or "Error: " plus the exception
        /// text.
        /// </summary>
        public string GetDeviceDescription(string channelName, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                ILcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];

                if (!isLicensedForOtherDevices && appDevice.ProgramId.Substring(4).StartsWith("C3") == false) { return "Invalid License"; }

                String deviceDescription = appDevice.Description;

                myLcaChannel = null;
                appDevice = null;
                appDevices = null;

                return deviceDescription;
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        /// <summary>
        /// Returns HasBeenCommissioned in its ToString form, so the caller gets text rather than a
        /// typed value.
        /// </summary>
        public string GetDeviceHasBeenCommissioned(string channelName, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                ILcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];

                if (!isLicensedForOtherDevices && appDevice.ProgramId.Substring(4).StartsWith("C3") == false) { return "Invalid License"; }

                return appDevice.HasBeenCommissioned.ToString();
            }
            catch(Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        /// <summary>
        /// Finds the channel by its numeric handle, not its name, and returns the device handle as
        /// an int. 1301 is returned when the license gate refuses the device, and 1302 for any
        /// exception, such as an unknown channel handle or device name.
        /// </summary>
        public int GetDeviceHandle(int channelHandle, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels.ItemByHandle(channelHandle);
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                ILcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];

                if (!isLicensedForOtherDevices && appDevice.ProgramId.Substring(4).StartsWith("C3") == false) { return 1301; }

                return appDevice.Handle; 
            }
            catch(Exception)
            {
                return 1302;
            }
        }

        /// <summary>
        /// Finds the channel by name and applies the license gate. GetNodeId below returns the same
        /// NodeId text by channel handle without the gate.
        /// </summary>
        public string GetDeviceNodeId(string channelName, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                ILcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];

                if (!isLicensedForOtherDevices && appDevice.ProgramId.Substring(4).StartsWith("C3") == false) { return "Invalid License"; }

                return appDevice.NodeId.ToString();
            }
            catch(Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        /// <summary>
        /// ProgramId is the same value the license gate tests, so an unlicensed caller can only
        /// read it back for devices that pass the "C3" check.
        /// </summary>
        public string GetDeviceProgramId(string channelName, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                ILcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];

                if (!isLicensedForOtherDevices && appDevice.ProgramId.Substring(4).StartsWith("C3") == false) { return "Invalid License"; }

                return appDevice.ProgramId.ToString();
            }
            catch(Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        public string GetDeviceState(string channelName, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                ILcaAppDevice appDevice = (LcaAppDevice)appDevices[deviceName];

                if (!isLicensedForOtherDevices && appDevice.ProgramId.Substring(4).StartsWith("C3") == false) { return "Invalid License"; }

                return appDevice.State.ToString();
            }
            catch(Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        /// <summary>
        /// This overload takes a channel handle, performs no license check, and turns two state
        /// strings into labels. "4" becomes "Configured On-line" and "12" becomes "Soft Off-line",
        /// and any other value is returned unchanged. The name-based overload returns the raw state
        /// text after the license gate.
        /// </summary>
        public string GetDeviceState(int channelHandle, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels.ItemByHandle(channelHandle);
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
            string deviceState = ((LcaAppDevice)appDevices[deviceName]).State.ToString();
                if (deviceState == "4")
                {
                    return "Configured On-line";
                }
                else if (deviceState == "12")
                {
                    return "Soft Off-line";
                }
                else
                {
                    return deviceState;
                }
            }
            catch (Exception ex)
            {
                return "Error: " + ex.ToString();
            }
        }

        /// <summary>
        /// Returns the device AliasCapacity as text, or "Error: " plus the exception text, and
        /// performs no license check.
        /// </summary>
        internal string GetAliasCapacity(int channelHandle, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels.ItemByHandle(channelHandle);
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                return ((LcaAppDevice)appDevices[deviceName]).AliasCapacity.ToString();
            }
            catch (Exception ex)
            {
                return "Error: " + ex.ToString();
            }
        }

        /// <summary>
        /// Same lookup by channel handle as GetAliasCapacity, but returns AliasUseCount, with no
        /// license check.
        /// </summary>
        internal string GetAliasUseCount(int channelHandle, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels.ItemByHandle(channelHandle);
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                return ((LcaAppDevice)appDevices[deviceName]).AliasUseCount.ToString();
            }
            catch (Exception ex)
            {
                return "Error: " + ex.ToString();
            }
        }

        /// <summary>
        /// Same lookup by channel handle, returning NodeId as text with no license check.
        /// </summary>
        internal string GetNodeId(int channelHandle, string deviceName)
        {
            try
            {
                LcaChannel myLcaChannel = (LcaChannel)channels.ItemByHandle(channelHandle);
                LcaAppDevices appDevices = (LcaAppDevices)myLcaChannel.AppDevices;
                return ((LcaAppDevice)appDevices[deviceName]).NodeId.ToString();
            }
            catch (Exception ex)
            {
                return "Error: " + ex.ToString();
            }
        }

    }
}
