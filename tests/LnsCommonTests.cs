using com.DradaDor.Lon;
using Echelon.LNS.Interop;
using Xunit;

namespace Tests
{
    public class LnsCommonTests
    {
        [Fact]
        public void ReadsAnArrayPropertyOfALonMarkObject_AsItsElements()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            ILcaAppDevice device = network.Channels["Ch1"].AppDevices["Ctrl1"];
            // The property is added to the LonMark object at index 1 with 3 elements.
            LcaConfigProperty options = device.Interface.LonMarkObjects[1].ConfigProperties.Add("UCPTlmoOptions", 3, "UCPTlmoOptions");
            for (int i = 0; i < 3; i++) options.GetDataPoint(i, 1).FormattedValue = i.ToString();

            // Each element reads back with a ^ before it, so the three elements 0, 1 and 2 join as
            // "^0^1^2".
            Assert.Equal("^0^1^2", new cCommon().GetConfigValue("UCPTlmoOptions", ref device, "SCCThermostat"));
        }
    }
}
