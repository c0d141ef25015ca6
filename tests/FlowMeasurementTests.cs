using WpfLnsControlLibrary.Monitoring;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The flow profile points of the VAV calibration screen, set the way the screen sets them:
    /// k, then area, then flow.
    /// </summary>
    public class FlowMeasurementTests
    {
        /// <summary>
        /// The setters recalculate pressure, so the order (k, area, flow) matches the screen's.
        /// </summary>
        static FlowMeasurement Point(FlowMeasurement.FLOW_INSTANCE type, double k, double area, int flow)
        {
            var point = new FlowMeasurement { Type = type };
            point.k = k;
            point.Area = area;
            point.Flow = flow;
            return point;
        }

        [Fact]
        public void PressureFollowsFlowThroughTheDuct()
        {
            // (8010 / 0.5 / 4005)^2 * 1.5 = 4^2 * 1.5
            Assert.Equal(24, Point(FlowMeasurement.FLOW_INSTANCE.Maximum, 1.5, 0.5, 8010).Pressure, 6);
        }

        [Fact]
        public void PressureIsCappedAt1000()
        {
            // (8010 / 0.01 / 4005)^2 * 1 = 40000, which is cut to 1000.
            Assert.Equal(1000, Point(FlowMeasurement.FLOW_INSTANCE.Maximum, 1, 0.01, 8010).Pressure);
        }

        [Fact]
        public void NoAreaAndNoFlow_GivesZeroPressure()
        {
            // Zero flow through zero area gives 0, not NaN.
            Assert.Equal(0, Point(FlowMeasurement.FLOW_INSTANCE.Minimum, 1, 0, 0).Pressure);
        }

        [Fact]
        public void ChangingKRecalculatesPressure()
        {
            FlowMeasurement point = Point(FlowMeasurement.FLOW_INSTANCE.Nominal, 1, 0.5, 8010);

            point.k = 2;

            // (8010 / 0.5 / 4005)^2 * 2 = 16 * 2 = 32.
            Assert.Equal(32, point.Pressure, 6);
        }
    }
}
