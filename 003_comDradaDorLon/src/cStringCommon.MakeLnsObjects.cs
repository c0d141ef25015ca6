/*
 * Builds the device's in-memory lists of functional blocks, network variables and their config
 * properties, running as a BackgroundWorker DoWork handler. It first tries an XML description
 * stored as the DEV_PROPERTIES extension. If that is missing, or its ProgramId differs from
 * AppDevice's, it fetches a new description with getXmlDevice2 inside a transaction and stores it.
 * With XML in hand it rebuilds the collections from the Interface element, links each variable to
 * its block, and returns. Otherwise it walks the LNS interface directly, adding an LnsDataObject
 * for each variable and config property and reporting percentage progress.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.ComponentModel;
using com.DradaDor.Lon;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// Results are left in LnsLonMarkObjects, LnsNetworkVariables and LnsDataObjects plus
        /// progress reports; e.Result is never set.
        /// </summary>
        void MakeLnsObjects(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // Counts finished objects for the percentage; it is reset before the function-block
            // loop, so each loop reports its own 0 to 100 range.
            int ndx_obj = 0;
            // Enabled before any ReportProgress call, since BackgroundWorker throws
            // InvalidOperationException when reporting is off.
            worker.WorkerReportsProgress = true;
            deviceIsCommunicating = DeviceCommunicating;
            // Set to false when StartTransaction throws, so the matching CommitTransaction is
            // skipped.
            bool transactionStarted = true;  // Assume cooperative Net Auto

            // Short-circuit on stored XML
            try
            {
                // An empty or missing extension bypasses the cache and leaves DeviceProperties to
                // be fetched below.
                string xml_props = GetExtension(DEV_PROPERTIES);

                if (!string.IsNullOrEmpty(xml_props))
                {
                    DeviceProperties = XElement.Parse(xml_props);
                    // A stored description is dropped when its ProgramId no longer matches. A
                    // missing ProgramId attribute throws here, and the outer catch sends control
                    // to the live path.
                    if (DeviceProperties.Attribute("ProgramId").Value != AppDevice.ProgramId)
                        DeviceProperties = null;
                }

                if (DeviceProperties == null)
                {
                    try { activeSystem.StartTransaction(); }
                    catch { transactionStarted = false; }
                    // Fetch errors are swallowed and leave DeviceProperties null. Nothing is then
                    // stored, and execution falls through to the live interface walk.
                    try { DeviceProperties = getXmlDevice2(new cLnsDevice("", DeviceHandle, ChannelHandle)); }
                    catch { }
                    try { if (transactionStarted) activeSystem.CommitTransaction(); }
                    catch { }
                    // Only a successfully fetched description is cached, so the next run can take
                    // the short path.
                    if (DeviceProperties != null)
                        SetExtension(DEV_PROPERTIES, DeviceProperties.ToString());
                }

                if (DeviceProperties != null)
                {
                    #region Long Way
                    // The collections are replaced, not appended to, so a rerun does not duplicate
                    // entries.
                    LnsDataObjects = new List<LnsDataObject>();
                    LnsLonMarkObjects = new ObservableCollection<cLnsLonMarkObject>();
                    LnsNetworkVariables = new ObservableCollection<cLnsVariable>();
                    // Only children named Fb or Nv produce objects; the Cp list built for any
                    // other child is discarded.
                    foreach (XElement xe in DeviceProperties.Element("Interface").Elements())
                    {
                        ObservableCollection<cLnsConfigProp> config_props = new ObservableCollection<cLnsConfigProp>();
                        try
                        {
                            // Exactly one of fb_ndx and nv_ndx is set and the other stays -1. For
                            // example, an Fb with Index="3" gives fb_ndx 3 and nv_ndx -1, so its
                            // config properties belong to block 3.
                            int fb_ndx = (xe.Name == "Fb" ? Convert.ToInt32(xe.Attribute("Index").Value) : -1);
                            int nv_ndx = (xe.Name == "Nv" ? Convert.ToInt32(xe.Attribute("Index").Value) : -1);
                            if (xe.HasElements)
                                foreach (XElement xc in xe.Elements())
                                {
                                    // A Cp with a missing or non-numeric attribute is skipped
                                    // alone; its siblings are still added.
                                    if (xc.Name == "Cp")
                                        try
                                        {
                                            int c_handle = Convert.ToInt32(xc.Attribute("Handle").Value);
                                            config_props.Add(new cLnsConfigProp(xc.Attribute("Name").Value, c_handle, nv_ndx, DeviceHandle, ChannelHandle, fb_ndx)
                                            {
                                                TypeIndex = Convert.ToInt32(xc.Attribute("TypeIndex").Value)
                                                , Dimension = Convert.ToInt32(xc.Attribute("Dimension").Value)
                                            });
                                        }
                                        catch { }
                                }
                            // A missing Name, ProgName or Index attribute skips this whole element
                            // through the catch below, while later elements still load.
                            if (xe.Name == "Fb")
                            {
                                cLnsLonMarkObject fb = new cLnsLonMarkObject(xe.Attribute("Name").Value, xe.Attribute("ProgName").Value, DeviceHandle, ChannelHandle);
                                fb.Index = Convert.ToInt32(xe.Attribute("Index").Value);
                                fb.ConfigProps = config_props;
                                LnsLonMarkObjects.Add(fb);
                            }
                            else if (xe.Name == "Nv")
                            {
                                // The variable is an input when its Direction is "nvi".
                                LnsNvDirection dir = (xe.Attribute("Direction").Value == "nvi" ? LnsNvDirection.eLnsInput : LnsNvDirection.eLnsOutput);
                                cLnsVariable nv = new cLnsVariable(xe.Attribute("Name").Value, xe.Attribute("ProgName").Value, nv_ndx, DeviceHandle, ChannelHandle, dir, xe.Attribute("TypeName").Value, 4);
                                nv.TypeIndex = Convert.ToInt32(xe.Attribute("TypeIndex").Value);
                                nv.ConfigProps = config_props;
                                LnsNetworkVariables.Add(nv);
                            }
                        }
                        catch { }
                    }
                    // Second pass: each variable finds its XML element by ProgName and takes
                    // LonFbProgName to find its owning block.
                    try
                    {
                        foreach (cLnsVariable aNv in LnsNetworkVariables)
                        {
                            string var_fb_name = "";
                            // Takes the first Nv element whose ProgName matches. A matching
                            // element without LonFbProgName throws and ends linking for all
                            // remaining variables, because one try wraps the whole loop.
                            foreach (XElement aXe in DeviceProperties.Element("Interface").Elements("Nv"))
                            {
                                if (aXe.Attribute("ProgName").Value == aNv.ProgrammaticName)
                                {
                                    var_fb_name = aXe.Attribute("LonFbProgName").Value;
                                    break;
                                }
                            }
                            foreach (cLnsLonMarkObject aFb in LnsLonMarkObjects)
                            {
                                if (aFb.ProgrammaticName == var_fb_name)
                                {
                                    aNv.LonMarkObject = aFb;
                                    break;
                                }
                            }
                        }
                    }
                    catch { }
                    #endregion

                    // The same 2001 value the live path reports at its end. Returning here skips
                    // the live interface walk completely.
                    worker.ReportProgress(2001);
                    return;
                }
            }
            catch { }

            try
            {
                // Reached when no usable XML was produced or the XML path threw.
                try { activeSystem.StartTransaction(); }
                catch { transactionStarted = false; }

                // With net null, only the commit and the final 2001 report happen.
                if (net != null)
                {
                    #region Fresh Devices
                    LnsDataObjects = new List<LnsDataObject>();
                    LnsNetworkVariables = new ObservableCollection<cLnsVariable>();

                    // LnsLonMarkObjects is not reset here but later, before the function-block
                    // loop.
                    ILcaNetworkVariables iLnsVariables = (ILcaNetworkVariables)AppDevice.Interface.NetworkVariables;
                    int object_count = iLnsVariables.Count;

                    #region NetworkVariables
                    for (short j = 0; j < object_count; j++)
                    {
                        try
                        {
                            ILcaNetworkVariable ilNv = (ILcaNetworkVariable)iLnsVariables.ItemByIndex(j);
                            string format = ilNv.DsFormatType;

                            // XIF fudging...
                            if (format == "SNVT_press#US" || format == "SNVT_press")
                            {
                                // Writing DsFormatType and calling DsSaveOptions saves the format
                                // on the LNS object. The local format is updated as well, so the
                                // data object below uses it.
                                format = ilNv.DsFormatType = "SNVT_press#US_psi";  // Known and correct
                                ilNv.DsSaveOptions();
                            }
                            // The Reg and SetMem names only supply a format when the variable has
                            // none.
                            if (ilNv.ProgrammaticName.Contains("Reg") && string.IsNullOrEmpty(format))
                            {
                                format = ilNv.DsFormatType = "UNVT_RegisterIO";  // Known and correct
                                ilNv.DsSaveOptions();
                            }
                            if (ilNv.ProgrammaticName.Contains("SetMem") && string.IsNullOrEmpty(format))
                            {
                                format = ilNv.DsFormatType = "UNVT_RegisterIO32";  // Known and correct
                                ilNv.DsSaveOptions();
                            }

                            // Direction 0 maps to input and any other value to output.
                            cLnsVariable nv = new cLnsVariable(ilNv._Name, ilNv.ProgrammaticName, ilNv.Index, DeviceHandle, ChannelHandle, (ilNv.Direction == 0 ? LnsNvDirection.eLnsInput : LnsNvDirection.eLnsOutput), ilNv.TypeSpec.TypeName.ToString(), ilNv.Length);
                            // The data object for a variable is keyed by its programmatic name
                            // alone.
                            LnsDataObject d_nv = new LnsDataObject(ilNv.GetDataPoint(0), nv.ProgrammaticName, format);
                            #region Config Property init
                            nv.ConfigProps = new ObservableCollection<cLnsConfigProp>();
                            #endregion
                            LnsDataObjects.Add(d_nv);
                            LnsNetworkVariables.Add(nv);

                            #region ConfigProperties
                            // ConfigProperties is read one-based through Item(i + 1), while the
                            // outer collections are read zero-based through ItemByIndex.
                            int cp_count = ilNv.ConfigProperties.Count;
                            if (cp_count > 0)
                            {
                                try
                                {
                                    for (short i = 0; i < cp_count; i++)
                                    {
                                        LcaConfigProperty cp = ilNv.ConfigProperties.Item(i + 1);
                                        string cp_format = cp.FormatName;

                                        // Two pressure formats are renamed. Any other property
                                        // whose format differs from the variable's takes the
                                        // variable's format only when TypeInherits is 1; format is
                                        // assigned its own value, so it stays unchanged.
                                        if (cp_format == "UCPTpressDrop#US")
                                            cp.FormatName = "UCPTpressDrop#US_psi"; // Known and correct
                                        else if (cp_format == "UCPTpressAlarmThreshold#US")
                                            cp.FormatName = "UCPTpressAlarmThreshold#US_psi"; // Known and correct
                                        else if (format != cp_format)
                                        {
                                            // A config property that inherits its type is given
                                            // the variable's format. Each config property's data
                                            // object is built with the property's own format.
                                            if (cp.TypeInherits == 1)
                                                format = cp.FormatName = format;
                                        }

                                        // Variable-owned property: the block index is -1.
                                        cLnsConfigProp config = new cLnsConfigProp(cp.Name, cp.Handle, nv.VariableIndex, DeviceHandle, ChannelHandle, -1);
                                        // Keyed as variable name, "::", property name, so
                                        // properties of different variables stay distinct.
                                        LnsDataObject d_cp = new LnsDataObject(cp.GetDataPoint(0, 1), nv.ProgrammaticName + "::" + config.ConfigPropName, cp.FormatName);
                                        LnsDataObjects.Add(d_cp);
                                        nv.ConfigProps.Add(config);
                                    }
                                }
                                catch { }
                            }
                            #endregion

                            // For example, the 3rd of 12 variables gives 3 / 12 * 100 = 25. A
                            // variable that throws earlier never increments the counter, so the
                            // percentage can stop below 100.
                            worker.ReportProgress(Convert.ToInt32((Convert.ToDouble(++ndx_obj) / Convert.ToDouble(iLnsVariables.Count)) * 100.0));
                        }
                        catch { }
                    }
                    #endregion

                    #region FunctionBlocks
                    // One try covers the whole loop, so an exception outside the inner property
                    // catch ends all remaining blocks.
                    try
                    {
                        ndx_obj = 0;
                        LnsLonMarkObjects = new ObservableCollection<cLnsLonMarkObject>();
                        LcaLonMarkObjects iLnsObjects = AppDevice.Interface.LonMarkObjects;
                        object_count = iLnsObjects.Count;

                        for (short j = 0; j < object_count; j++)
                        {
                            LcaLonMarkObject ilObj = iLnsObjects.ItemByIndex(j);
                            cLnsLonMarkObject obj = new cLnsLonMarkObject(ilObj._Name, ilObj.ProgrammaticName, DeviceHandle, ChannelHandle);
                            #region Config Property init
                            obj.ConfigProps = new ObservableCollection<cLnsConfigProp>();
                            #endregion
                            LnsLonMarkObjects.Add(obj);

                            #region ConfigProperties
                            int cp_count = ilObj.ConfigProperties.Count;
                            if (cp_count > 0)
                            {
                                try
                                {
                                    for (short i = 0; i < cp_count; i++)
                                    {
                                        LcaConfigProperty cp = ilObj.ConfigProperties.Item(i + 1);
                                        string cp_format = cp.FormatName;

                                        if (cp_format == "UCPTpressDrop#US")
                                            cp.FormatName = "UCPTpressDrop#US_psi"; // Known and correct
                                        // An inheriting property takes the principal variable's
                                        // DsFormatType. If PrincipalNv does not cast to
                                        // ILcaNetworkVariable, pNv is null and the inner catch
                                        // ends this block's remaining properties.
                                        if (cp.TypeInherits == 1)
                                        {
                                            ILcaNetworkVariable pNv = ilObj.PrincipalNv as ILcaNetworkVariable;
                                            string tmp_format = pNv.DsFormatType;
                                            if (tmp_format != cp.FormatName)
                                                cp.FormatName = tmp_format;
                                        }

                                        // Block-owned property: the variable index is -1 and the
                                        // block index comes from the LNS object.
                                        cLnsConfigProp config = new cLnsConfigProp(cp.Name, cp.Handle, -1, DeviceHandle, ChannelHandle, ilObj.Index);
                                        LnsDataObject d_cp = new LnsDataObject(cp.GetDataPoint(0, 1), obj.ProgrammaticName + "::" + config.ConfigPropName, cp.FormatName);
                                        LnsDataObjects.Add(d_cp);
                                        obj.ConfigProps.Add(config);
                                    }
                                }
                                catch { }
                            }
                            #endregion

                            // Same percentage formula as the variables, measured against the block
                            // count.
                            worker.ReportProgress(Convert.ToInt32((Convert.ToDouble(++ndx_obj) / Convert.ToDouble(iLnsObjects.Count)) * 100.0));
                        }
                    }
                    catch { }
                    #endregion
                    #endregion
                }

                // An exception earlier in this try block skips the commit entirely, because
                // control jumps to the catch below.
                if (transactionStarted)
                {
                    activeSystem.CommitTransaction();
                }
            }
            catch { }

            // Reported whether or not the live walk succeeded, so listeners always receive the
            // 2001 completion value.
            worker.ReportProgress(2001);
        }
    }
}
