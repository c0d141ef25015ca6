/*
 * Writes a string value into one configuration property of a device, reached through the LNS
 * hierarchy of channel, application device and interface, then a LonMark object, a network
 * variable or both. Devices are found either by name, scanning LonMark objects by programmatic
 * name, or by handle and index. Each method returns an empty string on success and an error text
 * otherwise; any exception becomes "Error " plus the exception text. Both SetConfigValue overloads
 * reject devices whose program ID fails a fixed prefix test unless the shared
 * isLicensedForOtherDevices flag is set, while SetConfigValueOpen skips that test. All of them
 * depend on the class's channels collection already holding the channel.
 */
using System;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        public string SetConfigValue(string channelName, string deviceName, string value, string configPropName, string variable_ProgName, string lonMarkObject_ProgName)
        {
            string result = "";
            try
            {
                LcaChannel lcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)lcaChannel.AppDevices;
                ILcaAppDevice lcaAppDevice = (LcaAppDevice)appDevices[deviceName];
                if (!isLicensedForOtherDevices)
                {
                    // Substring(4) drops the first four characters of the program ID, and the rest
                    // must start with "C3". For example, "9FFFC30001" becomes "C30001" and passes.
                    // An ID shorter than four characters throws, and the catch turns that into an
                    // error string.
                    if (!(lcaAppDevice.ProgramId.Substring(4).StartsWith("C3")))
                    {
                        return "Invalid License";
                    }
                }
                LcaInterface appInterface = (LcaInterface)lcaAppDevice.Interface;
                LcaLonMarkObjects lonMarkObjects = (LcaLonMarkObjects)appInterface.LonMarkObjects;
                LcaLonMarkObject lcaLonMarkObject = null;
                int theObjCt = lonMarkObjects.Count;
                // The result starts as a not-found error and is cleared only when a matching
                // object's property has been written.
                result = "Error LonMark object not found: " + lonMarkObject_ProgName;
                // The loop reads positions 1 through Count inclusive. With zero objects the body
                // never runs, and the not-found error is returned.
                for (int i = 1; i <= theObjCt; i++)
                {
                    lcaLonMarkObject = (LcaLonMarkObject)lonMarkObjects[i];
                    // Every object with a matching programmatic name gets the value written, not
                    // just the first; if none match, nothing is written and the result stays
                    // an error.
                    if (lcaLonMarkObject.ProgrammaticName == lonMarkObject_ProgName)
                    {
                        //Some devices can have the same program ID.  Therefore,
                        // in the case of multiple lonmarkobjects, the
                        // programmatic name is needed.
                        LcaNetworkVariables variables = (LcaNetworkVariables)lcaLonMarkObject.NetworkVariables;
                        LcaNetworkVariable variable = (LcaNetworkVariable)variables.ItemByProgrammaticName(variable_ProgName);
                        LcaConfigProperties configProps = (LcaConfigProperties)variable.ConfigProperties;
                        LcaConfigProperty configProp = (LcaConfigProperty)configProps[configPropName];
                        configProp.Value = value;    
                        result = "";

                    }
                }//for

            }
            catch (Exception ex)
            {
                // The exception text replaces any earlier result. If several objects matched and a
                // later write failed, the earlier writes stay applied even though an error is
                // returned.
                result = "Error " + ex.ToString();
            }
            return result;
        } //SetConfigValue

        /// <summary>
        /// Follows the same lookup and write path as the name-based SetConfigValue, but without the
        /// program ID check, so any device on the channel can be written.
        /// </summary>
        public string SetConfigValueOpen(string channelName, string deviceName, string value, string configPropName, string variable_ProgName, string lonMarkObject_ProgName)
        {
            string result = "";
            try
            {
                LcaChannel lcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)lcaChannel.AppDevices;
                ILcaAppDevice lcaAppDevice = (LcaAppDevice)appDevices[deviceName];
                LcaInterface appInterface = (LcaInterface)lcaAppDevice.Interface;
                LcaLonMarkObjects lonMarkObjects = (LcaLonMarkObjects)appInterface.LonMarkObjects;
                LcaLonMarkObject lcaLonMarkObject = null;
                int theObjCt = lonMarkObjects.Count;
                result = "Error LonMark object not found: " + lonMarkObject_ProgName;
                for (int i = 1; i <= theObjCt; i++)
                {
                    lcaLonMarkObject = (LcaLonMarkObject)lonMarkObjects[i];


                    if (lcaLonMarkObject.ProgrammaticName == lonMarkObject_ProgName)
                    {
                        //Some devices can have the same program ID.  Therefore,
                        // in the case of multiple lonmarkobjects, the
                        // programmatic name is needed.
                        LcaNetworkVariables variables = (LcaNetworkVariables)lcaLonMarkObject.NetworkVariables;
                        LcaNetworkVariable variable = (LcaNetworkVariable)variables.ItemByProgrammaticName(variable_ProgName);
                        LcaConfigProperties configProps = (LcaConfigProperties)variable.ConfigProperties;
                        LcaConfigProperty configProp = (LcaConfigProperty)configProps[configPropName];
                        configProp.Value = value;
                        result = "";

                    }
                }//for

            }
            catch (Exception ex)
            {
                result = "Error " + ex.ToString();
            }
            return result;
        } //SetConfigValueOpen

        /// <summary>
        /// Selects the target by handles and indices instead of names. A non-negative variable
        /// index takes priority and writes a network variable's property. Otherwise, a non-negative
        /// LonMarkObjectIndex writes the object's own property. If both are negative, nothing is
        /// written and an empty string, meaning success, is returned.
        /// </summary>
        public string SetConfigValue(
               string value,
               int ConfigPropHandle,
               int variableIndexConfigPropIsOn,
               int DeviceHandleVariableIsOn,
               int ChannelHandleDeviceIsOn,
               int LonMarkObjectIndex)
        {
            string result = "";
            try
            {
                LcaChannel lcaChannel = (LcaChannel)channels.ItemByHandle(ChannelHandleDeviceIsOn);
                LcaAppDevices appDevices = (LcaAppDevices)lcaChannel.AppDevices;
                ILcaAppDevice lcaAppDevice = (LcaAppDevice)appDevices.ItemByHandle(DeviceHandleVariableIsOn);
                if (!isLicensedForOtherDevices)
                {
                    if (!(lcaAppDevice.ProgramId.Substring(4).StartsWith("C3")))
                    {
                        return "Invalid License";
                    }
                }
                LcaInterface appInterface = (LcaInterface)lcaAppDevice.Interface;


                if (variableIndexConfigPropIsOn >= 0)
                {
                    //This code is for the NV Config Properties!!!!!!!
                    LcaNetworkVariables variables = (LcaNetworkVariables)appInterface.NetworkVariables;
                    // The cast to Int16 is unchecked by default, so an index above 32767 wraps;
                    // for example, 32768 becomes -32768.
                    LcaNetworkVariable variable = (LcaNetworkVariable)variables.ItemByIndex((Int16)variableIndexConfigPropIsOn);
                    LcaConfigProperties configProps = (LcaConfigProperties)variable.ConfigProperties;
                    ((LcaConfigProperty)configProps.ItemByHandle(ConfigPropHandle)).Value = value;
                }
                else
                {
                    if (LonMarkObjectIndex >= 0)
                    {

                        // Unlike the name-based methods, this takes the object directly by index
                        // rather than scanning programmatic names, and it reads the property from
                        // the object rather than from a network variable.
                        LcaLonMarkObjects objs = appInterface.LonMarkObjects;
                        LcaLonMarkObject obj = objs.ItemByIndex(LonMarkObjectIndex);
                        LcaConfigProperties configProps = (LcaConfigProperties)obj.ConfigProperties;
                        LcaConfigProperty configProp = (LcaConfigProperty)configProps.ItemByHandle(ConfigPropHandle);
                        configProp.Value = value;

                    }
                }
            }
            catch (Exception ex)
            {
                result = "Error " + ex.ToString();
            }
            // An empty result here covers both a completed write and the case where neither index
            // selected a target.
            return result;
        }// SetConfigValue
    }
}
