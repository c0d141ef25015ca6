using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A staging configuration string read, changed and written back through cStageParameters.
    /// </summary>
    public class StageParametersTests
    {
        [Fact]
        public void ChangingOneTime_KeepsTheOthers()
        {
            var stages = new cStageParameters("120 60 300 300 300");

            // The fields run in order minOff, minOn, then the stage times; setting minOn changes
            // only the second.
            stages.minOn = 90;

            Assert.Equal(120, stages.minOff);
            Assert.Equal("120 90 300 300 300", stages.CombinedUcpt());
        }

        [Fact]
        public void NegativeTime_IsWrittenAsZero()
        {
            var stages = new cStageParameters("120 60 300 300 300");

            // A negative time is written back as 0.
            stages.stage2 = -5;

            Assert.Equal("120 60 0 300 300", stages.ToString());
        }
    }
}
