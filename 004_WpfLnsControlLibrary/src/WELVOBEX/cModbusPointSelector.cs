namespace WELVOBEX
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The Modbus point assignments the device's program allows, read from
    /// factoryAssignmentDefaults.xml. An assignment taken by a point leaves AssignmentList.
    /// </summary>
    public class cModbusPointSelector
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
                this.AllAssignmentList = element.Elements("ModbusPointAssignment").Elements("Assignment")
                    .Select(x => new ModbusPointAssignment(x))
                    .Where(x => x.AllowedPrograms.Contains(device.WhatProgramType.ProgramId))
                    .OrderBy(x => x.DisplayName).ToList();
                this.AssignmentList = new ObservableCollection<ModbusPointAssignment>(AllAssignmentList);
                foreach (var point in device.ModbusPoints)
                {
                    SetAsAssigned(point.Assignment);
                }
            }
            catch
            {
                if (System.Windows.MessageBox.Show("No I/O assignment information was found. Please check to make sure at least the factoryAssignmentDefaults.xml file is in the C:\\LonWorks\\Apps\\ELLALIX\\Q1PlugInLonMark\\Settings folder and re-open.") == System.Windows.MessageBoxResult.OK)
                {
                    WpfLnsControlLibrary.ucGuiMain.ClosePlugin();
                }
            }
        }

        public ObservableCollection<ModbusPointAssignment> AssignmentList { get; set; }

        public List<ModbusPointAssignment> AllAssignmentList { get; set; }

        public string NotAssignedName
        {
            get { return "MBR_NOT_USED"; }
        }

        public void SetAsAssigned(string name)
        {
            if (name == NotAssignedName)
                return;
            foreach (var item in AssignmentList.Where(x => x.Name == name).ToList())
            {
                item.Assigned = true;
                AssignmentList.Remove(item);
            }
        }

        public void ClearAsAssigned(string name)
        {
            if (name == NotAssignedName)
                return;
            foreach (var item in AllAssignmentList.Where(x => x.Name == name && x.Assigned).ToList())
            {
                item.Assigned = false;
                int i = 0;
                while (i < AssignmentList.Count && (AssignmentList[i].Name == NotAssignedName || string.Compare(AssignmentList[i].DisplayName, item.DisplayName, StringComparison.CurrentCulture) < 0))
                    i++;
                AssignmentList.Insert(i, item);
            }
        }

        /// <summary>
        /// Returns -1 when no assignment in AssignmentList has the name.
        /// </summary>
        public int ConvertNameToIndex(string name)
        {
            for (int i = 0; i < AssignmentList.Count; i++)
            {
                if (AssignmentList[i].Name == name)
                    return i;
            }
            return -1;
        }

        public string ReturnAssignmentDisplayByIONumber(int index, bool readDevice)
        {
            string name = device.ModbusPoints[index].Assignment;
            var item = AllAssignmentList.FirstOrDefault(x => x.Name == name);
            return item == null ? name : item.DisplayName;
        }
    }
}
