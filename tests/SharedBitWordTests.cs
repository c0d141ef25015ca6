using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One output's bit in a register word that several outputs share, written the way the
    /// output models read-modify-write it with cBitField.
    /// </summary>
    public class SharedBitWordTests
    {
        [Fact]
        public void WritingOneBit_LeavesTheOtherOutputsBits()
        {
            short word = new cBitField(0x0005).WriteBit(2, true);

            Assert.Equal(0x0007, word);
            Assert.Equal(0x0003, new cBitField(word).WriteBit(3, false));
        }

        [Fact]
        public void Bit16_IsTheSignBit()
        {
            var field = new cBitField(0);

            Assert.True(field.SetBit(16) < 0);
            Assert.True(field.GetBit(16));
            Assert.False(field.GetBit(15));
        }
    }
}
