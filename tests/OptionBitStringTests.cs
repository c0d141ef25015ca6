using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A device option held as one token of a space-separated bit string (UCPTlmoOptions), read
    /// and changed through cSNVT_State_64BitString as the alarm settings do.
    /// </summary>
    public class OptionBitStringTests
    {
        [Fact]
        public void SettingABit_ChangesOnlyItsToken()
        {
            var options = new cSNVT_State_64BitString("0 1 0 0");

            Assert.True(options.GetBit(2));
            Assert.Equal("0 1 1 0", options.SetBit(3, true));
            Assert.Equal("0 0 1 0", options.SetBit(2, false));
        }

        [Fact]
        public void BitPastTheEnd_ReadsFalse_AndIsNotWritten()
        {
            var options = new cSNVT_State_64BitString("1 1");

            Assert.False(options.GetBit(3));
            Assert.Equal("1 1", options.SetBit(3, true));
        }
    }
}
