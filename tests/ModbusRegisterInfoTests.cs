using System;
using System.Xml.Linq;
using WpfLnsControlLibrary.Modbus.ModbusPoints;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A Modbus point's register setup (UCPTmbRegisterInfo), read from an assignment in the factory
    /// defaults and changed one field at a time, as a point does when it takes the assignment.
    /// </summary>
    public class ModbusRegisterInfoTests
    {
        /// <summary>
        /// With registerInfo null, the RegisterInfo element is left out altogether.
        /// </summary>
        static XElement Assignment(string registerInfo)
        {
            var x = XElement.Parse(
                "<Assignment displayName='Tank Pressure' name='MBR_TANK_PRESS'>" +
                "<SNVTName value='nviTankPress' /><Tooltip value='tank' />" +
                "<SNVTtype name='SNVT_press' index='30' />" +
                "<AllowedPID><PID value='80:00:C3' /><PID value='80:00:C4' /></AllowedPID>" +
                "</Assignment>");
            if (registerInfo != null)
                x.Add(new XElement("RegisterInfo", new XAttribute("value", registerInfo)));
            return x;
        }

        [Fact]
        public void MarkingTheDefaultsForAPoint_KeepsTheOtherFields()
        {
            var assignment = new ModbusPointAssignment(Assignment("255 1 40001 MB_FUNC_T_READ_HOLDING_REG_3 MB_FUNC_T_NONE MB_REG_T_INT16 0 1000 0 0"));

            // Fields are space-separated and indexed from 0, and SetValue returns the info, so
            // calls chain: field 0 goes from 255 to 2 and field 2 from 40001 to 40010.
            UCPTmbRegisterInfo info = assignment.Registerinfo.SetValue(0, "2").SetValue(2, "40010");

            Assert.Equal("2 1 40010 MB_FUNC_T_READ_HOLDING_REG_3 MB_FUNC_T_NONE MB_REG_T_INT16 0 1000 0 0", info.ToString());
            // Fields not set keep their text and place.
            Assert.Equal("MB_REG_T_INT16", info.GetValue(5));
        }

        [Fact]
        public void EmptyFieldBetweenDoubleSpaces_KeepsItsPlace()
        {
            // The double space splits into three fields with an empty middle one, so setting field
            // 1 gives "0 7 5".
            var info = new UCPTmbRegisterInfo("0  5");

            Assert.Equal("", info.GetValue(1));
            Assert.Equal("0 7 5", info.SetValue(1, "7").ToString());
        }

        [Fact]
        public void FieldPastTheEnd_Throws()
        {
            var info = new UCPTmbRegisterInfo("0 1 2");

            // With three fields, index 3 throws for both reading and writing.
            Assert.Throws<IndexOutOfRangeException>(() => info.GetValue(3));
            Assert.Throws<IndexOutOfRangeException>(() => info.SetValue(3, "9"));
            // The failed SetValue leaves the string as it was.
            Assert.Equal("0 1 2", info.ToString());
        }

        [Fact]
        public void AssignmentWithoutRegisterInfo_IsReadWithNone()
        {
            var assignment = new ModbusPointAssignment(Assignment(null));

            // Without a RegisterInfo element, Registerinfo is null while the type index and
            // allowed PIDs are still read.
            Assert.Null(assignment.Registerinfo);
            Assert.Equal(30, assignment.SnvtType_index);
            Assert.Equal(new[] { "80:00:C3", "80:00:C4" }, assignment.AllowedPrograms);
        }

        [Fact]
        public void AssignmentWithoutItsType_IsRefused()
        {
            XElement x = Assignment(null);
            x.Element("SNVTtype").Remove();

            // The constructor throws NullReferenceException when the SNVTtype element is missing.
            Assert.Throws<NullReferenceException>(() => new ModbusPointAssignment(x));
        }
    }
}
