namespace WELVOBEX
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;
    using WpfLnsControlLibrary;

    /// <summary>
    /// The output assignments the device's program allows, read from
    /// factoryAssignmentDefaults.xml, shared by the digital and the analog outputs. An assignment
    /// taken by an output leaves AssignmentList until it is released again.
    /// </summary>
    public class cOutputSelector : cAssignmentSelector<OutputAssignment>
    {
        private cQ1Device device;

        public cOutputSelector(ref cQ1Device q1Device)
        {
            this.device = q1Device;
            this.AssignmentList = new ObservableCollection<OutputAssignment>();
            this.AllAssignmentList = new List<OutputAssignment>();
            this.DigitalAsignmentArray = new List<string>();
            this.AnalogAsignmentArray = new List<string>();
            try
            {
                XElement element = XElement.Load(cDirectoryInformation.SettingsDirectory + "factoryAssignmentDefaults.xml");
                foreach (XElement element2 in element.Elements("OutputAssignment").Elements("Assignment"))
                {
                    OutputAssignment oa = new OutputAssignment(element2);
                    if (oa.AllowedPrograms.Contains(device.WhatProgramType.ProgramId))
                    {
                        this.AllAssignmentList.Add(oa);
                    }
                }
                RefreshAssignments();
            }
            catch
            {
                if (System.Windows.MessageBox.Show("No I/O assignment information was found. Please check to make sure at least the factoryAssignmentDefaults.xml file is in the C:\\LonWorks\\Apps\\ELLALIX\\Q1PlugInLonMark\\Settings folder and re-open.") == System.Windows.MessageBoxResult.OK)
                {
                    ucGuiMain.ClosePlugin();
                }
            }
        }

        /// <summary>
        /// The assignment names of the digital and of the analog outputs, output 1 at index 0.
        /// </summary>
        public List<string> DigitalAsignmentArray { get; set; }
        public List<string> AnalogAsignmentArray { get; set; }

        public override string NotAssignedName
        {
            get { return UCPToutputAssignment.OUT_NOT_USED.ToString(); }
        }

        public const string USER_DEF_DESCRIPTION_KEY = "ELLALIX_USER_DEFINED_OUTPUTS";

        /// <summary>
        /// Blanks the custom name kept for output index (0 based) in the device's '^'-separated
        /// list, so the output goes back to its default name.
        /// </summary>
        public void ClearCustomAssignmentDisplayNameByIONumber(int index)
        {
            List<string> descriptions = device.LnsStringCommon.GetExtension(USER_DEF_DESCRIPTION_KEY).Split('^').ToList();
            if (index < descriptions.Count && descriptions[index] != string.Empty)
            {
                descriptions[index] = string.Empty;
                device.LnsStringCommon.SetExtension(USER_DEF_DESCRIPTION_KEY, string.Join("^", descriptions));
            }
        }

        /// <summary>
        /// Reads every output's assignment from the device, then rebuilds AssignmentList.
        /// </summary>
        public void LoadAssignments()
        {
            DigitalAsignmentArray.Clear();
            foreach (var output in device.PhysicalDigitalOutputs)
            {
                DigitalAsignmentArray.Add(output.Assignment);
            }
            AnalogAsignmentArray.Clear();
            foreach (var output in device.PhysicalAnalogOutputs)
            {
                AnalogAsignmentArray.Add(output.Assignment);
            }
            RefreshAssignments();
        }

        /// <summary>
        /// Puts every allowed assignment back in AssignmentList, sorted, and takes out the ones
        /// the outputs hold.
        /// </summary>
        public void RefreshAssignments()
        {
            AssignmentList.Clear();
            foreach (var item in AllAssignmentList.OrderByDescending(x => x.Name == NotAssignedName).ThenBy(x => x.DisplayName))
            {
                item.Assigned = false;
                AssignmentList.Add(item);
            }
            foreach (string name in DigitalAsignmentArray.Concat(AnalogAsignmentArray))
            {
                SetAsAssigned(name);
            }
        }

        /// <summary>
        /// The display name of the assignment of digital or analog output index (0 based), read
        /// from the device or taken from the loaded names.
        /// </summary>
        public string ReturnAssignmentDisplayByOutputIndexAndType(int index, IO_TYPE type, bool readDevice)
        {
            List<string> loaded = type == IO_TYPE.ANALOG_OUT ? AnalogAsignmentArray : DigitalAsignmentArray;
            string name;
            if (readDevice || index >= loaded.Count)
                name = type == IO_TYPE.ANALOG_OUT ? device.PhysicalAnalogOutputs[index].Assignment : device.PhysicalDigitalOutputs[index].Assignment;
            else
                name = loaded[index];
            return ConvertNameToDisplayName(name);
        }

        /// <summary>
        /// The index of the first digital, else analog, output holding the assignment, with its
        /// type; -1 and IO_TYPE.NULL when no output holds it.
        /// </summary>
        public int AssignmentIndexByAssignment(UCPToutputAssignment assignment, out IO_TYPE type)
        {
            int index = DigitalAsignmentArray.IndexOf(assignment.ToString());
            if (index != -1)
            {
                type = IO_TYPE.DIGITAL_OUT;
                return index;
            }
            index = AnalogAsignmentArray.IndexOf(assignment.ToString());
            type = index != -1 ? IO_TYPE.ANALOG_OUT : IO_TYPE.NULL;
            return index;
        }
    }
}
