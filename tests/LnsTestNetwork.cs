using Echelon.LNS.Interop;

namespace Tests
{
    /// <summary>
    /// A network in the LNS stand-in: channels Ch1 and Ch2; Ctrl1 (Ch1) and Ctrl2 (Ch2) carry a
    /// "C3" program ID, Other1 (Ch2) does not. Each device has the LonMark object SCCThermostat
    /// with nviSetpoint (property SCPTmaxSetpnt) and nvoSpaceTemp.
    /// </summary>
    static class LnsTestNetwork
    {
        public const string C3ProgramId = "9000C30000000001";
        public const string OtherProgramId = "9000A10000000001";

        public static LcaNetwork Build()
        {
            LcaNetwork net = new LcaObjectServer().Networks.Add("TestNet", "", true);
            LcaChannel ch1 = net.Channels.Add("Ch1", 1);
            LcaChannel ch2 = net.Channels.Add("Ch2", 1);
            LcaSystem system = net.Systems[1];
            LcaSubsystem sub = system.Subsystems.Add("Sub1");
            LcaDeviceTemplate c3 = Template(system, "C3Controller", C3ProgramId);
            LcaDeviceTemplate other = Template(system, "OtherController", OtherProgramId);
            sub.AppDevices.Add("Ctrl1", c3, ch1, null);
            sub.AppDevices.Add("Ctrl2", c3, ch2, null);
            sub.AppDevices.Add("Other1", other, ch2, null);
            return net;
        }

        static LcaDeviceTemplate Template(LcaSystem system, string name, string programId)
        {
            LcaDeviceTemplate t = system.TemplateLibrary.DeviceTemplates.Add(name, 1);
            t.ProgramId = programId;
            LcaLonMarkObject fb = t.Interface.AddLonMarkObject("Thermostat", "SCCThermostat");
            LcaNetworkVariable setpoint = t.Interface.AddNetworkVariable(fb, "nviSetpoint", "nviSetpoint", 0, "SNVT_temp_p", 2);
            setpoint.ConfigProperties.Add("SCPTmaxSetpnt", 1, "SCPTmaxSetpnt");
            t.Interface.AddNetworkVariable(fb, "nvoSpaceTemp", "nvoSpaceTemp", 1, "SNVT_temp_p", 2);
            return t;
        }
    }
}
