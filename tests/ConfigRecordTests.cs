using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The filter, Modbus channel and compressor alarm records changed field by field the way
    /// the updaters write them back: the whole record is read, one field changes, the rest is
    /// resent as read.
    /// </summary>
    public class ConfigRecordTests
    {
        [Fact]
        public void FilterVelocityShownPerMinute_IsStoredPerSecond()
        {
            var filter = new UCPTfilterInfo("8.5 0.25 1 24 24 2 4 8");

            Assert.Equal(510, filter.UnitVelocity * 60);
            filter.UnitVelocity = 600 / 60.0;

            Assert.Equal("10 0.25 1 24 24 2 4 8", filter.ToString());
        }

        [Fact]
        public void ModbusBaudRate_ChangesOnlyItsField()
        {
            var channel = new UCPTmodbusChannel("1 96 0 10");

            channel.BaudRate = 192;

            Assert.Equal("1 192 0 10", channel.ToString());
        }

        [Fact]
        public void ServiceHours_IsTheLastAlarmSetpoint()
        {
            var alarms = new UCPTcompAlarmStpnts("1 2 3 4 5 6 7 8 9 10 11 12 13 14 15 16 17 18 2000");

            alarms.serviceHours = 4000;

            Assert.Equal(1, alarms.inletVacuumStpnt);
            Assert.Equal("1 2 3 4 5 6 7 8 9 10 11 12 13 14 15 16 17 18 4000", alarms.ToString());
        }
    }
}
