using System;
using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A setpoint reset record (UCPTsetpointReset) changed the way the HHW screen sets its
    /// pressure setpoint, and its type named the way the reset type box shows it.
    /// </summary>
    public class SetpointResetTests
    {
        [Fact]
        public void ChangingOutputMaximum_KeepsTheOtherFieldsAndRaisesUpdated()
        {
            var reset = new cSetpointReset("RESET_BY_OSA_TEMP 40 70 55 65 1 0 2 15", cSetpointReset.SETPOINT_OUTPUT_TYPE.TEMPERATURE);
            object sender = null;
            reset.Updated += (s, e) => sender = s;

            reset.OutMax = 68.5;

            Assert.Same(reset, sender);
            Assert.Equal("RESET_BY_OSA_TEMP 40 70 55 68.5 1 0 2 15", reset.ToString());
            Assert.True(reset.Linear);
            Assert.False(reset.InvertBump);
            Assert.Equal("Outside Air Temperature", reset.Type.DisplayName);
        }

        [Fact]
        public void UnknownResetType_ShowsItsName()
        {
            Assert.Equal("RESET_BY_FOO", new cSetpointReset.RESET_TYPES("RESET_BY_FOO").DisplayName);
        }
    }
}
