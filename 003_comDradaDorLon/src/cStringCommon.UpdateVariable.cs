/*
 * Writes values, names and types of a device's network variables and configuration properties, and
 * keeps the cached cLnsVariable and cLnsConfigProp objects in step with the network. Each method
 * first resolves the "who" key through GetLnsDeviceObject. It then writes through an
 * LnsDataObject, or through cCommon against AppDevice, and updates the cached object only after
 * that write is accepted. Errors whose message contains "#4030" count as success throughout. Keys
 * that resolve to no cached object are handled as register series on the channel and device
 * selected by the current handles.
 */
using Echelon.LNS.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// Returns null on success and "Error" on a rejected write or any exception; for a register
        /// series it returns the text of SetRegSeries' result instead.
        /// </summary>
        public string SetVariableValue(string who, string what)
        {
            //check if the who is a LnsObject
            //by the way also supports nv arrays in a crude way
            //by the syntax of device::index
            object o = GetLnsDeviceObject(who);
            LnsDataObject ldo;
            int i;
            List<string> list;
            // Set when any array element's write fails, so the whole array is still cached before
            // "Error" is returned.
            bool writeFailed = false;
            try
            {
                if(o != null)
                {
                    try
                    {
                        ldo = GetLnsDataObject(who);
                        // A data point whose source is a set value is switched to none before
                        // writing; each array element's data point gets the same treatment below.
                        if (ldo.lnsDataPointObject.SourceOptions == (int)EnlsDataPointSourceOptions.lsdpSrcValueSet)
                            ldo.lnsDataPointObject.SourceOptions = (int)EnlsDataPointSourceOptions.lsdpSrcNone;
                        if (o.GetType() == typeof(cLnsVariable))
                        {
                            // A failed network write returns "Error" and keeps the cached value;
                            // a "#4030" error counts as done, as in the catch below.
                            try { ldo.lnsDataPointObject.FormattedValue = what; } catch (Exception ex) { if (ex.Message.Contains("#4030") == false) return "Error"; }
                            (o as cLnsVariable).VariableValue = what;
                        }
                        else if (o.GetType() == typeof(cLnsConfigProp))
                        {
                            if((o as cLnsConfigProp).Dimension > 1)
                            {
                                // Array values arrive as one string with '^' between elements; for
                                // example "1^2^3" gives three elements, and element i goes to the
                                // data object "who::i".
                                list = what.Split(new char[] {'^'}).ToList<string>();
                                // An array not read yet is read first, as GetVariableValue does,
                                // so each element is compared with what the device holds.
                                if ((o as cLnsConfigProp).ConfigPropValueList.Count < 1)
                                    UpdateVariableValue(who);
                                for(i = 0; i < (o as cLnsConfigProp).Dimension; i++)
                                {
                                    ldo = GetLnsDataObject(who + "::" + i.ToString());
                                    if(ldo != null)
                                    {
                                        // Only elements that differ from the cached list are
                                        // written to the network. An element whose write fails
                                        // keeps its cached value, and "Error" is returned once
                                        // the cache holds what the device has.
                                        if(list[i] != (o as cLnsConfigProp).ConfigPropValueList[i])
                                        {
                                            try
                                            {
                                                if (ldo.lnsDataPointObject.SourceOptions == (int)EnlsDataPointSourceOptions.lsdpSrcValueSet)
                                                    ldo.lnsDataPointObject.SourceOptions = (int)EnlsDataPointSourceOptions.lsdpSrcNone;
                                                ldo.lnsDataPointObject.FormattedValue = list[i];
                                            }
                                            catch (Exception ex)
                                            {
                                                if (ex.Message.Contains("#4030") == false)
                                                {
                                                    list[i] = (o as cLnsConfigProp).ConfigPropValueList[i];
                                                    writeFailed = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                (o as cLnsConfigProp).ConfigPropValueList = list;
                                if (writeFailed)
                                    return "Error";
                            }
                            else
                            {
                                // Here ldo is the data object fetched for who itself at the top of
                                // the block.
                                try { ldo.lnsDataPointObject.FormattedValue = what; } catch (Exception ex) { if (ex.Message.Contains("#4030") == false) return "Error"; }
                                (o as cLnsConfigProp).ConfigPropValue = what;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any failure in the block above, including a failed lookup, ends as
                        // "Error" unless its message carries "#4030"; a "#4030" failure falls
                        // through to return null, and the cache may be left without the new value.
                        if(ex.Message.Contains("#4030") == false)
                        {
                            return "Error";
                        }
                    }
                }
                else
                {
                    // The part after "::" is the count, raised to at least 1; e.g. "40::3" with
                    // what "7" calls SetRegSeries(channel name, device name, 40, 3, 7), and
                    // "40::0" still writes one. A key without "::" throws here and yields "Error".
                    int j = Math.Max(Convert.ToInt32(who.Split(new string[] { "::" }, StringSplitOptions.None)[1]), 1);
                    var s = who.Split(new string[] { "::" }, StringSplitOptions.None)[0];
                    int parsed = 0;
                    // A non-numeric prefix writes nothing and returns null.
                    if(int.TryParse(s, out parsed) == true)
                    {
                        // Both names come from the channel and app device selected by
                        // ChannelHandle and DeviceHandle.
                        string variableObject = (channels.ItemByHandle(ChannelHandle) as dynamic).Name;
                        string deviceName = (channels.ItemByHandle(ChannelHandle) as dynamic).AppDevices.ItemByHandle(DeviceHandle).Name;
                        return SetRegSeries(variableObject, deviceName, Convert.ToInt32(s), j, Convert.ToInt16(what)).ToString();
                    }
                }
            }
            catch (Exception ex1)
            {
                return "Error";
            }
            return null;
        }
        /// <summary>
        /// Renames the variable on AppDevice first, then in the cache, then refreshes device
        /// properties; returns false for keys that are not variables or on any exception, and a
        /// throwing rename leaves the cache unchanged.
        /// </summary>
        public bool UpdateVariablePublicName(string who, string what)
        {
            object o = GetLnsDeviceObject(who);
            try
            {
                if(o != null && o.GetType() == typeof(cLnsVariable))
                {
                    string variableName = (o as cLnsVariable).VariableName;
                    ILcaAppDevice device = AppDevice;
                    new cCommon().SetVariableName(ref device, variableName, what);
                    (o as cLnsVariable).VariableName = what;
                    UpdateDeviceProperties(o);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Changes a variable's network type on AppDevice and rebuilds its cached data object;
        /// returns false only when the type change reports an error or an exception is thrown, and
        /// returns true with nothing changed when the key is missing or is not a variable.
        /// </summary>
        public bool UpdateVariableType(string who, string typeName, int typeId)
        {
            object o = GetLnsDeviceObject(who);
            try
            {
                if(o != null)
                {
                    if(o.GetType() == typeof(cLnsVariable))
                    {
                        ILcaAppDevice device = AppDevice;
                        // The variable is located by its cached VariableIndex in the device
                        // interface's network variables.
                        ILcaNetworkVariable nv = (ILcaNetworkVariable)((ILcaNetworkVariables)(AppDevice.Interface as dynamic).NetworkVariables).ItemByIndex((short)(o as cLnsVariable).VariableIndex);
                        // Type names starting with "UNVT" get binding 3 and their own initial
                        // value string; all others get binding 0 and an all-zero value.
                        short binding = (short)((typeName.StartsWith("UNVT") == true) ? 3 : 0);
                        string value = (typeName.StartsWith("UNVT") == true) ? "8000C30000000000" : "0000000000000000";

                        string result = new cCommon().SetNetworkVariableType(ref device, (o as cLnsVariable).VariableName, (short)typeId, typeName, binding, value);
                        // An empty result, "type spec lookup" or a "#4030" message count as
                        // success; any other text returns false and leaves the cached type
                        // unchanged.
                        if(string.IsNullOrEmpty(result) == false && result != "type spec lookup" && result.Contains("#4030") == false)
                            return false;
                        (o as cLnsVariable).TypeName = typeName;
                        (o as cLnsVariable).TypeIndex = typeId;

                        // The data object is built from the variable's first data point after the
                        // type change, under its programmatic name and the new type name, and
                        // replaces the stored object with the same name.
                        LnsDataObject ldo = new LnsDataObject(nv.GetDataPoint(0), (o as cLnsVariable).ProgrammaticName, typeName);
                        ReplaceLnsDataObject(ldo.Name, ldo);
                        UpdateDeviceProperties(o);

                    }
                }
                return true;
            }
            catch 
            {
                return false;
            }
        }
    }
}
