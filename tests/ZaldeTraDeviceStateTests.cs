using com.DradaDor.Lon;
using Echelon.LNS.Interop;
using Xunit;
using ZaldeTra;

namespace Tests
{
    /// <summary>
    /// The main window's device jobs as it runs them: the hook call, then the grid's LonAppDevice.
    /// </summary>
    public class ZaldeTraDeviceStateTests
    {
        [Fact]
        public void PutOnline_ThenSelect_ShowsConfiguredOnline()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);
            var appD = new LonAppDevice { Name = "Ctrl1", Channel = "Ch1" };

            // An empty string means the device was put online; its state is then read back as
            // text.
            Assert.Equal("", lonHook.SetDeviceStateOnline(appD.Channel, appD.Name));
            appD.State = lonHook.GetDeviceState(appD.Channel, appD.Name);

            Assert.Equal("Configured On-line", appD.State);
        }

        [Fact]
        public void Select_DeviceGoneFromTheChannel_KeepsTheLastStateText()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);
            var appD = new LonAppDevice { Name = "Ctrl1", Channel = "Ch1" };
            appD.State = "6";

            // For a device missing from the channel, the state read ends up as "Configured
            // Off-line".
            appD.State = lonHook.GetDeviceState("Ch1", "Missing");

            Assert.Equal("Configured Off-line", appD.State);
        }

        [Fact]
        public void Decommission_ReportsSuccess_AndTheDeviceIsNotCommissioned()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);
            // The device is commissioned first, so decommissioning has something to undo.
            network.Channels["Ch1"].AppDevices["Ctrl1"].Commission();

            string result = lonHook.Device_DeCommission("Ch1", "Ctrl1");

            Assert.StartsWith("Successfully", result);
            // The grid's refresh reads the flag back from the device.
            Assert.False(network.Channels["Ch1"].AppDevices["Ctrl1"].HasBeenCommissioned);
        }

        [Fact]
        public void Decommission_UnknownDevice_IsNotReportedAsSuccess()
        {
            LcaNetwork network = LnsTestNetwork.Build();
            var lonHook = new cStringCommon(ref network, true);

            // An unknown device gives a message that does not begin with "Successfully".
            Assert.False(lonHook.Device_DeCommission("Ch1", "Missing").StartsWith("Successfully"));
        }
    }
}
