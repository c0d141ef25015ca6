/*
 * Wraps LNS interop calls on application devices. Each method finds a device on a channel through
 * the shared `channels` collection and turns the outcome into a string. The internal methods find
 * the channel by handle and either map a numeric status to text or copy configuration between the
 * device and its template. The public methods find the channel by name and check a licence before
 * reading or acting on the device. Every method catches all exceptions and returns "Error: "
 * followed by the exception text, so callers must inspect the returned string rather than expect
 * anything to be thrown.
 */
namespace com.DradaDor.Lon
{
	using System;

    // LonMaker Interop API
    using Echelon.LNS.Interop;

	#region public class cStringCommon

    public partial class cStringCommon
    {
        // Device's Attachment Status
        internal string GetAttachmentStatus(int channelHandle, string deviceName)
        {
            try
            {
                // The channel is found by handle, then its AppDevices collection is indexed by
                // device name. An unknown channel or device, or a failed cast, throws and ends up
                // in the catch below.
                int attachmentStatus = ((LcaAppDevice)((LcaAppDevices)((LcaChannel)channels.ItemByHandle(channelHandle)).AppDevices)[deviceName]).AttachmentStatus;
                switch (attachmentStatus)
                {
                    case (0):
                        return "DeviceAttached->attached and in the proper state";
                    case (1):
                        return "DeviceInImproperState->attached but not in the proper state";
                    case (2):
                        return "DeviceNotAttached";
                    default:
                        // Codes without a case come back as plain decimal text, so a code of 3
                        // returns "3".
                        return attachmentStatus.ToString();
                }
            }
            catch (Exception e)
            {
                // Exception.ToString includes the exception type, message and stack trace, so this
                // string can be long and span several lines.
                return "Error: " + e.ToString();
            }
        }

        // Device's Commission Status
        internal string GetCommissionStatus(int channelHandle, string deviceName)
        {
            try
            {
                // Uses the same handle-then-name lookup as the attachment status above.
                int commissionStatus = ((LcaAppDevice)((LcaAppDevices)((LcaChannel)channels.ItemByHandle(channelHandle)).AppDevices)[deviceName]).CommissionStatus;
                switch (commissionStatus)
                {
                    case (0):
                        return "CommissionUpdatesCurrent";
                    case (1):
                        return "CommissionUpdatesPending";
                    case (2):
                        return "CommissionUpdatesFailed";
                    default:
                        // Unmapped commission codes come back as their number, in the same way as
                        // the attachment status.
                        return commissionStatus.ToString();
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device's Configured Status
        internal string GetConfigurationState(int channelHandle, string deviceName)
        {
            try
            {
                // Only codes 0 and 1 have descriptions here. Any other value goes to the default
                // branch.
                int configurationState = ((LcaAppDevice)((LcaAppDevices)((LcaChannel)channels.ItemByHandle(channelHandle)).AppDevices)[deviceName]).ConfigurationState;
                switch (configurationState)
                {
                    case (0):
                        return "ConfigurationNodeHasBeenConfigured->application device has been configured";
                    case (1):
                        return "ConfigurationNodeHasNeverBeenConfigured->application device has never been configured";
                    default:
                        if (configurationState.ToString().Contains("Error"))
                        {
                            return "?";
                        }
                        // Other configuration codes are returned as their decimal text.
                        return configurationState.ToString();
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device Configuration - copy device configuration to template
        internal string DeviceCopyToTemplate(int channelHandle, string deviceName)
        {
            try
            {
                ILcaAppDevice oDevice = (LcaAppDevice)((LcaAppDevices)((LcaChannel)channels.ItemByHandle(channelHandle)).AppDevices)[deviceName];
                // Only commissioned devices are uploaded. An uncommissioned device gets an error
                // message back instead of an exception.
                if (oDevice.HasBeenCommissioned)
                {
                    oDevice.UploadConfigProperties(3);
                    // An empty string means success. Callers tell success from failure by whether
                    // the result is empty, starts with "Error: " or is another message.
                    return "";
                }
                else
                {
                    return "Error: You must commission the device first";
                }

            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device Configuration - paste device configuration from template
        internal string DevicePasteFromTemplate(int channelHandle, string deviceName)
        {
            try
            {
                ILcaAppDevice oDevice = (LcaAppDevice)((LcaAppDevices)((LcaChannel)channels.ItemByHandle(channelHandle)).AppDevices)[deviceName];
                if (oDevice.HasBeenCommissioned)
                {
                    // The download runs before the resync. If the download throws, the resync is
                    // skipped and the catch reports the exception.
                    oDevice.DownloadConfigProperties(3);
                    oDevice.ResyncToTemplate(5);
                    return "";
                }
                else
                {
                    // The message matches the one in DeviceCopyToTemplate, so callers can treat
                    // both the same way.
                    return "Error: You must commission the device first";
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device Status
        public string GetDeviceSubsystem(string channelName, string deviceName)
        {
            try
            {
                // The public methods look up the channel by name instead of by handle. The rest of
                // the lookup chain and its failure behaviour are the same.
                ILcaAppDevice oDevice = (LcaAppDevice)((LcaAppDevices)((LcaChannel)channels[channelName]).AppDevices)[deviceName];
                // The call is allowed when isLicensedForOtherDevices is true, or when the program
                // ID from its fifth character on starts with "C3". For example, a program ID whose
                // characters at positions four and five are "C3" passes. A program ID of exactly
                // four characters leaves an empty string, which fails the check and gives "Invalid
                // License". One shorter than four makes Substring throw, which gives an "Error: "
                // result.
                if ((!isLicensedForOtherDevices && (!oDevice.ProgramId.Substring(4).StartsWith("C3"))))
                {
                    return "Invalid License";
                }
                else
                {
                    // Reads the subsystem at index 1 as written. If that index is missing, the
                    // resulting exception is returned as an "Error: " string.
                    return oDevice.Subsystems[1].Name;
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device Status
        public string GetDeviceAppImagePath(string channelName, string deviceName)
        {
            try
            {
                ILcaAppDevice oDevice = (LcaAppDevice)((LcaAppDevices)((LcaChannel)channels[channelName]).AppDevices)[deviceName];
                // This is the same licence gate as in GetDeviceSubsystem, so both methods reject
                // the same devices.
                if ((!isLicensedForOtherDevices && ( !oDevice.ProgramId.Substring(4).StartsWith("C3"))))
                {
                    return "Invalid License";
                }
                else
                {
                    // The image path is returned as the device reports it, with no check for empty
                    // text.
                    return oDevice.AppImagePath;
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device - Clear Status 
        public string SetDeviceClearStatus(string channelName, string deviceName)
        {
            try
            {
                ILcaAppDevice oDevice = (LcaAppDevice)((LcaAppDevices)((LcaChannel)channels[channelName]).AppDevices)[deviceName];
                // The licence is checked before any change is made, so an unlicensed device is
                // left untouched.
                if ((!isLicensedForOtherDevices && (!oDevice.ProgramId.Substring(4).StartsWith("C3"))))
                {
                    return "Invalid License";
                }
                else
                {
                    // An empty string is returned only if ClearStatus completes without throwing.
                    oDevice.ClearStatus();
                    return "";
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device -Test 
        public string SetDeviceTest(string channelName, string deviceName)
        {
            try
            {
                ILcaAppDevice oDevice = (LcaAppDevice)((LcaAppDevices)((LcaChannel)channels[channelName]).AppDevices)[deviceName];
                // Same licence gate, evaluated on the device's current program ID on every call.
                if ((!isLicensedForOtherDevices && (!oDevice.ProgramId.Substring(4).StartsWith("C3"))))
                {
                    return "Invalid License";
                }
                else
                {
                    // Test is called on the device as is. Its outcome is not read here, so only an
                    // exception shows a failure.
                    oDevice.Test();
                    return "";
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device - Wink 
        public string SetDeviceWink(string channelName, string deviceName)
        {
            try
            {
                ILcaAppDevice oDevice = (LcaAppDevice)((LcaAppDevices)((LcaChannel)channels[channelName]).AppDevices)[deviceName];
                // Same licence gate as the other public device actions.
                if ((!isLicensedForOtherDevices && (!oDevice.ProgramId.Substring(4).StartsWith("C3"))))
                {
                    return "Invalid License";
                }
                else
                {
                    // Wink is called with no arguments, and success is reported as an empty
                    // string.
                    oDevice.Wink();
                    return "";
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

        // Device - Rename
        public string SetDeviceName(string channelName, string deviceName, string deviceNewName)
        {
            try
            {
                ILcaAppDevice oDevice = (LcaAppDevice)((LcaAppDevices)((LcaChannel)channels[channelName]).AppDevices)[deviceName];
                // The licence is checked against the device found under its old name.
                if ((!isLicensedForOtherDevices && (!oDevice.ProgramId.Substring(4).StartsWith("C3"))))
                {
                    return "Invalid License";
                }
                else
                {
                    // Lookups in this class index AppDevices by name, so after a successful
                    // rename, later calls would pass deviceNewName instead of the old name.
                    oDevice._Name = deviceNewName;
                    return "";
                }
            }
            catch (Exception e)
            {
                return "Error: " + e.ToString();
            }
        }

    }
    #endregion


}
