namespace WELVOBEX
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The Modbus point assignments the device's program allows, read from
    /// factoryAssignmentDefaults.xml. An assignment taken by a point leaves AssignmentList.
    /// </summary>
    public class cModbusPointSelector : cAssignmentSelector<ModbusPointAssignment>
    {
        private cQ1Device device;

        public cModbusPointSelector(ref cQ1Device q1Device)
        {
            this.device = q1Device;
            this.AssignmentList = new ObservableCollection<ModbusPointAssignment>();
            this.AllAssignmentList = new List<ModbusPointAssignment>();
            try
            {
                XElement element = XElement.Load(cDirectoryInformation.SettingsDirectory + "factoryAssignmentDefaults.xml");
                // Only Assignment elements under ModbusPointAssignment whose AllowedPrograms hold
                // the device's program id are kept, sorted by display name.
                this.AllAssignmentList = element.Elements("ModbusPointAssignment").Elements("Assignment")
                    .Select(x => new ModbusPointAssignment(x))
                    .Where(x => x.AllowedPrograms.Contains(device.WhatProgramType.ProgramId))
                    .OrderBy(x => x.DisplayName).ToList();
                // Starts as a copy of every allowed assignment. The loop then marks those the
                // device's points already hold as taken.
                this.AssignmentList = new ObservableCollection<ModbusPointAssignment>(AllAssignmentList);
                foreach (var point in device.ModbusPoints)
                {
                    SetAsAssigned(point.Assignment);
                }
            }
            catch
            {
                // The plugin is closed only when the box returns OK. After any failure, the lists
                // keep whatever was set before it.
                if (System.Windows.MessageBox.Show("No I/O assignment information was found. Please check to make sure at least the factoryAssignmentDefaults.xml file is in the C:\\LonWorks\\Apps\\ELLALIX\\Q1PlugInLonMark\\Settings folder and re-open.") == System.Windows.MessageBoxResult.OK)
                {
                    WpfLnsControlLibrary.ucGuiMain.ClosePlugin();
                }
            }
        }

        public override string NotAssignedName
        {
            get { return "MBR_NOT_USED"; }
        }

        /// <summary>
        /// Gives the display name of the assignment held by the point at index in
        /// device.ModbusPoints.
        /// </summary>
        public string ReturnAssignmentDisplayByIONumber(int index, bool readDevice)
        {
            return ConvertNameToDisplayName(device.ModbusPoints[index].Assignment);
        }
    }
}
