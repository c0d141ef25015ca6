/*
 * Writes values into LNS network variables and configuration properties by walking the `channels`
 * collection down through channel, application device, device interface and, where needed, LonMark
 * object. The public setters look items up by name, and the internal setter looks them up by
 * handle and index. The variable setters first check the licence: either
 * `isLicensedForOtherDevices` is set, or the device program ID, with its first four characters
 * dropped, starts with "C3". No method throws; each returns an empty string on success or an error
 * text.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        #region Set Value Methods
        /// <summary>
        /// Sets every config property named configPropName on every LonMark object whose
        /// programmatic name matches. The licence check made by the variable setters is not made
        /// here. Returns an empty string on success and when the object lacks the property, so a
        /// missing property is silent; a missing object gives an error.
        /// </summary>
        public string SetConfigValueOpen(string configPropName, string channelName, string deviceName, string lonMarkObject_ProgName, string value, int dumbInt)
        {
            // Starts empty so that success and a missing property both return an empty string.
            string result = "";
            try
            {
                LcaChannel lcaChannel = (LcaChannel)this.channels[channelName];
                LcaAppDevices lcaDevices = (LcaAppDevices)lcaChannel.AppDevices;
                ILcaAppDevice lcaDevice = (LcaAppDevice)lcaDevices[deviceName];
                LcaInterface lcaContainer = (LcaInterface)lcaDevice.Interface;
                LcaLonMarkObjects lonmarkObjects = (LcaLonMarkObjects)lcaContainer.LonMarkObjects;
                int count = lonmarkObjects.Count;
                // Set to the not-found message in advance; it is cleared only if some object's
                // programmatic name matches.
                result = "Error LonMark object not found: " + lonMarkObject_ProgName;
                // LNS collections are indexed from 1 to Count inclusive, and the boxed int is
                // passed as the indexer key.
                for (int i = 1; i <= count; i++)
                {
                    LcaLonMarkObject lcaLonMarkObject = (LcaLonMarkObject)lonmarkObjects[(object)i];
                    // There is no break, so every matching LonMark object is processed, not just
                    // the first.
                    if (lcaLonMarkObject.ProgrammaticName == lonMarkObject_ProgName)
                    {
                        result = "";
                        LcaConfigProperties configProperties = (LcaConfigProperties)lcaLonMarkObject.ConfigProperties;
                        int propertyCount = configProperties.Count;
                        for (int j = 1; j <= propertyCount; j++)
                        {
                            LcaConfigProperty configProperty = (LcaConfigProperty)configProperties[(object)j];
                            // Every property with a matching `_Name` is written. If none matches,
                            // `result` stays empty.
                            if (configProperty._Name == configPropName)
                            {
                                configProperty.Value = value;
                                result = "";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in a lookup, cast or write is reported as "Error " followed by the
                // full exception text.
                result = "Error " + ex.ToString();
            }
            return result;
        }
        /// <summary>
        /// Writes one network variable on the first LonMark object whose programmatic name matches,
        /// then stops. An empty string means success; "Invalid License" or text starting "Error "
        /// means failure.
        /// </summary>
        public string SetVariableValue(string channelName, string deviceName, string value, string variable_ProgName, string lonMarkObject_ProgName)
        {
            string result = "";
            try
            {
                LcaChannel lcaChannel = (LcaChannel)this.channels[channelName];
                LcaAppDevices lcaDevices = (LcaAppDevices)lcaChannel.AppDevices;
                ILcaAppDevice lcaDevice = (LcaAppDevice)lcaDevices[deviceName];
                // `Substring(4)` throws when ProgramId is shorter than four characters, and the
                // catch turns that into an "Error " result. For example, an ID whose fifth and
                // sixth characters are "C3" passes even without the licence flag.
                if (!this.isLicensedForOtherDevices && !lcaDevice.ProgramId.Substring(4).StartsWith("C3", StringComparison.CurrentCulture))
                {
                    return "Invalid License";
                }
                else
                {
                    LcaInterface lcaContainer = (LcaInterface)lcaDevice.Interface;
                    LcaLonMarkObjects lonmarkObjects = (LcaLonMarkObjects)lcaContainer.LonMarkObjects;
                    int count = lonmarkObjects.Count;
                    // Stays as the result only if the loop below finds no object with this
                    // programmatic name.
                    result = "Error LonMark object not found: " + lonMarkObject_ProgName;
                    object index;
                    // The counter runs in a checked context, so integer overflow would throw
                    // instead of wrapping.
                    checked
                    {
                        for (int i = 1; i <= count; i++)
                        {
                            index = i;
                            LcaLonMarkObject lcaLonMarkObject = (LcaLonMarkObject)lonmarkObjects[index];
                            bool flag = lcaLonMarkObject.ProgrammaticName == lonMarkObject_ProgName;
                            if (flag)
                            {
                                LcaNetworkVariables nc = (LcaNetworkVariables)lcaLonMarkObject.NetworkVariables;
                                // Variables are looked up only inside the matched LonMark object,
                                // not across the whole device interface.
                                LcaNetworkVariable nv = (LcaNetworkVariable)nc.ItemByProgrammaticName(variable_ProgName);
                                nv.Value = value;
                                result = "";
                                // The loop stops at the first match, unlike `SetConfigValueOpen`,
                                // which keeps scanning.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = "Error " + ex.ToString();
            }
            return result;
        }
        /// <summary>
        /// Finds the channel and device by handle and the variable by index on the device
        /// interface. On failure it returns the bare exception text, with no "Error" prefix.
        /// </summary>
        internal string SetVariableValue(string value, int variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn)
        {
            string result = "";
            // Declared outside the try so that the catch block can inspect the variable that
            // failed to take the value.
            LcaNetworkVariable lcaNetworkVariable = null;
            ILcaAppDevice lcaDevice = null;
            try
            {
                LcaChannel lcaChannel = (LcaChannel)(channels.ItemByHandle(channelHandleDeviceIsOn));
                LcaAppDevices lcaDevices = (LcaAppDevices)lcaChannel.AppDevices;
                lcaDevice = (LcaAppDevice)(lcaDevices.ItemByHandle(deviceHandleVariableIsOn));
                if (!this.isLicensedForOtherDevices && !lcaDevice.ProgramId.Substring(4).StartsWith("C3", StringComparison.CurrentCulture))
                {
                    // The licence failure returns "Invalid License" before any variable is
                    // touched.
                    lcaChannel = null;
                    lcaDevice = null;
                    lcaDevices = null;
                    return "Invalid License";
                }
                else
                {
                    LcaInterface lcaContainer = (LcaInterface)lcaDevice.Interface;
                    LcaNetworkVariables nv = (LcaNetworkVariables)lcaContainer.NetworkVariables;
                    // The cast to short keeps only 16 bits unless overflow checking is enabled for
                    // the project, so indexes above 32767 would not map as written.
                    lcaNetworkVariable = (LcaNetworkVariable)(nv.ItemByIndex((short)variableIndex));
                    lcaNetworkVariable.Value = value;
                    lcaChannel = null;
                    lcaDevice = null;
                    lcaDevices = null;
                }
            }
            catch (Exception ex1)
            {
                try
                {
                    // For "nviSetReg", the variable is re-typed as UNVT_RegisterIO with scope 3,
                    // its display options are saved and the type is looked up again. The value
                    // itself is not written again here.
                    if (lcaNetworkVariable._Name == "nviSetReg")
                    {
                        LcaTypeSpec lcaTypeSpec = (LcaTypeSpec)lcaNetworkVariable.TypeSpec;
                        lcaNetworkVariable.DsFormatType = "UNVT_RegisterIO";
                        lcaTypeSpec.Scope = 3;
                        // A type spec with no program ID takes the program ID of the device that
                        // owns the variable before the type name is set.
                        if (lcaTypeSpec.ProgramId == "")
                        {
                            LcaTypeSpec tp = lcaTypeSpec;
                            tp.ProgramId = lcaNetworkVariable.AppDevice.ProgramId;
                        }
                        lcaTypeSpec.TypeName = "UNVT_RegisterIO";
                        lcaNetworkVariable.DsSaveOptions();
                        lcaTypeSpec.Lookup();
                    }
                    else if (lcaNetworkVariable._Name == "nviGetReg")
                    {
                        LcaTypeSpec lcaTypeSpec = (LcaTypeSpec)lcaNetworkVariable.TypeSpec;
                        lcaNetworkVariable.DsFormatType = "UNVT_RegisterIO";
                        lcaTypeSpec.Scope = 3;
                        if (lcaTypeSpec.ProgramId == "")
                        {
                            LcaTypeSpec tp = lcaTypeSpec;
                            tp.ProgramId = lcaNetworkVariable.AppDevice.ProgramId;
                        }
                        lcaTypeSpec.TypeName = "UNVT_RegisterIO";
                        lcaNetworkVariable.DsSaveOptions();
                        lcaTypeSpec.Lookup();
                    }
                    else if (lcaNetworkVariable._Name == "nviSetMem")
                    {
                        LcaTypeSpec lcaTypeSpec = (LcaTypeSpec)lcaNetworkVariable.TypeSpec;
                        lcaNetworkVariable.DsFormatType = "UNVT_RegisterIO32";
                        lcaTypeSpec.Scope = 3;
                        if (lcaTypeSpec.ProgramId == "")
                        {
                            LcaTypeSpec tp = lcaTypeSpec;
                            tp.ProgramId = lcaNetworkVariable.AppDevice.ProgramId;
                        }
                        lcaTypeSpec.TypeName = "UNVT_RegisterIO32";
                        lcaNetworkVariable.DsSaveOptions();
                        lcaTypeSpec.Lookup();
                    }
                }
                catch (Exception)
                {
                }
                // The original exception text is returned whether or not the re-typing ran or
                // succeeded, so the caller still sees this write as failed.
                result = ex1.ToString();
            }
            return result;
        }
        /// <summary>
        /// Looks the variable up by programmatic name among all network variables of the device
        /// interface, without going through a LonMark object.
        /// </summary>
        public string SetVariableValue(string channelName, string deviceName, string value, string variable_ProgName)
        {
            string result = "";
            ILcaAppDevice lcaDevice = null;
            try
            {
                LcaChannel lcaChannel = (LcaChannel)channels[channelName];
                LcaAppDevices lcaDevices = (LcaAppDevices)lcaChannel.AppDevices;
                lcaDevice = (LcaAppDevice)lcaDevices[deviceName];
                if (!this.isLicensedForOtherDevices && !lcaDevice.ProgramId.Substring(4).StartsWith("C3", StringComparison.CurrentCulture))
                {
                    lcaChannel = null;
                    lcaDevice = null;
                    lcaDevices = null;
                    return "Invalid License";
                }
                else
                {
                    LcaInterface lcaContainer = (LcaInterface)lcaDevice.Interface;
                    LcaNetworkVariables nv = (LcaNetworkVariables)lcaContainer.NetworkVariables;
                    LcaNetworkVariable lnv = (LcaNetworkVariable)nv.ItemByProgrammaticName(variable_ProgName);
                    lnv.Value = value;
                    lcaChannel = null;
                    lcaDevice = null;
                    lcaDevices = null;
                }
            }
            catch (Exception ex)
            {
                // Here the exception text follows "Error" directly, with no space between them.
                result = "Error" + ex.ToString();
            }
            return result;
        }
        #endregion
    }
}
