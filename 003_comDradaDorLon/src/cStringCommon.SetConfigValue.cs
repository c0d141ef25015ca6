/*
 * Reads and writes configuration property values on devices reached through a named channel, using
 * the LNS interop objects. Every method walks the same chain: channel, then app devices, then
 * device, then interface, then config properties, looking each item up by name before it reads or
 * assigns the property's Value. The SetConfigValue overloads check isLicensedForOtherDevices and
 * the device ProgramId before writing, while the Open variants skip that check. All methods return
 * a status string instead of throwing: any exception along the chain becomes "Error " plus its
 * text.
 */
using System;
using System.Net.Sockets;
//LON
using Echelon.LNS.Interop;
using System.Net.NetworkInformation;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon 
    {
        public string GetConfigValueOpen(string channelName, string deviceName, string configPropName)
        {
            // The "???" seed stays in front for array properties, so a three-element property
            // yields "???^a^b^c", while a scalar replaces it entirely.
            string mystrRes = "???";

            try
            {
                LcaChannel myChannel = (LcaChannel)channels[channelName];
                LcaAppDevices myAppDevices = (LcaAppDevices)myChannel.AppDevices;
                ILcaAppDevice myAppDevice = (LcaAppDevice)myAppDevices[deviceName];
                LcaInterface myInterface = (LcaInterface)myAppDevice.Interface;
                LcaConfigProperties myConfigProps = (LcaConfigProperties)myInterface.ConfigProperties;
                LcaConfigProperty myConfigProp = (LcaConfigProperty)myConfigProps[configPropName];

                // A Dimension of 1 is read as a scalar through Value, and any other dimension is
                // read element by element.
                if (myConfigProp.Dimension == 1)
                {
                    mystrRes = myConfigProp.Value.ToString();
                }
                else
                {
                    // Elements are read with 1-based indices, from 1 through Dimension inclusive.
                    for (int i = 1; i <= myConfigProp.Dimension; i++)
                    {
                        mystrRes = mystrRes + "^" + myConfigProp.GetElement(i);
                    }
                }
            }
            catch (Exception ex)
            {
                mystrRes = "Error " + ex.ToString();
            }
            return mystrRes;
        }

        /// <summary>
        /// Writes a property on the device interface and returns "" on success.
        /// </summary>
        public string SetConfigValue(string channelName, string deviceName, string value, string configPropName)
        {
            string mystrRes = "";

            try
            {
                LcaChannel myChannel = (LcaChannel)channels[channelName];
                LcaAppDevices myAppDevices = (LcaAppDevices)myChannel.AppDevices;
                ILcaAppDevice myAppDevice = (LcaAppDevice)myAppDevices[deviceName];

                // The write is refused unless the flag is set or the ProgramId, from its fifth
                // character on, begins with "C3". A ProgramId shorter than four characters makes
                // Substring throw, and the catch returns that as error text.
                if (!isLicensedForOtherDevices && !myAppDevice.ProgramId.Substring(4).StartsWith("C3"))
                {
                    // Returns before any property is touched, so nothing is written.
                    return "Invalid License";
                }
                LcaInterface myInterface = (LcaInterface)myAppDevice.Interface;
                LcaConfigProperties myConfigProps = (LcaConfigProperties)myInterface.ConfigProperties;
                LcaConfigProperty myConfigProp = (LcaConfigProperty)myConfigProps[configPropName];
                // The string is assigned as it is, so any conversion or rejection happens inside
                // the interop object and surfaces through the catch.
                myConfigProp.Value = value;
            }
            catch (Exception ex)
            {
                mystrRes = "Error " + ex.ToString();
            }
            return mystrRes;
        }

        /// <summary>
        /// Does the same as the four-argument SetConfigValue, but without the license check.
        /// </summary>
        public string SetConfigValueOpen(string channelName, string deviceName, string value, string configPropName)
        {
            string mystrRes = "";

            try
            {
                LcaChannel myChannel = (LcaChannel)channels[channelName];
                LcaAppDevices myAppDevices = (LcaAppDevices)myChannel.AppDevices;
                ILcaAppDevice myAppDevice = (LcaAppDevice)myAppDevices[deviceName];
                LcaInterface myInterface = (LcaInterface)myAppDevice.Interface;
                LcaConfigProperties myConfigProps = (LcaConfigProperties)myInterface.ConfigProperties;
                LcaConfigProperty myConfigProp = (LcaConfigProperty)myConfigProps[configPropName];
                myConfigProp.Value = value;
            }
            catch (Exception ex)
            {
                mystrRes = "Error " + ex.ToString();
            }
            return mystrRes;
        }

        /// <summary>
        /// Writes a property that belongs to a network variable rather than to the device
        /// interface.
        /// </summary>
        public string SetConfigValue(string channelName, string deviceName, string value, string configPropName, string variable_ProgName)
        {
            string mystrRes = "";

            try
            {
                LcaChannel myChannel = (LcaChannel)channels[channelName];
                LcaAppDevices myAppDevices = (LcaAppDevices)myChannel.AppDevices;
                ILcaAppDevice myAppDevice = (LcaAppDevice)myAppDevices[deviceName];

                if (!isLicensedForOtherDevices && !myAppDevice.ProgramId.Substring(4).StartsWith("C3"))
                {
                    return "Invalid License";
                }
                LcaInterface myInterface = (LcaInterface)myAppDevice.Interface;
                LcaNetworkVariables myVariables = (LcaNetworkVariables)myInterface.NetworkVariables;
                // Looks up the variable by its programmatic name, then the property by name within
                // that variable's own collection.
                LcaNetworkVariable myVariable = (LcaNetworkVariable)myVariables.ItemByProgrammaticName(variable_ProgName);
                LcaConfigProperties myConfigProps = (LcaConfigProperties)myVariable.ConfigProperties;
                LcaConfigProperty myConfigProp = (LcaConfigProperty)myConfigProps[configPropName];
                myConfigProp.Value = value;
            }
            catch (Exception ex)
            {
                mystrRes = "Error " + ex.ToString();
            }
            return mystrRes;
        }
    }
}
