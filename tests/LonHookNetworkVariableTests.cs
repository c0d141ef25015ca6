using com.DradaDor.Lon;
using Echelon.LNS.Interop;
using Xunit;

namespace Tests
{
    public class LonHookNetworkVariableTests
    {
        [Fact]
        public void WritesAVariableByChannelDeviceObjectAndName_AndReadsItBack()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);

            // An empty string from SetVariableValue means the write went through.
            Assert.Equal("", lonHook.SetVariableValue("Ch2", "Ctrl2", "21.5", "nviSetpoint", "SCCThermostat"));

            Assert.Equal("21.5", lonHook.GetVariableValue("Ch2", "Ctrl2", "nviSetpoint", "SCCThermostat"));
            // Ctrl1 on Ch1 is a separate device, so the write to Ctrl2 leaves its setpoint empty.
            Assert.Equal("", lonHook.GetVariableValue("Ch1", "Ctrl1", "nviSetpoint", "SCCThermostat"));
        }

        [Fact]
        public void MissingChannel_WriteGivesErrorText()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);

            // A write whose channel cannot be found returns text beginning "Error " instead of an
            // empty string.
            Assert.StartsWith("Error ", lonHook.SetVariableValue("Ch9", "Ctrl1", "1", "nviSetpoint", "SCCThermostat"));
        }

        [Fact]
        public void MissingDevice_ReadGivesPlaceholder()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);

            // Ctrl2 is on Ch2, so Ch1 does not hold it.
            Assert.Equal("???", lonHook.GetVariableValue("Ch1", "Ctrl2", "nviSetpoint", "SCCThermostat"));
        }
    }
}
