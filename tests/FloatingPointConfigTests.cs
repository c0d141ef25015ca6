using System;
using WpfLnsControlLibrary.DigitalOutput;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tri-state settings of a digital output pair, read from and written back to the
    /// output's UCPTfloatingPntCfg text the way cDoDataModel does.
    /// </summary>
    public class FloatingPointConfigTests
    {
        [Fact]
        public void ChangingOneSetting_WritesTheOthersBackUnchanged()
        {
            var config = new cFloatingPointConfig("1 0 1 0 90");

            config.DriveTime = 120;

            Assert.Equal("1 0 1 0 120", config.ToString());
        }

        [Fact]
        public void AnyFlagOtherThanZero_ReadsAsSet()
        {
            var config = new cFloatingPointConfig("2 0 0 1 5");

            Assert.True(config.Coupled);
            Assert.False(config.Inverted);
            Assert.True(config.CalOpen);
        }

        [Fact]
        public void TooFewFields_Throws()
        {
            Assert.Throws<IndexOutOfRangeException>(() => new cFloatingPointConfig("1 0 1"));
        }
    }
}
