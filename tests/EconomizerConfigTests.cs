using WELVOBEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An economizer setup (UCPTeconConfig) read and changed field by field, as the economizer
    /// config updater does; the minimum flow type gives the format of its values.
    /// </summary>
    public class EconomizerConfigTests
    {
        [Fact]
        public void ChangingTheMinimumFlowType_ChangesTheFormatAndKeepsTheValues()
        {
            var config = new cEconomizerConfig("EC_EN_TYPE_DRYBULB MF_TYPE_PRESSURE 0.05 0.1 20");
            Assert.Equal(cEconomizerConfig.GAIN_FORMAT_TYPE.PRESSURE, config.formatType);
            Assert.Equal("Dry Bulb", config.EnableType.DisplayName);

            config.MinFlowType = new cEconomizerConfig.MinimumOaFlowTypesCollection()[1];

            Assert.Equal(cEconomizerConfig.GAIN_FORMAT_TYPE.FLOW, config.formatType);
            Assert.Equal("EC_EN_TYPE_DRYBULB MF_TYPE_FLOW 0.05 0.1 20", config.ToString());
        }

        [Fact]
        public void UnknownFlowType_HasNoFormat()
        {
            Assert.Equal(cEconomizerConfig.GAIN_FORMAT_TYPE.NULL, new cEconomizerConfig("EC_EN_TYPE_NONE MF_TYPE_X 0 0 0").formatType);
        }
    }
}
