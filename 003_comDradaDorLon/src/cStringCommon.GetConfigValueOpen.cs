/*
 * Reads configuration property values from an LNS network database through the Echelon interop
 * object model and returns them as strings. Each method walks the same chain: a channel from the
 * shared channels collection, a device on that channel, then the device's interface. From there
 * each reads a property at a different scope: inside a named LonMark object, on a network
 * variable, or on the interface itself. Single values come back as Value.ToString(); arrays come
 * back as "???" followed by each element prefixed with "^". Failures are caught and returned as
 * marker strings rather than thrown.
 */
using System;

using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{

    public partial class cStringCommon
    {
            
        //===================================================================================================
        // Gets the value of a configuration property from the LNS Network Interface
        // Using the programmatic names of the channel, device, lonMarkObject, configuration property
        //===================================================================================================
        public string GetConfigValueOpen(
                                            string configPropName,
                                            string channelName,
                                            string deviceName,
                                            string lonMarkObject_ProgName
                                       )
        {
            // "???" is both the result when nothing matches and the prefix of any array result,
            // because array elements are appended to it rather than replacing it.
            string configPropValue = "???";
                
            try
            {
                // Any step in this chain can throw on an unknown name or a failed cast. The catch
                // below turns every such failure into "???", so callers cannot tell a missing
                // device from a missing property.
                LcaChannel channel = (LcaChannel)(channels[channelName]);
                LcaAppDevices lcaAppDevices = channel.AppDevices;
                ILcaAppDevice device = (LcaAppDevice)(lcaAppDevices[deviceName]);
                LcaInterface c1Interface = device.Interface;
                LcaLonMarkObjects lmObjects = c1Interface.LonMarkObjects;

                LcaLonMarkObject lmObject = null;
                    
                // Objects are read by index from 1 through Count inclusive. A scalar match does
                // not stop the search, so the loop goes on over the remaining objects and
                // properties.
                for (int i = 1, loopTo = lmObjects.Count; i <= loopTo; i++)
                {
                    lmObject = (LcaLonMarkObject)(lmObjects[i]);

                    if (lmObject.ProgrammaticName == lonMarkObject_ProgName)
                    {
                        var configProps = lmObject.ConfigProperties;

                        for (int j = 1, loopToJ = configProps.Count; j <= loopToJ; j++)
                        {
                            ILcaConfigProperty prop = (LcaConfigProperty)(configProps[j]);
                                
                            if (prop._Name == configPropName)
                            {
                                //========================
                                // Determine the Dimension
                                //========================
                                if (prop.Dimension == 1)
                                {
                                    // A scalar match is stored but not returned. If a later object
                                    // or property also matches, its value replaces this one, so
                                    // the final return hands back whichever matched last.
                                    configPropValue = prop.Value.ToString();
                                }
                                else
                                {
                                    //=====================================
                                    // An Array, use the GetElement method
                                    //=====================================
                                    for (int k = 1, loopTok = prop.Dimension; k <= loopTok; k++)
                                    {
                                        // Elements are read from 1 through Dimension. For example,
                                        // a three-element property holding 5, 0 and 7 yields
                                        // "???^5^0^7".
                                        configPropValue = configPropValue + "^" + prop.GetElement(k);
                                    }

                                    // Array results return at once, which ends the search at the
                                    // first matching array property.
                                    return configPropValue;
                                } 
                            }
                        }    
                    }
                }              

            }
            catch (Exception)
            {
                // suppress errors
                configPropValue = "???";
            }

            // Reached with the last scalar match, with "???" when no object or property matched,
            // or with "???" after an exception.
            return configPropValue;
        }
        
        //========================================================================
        // Gets the value of a configuration property of a network variable,
        // using the programmatic name of the variable on the given channel
        // and device
        //========================================================================
        public string GetConfigValue(
                                        string channelName,
                                        string deviceName,
                                        string configPropName,
                                        string variable_ProgName,
                                        int dumbInt
                                    )
        {
            string configPropValue = "???";

            try
            {
                LcaChannel channel = (LcaChannel)(channels[channelName]);
                LcaAppDevices lcaAppDevices = channel.AppDevices;
                ILcaAppDevice device = (LcaAppDevice)(lcaAppDevices[deviceName]);

                // Unless the license flag allows other devices, only devices whose ProgramId, from
                // its fifth character on, begins with "C3" may be read. A ProgramId shorter than
                // four characters makes Substring throw, and the catch then reports that as an
                // error string.
                if (!isLicensedForOtherDevices && !(device.ProgramId.Substring(4).StartsWith("C3")))
                {                   
                    return "Invalid License";
                }

                LcaInterface lcaInterface = device.Interface;
                LcaNetworkVariables variables = lcaInterface.NetworkVariables;
                // The variable is found by programmatic name, and the property within it is then
                // looked up by configPropName through the collection's indexer.
                LcaNetworkVariable variable = (LcaNetworkVariable)variables.ItemByProgrammaticName(variable_ProgName);
                    
                LcaConfigProperties configProps = variable.ConfigProperties;
                ILcaConfigProperty configProp = (LcaConfigProperty)(configProps[configPropName]);

                //========================
                // Determine the Dimension
                //========================
                if (configProp.Dimension == 1)
                {
                    configPropValue = configProp.Value.ToString();
                }
                else
                {
                    //=====================================
                    // An Array, use the GetElement method
                    //=====================================
                    for (int k = 1, loopTok = configProp.Dimension; k <= loopTok; k++)
                    {
                        // Uses the same "^" joining as the other methods, still prefixed with the
                        // initial "???".
                        configPropValue = configPropValue + "^" + configProp.GetElement(k);
                    }
                } 
            }
            catch (Exception ex)
            {
                // Unlike GetConfigValueOpen, this method returns "Error " followed by
                // ex.ToString() on failure. That text carries the exception type, message and
                // stack trace in place of a value.
                configPropValue = "Error " + ex.ToString();
            }

            return configPropValue;
        }
        
        //=============================================================================
        // Gets the value of a configuration property within
        // the static config of the device
        // Using the Display Names of the channel, device, configuration property
        //=============================================================================
        public string GetConfigValue(
                                        string channelName,
                                        string deviceName,
                                        string configPropName
                                    )
        {
            string configPropValue = "???";

            try
            {
                LcaChannel channel = (LcaChannel)(channels[channelName]);
                LcaAppDevices lcaAppDevices = channel.AppDevices;
                ILcaAppDevice device = (LcaAppDevice)(lcaAppDevices[deviceName]);

                // Applies the same license gate as the network-variable overload, before any
                // property is read.
                if (!isLicensedForOtherDevices && !(device.ProgramId.Substring(4).StartsWith("C3")))
                {                   
                    return "Invalid License";
                }

                LcaInterface lcaInterface = device.Interface;
                // Here the property comes from the interface's own ConfigProperties, not from a
                // LonMark object or a network variable, and is indexed directly by configPropName.
                LcaConfigProperties configProps = lcaInterface.ConfigProperties;
                ILcaConfigProperty configProp = (LcaConfigProperty)(configProps[configPropName]);

                //========================
                // Determine the Dimension
                //========================
                if (configProp.Dimension == 1)
                {
                    configPropValue = configProp.Value.ToString();
                }
                else
                {
                    //=====================================
                    // An Array, use the GetElement method
                    //=====================================
                    for (int k = 1, loopTok = configProp.Dimension; k <= loopTok; k++)
                    {
                        configPropValue = configPropValue + "^" + configProp.GetElement(k);
                    }
                }        

            }
            catch(Exception ex)
            {
                configPropValue = "Error " + ex.ToString();
            }

            return configPropValue;
        }
    }
}
