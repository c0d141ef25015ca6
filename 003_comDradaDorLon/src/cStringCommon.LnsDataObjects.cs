/*
 * Builds and queries an in-memory model of one LON device's interface for this part of
 * cStringCommon. MakeLnsObjectsInline gets an XML description of the device, either from a cached
 * device extension or by reading the device inside a transaction. It turns the XML's Fb and Nv
 * elements into LonMark object and network-variable lists, each carrying its configuration
 * properties. GetLnsDeviceObject resolves names such as "nvoX", "Fb::cp" or "nvoX::cp" against
 * those lists, and the typed getters and GetVariableValue build on it. GetLnsDataObject turns a
 * resolved variable or property into cached LnsDataObject entries built from interop data points,
 * so the lists must be built first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace com.DradaDor.Lon
{
    using Echelon.LNS.Interop;

    public partial class cStringCommon
    {
        #region Methods Public
        /// <summary>
        /// Every step sits under empty catch blocks, so a failure never reaches the caller; the
        /// lists may be left partly filled, or untouched if no XML could be obtained.
        /// </summary>
        public void MakeLnsObjectsInline()
        {                
            deviceIsCommunicating = DeviceCommunicating;
            // Records whether this call opened the transaction, so that CommitTransaction is only
            // attempted when StartTransaction did not throw.
            bool weStarted = true;
            try
            {
                // The cached XML is stored as a device extension under DEV_PROPERTIES. A cached
                // copy is kept only if its ProgramId attribute equals the device's current
                // ProgramId; otherwise it is dropped and the device is read again below.
                string extStr = GetExtension(DEV_PROPERTIES);
                if (!string.IsNullOrEmpty(extStr))
                {
                    DeviceProperties = XElement.Parse(extStr);
                    if (DeviceProperties.Attribute("ProgramId").Value != AppDevice.ProgramId)
                    {
                        DeviceProperties = null;
                    }
                }
                if (DeviceProperties == null)
                {
                    try 
                    {
                        activeSystem.StartTransaction();
                    }
                    catch
                    {
                        weStarted = false;
                    }
                    try 
                    {
                        // If reading the device throws, DeviceProperties stays null, so nothing is
                        // cached and the lists below are not rebuilt.
                        DeviceProperties = getXmlDevice2(new cLnsDevice("", DeviceHandle, ChannelHandle));
                    }
                    catch { }
                    try
                    {
                        // The commit runs whether or not the read succeeded, so a transaction
                        // opened here is not left open.
                        if (weStarted) activeSystem.CommitTransaction();
                    }
                    catch { }
                    // Caching the XML lets the next call skip the device read, as long as the
                    // ProgramId still matches.
                    if (DeviceProperties != null) SetExtension(DEV_PROPERTIES, DeviceProperties.ToString());
                }
                if (DeviceProperties != null)
                {
                    // All four lists are replaced, not cleared, so data objects cached earlier by
                    // GetLnsDataObject are discarded here.
                    LnsDataObjects = new List<LnsDataObject>();
                    LnsLonMarkObjects = new ObservableCollection<cLnsLonMarkObject>();
                    LnsNetworkVariables = new ObservableCollection<cLnsVariable>();
                    // Each child of Interface is examined; children other than Fb and Nv still
                    // have their Cp children parsed, but the result is thrown away.
                    foreach (XElement el in DeviceProperties.Element("Interface").Elements())
                    {
                        ObservableCollection<cLnsConfigProp> cps = new ObservableCollection<cLnsConfigProp>();
                        try
                        {
                            // An index of -1 marks "not this kind" for the owner of each Cp. For
                            // example, a Cp under <Nv Index="5"> gets netVarIndex 5 and
                            // LonMarkObjIndex -1, and GetLnsDataObject later uses that -1 to tell
                            // network-variable properties from LonMark object properties.
                            int LonMarkObjIndex = el.Name == "Fb" ? Convert.ToInt32(el.Attribute("Index").Value) : -1;
                            int netVarIndex = el.Name == "Nv" ? Convert.ToInt32(el.Attribute("Index").Value) : -1;
                            if (el.HasElements)
                            {
                                foreach (XElement cp in el.Elements())
                                {
                                    if (cp.Name == "Cp")
                                    {
                                        try
                                        {
                                            // A Cp with a missing or non-numeric Handle, TypeIndex
                                            // or Dimension, or no Name, is skipped on its own; the
                                            // other properties of the element are kept.
                                            int cpHandle = Convert.ToInt32(cp.Attribute("Handle").Value);
                                            cLnsConfigProp ccp = new cLnsConfigProp(cp.Attribute("Name").Value, cpHandle, netVarIndex, DeviceHandle, ChannelHandle, LonMarkObjIndex)
                                            {
                                                TypeIndex = Convert.ToInt32(cp.Attribute("TypeIndex").Value),
                                                Dimension = Convert.ToInt32(cp.Attribute("Dimension").Value),
                                            };
                                            cps.Add(ccp);
                                        }
                                        catch { }
                                    }
                                }
                            }
                            if (el.Name == "Fb")
                            {
                                // A missing attribute on the Fb or Nv element itself drops the
                                // whole element, properties included, through the catch of the
                                // loop body.
                                cLnsLonMarkObject lmobj = new cLnsLonMarkObject(el.Attribute("Name").Value, el.Attribute("ProgName").Value, DeviceHandle, ChannelHandle);
                                lmobj.Index = Convert.ToInt32(el.Attribute("Index").Value);
                                lmobj.ConfigProps = cps;
                                LnsLonMarkObjects.Add(lmobj);
                            }
                            else if (el.Name == "Nv")
                            {
                                // The direction is input when the Direction attribute is "nvi".
                                LnsNvDirection dir = el.Attribute("Direction").Value == "nvi" ? LnsNvDirection.LNV_INPUT : LnsNvDirection.LNV_OUTPUT;
                                cLnsVariable var = new cLnsVariable(el.Attribute("Name").Value, el.Attribute("ProgName").Value, netVarIndex, DeviceHandle, ChannelHandle, dir, el.Attribute("TypeName").Value, 4);
                                var.TypeIndex = Convert.ToInt32(el.Attribute("TypeIndex").Value);
                                var.ConfigProps = cps;
                                LnsNetworkVariables.Add(var);
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Looks for an existing data object by Name first. On a miss it resolves the name with
        /// GetLnsDeviceObject, builds a data object for a network variable or a configuration
        /// property, caches it in LnsDataObjects and returns it. Names resolving to a LonMark
        /// object, unknown names and any exception give null.
        /// </summary>
        private LnsDataObject GetLnsDataObject(string who)
        {
            foreach (LnsDataObject item in LnsDataObjects)
            {
                if (item.Name == who)
                    return item;
            }
            object res = GetLnsDeviceObject(who);
            if (res != null)
            {
                try
                {
                    if (res is cLnsVariable) //ProgrammaticName
                    {
                        // VariableIndex is narrowed to short for ItemByIndex; a value outside the
                        // Int16 range throws and ends in a null result.
                        short vi = Convert.ToInt16((res as cLnsVariable).VariableIndex);
                        LcaNetworkVariable nv = ((AppDevice.Interface as LcaInterface).NetworkVariables as LcaNetworkVariables).ItemByIndex(vi);

                        // Only the first matching branch below applies. Each one writes the new
                        // format back to the variable and calls DsSaveOptions so that the change
                        // persists; for example, a format of "SNVT_press" becomes
                        // "SNVT_press#US_psi".
                        string typeName = nv.DsFormatType; // if empty, DevStudio sets a datapoint

                        // Fix bugs in the database
                        //
                        if (typeName == "SNVT_press#US" || typeName == "SNVT_press")
                        {
                            typeName = nv.DsFormatType = "SNVT_press#US_psi"; // sets device datapoint too!
                            nv.DsSaveOptions();
                        }
                        else if (nv.ProgrammaticName.Contains("Reg") && string.IsNullOrEmpty(typeName)) // first time only
                        {
                            typeName = nv.DsFormatType = "UNVT_RegisterIO";
                            nv.DsSaveOptions();
                        }
                        else if (nv.ProgrammaticName.Contains("SetMem") && string.IsNullOrEmpty(typeName)) // first time only
                        {
                            typeName = nv.DsFormatType = "UNVT_RegisterIO32";
                            nv.DsSaveOptions();
                        }
                        else if (nv.ProgrammaticName == "nvoGWstate" && typeName == "SNVT_state_64" && AppDevice.ProgramId.Contains("804C2C47008404"))
                        {
                            typeName = nv.DsFormatType = "#804c2c4700840400[5].UNVT_EO_Alarms";
                            nv.DsSaveOptions();
                        }
                        else if (nv.ProgrammaticName.Contains("nvoRelStats") && (string.IsNullOrEmpty(typeName) || typeName != "#904c2c0000000000[3].UNVT_Relay_Stat"))
                        {
                            typeName = nv.DsFormatType = "#904c2c0000000000[3].UNVT_Relay_Stat";
                            nv.DsSaveOptions();
                        }
                        else if (nv.ProgrammaticName.Contains("nvoLCalarm") && (string.IsNullOrEmpty(typeName) || typeName != "#904c2c0000000000[3].UNVT_LC_Alarms"))
                        {
                            typeName = nv.DsFormatType = "#904c2c0000000000[3].UNVT_LC_Alarms";
                            nv.DsSaveOptions();
                        }
                        else if (nv.ProgrammaticName.Contains("nvoGroupState") && (string.IsNullOrEmpty(typeName) || typeName != "#904c2c0000000000[3].UNVT_LC_State"))
                        {
                            typeName = nv.DsFormatType = "#904c2c0000000000[3].UNVT_LC_State";
                            nv.DsSaveOptions();
                        }
                        else if (nv.ProgrammaticName.Contains("nvoSwOccState") && (string.IsNullOrEmpty(typeName) || typeName != "#904c2c0000000000[3].UNVT_LC_SwOccState"))
                        {
                            typeName = nv.DsFormatType = "#904c2c0000000000[3].UNVT_LC_SwOccState";
                            nv.DsSaveOptions();
                        }
                        // The data object is named by the variable's programmatic name, so a later
                        // call with that name is answered from the cache at the top of the method.
                        LnsDataObject ldo = new LnsDataObject(nv.GetDataPoint(0), nv.ProgrammaticName, typeName);
                        LnsDataObjects.Add(ldo);
                        return ldo;
                    }
                    else if (res is cLnsConfigProp) // FBxxx::CP, Fb is a SNVT_Str_ASCII, FB::UCPTlocation::..
                    {
                        // The property is found by the handle taken from the XML when the
                        // cLnsConfigProp was built.
                        LcaConfigProperty cp = ((AppDevice.Interface as LcaInterface).ConfigProperties as LcaConfigProperties).ItemByHandle((res as cLnsConfigProp).ConfigPropHandle);
                        // Despite its name, typeName here holds the owner's programmatic name and
                        // becomes the prefix of the data-object name; it stays empty if no owner
                        // matches.
                        string typeName = "";
                        string formattedName = cp.FormatName; // if empty, DevStudio sets a datapoint
                        // The psi correction changes both cp.FormatName and formattedName, unless
                        // formattedName is overwritten by the inheriting type below.
                        if (formattedName == "UCPTpressDrop#US")
                            formattedName = cp.FormatName = "UCPTpressDrop#US_psi";
                        else if (formattedName == "UCPTpressAlarmThreshold#US")
                            formattedName = cp.FormatName = "UCPTpressAlarmThreshold#US_psi";

                        if ((res as cLnsConfigProp).LonMarkObjectIndex == -1) // network variable
                        {
                            foreach (cLnsVariable item in LnsNetworkVariables)
                            {
                                if (item.VariableIndex == (res as cLnsConfigProp).VariableIndexConfigPropIsOn)
                                {
                                    // When the property's type inherits from its variable
                                    // (TypeInherits == 1), the variable's TypeName replaces the
                                    // format, overriding the psi change above.
                                    if (formattedName != item.TypeName && cp.TypeInherits == 1)
                                        formattedName = cp.FormatName = item.TypeName;

                                    typeName = item.ProgrammaticName;
                                    break;
                                }
                            }
                        }
                        else // LonMark object member
                        {
                            foreach (cLnsLonMarkObject item in LnsLonMarkObjects)
                            {
                                if (item.Index == (res as cLnsConfigProp).LonMarkObjectIndex)
                                {
                                    typeName = item.ProgrammaticName;
                                    break;
                                }
                            }
                        }
                        // An array property gets one data object per element, each named with an
                        // element suffix; all are cached but only the last is returned. For
                        // Dimension 3 on owner "Fb1" the names are "Fb1::<name>::0" to
                        // "Fb1::<name>::2", and the "::2" entry is returned.
                        if (cp.Dimension > 1) // arrays
                        {
                            int dim = cp.Dimension;
                            LnsDataObject ldo = null;
                            for (int j = 0; j < dim; j++)
                            {
                                ldo = new LnsDataObject(cp.GetDataPoint(j, 1), typeName + "::" + cp._Name + "::" + j.ToString(), formattedName);
                                LnsDataObjects.Add(ldo);
                            }
                            return ldo; // last one
                        }
                        else
                        {
                            LnsDataObject ldo = new LnsDataObject(cp.GetDataPoint(0, 1), typeName + "::" + cp._Name, formattedName);
                            LnsDataObjects.Add(ldo);
                            return ldo;
                        }
                    }
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// A name containing "::" is split into owner (before) and property name (after), and any
        /// further parts are ignored. The property is then searched among network variables when
        /// the name starts with "nv", ignoring case, or else among LonMark objects. A name without
        /// "::" is matched against network variables before LonMark objects, so a name shared by
        /// both resolves to the variable. No match gives null.
        /// </summary>
        private object GetLnsDeviceObject(string who) // who is Name (FB::NV_NAME, FB or NV_NAME) or ProgName, 
        {
            if (who.Contains("::")) // Fb::cp
            {
                try
                {
                    string whoCp = who.Split(new string[] { "::" }, StringSplitOptions.None)[1];
                    string whoFbNv = who.Split(new string[] { "::" }, StringSplitOptions.None)[0];

                    int index = 0; // index is numeric. NviXX, NciXX, NciNetConfig::XX, NvoXXX::XX
                    // A numeric owner such as "12::3" gives null here; GetVariableValue handles
                    // that form as a register read.
                    if (int.TryParse(whoFbNv, out index))
                    {
                        return null; // bad for config properties
                    }
                    if (who.StartsWith("::", true, null))
                    {
                        return null;
                    }
                    if (who.StartsWith("nv", true, null))
                    {
                        foreach (cLnsVariable item in LnsNetworkVariables)
                        {
                            if (whoFbNv == item.ProgrammaticName)
                            {
                                foreach (cLnsConfigProp item2 in item.ConfigProps)
                                {
                                    if (whoCp == item2.ConfigPropName)
                                        return item2;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (cLnsLonMarkObject item in LnsLonMarkObjects)
                        {
                            if (whoFbNv == item.ProgrammaticName)
                            {
                                foreach (cLnsConfigProp item2 in item.ConfigProps)
                                {
                                    if (whoCp == item2.ConfigPropName)
                                        return item2;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }
            else // oHoldValue1, nviXX, NciXX, NciNetConfig(global), NvoXXX
            {
                try
                {
                    foreach (cLnsVariable item in LnsNetworkVariables)
                    {
                        if (who == item.ProgrammaticName)
                            return item;
                    }
                    foreach (cLnsLonMarkObject item in LnsLonMarkObjects)
                    {
                        if (who == item.ProgrammaticName)
                            return item;
                    }
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// The typed getters compare the exact runtime type, so a subclass of the requested type
        /// also gives null.
        /// </summary>
        public cLnsVariable GetNetworkVariable(string who)
        {
            object res = GetLnsDeviceObject(who);
            return (res == null || (res.GetType() != typeof(cLnsVariable))) ? null : (cLnsVariable)res;
        }

        public cLnsLonMarkObject GetLonMarkObject(string who)
        {
            object res = GetLnsDeviceObject(who);
            return (res == null || (res.GetType() != typeof(cLnsLonMarkObject))) ? null : (cLnsLonMarkObject)res;
        }

        public cLnsConfigProp GetConfigProperty(string who)
        {
            object res = GetLnsDeviceObject(who);
            return (res == null || (res.GetType() != typeof(cLnsConfigProp))) ? null : (cLnsConfigProp)res;
        }

        /// <summary>
        /// Returns the cached value of a variable or property, calling UpdateVariableValue first
        /// when the value is empty or the array list has no items, and then reading the value
        /// again. An unresolved name of the form "number::number" is answered by a register-series
        /// read. Any other case, including an exception, gives "???".
        /// </summary>
        public string GetVariableValue(string who)
        {
            object res = GetLnsDeviceObject(who);
            try
            {
                if (res != null)
                {
                    if (res.GetType() == typeof(cLnsConfigProp))
                    {
                        if ((res as cLnsConfigProp).Dimension > 1)
                        {
                            if ((res as cLnsConfigProp).ConfigPropValueList.Count < 1)
                                UpdateVariableValue(who);

                            // Array elements are joined with "^", so the values 1, 2 and 3 are
                            // returned as "1^2^3".
                            return string.Join("^", (res as cLnsConfigProp).ConfigPropValueList.ToArray());
                        }
                        else
                        {
                            if (string.IsNullOrEmpty((res as cLnsConfigProp).ConfigPropValue))
                                UpdateVariableValue(who);
                            return (res as cLnsConfigProp).ConfigPropValue;
                        }
                    }
                    else if (res.GetType() == typeof(cLnsVariable))
                    {
                        if (string.IsNullOrEmpty((res as cLnsVariable).VariableValue))
                            UpdateVariableValue(who);
                        return (res as cLnsVariable).VariableValue;
                    }
                }
                else // res = null, who => x::y
                {
                    // An unresolved name without "::" makes this index throw, and the catch turns
                    // that into "???".
                    string whoNv = who.Split(new string[] { "::" }, StringSplitOptions.None)[1];
                    string whoZip = who.Split(new string[] { "::" }, StringSplitOptions.None)[0];

                    int zi = 0; // index is numeric. NviXX, NciXX, NciNetConfig::XX, NvoXXX::XX
                    if (int.TryParse(whoZip, out zi))
                    {
                        // The channel and device names are found by the handles this object holds
                        // and passed to GetRegSeries along with both numeric parts.
                        string adn = channels.ItemByHandle(ChannelHandle).Name;
                        string devName = channels.ItemByHandle(ChannelHandle).AppDevices.ItemByHandle(DeviceHandle).Name;

                        // A second part that is not a valid Int16, such as "12::x", throws here
                        // and also ends in "???".
                        return GetRegSeries(adn, devName, Convert.ToInt32(whoZip), Convert.ToInt16(whoNv)).ToString(); // memory/timer register read
                    }
                }
            }
            catch { }
            return "???";
        }
        #endregion
    }
}
