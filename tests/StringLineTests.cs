using qGeneric.Localization;
using Xunit;

namespace Tests
{
    public class StringLineTests
    {
        [Fact]
        public void SplitsIdAndTextAndJoinsThemBack()
        {
            // The id and text are split at the [split] marker and joined again with it.
            var line = new StringLine("lblName[split]Device name");
            Assert.Equal("lblName", line.id);
            Assert.Equal("Device name", line.text);
            Assert.Equal("lblName[split]Device name", line.ToString());
        }

        [Fact]
        public void LineWithOnePiece_KeepsOnlyTheId()
        {
            // With nothing before the marker, the one piece becomes the id and text stays null;
            // writing back still appends the marker.
            var line = new StringLine("[split]abc");
            Assert.Equal("abc", line.id);
            Assert.Null(line.text);
            Assert.Equal("abc[split]", line.ToString());
        }
    }
}
