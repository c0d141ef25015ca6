/*
 * Reads a LonWorks configuration property through the LNS interop objects and returns it as text.
 * The method goes from a channel in this.channels to a device on that channel, then to the device
 * interface. From there it reads the property from one of three places: a network variable inside
 * a named LonMark object, a network variable on the interface itself, or the interface's own
 * configuration properties. A scalar property comes back as its value's string, an array property
 * has its elements joined with "^", and a failed lookup yields "???".
 */
namespace com.DradaDor.Lon {
    using System;
    using Echelon.LNS.Interop;

    public partial class cStringCommon {

        /// <summary>
        /// The value "Fb" in lonMarkObject and "Device ConfigProp" in nvProgrammaticName choose
        /// which branch runs; they are not looked up as names.
        /// </summary>
        public string GetConfigValueByProgrammaticNameOpen(string channelName, string deviceName, string configPropName, string nvProgrammaticName, string lonMarkObject) {

            // "???" is the default result and also the failure result, so a caller cannot tell an
            // unmatched LonMark object from a lookup that threw.
            string configPropValue = "???";

            try {
                // An exception anywhere in this chain of lookups and casts is caught by the outer
                // handler, which returns "???".
                Echelon.LNS.Interop.LcaChannel channel = (Echelon.LNS.Interop.LcaChannel)this.channels[channelName];
                Echelon.LNS.Interop.LcaAppDevices appDevices = (Echelon.LNS.Interop.LcaAppDevices)channel.AppDevices;
                Echelon.LNS.Interop.ILcaAppDevice appDevice = (Echelon.LNS.Interop.LcaAppDevice)appDevices[deviceName];
                Echelon.LNS.Interop.LcaInterface lonInterface = (Echelon.LNS.Interop.LcaInterface)appDevice.Interface;
                Echelon.LNS.Interop.LcaLonMarkObjects lonMarkObjects = (Echelon.LNS.Interop.LcaLonMarkObjects)lonInterface.LonMarkObjects;

                Echelon.LNS.Interop.LcaLonMarkObject selectedLonMarkObject = null;
                int numObjects = lonMarkObjects.Count;
                // The per-object path runs only when the interface has LonMark objects,
                // lonMarkObject is not "Fb" and the request is not for a device property; in every
                // other case control goes to the else branch below.
                if (numObjects > 0 && lonMarkObject != "Fb" && nvProgrammaticName != "Device ConfigProp")
                {
                    // The collection is indexed from 1, so the loop runs from 1 to Count
                    // inclusive.
                    for (int o = 1; o <= Convert.ToInt32(numObjects); o++)
                    {
                        selectedLonMarkObject = (Echelon.LNS.Interop.LcaLonMarkObject)lonMarkObjects[o];

                        // If no object's programmatic name matches, nothing is read and the method
                        // returns "???".
                        if (selectedLonMarkObject.ProgrammaticName == lonMarkObject)
                        {

                            Echelon.LNS.Interop.LcaNetworkVariables appVariables = (Echelon.LNS.Interop.LcaNetworkVariables)selectedLonMarkObject.NetworkVariables;
                            Echelon.LNS.Interop.LcaNetworkVariable appVariable = (Echelon.LNS.Interop.LcaNetworkVariable)appVariables.ItemByProgrammaticName(nvProgrammaticName);
                            Echelon.LNS.Interop.LcaConfigProperties appVariableConfigProps = (Echelon.LNS.Interop.LcaConfigProperties)appVariable.ConfigProperties;
                            Echelon.LNS.Interop.LcaConfigProperty appVariableConfigProp = (Echelon.LNS.Interop.LcaConfigProperty)appVariableConfigProps[configPropName];

                            // A dimension of 1 is read as a single value; any larger dimension is
                            // read element by element.
                            if (appVariableConfigProp.Dimension == 1)
                            {
                                try
                                {
                                    configPropValue = appVariableConfigProp.Value.ToString();
                                }
                                catch (Exception eTypeScalar)
                                {
                                    configPropValue = "Error " + eTypeScalar.ToString();
                                }
                            }
                            else
                            {
                                for (int i = 1; i <= appVariableConfigProp.Dimension; i++)
                                {
                                    try
                                    {
                                        // Each element is appended to the current string, which
                                        // still begins with "???", so elements 5 and 7 give
                                        // "???^5^7". If one element throws, the whole string is
                                        // replaced by the error text and the remaining elements
                                        // are appended after it.
                                        configPropValue = configPropValue + "^" + appVariableConfigProp.GetElement(i);
                                    }
                                    catch (Exception eTypeScalar)
                                    {
                                        configPropValue = "Error " + eTypeScalar.ToString();
                                    }
                                }
                            }

                            appVariables = null;
                            appVariable = null;
                            appVariableConfigProps = null;
                            appVariableConfigProp = null;

                            // Stops at the first matching object, so later objects with the same
                            // name are never read.
                            break;
                        }//lonMarkObject.ProgrammaticName == lonMarkObj
                    }//for each lonMarkObject
                }//numObjects > 0
                else
                

                    if (nvProgrammaticName != "Device ConfigProp")
                    {
                        // Reached when the interface has no LonMark objects or lonMarkObject is
                        // "Fb": the network variable is taken from the interface itself.
                        Echelon.LNS.Interop.LcaNetworkVariables appVariables = (Echelon.LNS.Interop.LcaNetworkVariables)lonInterface.NetworkVariables;
                        Echelon.LNS.Interop.LcaNetworkVariable appVariable = (Echelon.LNS.Interop.LcaNetworkVariable)appVariables.ItemByProgrammaticName(nvProgrammaticName);
                        Echelon.LNS.Interop.LcaConfigProperties appVariableConfigProps = (Echelon.LNS.Interop.LcaConfigProperties)appVariable.ConfigProperties;
                        Echelon.LNS.Interop.LcaConfigProperty appVariableConfigProp = (Echelon.LNS.Interop.LcaConfigProperty)appVariableConfigProps[configPropName];

                        if (appVariableConfigProp.Dimension == 1)
                        {
                            try
                            {
                                configPropValue = appVariableConfigProp.Value.ToString();
                            }
                            catch (Exception eTypeScalar)
                            {
                                configPropValue = "Error " + eTypeScalar.ToString();
                            }
                        }
                        else
                        {
                            for (int i = 1; i <= appVariableConfigProp.Dimension; i++)
                            {
                                try
                                {
                                    // The joining works as in the per-object branch: the result
                                    // keeps the "???" prefix, and an element that throws replaces
                                    // what was built so far.
                                    configPropValue = configPropValue + "^" + appVariableConfigProp.GetElement(i);
                                }
                                catch (Exception eTypeScalar)
                                {
                                    configPropValue = "Error " + eTypeScalar.ToString();
                                }
                            }
                        }

                        appVariables = null;
                        appVariable = null;
                        appVariableConfigProps = null;
                        appVariableConfigProp = null;
                    }
                    else
                        if (nvProgrammaticName == "Device ConfigProp")
                        {
                            // Device-level properties sit directly on the interface, so no network
                            // variable is involved and nvProgrammaticName serves only as the
                            // selector.
                            Echelon.LNS.Interop.LcaConfigProperties appVariableConfigProps = (Echelon.LNS.Interop.LcaConfigProperties)lonInterface.ConfigProperties;
                            Echelon.LNS.Interop.LcaConfigProperty appVariableConfigProp = (Echelon.LNS.Interop.LcaConfigProperty)appVariableConfigProps[configPropName];

                            if (appVariableConfigProp.Dimension == 1)
                            {
                                try
                                {
                                    configPropValue = appVariableConfigProp.Value.ToString();
                                }
                                catch (Exception eTypeScalar)
                                {
                                    configPropValue = "Error " + eTypeScalar.ToString();
                                }
                            }
                            else
                            {
                                for (int i = 1; i <= appVariableConfigProp.Dimension; i++)
                                {
                                    try
                                    {
                                        // The elements are joined here the same way as in the
                                        // other two branches.
                                        configPropValue = configPropValue + "^" + appVariableConfigProp.GetElement(i);
                                    }
                                    catch (Exception eTypeScalar)
                                    {
                                        configPropValue = "Error " + eTypeScalar.ToString();
                                    }
                                }
                            }

                            appVariableConfigProps = null;
                            appVariableConfigProp = null;

                        }


            }
            catch (Exception) 
            {
                // Missing channels, devices, variables or property names all end up here as "???".
                // A failed read of a value or element is reported differently, as "Error " text
                // from the inner handlers.
                configPropValue = "???";

            }

            return configPropValue;

        }
    }
}
