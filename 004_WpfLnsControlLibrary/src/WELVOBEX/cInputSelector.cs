namespace WELVOBEX
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;
    using WPF_ControlLibrary;

    /// <summary>
    /// The input assignments the device's program allows, read from factoryAssignmentDefaults.xml.
    /// An assignment taken by an input leaves AssignmentList until it is released again.
    /// </summary>
    public class cInputSelector
    {
        private cQ1Device device;

        public cInputSelector(ref cQ1Device q1Device)
        {
            this.device = q1Device;
            this.AssignmentList = new ObservableCollection<InputAssignment>();
            this.AllAssignmentList = new List<InputAssignment>();
            this.InputAsignmentArray = new List<string>();
            try
            {
                XElement element = XElement.Load(cDirectoryInformation.SettingsDirectory + "factoryAssignmentDefaults.xml");
                foreach (XElement element2 in element.Elements("InputAssignment").Elements("Assignment"))
                {
                    InputAssignment ia = new InputAssignment(element2);
                    if (ia.AllowedPrograms.Contains(device.WhatProgramType.ProgramId))
                    {
                        this.AllAssignmentList.Add(ia);
                    }
                }
                RefreshAssignments();
            }
            catch
            {
                if (System.Windows.MessageBox.Show("No I/O assignment information was found. Please check to make sure at least the factoryAssignmentDefaults.xml file is in the C:\\LonWorks\\Apps\\ELLALIX\\Q1PlugInLonMark\\Settings folder and re-open.") == System.Windows.MessageBoxResult.OK)
                {
                    WpfLnsControlLibrary.ucGuiMain.ClosePlugin();
                }
            }
        }

        public ObservableCollection<InputAssignment> AssignmentList { get; set; }

        public List<InputAssignment> AllAssignmentList { get; set; }

        /// <summary>
        /// The assignment name of each input, input 1 at index 0.
        /// </summary>
        public List<string> InputAsignmentArray { get; set; }

        public string NotAssignedName
        {
            get { return "IN_NOT_USED"; }
        }

        /// <summary>
        /// Reads every input's assignment from the device, then rebuilds AssignmentList.
        /// </summary>
        public void LoadAssignments()
        {
            InputAsignmentArray.Clear();
            foreach (var input in device.PhysicalInputs)
            {
                InputAsignmentArray.Add(input.Assignment);
            }
            RefreshAssignments();
        }

        /// <summary>
        /// Puts every allowed assignment back in AssignmentList, sorted, and takes out the ones
        /// the inputs hold.
        /// </summary>
        public void RefreshAssignments()
        {
            AssignmentList.Clear();
            foreach (var item in AllAssignmentList.OrderByDescending(x => x.Name == NotAssignedName).ThenBy(x => x.DisplayName))
            {
                item.Assigned = false;
                AssignmentList.Add(item);
            }
            foreach (string name in InputAsignmentArray)
            {
                SetAsAssigned(name);
            }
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

        /// <summary>
        /// An unknown name is shown as it is.
        /// </summary>
        public string ConvertNameToDisplayName(string name)
        {
            foreach (var item in AllAssignmentList)
            {
                if (item.Name == name)
                    return item.DisplayName;
            }
            return name;
        }

        /// <summary>
        /// The display name of the assignment of input index (0 based), read from the device or
        /// taken from InputAsignmentArray.
        /// </summary>
        public string ReturnAssignmentDisplayByIONumber(int index, bool readDevice)
        {
            string name = (readDevice || index >= InputAsignmentArray.Count) ? device.PhysicalInputs[index].Assignment : InputAsignmentArray[index];
            return ConvertNameToDisplayName(name);
        }
    }
}
