/*
 * Loads the option board assignments allowed for a device's program from
 * factoryAssignmentDefaults.xml and keeps them sorted for display. It maps assignment names to
 * list indexes and display names. It also keeps user-defined descriptions in a caret-separated
 * string stored as a device extension through LnsStringCommon. The constructor reads that string,
 * and SaveCustomAssignmentNames writes it back. The lookup methods rely on the constructor having
 * succeeded, since after a failure the lists may be null or only partly filled.
 */
namespace WELVOBEX
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    public partial class cOptionBoardSelector
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        public bool Loaded;

        private cQ1Device device;

        private cCommon cmn;

        public const string USER_DEF_DESCRIPTION_KEY = "ELLALIX_USER_DEFINED_INPUTS";

        /// <summary>
        /// Caret-split entries. Slot 25 holds the description for USER_INPUT_1.
        /// </summary>
        public  List<string> UserDefinedAssignmentDescriptions;

        public cOptionBoardSelector(ref cQ1Device q1Device)
        {
            this.cmn = new cCommon();
            this.cmnLns = new com.DradaDor.Lon.cCommon();
            this.device = q1Device;
            try
            {
                XElement element = XElement.Load(cDirectoryInformation.SettingsDirectory + "factoryAssignmentDefaults.xml");
                this.AssignmentList = new ObservableCollection<OptionBoardAssignment>();
                this.AllAssignmentList = new List<OptionBoardAssignment>();
                foreach (XElement element2 in element.Elements("OptionBoardAssignment").Elements("Assignment"))
                {
                    // Three separate instances are parsed per element, so the two lists never
                    // share an object and a flag changed in one does not show in the other.
                    // AllAssignmentList stays in file order, because Sort touches only
                    // AssignmentList.
                    if (this.AllowedAssignment(new OptionBoardAssignment(element2)))
                    {
                        this.AssignmentList.Add(new OptionBoardAssignment(element2));
                        this.AllAssignmentList.Add(new OptionBoardAssignment(element2));
                    }
                }
                Sort();

                var descriptions = device.LnsStringCommon.GetExtension(USER_DEF_DESCRIPTION_KEY);
                // With nothing stored, 25 carets split into 26 empty entries, the fewest that make
                // index 25 valid.
                if (string.IsNullOrEmpty(descriptions))
                    descriptions= "^^^^^^^^^^^^^^^^^^^^^^^^^";

                UserDefinedAssignmentDescriptions = descriptions.Split('^').ToList();
            }
            catch
            {
                // Any exception above lands here, whether from a missing file, a missing element
                // or attribute, or a bad number. The plugin closes only if the box returns OK.
                if (System.Windows.MessageBox.Show("No I/O assignment information was found. Please check to make sure at least the factoryAssignmentDefaults.xml file is in the C:\\LonWorks\\Apps\\ELLALIX\\Q1PlugInLonMark\\Settings folder and re-open.") == System.Windows.MessageBoxResult.OK)
                {
                    WpfLnsControlLibrary.ucGuiMain.ClosePlugin();
                }
            }
        }
        public ObservableCollection<OptionBoardAssignment> AssignmentList { get; set; }

        public List<OptionBoardAssignment> AllAssignmentList { get; set; }

        public void Sort()
        {
            // Reversing a descending sort gives ascending DisplayName order. The stable second
            // sort then moves IN_NOT_USED entries to the top. For example, Zone, Air and Unused
            // (named IN_NOT_USED) become Unused, Air, Zone.
            var outList = AssignmentList.OrderByDescending(x => x.DisplayName).Reverse().ToList().OrderByDescending(x => x.Name == "IN_NOT_USED").ToList();
            // Clearing and re-adding keeps the same ObservableCollection instance, so bound views
            // get change notifications rather than losing their source.
            AssignmentList.Clear();
            foreach (var item in outList)
            {
                AssignmentList.Add(item);
            }
        }

        public string NotAssignedName
        {
            get { return "IN_NOT_USED"; }
        }

        public string ReturnAssignmentDisplay()
        {
            string name = device.PhysicalOptionBoard.Assignment;
            if (name == "USER_INPUT_1")
            {

                // Requires at least 26 entries. A blank or whitespace-only value triggers a
                // prompt, and an empty reply falls back to a fixed default. The result is then
                // logged, stored and saved, so later calls return it without prompting.
                string userAssignment = UserDefinedAssignmentDescriptions[25];
                if (string.IsNullOrEmpty(userAssignment) || string.IsNullOrWhiteSpace(userAssignment))
                {
                    userAssignment = new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomStringReturnBox(System.Windows.TextAlignment.Center).Show("Enter the custom sensor purpose", "User Defined Sensor", 32);
                    if (string.IsNullOrEmpty(userAssignment))
                        userAssignment = "User Defined Pressure";
                    device.UpdateEvents("Made new user sensor: " + userAssignment);
                    UserDefinedAssignmentDescriptions[25] = userAssignment;
                    SaveCustomAssignmentNames();
                }

                return userAssignment;
            }
            else
                return ConvertNameToDisplayName(name);
        }

        /// <summary>
        /// Returns the position in the sorted AssignmentList, not in the file, or -1 when no entry
        /// has the name.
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

        public void ClearCustomAssignmentDisplayName()
        {
            UserDefinedAssignmentDescriptions[25] = string.Empty;
            SaveCustomAssignmentNames();
        }

        public string ConvertNameToDisplayName(string name)
        {
            foreach (var item in AssignmentList)
            {
                if (item.Name == name)
                    return item.DisplayName;
            }

            // Unknown names fall back to the first entry, which after Sort is the IN_NOT_USED
            // entry when one exists. An empty list throws here.
            return AssignmentList[0].DisplayName;
        }

        private bool AllowedAssignment(OptionBoardAssignment ia)
        {
            foreach (string pids in ia.AllowedPrograms)
            {
                // Ordinal string comparison, so the PID text must match ProgramId exactly, case
                // included.
                if (device.WhatProgramType.ProgramId == pids)
                    return true;
            }
            return false;
        }

        public void SaveCustomAssignmentNames()
        {
            string temp = string.Empty;
            for (int i = 0; i < UserDefinedAssignmentDescriptions.Count; i++)
            {
                // Each entry is followed by '^', so 26 entries produce 26 carets.
                temp += UserDefinedAssignmentDescriptions[i]+"^";
            }
            temp.TrimEnd('^');
            device.LnsStringCommon.SetExtension(USER_DEF_DESCRIPTION_KEY, temp);
        }

    }
}
