using com.DradaDor.Lon;
using Echelon.LNS.Interop;
using Xunit;

namespace Tests
{
    public class LonHookConfigPropertyTests
    {
        [Fact]
        public void WritesAVariablesPropertyByName_AndReadsItBack()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);

            // An empty string from SetConfigValue means the write went through; the read then
            // returns the formatted value written.
            Assert.Equal("", lonHook.SetConfigValue("Ch1", "Ctrl1", "30", "SCPTmaxSetpnt", "nviSetpoint", "SCCThermostat"));

            Assert.Equal("30", lonHook.GetConfigValue("Ch1", "Ctrl1", "SCPTmaxSetpnt", "nviSetpoint", "SCCThermostat"));
        }

        [Fact]
        public void MissingDevice_ReadGivesPlaceholder()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);

            // A device not found on the channel reads as "???" rather than throwing.
            Assert.Equal("???", lonHook.GetConfigValue("Ch1", "Nobody", "SCPTmaxSetpnt", "nviSetpoint", "SCCThermostat"));
        }
    }
}
