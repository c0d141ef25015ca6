/*
 * Finds an LNS application device by channel name or handle plus device name, then sets its State,
 * resets it, winks it or reads its description; it also lists the active system's subsystem and
 * device template names. Each device lookup goes through the shared channels collection and that
 * channel's AppDevices. Apart from DeviceWink, errors are caught and returned as "Error: " plus
 * the exception text, so callers must inspect the returned string.
 */
using System;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        public string SetDeviceStateOnline(string strChannel, string strDevice)
        {
            try
            {
                // If the channel or device cannot be found, the code ends in an exception, which
                // the catch returns as an error string.
                LcaChannel lcaChannelS = (LcaChannel)this.channels[strChannel];

                LcaAppDevices channelADevices = (LcaAppDevices)lcaChannelS.AppDevices;
                LcaAppDevice clockAppDevice = (LcaAppDevice)channelADevices[strDevice];

                // Writes the raw state value 4 and returns an empty string on success;
                // SetDeviceStateOffline writes 12 along the same path.
                clockAppDevice.State = 4;

                return "";
            }
            catch (Exception m)
            {
                return "Error: " + m.ToString();
            }
        }

        public string SetDeviceStateOnline(int ChannelHandle, string strDevice)
        {
            try
            {
                // Works like the name-based overload, except that the channel is found by its
                // numeric handle through ItemByHandle.
                LcaChannel lcaChannelS = (LcaChannel)this.channels.ItemByHandle(ChannelHandle);

                LcaAppDevices channelADevices = (LcaAppDevices)lcaChannelS.AppDevices;
                LcaAppDevice clockAppDevice = (LcaAppDevice)channelADevices[strDevice];

                clockAppDevice.State = 4;

                return "";
            }
            catch (Exception m)
            {
                return "Error: " + m.ToString();
            }
        }

        public string GetDeviceDescription(int ChannelHandle, string strDevice)
        {
            try
            {
                LcaChannel lcaChannelS = (LcaChannel)this.channels.ItemByHandle(ChannelHandle);

                LcaAppDevices channelADevices = (LcaAppDevices)lcaChannelS.AppDevices;
                LcaAppDevice clockAppDevice = (LcaAppDevice)channelADevices[strDevice];

                // On success the description is returned as is; on failure the "Error: " message
                // is returned in its place.
                return clockAppDevice.Description;
            }
            catch (Exception m)
            {
                return "Error: " + m.ToString();
            }
        }

        internal string SetDeviceStateOffline(int ChannelHandle, string strDevice)
        {
            try
            {
                LcaChannel lcaChannelS = (LcaChannel)this.channels.ItemByHandle(ChannelHandle);

                LcaAppDevices channelADevices = (LcaAppDevices)lcaChannelS.AppDevices;
                LcaAppDevice clockAppDevice = (LcaAppDevice)channelADevices[strDevice];

                clockAppDevice.State = 12;

                return "";
            }
            catch (Exception m)
            {
                return "Error: " + m.ToString();
            }
        }

        internal string DeviceReset(int ChannelHandle, string strDevice)
        {
            try
            {
                LcaChannel lcaChannelS = (LcaChannel)this.channels.ItemByHandle(ChannelHandle);

                LcaAppDevices channelADevices = (LcaAppDevices)lcaChannelS.AppDevices;
                LcaAppDevice clockAppDevice = (LcaAppDevice)channelADevices[strDevice];

                clockAppDevice.Reset();

                return "";
            }
            catch (Exception m)
            {
                return "Error: " + m.ToString();
            }
        }

        /// <summary>
        /// Unlike the other device methods, this one returns nothing and ignores any exception, so
        /// a failed wink is not reported to the caller.
        /// </summary>
        internal void DeviceWink(int channelHandleDeviceIsOn, string strDevice)
        {
            try
            {
                LcaChannel lcaChannelS = (LcaChannel)this.channels.ItemByHandle(channelHandleDeviceIsOn);

                LcaAppDevices channelADevices = (LcaAppDevices)lcaChannelS.AppDevices;
                LcaAppDevice clockAppDevice = (LcaAppDevice)channelADevices[strDevice];

                clockAppDevice.Wink();
            }
            catch (Exception)
            {

            }


        }
        public string GetSubsystems()
        {
            string subsystemString = "";

            try
            {
                LcaSubsystems subsystems = (LcaSubsystems)this.activeSystem.Subsystems;

                // The loop counts i from zero, but the collection is indexed from 1, hence i + 1;
                // with Count 3, items 1, 2 and 3 are read.
                for (int i = 0, nLim = subsystems.Count; i < nLim; i++)
                {
                    LcaSubsystem subsystem = subsystems.get__Item(i + 1);

                    // Each name gets a trailing caret, so subsystems A and B give "A^B^", and no
                    // subsystems give an empty string.
                    subsystemString += subsystem._Name + "^";
                }

            }
            catch (Exception m)
            {
                // Any failure discards the names already gathered and returns only the error text.
                return "Error: " + m.ToString();
            }

            return subsystemString;
        }

        public string GetDeviceTemplates()
        {
            string deviceTemplateName = "";

            // These lookups sit outside the try, so an exception here propagates to the caller
            // instead of becoming an error string.
            LcaTemplateLibrary deviceTemplateLibrary = (LcaTemplateLibrary)this.activeSystem.TemplateLibrary;
            LcaDeviceTemplates deviceTemplates = (LcaDeviceTemplates)deviceTemplateLibrary.DeviceTemplates;
            for (int i = 0, nLim = deviceTemplates.Count; i < nLim; i++)
            {
                try
                {
                    LcaDeviceTemplate deviceTemplate = deviceTemplates[i + 1];
                    // Templates with exactly this name are left out; all others are appended with
                    // a trailing caret.
                    if (deviceTemplate._Name != "LNS Network Interface")
                    {
                        deviceTemplateName += deviceTemplate._Name + "^";
                    }
                }
                catch (Exception m)
                {
                    // A failure on any one template abandons the whole list and returns the error
                    // text.
                    return "Error: " + m.ToString();
                }
            }

            return deviceTemplateName;
        }
    }
}
