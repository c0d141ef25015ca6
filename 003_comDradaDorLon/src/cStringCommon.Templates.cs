/*
 * Wraps the Echelon LNS interop objects reached through activeSystem so the rest of the program
 * gets plain strings, ObservableCollections and the program's own cLns types. It covers connection
 * templates, device templates and subsystems, device creation and credit information. Every LNS
 * collection here is walked with a 1-based index from 1 to Count. Failures do not throw to the
 * caller: some methods return the items gathered so far, an empty string or a blank object, and
 * others return or append the exception text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace com.DradaDor.Lon
{
    /// <summary>
    /// cStringCommon
    /// Wrapping functions for sanity in the main code.
    /// </summary>
    public partial class cStringCommon
    {
        /// <summary>
        /// Returns the names of all connection templates in the library, or whatever names were
        /// read before a failure, since the exception is swallowed.
        /// </summary>
        public ObservableCollection<string> GetConnectionTemplateNames()
        {
            ObservableCollection<string> retVal = new ObservableCollection<string>();
            try
            {
                dynamic tempLib = activeSystem.TemplateLibrary;
                dynamic cTemps = tempLib.ConnectDescTemplates;

                for (int i = 1; i <= cTemps.Count; i++)
                {
                    dynamic cTemp = cTemps[i];
                    String chtmp = cTemp._Name;
                    retVal.Add(chtmp);
                }

            }
            catch (Exception ex)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Assigns the requested connection template to the matching hub variable.
        /// </summary>
        /// <param name="CurrentVariable"></param>
        /// <param name="requestedConnTemplate"></param>
        /// <returns></returns>
        public string SetConnectionTemplate(cLnsVariable CurrentVariable, string requestedConnTemplate)
        {
            // Result protocol: "" means assigned, "Not Found" means no template with that name or
            // no hub with the variable's index, and "Error33: " plus the exception text means a
            // failure.
            string retVal = "Not Found";
            try
            { 
                dynamic tempLib = activeSystem.TemplateLibrary;
                dynamic cTemps = tempLib.ConnectDescTemplates;
                dynamic cTemp1 = null;

                for (int i = 1; i <= cTemps.Count; i++)
                {
                    cTemp1 = cTemps[i];
                    // Names are compared exactly; only the first matching template is used,
                    // because the method returns as soon as a hub is updated.
                    if (cTemp1._Name == requestedConnTemplate)
                    {
                        // The hub list comes from the converted variable itself, and the variable
                        // is matched against it by Index to find the hub entry that takes the
                        // template.
                        dynamic ctdo = ConvertcLnsVariableToLcaVariable(CurrentVariable);
                        dynamic ctdo1 = ctdo.NVHubs;
                        for (int r = ctdo1.Count, j = 1; j <= r; j++)
                        {
                            dynamic tempDev = ctdo1[j];
                            if (ctdo.Index == tempDev.Index)
                            {
                                tempDev.ConnectDescTemplate = cTemp1;
                                // Returning here stops both loops, so later templates and hubs
                                // with the same name or index are never touched.
                                retVal = "";
                                return retVal;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = "Error33: " + ex.ToString();
            }
            return retVal;
        }

        public string GetConnectionTemplateName(cLnsVariable cLnsVariable)
        {
            try
            {
                // Any failure along the chain of variable, template and name gives "" below, so a
                // variable with no template and a failed lookup look the same.
                dynamic ctdo = ConvertcLnsVariableToLcaVariable(cLnsVariable);
                dynamic ctdo2 = ctdo.ConnectDescTemplate;
                dynamic ctdo3 = ctdo2._Name;
                return ctdo3;
            }
            catch (Exception ex)
            { 
            }
            return "";
        }

        /// <summary>
        /// Adds three connection templates named qAcknowledged, qUnacknowledged and qRepeated,
        /// which differ only in ServiceType.
        /// </summary>
        public string MakeConnectionTemplates()
        {
            string retVal = "";
            dynamic cTemps = activeSystem.TemplateLibrary;
            dynamic cTemps1 = cTemps.ConnectDescTemplates;
            // Each Add has its own try, so if one template cannot be added the remaining ones are
            // still attempted.
            try
            {
                dynamic dname = cTemps1.Add("qAcknowledged");
                dname.Description = "qAcknowledged";
                dname.AliasOptions = 0x00;
                dname.BroadcastOptions = 0x00;
                dname.ServiceType = 0x00;
                dname.PropertyOptions = 0x01;
            }
            catch (Exception ex)
            {
            }

            try
            {
                dynamic dname = cTemps1.Add("qUnacknowledged");
                dname.Description = "qUnacknowledged";
                dname.AliasOptions = 0x00;
                dname.BroadcastOptions = 0x00;
                dname.ServiceType = 0x02;
                dname.PropertyOptions = 0x01;
            }
            catch (Exception ex)
            {
            }

            try
            {
                dynamic dname = cTemps1.Add("qRepeated");
                dname.Description = "qRepeated";
                dname.AliasOptions = 0x00;
                dname.BroadcastOptions = 0x00;
                dname.ServiceType = 0x01;
                dname.PropertyOptions = 0x01;
            }
            catch (Exception ex)
            {
            }

            return retVal;
        }

        /// <summary>
        /// Copies the library's device templates into cLnsDeviceTemplate objects; error text is
        /// appended to retVal and the caller still gets the templates read so far.
        /// </summary>
        public ObservableCollection<cLnsDeviceTemplate> LoadDeviceTemplates(ref string retVal)
        {
            ObservableCollection<cLnsDeviceTemplate> result = new ObservableCollection<cLnsDeviceTemplate>();
            try
            {
                dynamic tempLib = activeSystem.TemplateLibrary;
                dynamic tempDevs = tempLib.DeviceTemplates;
                try
                {
                    for (int j = tempDevs.Count, i = 1; i <= j; i++)
                    {
                        dynamic tempDev = tempDevs[i];
                        // The network-interface template is left out of the returned list.
                        if (tempDev._Name != "LNS Network Interface")
                        {
                            cLnsDeviceTemplate newDevTemp = new cLnsDeviceTemplate();
                            newDevTemp.DeviceTemplateName = tempDev._Name;
                            newDevTemp.XifPath = tempDev.XifPath;
                            newDevTemp.ProgramId = tempDev.ProgramId;
                            newDevTemp.ManufacturerId = tempDev.ManufacturerId;
                            newDevTemp.SelfDocumentation = tempDev.SelfDocumentation;
                            result.Add(newDevTemp);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failure while iterating: the templates already added stay in result.
                    retVal = retVal + ex.ToString();
                }
            }
            catch (Exception ex)
            {
                retVal = retVal + ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Lists subsystems except "ALL" and "Discovered"; on failure the exception text is
        /// appended to retVal and the partial list is returned.
        /// </summary>
        public ObservableCollection<cLnsSubsystem> LoadSubsystems(ref string retVal)
        {
            ObservableCollection<cLnsSubsystem> result = new ObservableCollection<cLnsSubsystem>();
            try
            {
                //exceptions here if no subsystems. :(
                dynamic systems = (Echelon.LNS.Interop.LcaSubsystems)activeSystem.Subsystems;
                // Count is read once into j before the loop starts.
                for (int j = systems.Count, i = 1; i <= j; i++)
                {
                    dynamic rssystem = systems.get__Item(i);
                    cLnsSubsystem newSubSys = new cLnsSubsystem();
                    newSubSys.SubsystemName = rssystem._Name;
                    newSubSys.SubsystemDescription = rssystem.Description;
                    newSubSys.SubsystemHandle = (int)rssystem.Handle;
                    newSubSys.SubsystemPath = rssystem.Path;
                    // The wrapper is built for every subsystem, but only kept when the name is not
                    // one of the two excluded ones.
                    if ((rssystem._Name != "ALL") && (rssystem._Name != "Discovered"))
                    {
                        result.Add(newSubSys);
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = retVal + ex.ToString();
            }
            return result;
        }


        /// <summary>
        /// Creates an application device in the subsystem given by handle, using the template named
        /// in dev and the channel given by handle, then wraps the created device.
        /// </summary>
        public cLnsDevice AddDevice(cLnsDevice dev)
        {
            cLnsDevice retNewDev = null;
            try
            {
                dynamic uses = activeSystem.Subsystems;
                dynamic useS = uses.ItemByHandle(dev.DeviceSubsystem.SubsystemHandle);
                dynamic devices = useS.AppDevices;
                dynamic systtemplates = activeSystem.TemplateLibrary;
                dynamic devTemps = systtemplates.DeviceTemplates;
                dynamic devTem = devTemps[dev.DeviceTemplate.DeviceTemplateName];
                // The channel is resolved through the channels collection held by this class, not
                // through the subsystem.
                dynamic channelss = channels.ItemByHandle(dev.ChannelHandleDeviceIsOn);
                dynamic newDevice = devices.Add(dev.DeviceName, devTem, channelss);
                retNewDev = ConvertLcaAppDeviceTocLnsDevice(newDevice);
            }
            catch (Exception ex)
            {
                // On any failure the caller gets a new default cLnsDevice rather than null, so
                // success has to be judged from the returned device's contents.
                return new cLnsDevice();
            }
            return retNewDev;
        }

        /// <summary>
        /// Builds a cLnsDevice from the device's name, its handle and the handle of its channel;
        /// Channel is read through dynamic to get its Handle.
        /// </summary>
        public cLnsDevice ConvertLcaAppDeviceTocLnsDevice(Echelon.LNS.Interop.LcaAppDevice LcaDev)
        {
            return new cLnsDevice(LcaDev._Name, LcaDev.Handle, ((dynamic)LcaDev.Channel).Handle);
        }

        public string GetCreditInfo()
        {
            try
            {
                dynamic CrInf = activeSystem.CreditInfo;
                // Formats as used then licensed, for example 12 used of 64 licensed gives "12 of
                // 64"; on failure the exception text is returned in the same string slot.
                return (CrInf.UsedCredits.ToString() + " of " + CrInf.LicensedCredits.ToString());
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }
    }
}
