/*
 * Reads a configuration property from an LNS network database and returns it as text, after
 * locating it by channel name, device name and functional block programmatic name. One overload
 * reaches the property through a named network variable of the block, and the other searches the
 * block's own properties by name. Both read the class's shared channels collection and
 * isLicensedForOtherDevices flag, and reject devices that fail the program ID check. Both join
 * array elements with "^" and return the "???" placeholder instead of throwing.
 */
using System;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {




        /// <summary>
        /// Looks up the property by name among the configuration properties attached to the network
        /// variable variable_ProgName of block lonMarkObject_ProgName.
        /// </summary>
        public string GetConfigValue(string channelName, string deviceName, string configPropName, string variable_ProgName, string lonMarkObject_ProgName)
        {
            // This placeholder is also the prefix of array results, so a three-element property
            // yields "???^a^b^c".
            var configPropValue = "???";
            try
            {

                var myChannel = (LcaChannel)channels[channelName];
                var myAppDevices = (LcaAppDevices)myChannel.AppDevices;

                ILcaAppDevice myLorriTraDeviceInteface = (LcaAppDevice)myAppDevices[deviceName];
                // Without the license flag, only devices whose program ID has "C3" at character
                // positions 4 and 5 are accepted. An ID shorter than four characters makes
                // Substring throw, and the outer catch turns that into "???".
                if (!isLicensedForOtherDevices)
                {
                    if (!myLorriTraDeviceInteface.ProgramId.Substring(4).StartsWith("C3"))
                    {
                        return "Invalid License";
                    } 
                }

                var myInterface = (LcaInterface)myLorriTraDeviceInteface.Interface;
                var FBs = (LcaLonMarkObjects)myInterface.LonMarkObjects;

                LcaLonMarkObject myLonMarkObject = null;
                var cHello = FBs.Count;
                // The LNS collections are walked from 1 to Count, because indexing here is
                // one-based.
                for (int ix = 1; ix <= cHello; ix++)
                {
                    myLonMarkObject = (LcaLonMarkObject)FBs[ix];
                    if (myLonMarkObject.ProgrammaticName == lonMarkObject_ProgName)
                    {

                        var myNVs = (LcaNetworkVariables)(myLonMarkObject.NetworkVariables);
                        var myNV = (LcaNetworkVariable)myNVs.ItemByProgrammaticName(variable_ProgName);
                        var myConfigs = (LcaConfigProperties)myNV.ConfigProperties;
                        var myConfigProp = (LcaConfigProperty)myConfigs[configPropName];

                        if (myConfigProp.Dimension == 1)
                        {
                            try
                            {
                                configPropValue = myConfigProp.Value.ToString();
                            }
                            catch (System.Exception e)
                            {
                                // A failed scalar read is reported in the returned text rather
                                // than ending the method.
                                configPropValue = "Error " + e.ToString();
                            }
                        }
                        else
                        {
                            for (int iy = 1; iy <= myConfigProp.Dimension; iy++)
                            {
                                try
                                {
                                    configPropValue = configPropValue + "^" + myConfigProp.GetElement(iy); 
                                }
                                catch (System.Exception e)
                                {
                                    // A failing element replaces everything gathered so far with
                                    // the error text, and later elements are still appended after
                                    // it.
                                    configPropValue = "Error " + e.ToString();
                                }
                            }
                        }



                        // The first block whose programmatic name matches decides the result, and
                        // later blocks are never examined.
                        return configPropValue; 
                    }


                }
            }
            catch (System.Exception e)
            {
                // Any exception while resolving the channel, device, block, variable or property,
                // including a failed cast, ends here with the placeholder.
                configPropValue = "???";
            }

            return configPropValue;
        }



        /// <summary>
        /// Searches the block's own configuration properties by comparing _Name and takes its
        /// arguments in a different order. Element read errors are not caught per element, so they
        /// reach the outer catch and give "???".
        /// </summary>
        public string GetConfigValue(string configPropName, string channelName, string deviceName, string lonMarkObject_ProgName)
        {
            var configPropValue = "???";
            try
            {
                var myChannel = (LcaChannel)channels[channelName];
                var myAppDevices = (LcaAppDevices)myChannel.AppDevices;

                ILcaAppDevice myLorriTraDeviceInteface = (LcaAppDevice)myAppDevices[deviceName];
                if (!isLicensedForOtherDevices)
                {
                    if (!myLorriTraDeviceInteface.ProgramId.Substring(4).StartsWith("C3"))
                    {
                        return "Invalid License";
                    }
                }

                var myInterface = (LcaInterface)myLorriTraDeviceInteface.Interface;
                var FBs = (LcaLonMarkObjects)myInterface.LonMarkObjects;

                LcaLonMarkObject myLonMarkObject = null;
                var cHello = FBs.Count;
                for (int ix = 1; ix <= cHello; ix++)
                {
                    myLonMarkObject = (LcaLonMarkObject)FBs[ix];
                    if (myLonMarkObject.ProgrammaticName == lonMarkObject_ProgName)
                    {
                        var myConfigs = (LcaConfigProperties)myLonMarkObject.ConfigProperties;

                        var cConfigs = myConfigs.Count;
                        // A scalar match is stored without returning, so the scan continues
                        // through the remaining properties and blocks. Only an array match returns
                        // at once.
                        for (int iy = 1; iy <= cConfigs; iy++)
                        {
                            var myConfigProp = (LcaConfigProperty)myConfigs[iy];
                            if (myConfigProp._Name == configPropName)
                            {
                                if (myConfigProp.Dimension == 1)
                                {
                                    configPropValue = myConfigProp.Value.ToString();
                                }
                                else
                                {
                                    var max = myConfigProp.Dimension;
                                    for (int iz = 1; iz <= max; iz++)
                                    {
                                        configPropValue = configPropValue + "^" + myConfigProp.GetElement(iz);
                                    }

                                    return configPropValue;
                                }

                            }
                        }


                    }


                }
            }
            catch (System.Exception e)
            {
                configPropValue = "???";
            }

            return configPropValue;
        }
        
    }

    
}
