using WELVOBEX;
using WpfLnsControlLibrary.P1;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A P1 point's number, taken from its variable's programmatic name; the P1 point lists are
    /// sorted by it. The device class holds WPF types and cannot be made under Mono, so the point
    /// is made on none, which its number does not read.
    /// </summary>
    public class P1PointTests
    {
        static cP1Point Point(string programmaticName)
        {
            cQ1Device device = null;
            return new cP1Point(ref device, programmaticName);
        }

        [Fact]
        public void NumberIsWhatFollowsTheUnderscore()
        {
            cP1Point point = Point("nvoValue_12");

            Assert.Equal(12, point.ID);
            Assert.Equal("(12)nvoValue_12", point.ToString());
        }

        [Fact]
        public void NameWithoutANumber_CountsAsZero()
        {
            Assert.Equal(0, Point("nviValue").ID);
            Assert.Equal(0, Point("nviValue_x").ID);
        }
    }
}
