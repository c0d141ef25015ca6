/*
 * Keeps LNS data objects and the matching variable and configuration-property objects in step with
 * the device's network interface. ReplaceLnsDataObject rebuilds a data object from the live
 * network variable, configuration property or LonMark object and swaps it into LnsDataObjects by
 * name. A name list, LnsObjectsToUpdateList, is created lazily by MakeUpdateList or
 * AddToUpdateList; UpdateVariableValuesInList walks it and copies each data point's formatted
 * value into the matching device object. GetExtension and SetExtension read and write keyed values
 * in the device's one-based extension collection.
 */
namespace com.DradaDor.Lon
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Collections.Generic;
    using System.Resources;
    using Echelon.LNS.Interop;
    
    public partial class cStringCommon
    {
        public void ReplaceLnsDataObject(string who)
        {
            object device = GetLnsDeviceObject(who);
            try
            {
             
                // Unknown names return here; any other failure is swallowed by the outer catch and
                // leaves the list unchanged.
                if (device == null)
                    return;
                // The comparison is on the exact runtime type, so a subclass of either type
                // matches neither branch.
                if (device.GetType() == typeof(cLnsVariable))
                {
                    ILcaNetworkVariable lcaNetVariable;
                    ILcaNetworkVariables lcaNetVariableFamily;
                    lcaNetVariableFamily = (ILcaNetworkVariables)AppDevice.Interface.NetworkVariables;
                    // The stored VariableIndex selects the network variable and is narrowed to
                    // short for ItemByIndex.
                    lcaNetVariable = (ILcaNetworkVariable)lcaNetVariableFamily.ItemByIndex((short)(device as cLnsVariable).VariableIndex);

                    LnsDataObject dob = new LnsDataObject(lcaNetVariable.GetDataPoint(0), (device as cLnsVariable).ProgrammaticName, lcaNetVariable.DsFormatType);
                    
                    ReplaceLnsDataObject(dob.Name, dob);
                }
                else if (device.GetType() == typeof(cLnsConfigProp))
                {
                    // Property names have the form owner::property, so "A::B" gives omName "A" and
                    // cpName "B". A name without "::" makes index [1] throw, which the outer catch
                    // absorbs.
                    string cpName = who.Split(new string[] { "::" }, StringSplitOptions.None)[1];
                    string omName = who.Split(new string[] { "::" }, StringSplitOptions.None)[0];

                    object omDevice = GetLnsDeviceObject(omName);
                    if (omDevice.GetType() == typeof(cLnsVariable))
                    {
                        ILcaNetworkVariable lcaNetVariable;
                        ILcaNetworkVariables lcaNetVariables;

                        lcaNetVariables = (ILcaNetworkVariables)AppDevice.Interface.NetworkVariables;

                        // The property is found on the network variable it is attached to, chosen
                        // by VariableIndexConfigPropIsOn, and then by its handle.
                        lcaNetVariable = (ILcaNetworkVariable)lcaNetVariables.ItemByIndex((short)(device as cLnsConfigProp).VariableIndexConfigPropIsOn);

                        LcaConfigProperty lcaConfigProp = ((LcaConfigProperties)lcaNetVariable.ConfigProperties).ItemByHandle((device as cLnsConfigProp).ConfigPropHandle) as LcaConfigProperty;

                        // When TypeInherits is 1, FormatName is overwritten with the variable's
                        // TypeName before the data point is wrapped.
                        if (lcaConfigProp.TypeInherits == 1)
                        {
                            LcaTypeSpec customTypeSpec = ((LcaTypeSpec)lcaNetVariable.TypeSpec);
                            lcaConfigProp.FormatName = customTypeSpec.TypeName;
                        }

                        LnsDataObject dob = new LnsDataObject(lcaConfigProp.GetDataPoint(0,0), omName + "::" + cpName, lcaConfigProp.FormatName);
                       
                        ReplaceLnsDataObject(dob.Name, dob);
                    }
                    else if (omDevice.GetType() == typeof(cLnsLonMarkObject))
                    {
                        LcaLonMarkObjects lcaLmos;
                        LcaLonMarkObject lcaLmo;
                        
                        LcaConfigProperty lcaConfigProp;

                        lcaLmos = (LcaLonMarkObjects)AppDevice.Interface.LonMarkObjects;
                        // Every LonMark object whose ProgrammaticName equals the owner name is
                        // handled; the loop does not stop at the first match.
                        for (short lmoc = 0; lmoc < lcaLmos.Count; lmoc++)
                        {
                            lcaLmo = (LcaLonMarkObject)lcaLmos.ItemByIndex(lmoc);
                            if (lcaLmo.ProgrammaticName == omName)
                            {
                                lcaConfigProp = ((LcaConfigProperties)lcaLmo.ConfigProperties).ItemByHandle((device as cLnsConfigProp).ConfigPropHandle) as LcaConfigProperty;
                                
                                LnsDataObject dob = new LnsDataObject(lcaConfigProp.GetDataPoint(0,0), omName + "::" + cpName, lcaConfigProp.FormatName);
                                ReplaceLnsDataObject(dob.Name, dob);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the first entry whose Name equals who and stops. If nothing matches, the new
        /// object is dropped rather than appended, so only names already in LnsDataObjects are
        /// refreshed.
        /// </summary>
        private void ReplaceLnsDataObject(string who, LnsDataObject what)
        {
            for (int i = 0; i < LnsDataObjects.Count; i++)
            {
                if (LnsDataObjects[i].Name == who)
                {
                    LnsDataObjects[i] = what;
                    return;
                }
            }
            
        }

        /// <summary>
        /// Config properties are refreshed whether or not the device is communicating; network
        /// variables only while deviceIsCommunicating is true.
        /// </summary>
        public void UpdateVariableValue(string who)
        {
            try
            {
                LnsDataObject ldo = GetLnsDataObject(who);

                object device = GetLnsDeviceObject(who);

                if (device == null)
                    return;
                if (device.GetType() == typeof(cLnsConfigProp))
                {
                    try
                    {
                        
                        // Array properties are held as one data object per element, named
                        // who::index; with Dimension 3 this reads who::0, who::1 and who::2 into a
                        // three-item list.
                        if ((device as cLnsConfigProp).Dimension > 1)
                        {
                            List<string> valueList = new List<string>();
                            for (int i = 0; i < (device as cLnsConfigProp).Dimension; i++)
                            {
                                ldo = GetLnsDataObject(who + "::" + i.ToString());
                                // While the device is not communicating, a SourceOptions of 1 is
                                // reset to 0 before FormattedValue is read.
                                if (!deviceIsCommunicating)
                                    if (ldo.lnsDataPointObject.SourceOptions == 1)
                                        ldo.lnsDataPointObject.SourceOptions = 0;
                                valueList.Add(ldo.lnsDataPointObject.FormattedValue);
                            }
                            (device as cLnsConfigProp).ConfigPropValueList = valueList;
                        }
                        else
                        {
                            if (!deviceIsCommunicating)
                                if (ldo.lnsDataPointObject.SourceOptions == 1)
                                    ldo.lnsDataPointObject.SourceOptions = 0;

                            (device as cLnsConfigProp).ConfigPropValue = ldo.lnsDataPointObject.FormattedValue;
                        }
                    }
                    catch (SystemException)
                    {
                        (device as cLnsConfigProp).ConfigPropValue = "???";
                    }
                }
                // Not an else, but the exact type checks mean at most one branch runs.
                if (device.GetType() == typeof(cLnsVariable) && deviceIsCommunicating)
                {
                    try
                    {
                        (device as cLnsVariable).VariableValue = ldo.lnsDataPointObject.FormattedValue;
                    }
                    catch
                    {
                        (device as cLnsVariable).VariableValue = "???";
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refreshes each listed name in list order with a 5 ms pause after each, so 100 names take
        /// at least half a second. A failure on one name does not stop the rest.
        /// </summary>
        public void UpdateVariableValuesInList()
        {
            if (LnsObjectsToUpdateList == null)
                return;
            foreach (string s in LnsObjectsToUpdateList)
            {
                try
                {
                    UpdateVariableValue(s);
                    System.Threading.Thread.Sleep(5);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Adds the name of every bound network variable not already listed, so repeated calls add
        /// no duplicates.
        /// </summary>
        public void MakeUpdateList()
        {
            // The list must exist before ListHasObjectAlready runs, since it enumerates the list
            // without a null check.
            if (LnsObjectsToUpdateList == null)
                LnsObjectsToUpdateList = new List<string>();
            foreach (cLnsVariable nv in LnsNetworkVariables)
            {
                if (nv.VariableValueIsBound() && !ListHasObjectAlready(nv.ProgrammaticName))
                {
                    LnsObjectsToUpdateList.Add(nv.ProgrammaticName);
                }
            }
        }
        public void AddToUpdateList(string who)
        {
            if (LnsObjectsToUpdateList == null)
                LnsObjectsToUpdateList = new List<string>();
            if (!ListHasObjectAlready(who))
                LnsObjectsToUpdateList.Add(who);
        }

        /// <summary>
        /// Linear scan with case-sensitive string equality.
        /// </summary>
        private bool ListHasObjectAlready(string name)
        {
            foreach (string s in LnsObjectsToUpdateList)
            {
                if (name == s)
                    return true;
            }
            return false;
        }

        public void RemoveFromUpdateList(string who)
        {
            if (LnsObjectsToUpdateList == null)
                return;
            // Adds skip duplicates, so Remove drops the only entry for who.
            if (ListHasObjectAlready(who))
                LnsObjectsToUpdateList.Remove(who);
        }

        /// <summary>
        /// Returns Value1 of the extension with this key as a string. A missing key and a value
        /// that fails to convert both give an empty string.
        /// </summary>
        public string GetExtension(string key)
        {
            LcaExtensions lcaExtensionsAll = AppDevice.Extensions;
            int lcaExtensionsCount = lcaExtensionsAll.Count;
            for (int lcaExtensionsUi = 0; lcaExtensionsUi < lcaExtensionsCount; lcaExtensionsUi++)
            {
                // The collection is indexed from 1, so loop index 0 reads item 1 and the last pass
                // reads item Count.
                LcaExtension lcaExtension = (LcaExtension)lcaExtensionsAll[lcaExtensionsUi + 1];
                if (lcaExtension.Key == key)
                {
                    string extensionValue = string.Empty;
                    try
                    {
                        extensionValue += Convert.ToString(lcaExtension.Value1);
                    }
                    catch
                    {
                    }
                    return extensionValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Overwrites Value1 of the extension with this key, or adds a new extension when none
        /// matches. Returns an empty string on success and the exception message on failure.
        /// </summary>
        public string SetExtension(string key, string value)
        {
            try
            {
                LcaExtensions lcaExtensionsAll = AppDevice.Extensions;
                int lcaExtensionsCount = lcaExtensionsAll.Count;
                for (int lcaExtensionsUi = 0; lcaExtensionsUi < lcaExtensionsCount; lcaExtensionsUi++)
                {
                    LcaExtension lcaExtension = (LcaExtension)lcaExtensionsAll[lcaExtensionsUi + 1];
                    if (lcaExtension.Key == key)
                    {
                        lcaExtension.Value1 = value;
                        return "";
                    }
                }
                LcaExtension lcaExt = (LcaExtension)lcaExtensionsAll.Add(key);
                lcaExt.Value1 = value;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
    }
}
