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
    public class cInputSelector : cAssignmentSelector<InputAssignment>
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

        /// <summary>
        /// The assignment name of each input, input 1 at index 0.
        /// </summary>
        public List<string> InputAsignmentArray { get; set; }

        public override string NotAssignedName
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
