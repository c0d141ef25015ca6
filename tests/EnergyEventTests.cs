using System;
using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An energy event's text as the energy event display takes it: only a well-formed event
    /// builds the editors' object, and a changed start is written back in the same form.
    /// </summary>
    public class EnergyEventTests
    {
        [Fact]
        public void WellFormedEvent_ParsesAndWritesBackItsStart()
        {
            Assert.True(SNVT_EnergyEvent.Parse("2026/12/14 06:30:00 120 21.5 24"));
            var ev = new SNVT_EnergyEvent("2026/12/14 06:30:00 120 21.5 24");

            ev.StartTime = new DateTime(2026, 12, 15, 7, 0, 0);

            Assert.Equal("2026/12/15 07:00:00 120 21.5 24", ev.ToString());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("VAR_COMM")]
        [InlineData("2026/13/14 06:30:00 120 21.5 24")]
        [InlineData("2026/12/14 06:30:00 120 x 24")]
        public void MalformedEvent_DoesNotParse(string text)
        {
            Assert.False(SNVT_EnergyEvent.Parse(text));
        }
    }
}
