using System.Collections.Generic;
using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A PID record changed through cUNVTpidParameters while a listener reads it on each change
    /// notice.
    /// </summary>
    public class UNVTpidParametersTests
    {
        [Fact]
        public void ChangeNotice_ComesWithTheNewValueStored()
        {
            var pid = new cUNVTpidParameters("0 1 2 3 250 10 0 100 0 100");
            var seen = new List<double>();
            pid.PropertyChanged += (s, e) => seen.Add(e.PropertyName == "control" ? pid.control : pid.pGain);

            pid.control = 2;
            pid.pGain = 1.5;

            Assert.Equal(new[] { 2, 1.5 }, seen);
        }
    }
}
