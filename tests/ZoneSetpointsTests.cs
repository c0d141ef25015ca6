using System.Globalization;
using System.Threading;
using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The six zone setpoints (SCPTsetPnts) read and written as one comma-separated value, on a
    /// machine whose culture writes a decimal comma.
    /// </summary>
    public class ZoneSetpointsTests
    {
        [Fact]
        public void FractionalSetpoints_KeepTheirFieldsUnderADecimalCommaCulture()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var setpoints = new cSCPTsetPnts("23.5,25,28,21.5,19,16");
                Assert.Equal(23.5, setpoints.OccCool);
                Assert.Equal(21.5, setpoints.OccHeat);

                setpoints.OccCool = 24.5;
                setpoints.StandbyHeat = 18.5;
                Assert.Equal("24.5,25,28,21.5,18.5,16", setpoints.ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
