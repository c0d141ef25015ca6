/*
 * Builds a WPF FlowDocument listing one named router's properties by walking every subsystem of
 * activeSystem and every router inside each, and wraps LNS data points so that each one auto-reads
 * and auto-writes with an adjusted display format. GetRouterDetails needs activeSystem to be set
 * before it is called. It returns as soon as it finds the first router whose name matches, and it
 * returns an empty document when no router matches or when anything throws. The LnsDataObject
 * constructor rewrites the point's FormatSpec. Two pressure types move from their US format to the
 * psi variant. Any other type takes the caller's format name when that name contains "#US_".
 */
using System;
using System.Linq;
using System.Windows.Documents;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// Matching uses string equality on _Name, so it is case-sensitive. If two routers share a
        /// name, the first one found in subsystem order, then router order, wins.
        /// </summary>
        public FlowDocument GetRouterDetails(string RouterName)
        {
            // The method returns fd on every path, but fd gets a block only when a matching
            // router's fields have all been read.
            FlowDocument fd = new FlowDocument();
            // All fields go into this single paragraph, and each line ends with "\r\n" inside its
            // value run rather than starting a new paragraph.
            Paragraph p = new Paragraph();
            try
            {
                Echelon.LNS.Interop.LcaSubsystems lnsSubsystems = activeSystem.Subsystems;

                // The LNS collections are indexed from 1, so the loop runs from 1 up to and
                // including Count. For example, a Count of 3 visits indexes 1, 2 and 3, and a
                // Count of 0 skips the body.
                var loopTo = lnsSubsystems.Count;
                for (var lnsSubsystemIndex = 1; lnsSubsystemIndex <= loopTo; lnsSubsystemIndex++)
                {
                    Echelon.LNS.Interop.LcaSubsystem lnsSubSystem = lnsSubsystems[lnsSubsystemIndex];
                    Echelon.LNS.Interop.LcaRouters lnsRouters = lnsSubSystem.RouterDevices;


                    // This is the same 1-based range written as "< Count + 1". Count is read again
                    // on each pass.
                    for (var lnsRouterIndex = 1; lnsRouterIndex < lnsRouters.Count + 1; lnsRouterIndex++)
                    {

                        Echelon.LNS.Interop.LcaRouter lnsRouter = lnsRouters[lnsRouterIndex];
                        // Both sides are fetched for every router before the name is checked, so
                        // an exception from any router, even one that does not match, reaches the
                        // catch and ends the whole search.
                        Echelon.LNS.Interop.LcaRouterSide routerDetails = lnsRouter.NearSide;
                        Echelon.LNS.Interop.LcaRouterSide remoteRouterDetails = lnsRouter.FarSide;
                        if (lnsRouter._Name == RouterName)
                        {
                            // Both sides' DetailInfo is read only for the matching router, so
                            // other routers are not queried. If a read throws, the search ends
                            // with an empty document.
                            Echelon.LNS.Interop.LcaDetailInfo routerInfo = routerDetails.DetailInfo;
                            Echelon.LNS.Interop.LcaDetailInfo remoteRouterInfo = remoteRouterDetails.DetailInfo;
                            // Every field follows the same pattern: a bold label run, then a plain
                            // value run, so the output shows one "Label: value" pair per line.
                            p.Inlines.Add(new Bold(new Run("Router Name: ")));
                            p.Inlines.Add(new Run(lnsRouter._Name + "\r\n"));
                            p.Inlines.Add(new Bold(new Run("CommissionStatus: ")));
                            p.Inlines.Add(new Run(lnsRouter.CommissionStatus.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("Description: ")));
                            p.Inlines.Add(new Run(lnsRouter.Description + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("Handle: ")));
                            p.Inlines.Add(new Run(lnsRouter.Handle.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("HasBeenCommissioned: ")));
                            p.Inlines.Add(new Run(lnsRouter.HasBeenCommissioned.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("Location: ")));
                            p.Inlines.Add(new Run(lnsRouter.Location + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("State: ")));
                            p.Inlines.Add(new Run(lnsRouter.State.ToString() + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("NearSideNrnID: ")));
                            // NeuronId is joined to the string directly, without an explicit
                            // ToString call, unlike the numeric fields.
                            p.Inlines.Add(new Run(routerDetails.NeuronId + "\r\n"));                            
                         
                            p.Inlines.Add(new Bold(new Run("NearSidePendingNrnID: ")));
                            p.Inlines.Add(new Run(routerDetails.PendingNeuronId + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("NearSideChannel: ")));
                            p.Inlines.Add(new Run(routerDetails.Channel.Name + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("NearSideLostMessages: ")));
                            p.Inlines.Add(new Run(routerInfo.LostMessages.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("NearSideMissedMessages: ")));
                            p.Inlines.Add(new Run(routerInfo.MissedMessages.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("NearSideXmitErrors: ")));
                            p.Inlines.Add(new Run(routerInfo.XmitErrors.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("NearSideResetCause: ")));
                            p.Inlines.Add(new Run(routerInfo.ResetCause.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("NearSideErrorLog: ")));
                            p.Inlines.Add(new Run(routerInfo.ErrorLog.ToString() + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("NearSideState: ")));
                            // The State, SubnetId and NodeId values come from the router side
                            // itself, while the message and error counters above come from its
                            // DetailInfo.
                            p.Inlines.Add(new Run(routerDetails.State.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("NearSideSubnetID: ")));
                            p.Inlines.Add(new Run(routerDetails.SubnetId.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("NearSideNodeID: ")));
                            p.Inlines.Add(new Run(routerDetails.NodeId.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("FarSideNrnID: ")));
                            p.Inlines.Add(new Run(remoteRouterDetails.NeuronId + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("FarSidePendingNrnID: ")));
                            p.Inlines.Add(new Run(remoteRouterDetails.PendingNeuronId + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("FarSideChannel: ")));
                            p.Inlines.Add(new Run(remoteRouterDetails.Channel.Name + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("FarSideDetails: ")));
                            p.Inlines.Add(new Run(remoteRouterInfo.ModelNumber.ToString() + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("FarSideLostMessages: ")));
                            p.Inlines.Add(new Run(remoteRouterInfo.LostMessages.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("FarSideMissedMessages: ")));
                            p.Inlines.Add(new Run(remoteRouterInfo.MissedMessages.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("FarSideXmitErrors: ")));
                            p.Inlines.Add(new Run(remoteRouterInfo.XmitErrors.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("FarSideResetCause: ")));
                            p.Inlines.Add(new Run(remoteRouterInfo.ResetCause.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("FarSideErrorLog: ")));
                            p.Inlines.Add(new Run(remoteRouterInfo.ErrorLog.ToString() + "\r\n"));

                            p.Inlines.Add(new Bold(new Run("FarSideState: ")));
                            p.Inlines.Add(new Run(remoteRouterDetails.State.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("FarSideSubnetID: ")));
                            p.Inlines.Add(new Run(remoteRouterDetails.SubnetId.ToString() + "\r\n"));
                         
                            p.Inlines.Add(new Bold(new Run("FarSideNodeID: ")));
                            p.Inlines.Add(new Run(remoteRouterDetails.NodeId.ToString() + "\r\n"));
                         
                            // The paragraph is attached only after every field has been read, so a
                            // failure partway through leaves fd with no blocks instead of a
                            // partial listing. fd never holds more than this one block.
                            fd.Blocks.Add(p);
                            return fd;
                        }
                    }
                }
                // Reached when no router in any subsystem has the requested name, including when
                // there are no subsystems or no routers at all.
                return fd;
            }
            catch (Exception)
            {

                // The exception is discarded, so the caller cannot tell a failed read from a name
                // that was not found; both give an empty document.
                return fd;
            }
        }


        /// <summary>
        /// Pairs a display Name with an LNS data point and configures the point once, inside the
        /// constructor. No other members change the point afterwards.
        /// </summary>
        class LnsDataObject
        {
            public string Name;
            public Echelon.LNS.Interop.LcaDataPoint lnsDataPointObject;
            public LnsDataObject(Echelon.LNS.Interop.LcaDataPoint lnsDataPointObject, string name,string formatName)
            {
                this.lnsDataPointObject = lnsDataPointObject;
                // Auto-write and auto-read are switched on for every wrapped point, whatever its
                // type, before any format change is made.
                lnsDataPointObject.AutoWrite = true;
                lnsDataPointObject.AutoRead = true;
                Name = name;
                // The point's TypeName chooses the branch. For the two pressure types, the
                // formatName argument is not consulted at all.
                if (lnsDataPointObject.TypeName == ("SNVT_press"))
                {
                    
                    // The FormatSpec is cast, edited, and then assigned back to the point's
                    // FormatSpec property.
                    var lnsAddress = (Echelon.LNS.Interop.LcaFormatSpec)lnsDataPointObject.FormatSpec;
                    // Only this exact US format is rewritten. For example, "SNVT_press#US" becomes
                    // "SNVT_press#US_psi", while any other format name leaves the spec untouched.
                    if (lnsAddress.FormatName == "SNVT_press#US")
                    {
                        lnsAddress.FormatType = 0;
                        lnsAddress.FormatName = "SNVT_press#US_psi";
                        lnsDataPointObject.FormatSpec = lnsAddress;
                    }
                }
                else if (lnsDataPointObject.TypeName == ("UCPTpressAlarmThreshold"))
                {

                    var lnsAddress = (Echelon.LNS.Interop.LcaFormatSpec)lnsDataPointObject.FormatSpec;
                    // This follows the same pattern as the SNVT_press branch, but for the
                    // alarm-threshold type: "UCPTpressAlarmThreshold#US" becomes
                    // "UCPTpressAlarmThreshold#US_psi".
                    if (lnsAddress.FormatName == "UCPTpressAlarmThreshold#US")
                    {
                        lnsAddress.FormatType = 0;
                        lnsAddress.FormatName = "UCPTpressAlarmThreshold#US_psi";
                        lnsDataPointObject.FormatSpec = lnsAddress;
                    }
                }
                else if (formatName.Contains("#US_"))
                {
                    // As in the pressure branches, FormatType is set to 0 together with the new
                    // name, and the spec is then assigned back to the point.
                    var lnsAddress = (Echelon.LNS.Interop.LcaFormatSpec)lnsDataPointObject.FormatSpec;
                    lnsAddress.FormatType = 0;
                    lnsAddress.FormatName = formatName;
                    lnsDataPointObject.FormatSpec = lnsAddress;
                }
            }
        }
    }




}
