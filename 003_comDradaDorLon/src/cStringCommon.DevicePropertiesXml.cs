/*
 * Reads and writes configuration properties on a named device in a named channel, and describes
 * that device's interface as an XML string. Each method finds the device through this.channels and
 * the channel's AppDevices by name, using dynamic member access. Failures are caught and returned
 * as text rather than thrown, so callers must inspect the returned string. An empty string means
 * the transfer succeeded, and a non-empty string is the XML or an error.
 */
using System;
using Echelon.LNS.Interop;
using System.Xml.Linq;

namespace com.DradaDor.Lon {
    public partial class cStringCommon {

        public string GetConfigPropsFromDevice(string channelName, string deviceName) {
            string message = "";
            try {
                dynamic channel = this.channels[channelName];
                dynamic appdevs = channel.AppDevices;
                dynamic d = appdevs[deviceName];

                // The licence gate passes a device only when the characters from index 4 of its
                // ProgramId start with "C3", unless isLicensedForOtherDevices is set. A ProgramId
                // shorter than four characters makes Substring throw, which the catch turns into
                // an error string.
                if (!isLicensedForOtherDevices && !d.ProgramId.Substring(4).StartsWith("C3"))
                    return "Invalid License";
                else {
                    d.UploadConfigProperties(1);
                }
            } catch (Exception ex) {
                // Errors here carry an "Error" prefix glued to the exception text with no
                // separator. SetConfigPropsToDevice returns the bare exception text instead, so a
                // caller must treat any non-empty, non-licence result as an error.
                message = "Error" + ex.ToString();
            }
            return message;
        }

        public string SetConfigPropsToDevice(string channelName, string deviceName) {
            string message = "";
            try {
                dynamic channel = this.channels[channelName];
                dynamic appdevs = channel.AppDevices;
                dynamic d = appdevs[deviceName];

                // This is the same ProgramId licence gate used by GetConfigPropsFromDevice.
                if (!isLicensedForOtherDevices && !d.ProgramId.Substring(4).StartsWith("C3"))
                    return "Invalid License";
                else {
                    d.DownloadConfigProperties(5);
                }
            } catch (Exception ex) {
                return ex.ToString();
            }
            return message;
        }

        // return an XML formatted output for selected Device.
        public string getXmlDevice(string channelName, string deviceName) {
            // This stays empty until the whole device element is built, so a partial tree is never
            // returned.
            string message = "";
            try {
                dynamic channel = channels[channelName];  
                dynamic devices = channel.AppDevices;
                dynamic d = devices[deviceName];
                dynamic i = d.Interface;

                // Start device section.
                XElement device = new XElement("Device");

                // Grab dev level attributes.
                XAttribute name = new XAttribute("name", d._Name.ToString());
                // The device name is written as the attribute "name".
                device.Add(name);

                XAttribute nrnId = new XAttribute("neuronId", d.NeuronId);
                device.Add(nrnId);

                // The update and override counters always start at "0" here.
                XAttribute update = new XAttribute("updatesRequested", "0");
                device.Add(update);

                XAttribute ovrval = new XAttribute("overridesRequested", "0");
                device.Add(ovrval);

                // Create a shared Etag prepared for value background
                // enrichment later.

                XElement etag = new XElement("PtInfo",
                    new XAttribute("value", ""),
                    new XAttribute("ovrVal", ""),
                    new XAttribute("updReq", "0"),
                    new XAttribute("ovrReq", "0")
                );

                // Interface collects function blocks first, then interface-level Nv elements, then
                // interface-level Cp elements, in that order.
                XElement intface = new XElement("Interface");

                // Create LM FBlock section outputs

                dynamic lmFBlocks = (LcaLonMarkObjects)(i.LonMarkObjects);
                int countLmFBlock = lmFBlocks.Count;
                // These collections are indexed from 1 through Count inclusive. An empty
                // collection has Count 0 and skips its loop.
                for (int ii = 1; ii <= countLmFBlock; ii++) {
                    dynamic lmFBlock = lmFBlocks[ii];
                    string progName = lmFBlock.ProgrammaticName.ToString();
                    XElement fblock = new XElement("Fb");
                    XAttribute fbname = new XAttribute("name", progName);
                    fblock.Add(fbname);

                    // Create LM FBlock Config section output under FBlock

                    dynamic lmFBlockCps = lmFBlock.ConfigProperties;
                    int countLmFBlockCps = lmFBlockCps.Count;
                    for (int ijj = 1; ijj <= countLmFBlockCps; ijj++) {
                        dynamic lmFBlockCp = lmFBlockCps[ijj];
                        XElement fbcpelem = new XElement("Cp");
                        XAttribute fbcpname = new XAttribute("name", (string)lmFBlockCp._Name.ToString());
                        fbcpelem.Add(fbcpname);
                        // After its first Add, etag already has a parent, so LINQ to XML adds a
                        // copy each later time. Every Cp and Nv therefore holds its own PtInfo
                        // with the initial empty and zero values.
                        fbcpelem.Add(etag);
                        fblock.Add(fbcpelem);
                    }

                    // Create LM FBlock Nv outputs under FBLock
                    dynamic lmFBlockNvs = lmFBlock.NetworkVariables;
                    int countLmFBlockNvs = lmFBlockNvs.Count;

                    for (int ijj = 1; ijj <= countLmFBlockNvs; ijj++) {
                        dynamic lmFBlockNv = lmFBlockNvs[ijj];
                        XElement fbnvelem = new XElement("Nv");
                        // Nv names are cast straight to string, while Cp names go through
                        // ToString().
                        XAttribute fbnvname = new XAttribute("name", (string)lmFBlockNv._Name);
                        fbnvelem.Add(fbnvname);
                        fbnvelem.Add(etag);

                        // Gather LMFBlock NV CPs and append.
                        dynamic lmFBlockNvCps = lmFBlockNv.ConfigProperties;
                        int countLmFBlockNvCps = lmFBlockNvCps.Count;
                        // Config properties attached to a block's network variable nest inside
                        // that Nv, not directly under the Fb.
                        for (int ijjj = 1; ijjj <= countLmFBlockNvCps; ijjj++) {
                            dynamic lmFBlockCp = lmFBlockNvCps[ijjj];
                            XElement lmFBlockNvCpelem = new XElement("Cp");
                            XAttribute lmFBlockNvCpName = new XAttribute("name", (string)lmFBlockCp._Name);
                            lmFBlockNvCpelem.Add(lmFBlockNvCpName);
                            lmFBlockNvCpelem.Add(etag);
                            fbnvelem.Add(lmFBlockNvCpelem);
                        }
                        fblock.Add(fbnvelem);
                    }
                    intface.Add(fblock);
                } // End of for loop
                 
                // Get network variables for the entire interface area.
                dynamic nvlist1 = (LcaNetworkVariables)(i.NetworkVariables);
                int cnt = nvlist1.Count;
                // Network variables listed on the interface itself are emitted as direct children
                // of Interface, each with its own nested Cp children.
                for (int j = 1; j <= cnt; j++) {
                    dynamic nv = nvlist1[j];
                    XElement element1 = new XElement("Nv");
                    XAttribute attrb1 = new XAttribute("name", (string)nv._Name);

                    element1.Add(attrb1);
                    element1.Add(etag);

                    // Gather CPs add as child elements & append to Nv.
                    dynamic cps = nv.ConfigProperties;
                    int count1 = cps.Count;
                    for (int jj = 1; jj <= count1; jj++) {
                        dynamic cp = cps[jj];
                        XElement cpelement = new XElement("Cp");
                        XAttribute cpAttrb1 = new XAttribute("name", (string)cp._Name);
                        cpelement.Add(cpAttrb1);
                        cpelement.Add(etag);
                        element1.Add(cpelement);
                    }
                    intface.Add(element1);
                } // End of loop

                // Build interface level CPs
                dynamic dcps = (LcaConfigProperties)i.ConfigProperties;
                int cnt1 = dcps.Count;
                // Interface-level config properties are added last, directly under Interface.
                for (int jj = 1; jj <= cnt1; jj++) {
                    dynamic cp1 = dcps[jj];
                    XElement element2 = new XElement("Cp");
                    XAttribute attrb2 = new XAttribute("name", (string)cp1._Name.ToString());
                    element2.Add(attrb2);
                    element2.Add(etag);
                    intface.Add(element2);
                }
                device.Add(intface);
                // For a device with one block holding one Cp, this yields Device > Interface > Fb
                // > Cp > PtInfo, followed by any interface-level Nv and Cp elements.
                message = device.ToString();
            } catch (Exception ex) {
                // Any failure during the build discards the partial tree and returns only the
                // error text.
                return ("Error" + ex.ToString());
            }
            return message;
        }
    }
}
