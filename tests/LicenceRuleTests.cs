using com.DradaDor.Lon;
using Echelon.LNS.Interop;
using Xunit;

namespace Tests
{
    public class LicenceRuleTests
    {
        [Fact]
        public void Unlicensed_RefusesADeviceWithoutC3_AndLeavesItsValue()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            // Both instances share the same network through ref; the second argument is the
            // licence flag.
            var licensed = new cStringCommon(ref network, true);
            // This value is written with a licence, so the refusals below can be shown to leave it
            // unchanged.
            licensed.SetVariableValue("Ch2", "Other1", "5", "nviSetpoint", "SCCThermostat");
            var unlicensed = new cStringCommon(ref network, false);

            // Refusals come back as the text "Invalid License", not as exceptions.
            Assert.Equal("Invalid License", unlicensed.SetVariableValue("Ch2", "Other1", "7", "nviSetpoint", "SCCThermostat"));
            Assert.Equal("Invalid License", unlicensed.SetConfigValue("Ch2", "Other1", "7", "SCPTmaxSetpnt", "nviSetpoint", "SCCThermostat"));
            Assert.Equal("Invalid License", unlicensed.GetVariableValue("Ch2", "Other1", "nviSetpoint", "SCCThermostat"));

            Assert.Equal("5", licensed.GetVariableValue("Ch2", "Other1", "nviSetpoint", "SCCThermostat"));
        }

        [Fact]
        public void Unlicensed_LastTestInfo_RefusesADeviceWithoutC3_AndServesOneWithC3()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var unlicensed = new cStringCommon(ref network, false);

            Assert.Equal("Invalid License", unlicensed.GetDeviceLastTestInfo("Ch2", "Other1"));
            // A device with C3 is served even without a licence.
            Assert.StartsWith("Actual Domain Id=", unlicensed.GetDeviceLastTestInfo("Ch2", "Ctrl2"));
        }

        [Fact]
        public void Unlicensed_StillWritesADeviceWithC3()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var unlicensed = new cStringCommon(ref network, false);

            // A successful write returns an empty string.
            Assert.Equal("", unlicensed.SetVariableValue("Ch2", "Ctrl2", "7", "nviSetpoint", "SCCThermostat"));
            Assert.Equal("7", unlicensed.GetVariableValue("Ch2", "Ctrl2", "nviSetpoint", "SCCThermostat"));
        }
    }
}
