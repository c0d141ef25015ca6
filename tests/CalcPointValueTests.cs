using System.Globalization;
using System.Threading;
using AlraRel;
using Xunit;

namespace Tests
{
    public class CalcPointValueTests
    {
        private readonly alraRel alra = new alraRel();

        public CalcPointValueTests()
        {
            // The expected strings use '.' as the decimal point, so the culture is pinned. xUnit
            // builds a new instance for each test, so this runs before every test.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void StepsApplyFromLeftToRight()
        {
            // 500 * 0.1 = 50, and 50 - 40 = 10, so the steps run in the order written.
            Assert.Equal("10", alra.CalcPointValue("500", "MUL=0.1;ADD=-40;DEC=1"));
            // cos 60 = 0.5 only when the value is taken in degrees.
            Assert.Equal("0.5", alra.CalcPointValue("60", "cos=0;DEC=3"));
        }

        [Fact]
        public void NoArgumentsOrNoNumber_ReturnsTheRawValue()
        {
            Assert.Equal("abc", alra.CalcPointValue("abc", ""));
            Assert.Equal("abc", alra.CalcPointValue("abc", "MUL=2"));
        }

        [Fact]
        public void InvalidSteps_AreSkipped()
        {
            // no '=', a parameter that is not a number, an unknown name and a division by zero
            Assert.Equal("14", alra.CalcPointValue("7", "MUL;ADD=x;FOO=3;DIV=0;MUL=2"));
        }
    }
}
