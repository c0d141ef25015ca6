using WELVOBEX;
using WpfLnsControlLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The device model the plug-in window builds its screens for, worked out from the program ID
    /// the way cQ1Device.MakeQ1Device does.
    /// </summary>
    public class DeviceModelFromProgramIdTests
    {
        [Fact]
        public void ProgramId_GivesTheDeviceModel()
        {
            // Same, not Equal: the lookup must return the shared static FB_NAMES instance.
            Assert.Same(FB_NAMES.FAN_COIL, new cLnsCommon().ProgramIdToLonmarkName("8000C35014840401"));
        }

        [Fact]
        public void Q2ProgramId_GivesTheSameModelAsQ1()
        {
            Assert.Same(FB_NAMES.AIR_HANDLER, new cLnsCommon().ProgramIdToLonmarkName("8000C3560A860402"));
        }

        [Fact]
        public void AlternateProgramId_GivesTheLightController()
        {
            Assert.Same(FB_NAMES.ELLALIX_LIGHT_CONTROLLER, new cLnsCommon().ProgramIdToLonmarkName("9000C32200840401"));
        }

        [Fact]
        public void UnknownProgramId_GivesOem()
        {
            // A program ID that matches no model falls back to OEM, not null.
            Assert.Same(FB_NAMES.OEM, new cLnsCommon().ProgramIdToLonmarkName("FF16003000000000"));
        }

        [Fact]
        public void Gateway_HasNoIo_SoNoSelectorsAreBuilt()
        {
            // HasIO decides whether the selectors are built, so a gateway model must keep it
            // false.
            Assert.False(new cLnsCommon().ProgramIdToLonmarkName("9000C34700840401").HasIO);
            Assert.True(new cLnsCommon().ProgramIdToLonmarkName("8000C35014840401").HasIO);
        }
    }
}
