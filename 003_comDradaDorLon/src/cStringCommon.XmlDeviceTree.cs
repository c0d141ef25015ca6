/*
 * Turns one device from the LNS object model into an XElement tree that describes its interface.
 * getXmlDevice2 finds the device through the shared channels collection and writes its identity
 * attributes. It then walks the interface's functional blocks, network variables and
 * interface-level configuration properties, emitting Fb, Nv and Cp elements. Each Nv and Cp
 * carries a CallType code and a dotted CallAddress built from channel name, device name and
 * programmatic names. Fb and Nv elements are sorted by Name before the interface Cps are appended,
 * and any failure yields null instead of a partial tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.VisualBasic;
using Echelon.LNS.Interop;
using System.Xml.Linq;

namespace com.DradaDor.Lon {
    public partial class cStringCommon {

        /// <summary>
        /// Returns a Device element with one Interface child. That child holds the Fb elements
        /// sorted by Name, then the Nv elements sorted by Name, then the interface Cp elements in
        /// collection order. The channels and activeSystem fields are read without checks, so if
        /// either is unset the method returns null.
        /// </summary>
        public XElement getXmlDevice2(cLnsDevice device) {

            // Stays null until the whole tree is built, so a partly built Device element is never
            // returned.
            XElement xeRT = null;
            try {
                // The device is found in two steps: first the channel, by the device's channel
                // handle, then the application device within that channel, by its own handle.
                LcaChannel channel = (LcaChannel)channels.ItemByHandle(device.ChannelHandleDeviceIsOn);
                LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
                ILcaAppDevice ilad = (LcaAppDevice)appDevices.ItemByHandle(device.DeviceHandle);
                LcaInterface lcaInterface = (LcaInterface)ilad.Interface;
                XElement xeDevice = new XElement("Device");
                XAttribute xaName = new XAttribute("Name", ilad._Name.ToString());
                xeDevice.Add(xaName);
                XAttribute xaNeuronId = new XAttribute("NeuronId", ilad.NeuronId);
                xeDevice.Add(xaNeuronId);
                XAttribute xaProgramId = new XAttribute("ProgramId", ilad.ProgramId);
                xeDevice.Add(xaProgramId);
                XAttribute xaSubnetId = new XAttribute("SubnetId", ilad.SubnetId);
                xeDevice.Add(xaSubnetId);
                XAttribute xaNodeId = new XAttribute("NodeId", ilad.NodeId);
                xeDevice.Add(xaNodeId);
                // DomainId comes from activeSystem rather than from the device, so it reflects
                // whichever system is active when this runs.
                XAttribute xaDomainId = new XAttribute("DomainId", activeSystem.DomainId);
                xeDevice.Add(xaDomainId);
                XAttribute xaChannelName = new XAttribute("ChannelName", ilad.Channel.Name);
                xeDevice.Add(xaChannelName);
                XAttribute xaChannelHandle = new XAttribute("ChannelHandle", ilad.Channel.Handle);
                xeDevice.Add(xaChannelHandle);
                XAttribute xaDeviceHandle = new XAttribute("DeviceHandle", ilad.Handle);
                xeDevice.Add(xaDeviceHandle);
                // DateCreated is the local time of this export, not a property of the device.
                XAttribute xaDateCreated = new XAttribute("DateCreated", DateTime.Now);
                xeDevice.Add(xaDateCreated);

                // Prefix shared by every CallAddress below, ending with a dot; for channel "Ch1"
                // and device "Dev2" it is "Ch1.Dev2.".
                string strCallAddressBase = xeDevice.Attribute("ChannelName").Value + "." + xeDevice.Attribute("Name").Value + ".";

                XElement xeInterface = new XElement("Interface");
                LcaLonMarkObjects lcaLonMarkObjects = (LcaLonMarkObjects)lcaInterface.LonMarkObjects;
                int lcaLonMarkObjectsCount = lcaLonMarkObjects.Count;
                // Every loop in this method reads its collection from 1 to Count inclusive; an
                // empty collection skips the loop.
                for (int lcaLonMarkObjectLoop = 1; lcaLonMarkObjectLoop <= lcaLonMarkObjectsCount; lcaLonMarkObjectLoop++) {
                    LcaLonMarkObject lcaLonMarkObject = (LcaLonMarkObject)lcaLonMarkObjects[lcaLonMarkObjectLoop];
                    string objProgName = (lcaLonMarkObject.ProgrammaticName).ToString();
                    XElement xeFb = new XElement("Fb");
                    XAttribute fbName = new XAttribute("Name", lcaLonMarkObject._Name);
                    xeFb.Add(fbName);
                    XAttribute fbProgName = new XAttribute("ProgName", objProgName);
                    xeFb.Add(fbProgName);
                    XAttribute fbIndex = new XAttribute("Index", lcaLonMarkObject.Index);
                    xeFb.Add(fbIndex);
                    LcaConfigProperties lcaConfigProperties = (LcaConfigProperties)lcaLonMarkObject.ConfigProperties;
                    int lcaConfigPropertyCount = lcaConfigProperties.Count;
                    for (int lcaConfigPropertyLoop = 1; lcaConfigPropertyLoop <= lcaConfigPropertyCount; lcaConfigPropertyLoop++) {
                        LcaConfigProperty lcaConfigProperty = (LcaConfigProperty)lcaConfigProperties[lcaConfigPropertyLoop];
                        XElement xeCp = new XElement("Cp");
                        XAttribute cpName = new XAttribute("Name", lcaConfigProperty._Name.ToString());
                        xeCp.Add(cpName);
                        XAttribute cpHandle = new XAttribute("Handle", lcaConfigProperty.Handle);
                        xeCp.Add(cpHandle);
                        XAttribute cpTypeIndex = new XAttribute("TypeIndex", lcaConfigProperty.TypeIndex);
                        xeCp.Add(cpTypeIndex);
                        XAttribute cpDimension = new XAttribute("Dimension", lcaConfigProperty.Dimension.ToString());
                        xeCp.Add(cpDimension);
                        XAttribute cpFormatName = new XAttribute("FormatName", lcaConfigProperty.FormatName);
                        // CallType 3 marks a Cp owned by a functional block. Its address is
                        // prefix, block programmatic name, then property name, e.g.
                        // "Ch1.Dev2.Lamp.nciGain".
                        xeCp.Add(new XAttribute("CallType", "3"));
                        xeCp.Add(new XAttribute("CallAddress", strCallAddressBase + fbProgName.Value + "." + cpName.Value));
                        xeFb.Add(xeCp);
                    }
                    xeInterface.Add(xeFb);
                }
                // ToList materializes the sorted Fb elements before Remove detaches them, so the
                // list still holds them for re-adding later in sorted order. Names compare as
                // strings, so "Fb10" sorts before "Fb2"; OrderBy is stable, so equal names keep
                // collection order.
                List<XElement> xeFbList = (from e in xeInterface.Elements("Fb")
                                           orderby e.Attribute("Name").Value
                                           select e).ToList<XElement>();
                // Emptying xeInterface of Fbs here lets the final order be rebuilt as sorted Fbs
                // followed by sorted Nvs.
                xeInterface.Elements("Fb").Remove();

                LcaNetworkVariables lcaNetworkVariables = (LcaNetworkVariables)lcaInterface.NetworkVariables;
                int lcaNetworkVariableCount = lcaNetworkVariables.Count;
                for (int lcaNetworkVariableLoop = 1; lcaNetworkVariableLoop <= lcaNetworkVariableCount; lcaNetworkVariableLoop++) {
                    LcaNetworkVariable lcaNetworkVariable = (LcaNetworkVariable)lcaNetworkVariables[lcaNetworkVariableLoop];
                    XElement xeNv = new XElement("Nv");
                    XAttribute nvName = new XAttribute("Name", lcaNetworkVariable._Name);
                    xeNv.Add(nvName);
                    XAttribute nvProgName = new XAttribute("ProgName", lcaNetworkVariable.ProgrammaticName);
                    xeNv.Add(nvProgName);
                    // Direction 0 becomes "nvi"; any other value becomes "nvo".
                    XAttribute nvDirection = new XAttribute("Direction", lcaNetworkVariable.Direction == 0 ? "nvi" : "nvo");
                    xeNv.Add(nvDirection);
                    XAttribute nvIndex = new XAttribute("Index", lcaNetworkVariable.Index);
                    xeNv.Add(nvIndex);
                    XAttribute nvTypeIndex = new XAttribute("TypeIndex", lcaNetworkVariable.TypeSpec.Index);
                    xeNv.Add(nvTypeIndex);
                    XAttribute nvTypeName = new XAttribute("TypeName", lcaNetworkVariable.TypeSpec.TypeName);
                    xeNv.Add(nvTypeName);
                    XAttribute nvFormatType = new XAttribute("DsFormatType", lcaNetworkVariable.DsFormatType);
                    // LonVariableIndex repeats Index so the Cp children below can copy it from
                    // this element.
                    xeNv.Add(new XAttribute("LonVariableIndex", lcaNetworkVariable.Index));
                    // A negative LonMarkObjectNumber is treated as no owning block. The variable
                    // then gets the placeholders "Fb", "Fb" and "-1", so every Nv and its Cps
                    // still carry all three LonFb attributes.
                    if (lcaNetworkVariable.LonMarkObjectNumber >= 0) {
                        // ItemByIndex looks the block up by its object number, not by the
                        // positional indexer used in the Fb loop.
                        LcaLonMarkObject nvFb = (LcaLonMarkObject)lcaLonMarkObjects.ItemByIndex(lcaNetworkVariable.LonMarkObjectNumber);
                        xeNv.Add(new XAttribute("LonFbName", nvFb._Name));
                        xeNv.Add(new XAttribute("LonFbProgName", nvFb.ProgrammaticName.ToString()));
                        xeNv.Add(new XAttribute("LonFbIndex", nvFb.Index));
                    } else {
                        xeNv.Add(new XAttribute("LonFbName", "Fb"));
                        xeNv.Add(new XAttribute("LonFbProgName", "Fb"));
                        xeNv.Add(new XAttribute("LonFbIndex", "-1"));
                    }
                    // CallType 1 marks the network variable itself; its address is the prefix plus
                    // the variable's programmatic name.
                    xeNv.Add(new XAttribute("CallType", "1"));
                    xeNv.Add(new XAttribute("CallAddress", strCallAddressBase + nvProgName.Value));

                    LcaConfigProperties lcaNvConfigProperties = (LcaConfigProperties)lcaNetworkVariable.ConfigProperties;
                    int lcaNvConfigPropertyCount = lcaNvConfigProperties.Count;
                    for (int lcaNvConfigPropertyLoop = 1; lcaNvConfigPropertyLoop <= lcaNvConfigPropertyCount; lcaNvConfigPropertyLoop++) {
                        LcaConfigProperty lcaNvConfigProperty = (LcaConfigProperty)lcaNvConfigProperties[lcaNvConfigPropertyLoop];
                        XElement xeCp = new XElement("Cp");
                        XAttribute cpName = new XAttribute("Name", lcaNvConfigProperty._Name.ToString());
                        xeCp.Add(cpName);
                        XAttribute cpHandle = new XAttribute("Handle", lcaNvConfigProperty.Handle);
                        xeCp.Add(cpHandle);
                        XAttribute cpTypeIndex = new XAttribute("TypeIndex", lcaNvConfigProperty.TypeIndex);
                        xeCp.Add(cpTypeIndex);
                        XAttribute cpDimension = new XAttribute("Dimension", lcaNvConfigProperty.Dimension.ToString());
                        xeCp.Add(cpDimension);
                        XAttribute cpFormatName = new XAttribute("FormatName", lcaNvConfigProperty.FormatName);
                        // Each Nv-level Cp copies the owning variable's block and index
                        // attributes, which are already on xeNv because they were added before
                        // this loop.
                        xeCp.Add(new XAttribute("LonFbName", xeNv.Attribute("LonFbName").Value));
                        xeCp.Add(new XAttribute("LonFbProgName", xeNv.Attribute("LonFbProgName").Value));
                        xeCp.Add(new XAttribute("LonFbIndex", xeNv.Attribute("LonFbIndex").Value));
                        xeCp.Add(new XAttribute("LonVariableIndex", xeNv.Attribute("LonVariableIndex").Value));
                        // CallType 2 marks a Cp owned by a network variable; its address is
                        // prefix, variable programmatic name, then property name.
                        xeCp.Add(new XAttribute("CallType", "2"));
                        xeCp.Add(new XAttribute("CallAddress", strCallAddressBase + nvProgName.Value + "." + cpName.Value));

                        xeNv.Add(xeCp);
                    }
                    xeInterface.Add(xeNv);
                }
                // Same sort-then-detach step as for Fbs; after the two Add calls below, all Fbs
                // precede all Nvs whatever the collection order.
                List<XElement> xeNvList = (from e in xeInterface.Elements("Nv")
                                           orderby e.Attribute("Name").Value
                                           select e).ToList();
                xeInterface.Elements("Nv").Remove();
                xeInterface.Add(xeFbList);
                xeInterface.Add(xeNvList);

                // Interface-level Cps are appended after the sorted lists and are not sorted
                // themselves. Unlike the other Cps, they include FormatName and omit Dimension.
                LcaConfigProperties lcaInterfaceConfigProperties = (LcaConfigProperties)lcaInterface.ConfigProperties;
                int lcaInterfaceConfigPropertyCount = lcaInterfaceConfigProperties.Count;
                for (int lcaInterfaceConfigPropertyLoop = 1; lcaInterfaceConfigPropertyLoop <= lcaInterfaceConfigPropertyCount; lcaInterfaceConfigPropertyLoop++) {
                    LcaConfigProperty lcaInterfaceConfigProperty = (LcaConfigProperty)lcaInterfaceConfigProperties[lcaInterfaceConfigPropertyLoop];
                    XElement xeCp = new XElement("Cp");
                    XAttribute cpName = new XAttribute("Name", lcaInterfaceConfigProperty._Name.ToString());
                    xeCp.Add(cpName);
                    XAttribute cpHandle = new XAttribute("Handle", lcaInterfaceConfigProperty.Handle);
                    xeCp.Add(cpHandle);
                    XAttribute cpTypeIndex = new XAttribute("TypeIndex", lcaInterfaceConfigProperty.TypeIndex);
                    xeCp.Add(cpTypeIndex);
                    XAttribute cpFormatName = new XAttribute("FormatName", lcaInterfaceConfigProperty.FormatName);
                    xeCp.Add(cpFormatName);
                    // CallType 4 marks a device-wide Cp; its address is just prefix plus property
                    // name, e.g. "Ch1.Dev2.nciLocation".
                    xeCp.Add(new XAttribute("CallType", "4"));
                    xeCp.Add(new XAttribute("CallAddress", strCallAddressBase + cpName.Value));
                    xeInterface.Add(xeCp);
                }

                xeDevice.Add(xeInterface);
                xeRT = xeDevice;

            } catch (Exception ex) {
                // Any failure, such as a bad handle, a failed cast or an unset field, discards the
                // partial tree and returns null, so callers must check for null; the exception
                // detail is not kept.
                return null;
            }
            return xeRT;
        }
    }
}
