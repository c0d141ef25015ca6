/*
 * Looks up a device by channel name and device name, then flattens its last test results into one
 * string of "Label=value" pairs joined by "^", with Status last and no trailing separator. Any
 * exception along the way, such as from a failed lookup, comes back as text rather than being
 * thrown.
 */
using System;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
       
        public string GetDeviceLastTestInfo(string channelName, string deviceName)
        {            
            try 
	        {
		        LcaChannel channel = (LcaChannel) channels[channelName];
                LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
                ILcaAppDevice appDevice = (LcaAppDevice) appDevices[deviceName];
		 
                // Without the other-devices licence, only program IDs whose text from index 4 begins
                // with "C3" are served. An ID shorter than 4 characters makes Substring throw, which
                // comes back as error text.
                if ((isLicensedForOtherDevices == false ) && (appDevice.ProgramId.Substring(4).StartsWith("C3") == false) ) 
                    return "Invalid License";
                 
                // Being dynamic, these members are resolved at run time, so a missing one throws
                // and is returned as error text.
                dynamic m = appDevice.LastTestInfo;

                String res = "Actual Domain Id=" + m.ActualDomainId + "^";
                res += "Actual Neuron Id=" + m.ActualNeuronId + "^";
                res += "Actual Node Id=" + m.ActualNodeId + "^";
                res += "Actual Program Id=" + m.ActualProgramId + "^";
                res += "Actual Subnet Id=" + m.ActualSubnetId + "^";
                res += "Aux Result Data=" + m.AuxResultData + "^";
                res += "Class Id=" + m.ClassId + "^";
                res += "Detail Info=" + m.DetailInfo + "^";
                res += "Expected Domain Id=" + m.ExpectedDomainId + "^";
                res += "Expected Neruon Id=" + m.ExpectedNeuronId + "^";
                res += "Expected Node Id=" + m.ExpectedNodeId + "^";
                res += "Expected Program Id=" + m.ExpectedProgramId + "^";
                res += "Expected Subnet Id=" + m.ExpectedSubnetId + "^";
                res += "Is Detail Info Valid=" + m.IsDetailInfoValid + "^";
                // Callers splitting on "^" get fifteen fields.
                res += "Status=" + m.Status;

                return res;

            }
	        catch (Exception ex)
	        {
                // Callers tell this apart from results by the "Error: " prefix; ToString adds the
                // exception type and stack trace.
                return ("Error: " + ex.ToString());
	        }
        }
    }
}
