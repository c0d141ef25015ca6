using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using WELVOBEX;
using WpfLnsControlLibrary;
using WPF_ControlLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shipped factoryAssignmentDefaults.xml, loaded from where the selectors load it
    /// (cDirectoryInformation.SettingsDirectory) and read through the item classes the selectors
    /// make of each Assignment element.
    /// </summary>
    public class FactoryAssignmentDefaultsTests
    {
        /// <summary>
        /// The file is reloaded on every call. The name is appended directly, so SettingsDirectory
        /// must end with a separator.
        /// </summary>
        static List<T> List<T>(string name, Func<XElement, T> item)
        {
            XElement defaults = XElement.Load(cDirectoryInformation.SettingsDirectory + "factoryAssignmentDefaults.xml");
            return defaults.Elements(name).Elements("Assignment").Select(item).ToList();
        }

        /// <summary>
        /// Every public static field of FB_NAMES must hold an FB_NAMES, or the cast throws. Models
        /// with an empty ProgramId are skipped.
        /// </summary>
        static IEnumerable<string> ProgramIds(Func<FB_NAMES, bool> has)
        {
            return typeof(FB_NAMES).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => (FB_NAMES)f.GetValue(null))
                .Where(m => m.ProgramId != string.Empty && has(m))
                .Select(m => m.ProgramId);
        }

        [Fact]
        public void EveryModelWithIo_FindsTheNotUsedEntryClearLooksUp()
        {
            var inputs = List("InputAssignment", x => new InputAssignment(x));
            var outputs = List("OutputAssignment", x => new OutputAssignment(x));
            var options = List("OptionBoardAssignment", x => new OptionBoardAssignment(x));

            // A new model with HasIO needs its program ID added to the not-used entries of the
            // XML, or this fails.
            foreach (string pid in ProgramIds(m => m.HasIO))
            {
                // Inputs and option boards are matched by the literal "IN_NOT_USED". Outputs use
                // the enum member's name, so renaming OUT_NOT_USED changes the name the XML must
                // hold.
                Assert.Contains(inputs, a => a.Name == "IN_NOT_USED" && a.AllowedPrograms.Contains(pid));
                Assert.Contains(outputs, a => a.Name == UCPToutputAssignment.OUT_NOT_USED.ToString() && a.AllowedPrograms.Contains(pid));
            }
            foreach (string pid in ProgramIds(m => m.HasIO && m.HasOptionBoard))
            {
                Assert.Contains(options, a => a.Name == "IN_NOT_USED" && a.AllowedPrograms.Contains(pid));
            }
        }

        [Fact]
        public void RolesTheScreensLookUp_AreAllowedForTheirModels()
        {
            // Enum ToString gives the member name, so renaming BOX_FLOW_1 or COOL_STG_1 breaks the
            // match with the XML.
            Assert.Contains(List("InputAssignment", x => new InputAssignment(x)),
                a => a.Name == UCPTinputAssignment.BOX_FLOW_1.ToString() && a.AllowedPrograms.Contains(FB_NAMES.VAV.ProgramId));
            Assert.Contains(List("OutputAssignment", x => new OutputAssignment(x)),
                a => a.Name == UCPToutputAssignment.COOL_STG_1.ToString() && a.AllowedPrograms.Contains(FB_NAMES.FAN_COIL.ProgramId));
            Assert.Contains(List("OptionBoardAssignment", x => new OptionBoardAssignment(x)),
                a => a.Name == "USER_INPUT_1" && a.AllowedPrograms.Contains(FB_NAMES.AIR_HANDLER.ProgramId));
            Assert.Contains(List("ModbusPointAssignment", x => new ModbusPointAssignment(x)),
                a => a.Name == "MBR_AIREND_TEMP" && a.AllowedPrograms.Contains(FB_NAMES.AIR_COMP.ProgramId));
        }
    }
}
