/*
 * Presents one relay group of a cQ1Device as a bindable WPF view-model. EquipmentObjectID drives
 * every name. Network variables get a one-based suffix, so ID 0 gives "nvoLghtCmd_1". The LonMark
 * object uses the zero-based "relayGroup[0]", which also prefixes configuration paths such as
 * "relayGroup[0]::UCPTholdTime". Most getters read through device.GetVariableValue and format the
 * raw text, and setters write back through SetVariableValue. GetValues puts the live variables on
 * the device's update list and enables forwarding, so VariableUpdateComplete raises
 * PropertyChanged until StopValues. Option flags are single bits of UCPTlmoOptions, changed one
 * read-modify-write at a time, and the connection lists are cached after their first load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.DradaDor.Lon;
using WELVOBEX;
using DevComponents.WpfEditors;
using WpfLnsControlLibrary.CustomControls.CustomWindows;

namespace WpfLnsControlLibrary.EnOcean
{
    public class EllalixEnOceanRelayGroupFb : INotifyPropertyChanged
    {
        /// <summary>
        /// Every read, write and name lookup goes through this object. The constructor assigns it,
        /// so it must be non-null before any other member is used.
        /// </summary>
        public cQ1Device device = null; //this holds the object for my methods to pull info from

        /// <summary>
        /// Raised once per property name passed to OnPropertyChange.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged; //needed to properly update binding
        /// <summary>
        /// Raised with null event args right after each PropertyChanged, so a listener gets one
        /// call per name raised. ForcePropChanges alone fires it 19 times.
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Each event is raised only when it has subscribers. PropertyChanged goes first, then
        /// Updated, both for the same call.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            if (Updated != null)
            {
                Updated(this, null);
            }
        }

        /// <summary>
        /// Starts false and is set by GetValues and cleared by StopValues. It gates only
        /// device_VariableUpdateComplete. ForcePropChanges and the setters raise notifications
        /// whatever its value.
        /// </summary>
        private bool propagateUpdates = false; //just a flag to identify if send updates need to be sent when the variable values change
        /// <summary>
        /// Adds the seven variables whose values change at runtime, including the group state
        /// variable that TimedHoldValue reads through GetFlagBitStatus. It then enables forwarding
        /// and forces every binding to re-read at once instead of waiting for the first device
        /// update.
        /// </summary>
        public void GetValues()
        {
            device.LnsStringCommon.AddToUpdateList(GroupOutputName);
            device.LnsStringCommon.AddToUpdateList(GroupScheduleName);
            device.LnsStringCommon.AddToUpdateList(GroupCntrlInputName);
            device.LnsStringCommon.AddToUpdateList(DemandResponseName);
            device.LnsStringCommon.AddToUpdateList(CycleCountVarName);
            device.LnsStringCommon.AddToUpdateList(RunHoursVarName);
            // Built the same way as in StopValues and GetFlagBitStatus; with ID 0 this is
            // "nvoGroupState_1".
            device.LnsStringCommon.AddToUpdateList("nvoGroupState_" + (this.EquipmentObjectID + 1).ToString());
            propagateUpdates = true; //this will let the datachanged function know to forward updates to the binding source
            ForcePropChanges();
        }
        /// <summary>
        /// Removes the same seven names GetValues added. They are rebuilt from the current
        /// EquipmentObjectID, so changing the ID between the two calls would remove different names
        /// than were added.
        /// </summary>
        public void StopValues()
        {
            device.LnsStringCommon.RemoveFromUpdateList(GroupOutputName);
            device.LnsStringCommon.RemoveFromUpdateList(GroupScheduleName);
            device.LnsStringCommon.RemoveFromUpdateList(GroupCntrlInputName);
            device.LnsStringCommon.RemoveFromUpdateList(DemandResponseName); 
            device.LnsStringCommon.RemoveFromUpdateList(CycleCountVarName);
            device.LnsStringCommon.RemoveFromUpdateList(RunHoursVarName);
            device.LnsStringCommon.RemoveFromUpdateList("nvoGroupState_" + (this.EquipmentObjectID + 1).ToString());
            // The VariableUpdateComplete handler stays attached; it simply does nothing while this
            // flag is false.
            propagateUpdates = false;
        }

        /// <summary>
        /// Makes WPF re-query each listed getter, and each getter reads the device again. Nothing
        /// is cached, so this is how bindings pick up values after GetValues.
        /// </summary>
        public void ForcePropChanges()
        {
            this.OnPropertyChange("EquipmentObjectID");
            this.OnPropertyChange("RelaySelect");
            this.OnPropertyChange("InvertRelay");
            this.OnPropertyChange("FLickRelay");
            this.OnPropertyChange("HoldTime");
            this.OnPropertyChange("WarningTime");
            this.OnPropertyChange("VacancyTime");
            this.OnPropertyChange("StatusValue");
            this.OnPropertyChange("ScheduleValue");
            this.OnPropertyChange("ScheduleHeartbeat");
            this.OnPropertyChange("OutputSendTime");
            this.OnPropertyChange("OutputOverrideVal");
            this.OnPropertyChange("OutputDefaultVal");
            this.OnPropertyChange("ModeType");
            this.OnPropertyChange("FLickRelay");
            this.OnPropertyChange("SwitchSelect");
            this.OnPropertyChange("OccSelect");
            this.OnPropertyChange("GroupCntrlHeartbeat");
            this.OnPropertyChange("SelectedLuxSensor");
        }

        /// <summary>
        /// Runs after the device finishes a round of variable updates. Only the seven display
        /// values fed by polled variables are refreshed; configuration properties are left to
        /// ForcePropChanges or their own setters.
        /// </summary>
        private void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            if (this.propagateUpdates)
            {
                this.OnPropertyChange("StatusValue");
                this.OnPropertyChange("ScheduleValue");
                this.OnPropertyChange("GroupCntrlValue");
                this.OnPropertyChange("DemandResponseValue");
                this.OnPropertyChange("CycleCountValue");
                this.OnPropertyChange("RunHoursValue");
                this.OnPropertyChange("TimedHoldValue");
            }
        }

        /// <summary>
        /// Subscribing here means the device's event holds a reference to this instance for as long
        /// as the device lives.
        /// </summary>
        public EllalixEnOceanRelayGroupFb(int objectID, cQ1Device q1Dev)
        {
            EquipmentObjectID = objectID;
            device = q1Dev;
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete); //subscribe to the updated update the UI will update
        }

        #region Programmatic Names
        /// <summary>
        /// Also the base for the override value, PID parameter path, StatusValue and the
        /// ConnectedVar hub; ID 0 gives "nvoLghtCmd_1".
        /// </summary>
        public string GroupOutputName //this is the name of the NVI used to set the lights value
        {
            get
            {
                return "nvoLghtCmd_" + (EquipmentObjectID + 1).ToString();
            }
        }

        /// <summary>
        /// ID 2 gives "nviGroupCtrl_3"; GroupCntrlValue and GroupCntrlHeartbeat build on it.
        /// </summary>
        public string GroupCntrlInputName //this is the name of the NVI used to put the group into a mode
        {
            get
            {
                return "nviGroupCtrl_" + (EquipmentObjectID + 1).ToString();
            }
        }

        /// <summary>
        /// Feeds ScheduleValue and ScheduleHeartbeatVarName; ID 0 gives "nviSchedule_1".
        /// </summary>
        public string GroupScheduleName //this is the name of the NVO recieving schedule info
        {
            get
            {
                 return "nviSchedule_" + (EquipmentObjectID + 1).ToString();
            }
        }

        /// <summary>
        /// Unlike the variable names this uses the raw zero-based ID, so ID 0 gives
        /// "relayGroup[0]". It is the key for GetLonMarkObject and the prefix of every group-level
        /// configuration path.
        /// </summary>
        public string ProgramaticName
        {
            get
            {
                return "relayGroup[" + EquipmentObjectID.ToString() + "]";
            }
        }
        #endregion Programmatic Names

        #region Name Functions

        /// <summary>
        /// Any exception from the lookup, for example when no object has this name, yields an empty
        /// string instead of an error.
        /// </summary>
        public string DisplayName
        {
            get
            {
                try
                {
                    return device.LnsStringCommon.GetLonMarkObject(this.ProgramaticName).Name;
                }
                catch
                {
                }
                return string.Empty;
            }
            set
            {
                // Re-reads the current name from the device, so assigning the same name does
                // nothing. A null value reaches the LINQ Contains calls below and throws.
                if (this.DisplayName != value)
                {
                    string newName = value;

                    // A name containing '.', '/', '\' or ':' creates a CustomAlarmWindow and
                    // returns, leaving the device name unchanged.
                    if (newName.Contains('.') || newName.Contains('/') || newName.Contains('\\') || newName.Contains(':'))
                    {
                        CustomAlarmWindow c = new CustomAlarmWindow("Names cannot contain any of the illegal characters forward slash(/), back slash(\\), and colon(:).");
                        return;
                    }

                    // The event text is built before the rename so it can still read the old name.
                    this.device.UpdateEvents("Changed FB Name - From:" + this.device.LnsStringCommon.GetLonMarkObject(this.ProgramaticName).Name + " To:" + newName);
                    cLnsLonMarkObject itm = this.device.LnsStringCommon.GetLonMarkObject(this.ProgramaticName);
                    itm.Name = newName;
                    // Pushes the renamed object back to the device. ListName is raised too,
                    // because it mirrors this value.
                    this.device.LnsStringCommon.UpdateLonMarkObjectName(itm);
                    this.OnPropertyChange("DisplayName");
                    this.OnPropertyChange("ListName");
                }
            }
        }

        /// <summary>
        /// Read-only mirror of DisplayName. The empty setter lets two-way bindings assign without
        /// error while discarding the value.
        /// </summary>
        public string ListName
        {
            get
            {
                return DisplayName;
            }
            set
            {
            }
        }
        #endregion Name Functions

        #region Priority ones:  Schedule, HeartBeat, Value

        #region Variable Names
        /// <summary>
        /// The "::" path addresses a configuration property of a network variable, e.g.
        /// "nviSchedule_1::SCPTmaxRcvTime". This and the other name properties below ignore writes
        /// through empty setters.
        /// </summary>
        public string ScheduleHeartbeatVarName //used by GUI to get connections and  heatbeat value
        {
            get
            {
                return this.GroupScheduleName + "::SCPTmaxRcvTime";
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns a path, not a time: ID 0 gives "nvoLghtCmd_1::SCPTmaxSendTime".
        /// </summary>
        public string OutputSendTime //used by GUI to get connections and  heatbeat value
        {
            get
            {
                return this.GroupOutputName + "::SCPTmaxSendTime";
            }
            set
            {
            }
        }

        /// <summary>
        /// ID 0 gives "nviGroupCtrl_1::SCPTmaxRcvTime".
        /// </summary>
        public string GroupCntrlHeartbeat //used by GUI to get connections and  heatbeat value
        {
            get
            {
                return this.GroupCntrlInputName + "::SCPTmaxRcvTime";
            }
            set
            {
            }
        }

        /// <summary>
        /// On the update list from GetValues, and read and formatted by DemandResponseValue.
        /// </summary>
        public string DemandResponseName
        {
            get
            {
                return "nviNrgHoldOff_" + (EquipmentObjectID + 1).ToString();
            }
            set
            {
            }
        } //this is the name of the NVI used for Hvac Ligthing demand response type

        /// <summary>
        /// Receive-timeout path of the demand response input, e.g.
        /// "nviNrgHoldOff_1::SCPTmaxRcvTime".
        /// </summary>
        public string DemandResponseHeartbeat
        {
            get
            {
                return this.DemandResponseName + "::SCPTmaxRcvTime";
            }
            set
            {
            }
        }

        /// <summary>
        /// On the update list; CycleCountValue reads it.
        /// </summary>
        public string CycleCountVarName
        {
            get
            {
                return "nvoCycleCnt_" + (EquipmentObjectID + 1).ToString();
            }
            set
            {
            }
        }

        /// <summary>
        /// On the update list; RunHoursValue reads it.
        /// </summary>
        public string RunHoursVarName
        {
            get
            {
                return "nvoRunHours_" + (EquipmentObjectID + 1).ToString();
            }
            set
            {
            }
        }

        /// <summary>
        /// Name only; it is not placed on the update list.
        /// </summary>
        public string CmdControlVarName
        {
            get
            {
                return "nviCmdCntrl_" + (EquipmentObjectID + 1).ToString();
            }
            set
            {
            }
        }

        /// <summary>
        /// The hub whose targets ConnectedDimmerVar and DimmerHubVariable load.
        /// </summary>
        public string DimmerControlVarName
        {
            get
            {
                return "nviDimLevel_" + (EquipmentObjectID + 1).ToString();
            }
            set
            {
            }
        }
        #endregion Variable Names

        #region Variable Connections

        /// <summary>
        /// Every name is recomputed from this on each access. Changing it retargets all properties,
        /// but not update-list entries added earlier or connection lists already cached.
        /// </summary>
        public int EquipmentObjectID { get; set; }

        /// <summary>
        /// Expects the raw value as space-separated fields: level first, then state. "75.0 1"
        /// becomes "ON", or "ON, 75.0% Level" when the dimming type is manual or PID. Any exception
        /// returns the raw text, including fewer than two fields or a failure while reading the
        /// options behind DimmingType.
        /// </summary>
        public string StatusValue
        {
            get
            {
                string str = device.GetVariableValue(this.GroupOutputName);

                try
                {
                    //remainder of this code will format the feedback
                    if (this.ShowDimmingPid || ShowManDimming)
                    {
                        return (str.Split(' ')[1] == "1" ? "ON" : "OFF") + ", " + str.Split(' ')[0] + "% Level";
                    }
                    else
                    {
                        return str.Split(' ')[1] == "1" ? "ON" : "OFF";
                    }

                }
                catch
                {
                    return str;
                }
            }
        }

        /// <summary>
        /// Only the text before the first comma is converted with GetSNVT_occupancy. If the
        /// conversion throws, the raw variable text is shown.
        /// </summary>
        public string ScheduleValue
        {
            get
            {
                //returns the currently mode of the group 
                string temString = device.GetVariableValue(this.GroupScheduleName);
  
                try
                {

                    return (new cLnsCommon()).GetSNVT_occupancy(temString.Split(',')[0]);

                }
                catch
                {
                }
                return temString;
            }
        }

        /// <summary>
        /// Converted with GetSNVT_switch using a true flag; on any exception the raw text is
        /// returned.
        /// </summary>
        public string GroupCntrlValue
        {
            get
            {
                //returns the currently mode of the group 
                string temString = device.GetVariableValue(this.GroupCntrlInputName);

                try
                {
                    return (new cLnsCommon()).GetSNVT_switch(temString, true);
                
                }
                catch
                {
                }
                return temString;
            }
        }

        /// <summary>
        /// A failed read returns the numeric VAR_COMM code as text so it still fits a string
        /// binding.
        /// </summary>
        public string OutputOverrideVal
        {
            get
            {
                try
                {
                    return device.GetVariableValue(this.GroupOutputName + "::SCPTovrValue");
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value.ToString();
                }
            }
            set
            {
                // Input that IsSNVT_switch rejects is not written. Raising the change makes the
                // binding re-read, so the control snaps back to the device value.
                if ((new cLnsCommon()).IsSNVT_switch(value))
                {
                    // Writes only when the value differs from what the device returns for the
                    // group object's SCPTovrValue path.
                    if (value != device.GetVariableValue(this.ProgramaticName + "::SCPTovrValue"))
                    {
                        device.SetVariableValue(this.GroupOutputName + "::SCPTovrValue", value);
                    }
                }
                else
                {
                    this.OnPropertyChange("OutputOverrideVal");
                }
            }
        }

        /// <summary>
        /// Returns the text of the output variable's SCPTovrValue property, or the VAR_COMM code as
        /// text when the read throws. Writes are discarded.
        /// </summary>
        public string RunHours
        {
            get
            {
                try
                {
                    return device.GetVariableValue(this.GroupOutputName + "::SCPTovrValue");
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value.ToString();
                }
            }
            set
            {
                
            }
        }

        /// <summary>
        /// A group-level configuration property. Reading and validation follow OutputOverrideVal:
        /// rejected input raises a change so the binding reverts.
        /// </summary>
        public string OutputDefaultVal
        {
            get
            {
                try
                {
                    return device.GetVariableValue(this.ProgramaticName + "::SCPTdefltBehave");
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value.ToString();
                }
            }
            set
            {
                if ((new cLnsCommon()).IsSNVT_switch(value))
                {
                    if (value != device.GetVariableValue(this.ProgramaticName + "::SCPTdefltBehave"))
                    {
                        device.SetVariableValue(this.ProgramaticName + "::SCPTdefltBehave", value);
                    }
                }
                else
                {
                    this.OnPropertyChange("OutputDefaultVal");
                }
            }
        }

        /// <summary>
        /// Passes true to GetSNVT_switch only when DemandResponseType (options bit 9) is 1. A
        /// numeric result gets a percent sign, so "50" becomes "50%", while non-numeric text is
        /// left as is. If anything throws, the raw text is returned. Writes are discarded.
        /// </summary>
        public string DemandResponseValue
        {
            get
            {
                //returns the currently mode of the group 
                string temString = device.GetVariableValue(this.DemandResponseName);

                try
                {
                    temString = (new cLnsCommon()).GetSNVT_switch(temString, this.DemandResponseType == 1.0);
                    double temHOvalue;
                    if (double.TryParse(temString, out temHOvalue))
                    {
                        temString = temString + "%";
                    }
                }
                catch
                {
                }
                return temString;
            }
            set
            {
            }
        }

        /// <summary>
        /// Adds a singular or plural unit: "1" becomes "1 Cycle", "12" becomes "12 Cycles". Text
        /// that Convert.ToInt32 rejects, such as "1.5", is returned unchanged.
        /// </summary>
        public string CycleCountValue
        {
            get
            {
                //returns the currently cycle count
                string temString = device.GetVariableValue(this.CycleCountVarName);

                try
                {
                    temString = temString + (Convert.ToInt32(temString) == 1 ? " Cycle" : " Cycles");
                }
                catch
                {
                }
                return temString;
            }
            set
            {
            }
        }

        /// <summary>
        /// Same pattern as CycleCountValue: "1" becomes "1 Hour", "40" becomes "40 Hours".
        /// </summary>
        public string RunHoursValue
        {
            get
            {
                //returns the currently run hours
                string temString = device.GetVariableValue(this.RunHoursVarName);
                try
                {
                    temString = temString + (Convert.ToInt32(temString) == 1 ? " Hour" : " Hours");
                }
                catch
                {
                }
                return temString;
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads group state flags 2 and 3, a fresh device read each time. Flag 2 is checked first,
        /// so when both are set the result is "Timed Hold ON".
        /// </summary>
        public string TimedHoldValue
        {
            get
            {
                if (this.GetFlagBitStatus(2))
                {
                    return "Timed Hold ON";
                }
                else if (this.GetFlagBitStatus(3))
                {
                    return "Timed Hold OFF";
                }
                else
                {
                    return "No Timer Running";
                }
            }
        }
        #endregion Variable Connections
        #endregion

        #region Live GUI Interface Properties

        /// <summary>
        /// Built once per instance on first access. Its EnumString values are the exact texts
        /// ModeType compares with SCPTovrBehave.
        /// </summary>
        private List<GENERIC_ENUM> _ModeTypeList = null; //used for internal storage and operations on the listings for groups
        public List<GENERIC_ENUM> ModeTypeList
        {
            get
            {
                if (this._ModeTypeList == null)
                {
                     this._ModeTypeList = new List<GENERIC_ENUM>();
                     this._ModeTypeList.Add(new GENERIC_ENUM() { DisplayName = "Retain Value", EnumString = "OV_RETAIN", ToolTip = "Retain current state" });
                     this._ModeTypeList.Add(new GENERIC_ENUM() { DisplayName = "Specified Value", EnumString = "OV_SPECIFIED", ToolTip = "Go to specified override value" });
                     this._ModeTypeList.Add(new GENERIC_ENUM() { DisplayName = "Default Value", EnumString = "OV_DEFAULT", ToolTip = "Go to default value" });
                }
                return this._ModeTypeList;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the list entry whose EnumString equals the device text exactly, or null when
        /// none does. Setting null throws before anything is written.
        /// </summary>
        public GENERIC_ENUM ModeType
        {
            get
            {
                string s = device.GetVariableValue(this.ProgramaticName + "::SCPTovrBehave");

                foreach (GENERIC_ENUM el in this.ModeTypeList)
                {
                    if (el.EnumString == s)
                        return el;
                }
                return null;

            }
            set
            {
                device.SetVariableValue(this.ProgramaticName + "::SCPTovrBehave", value.EnumString);
            }
        }
      
        /// <summary>
        /// Converts the device text to a double; any failure returns the VAR_COMM code. The setter
        /// writes value.ToString() without validation or comparison, and VacancyTime and
        /// WarningTime work the same way.
        /// </summary>
        public double HoldTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(this.ProgramaticName + "::UCPTholdTime"));
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue(this.ProgramaticName + "::UCPTholdTime", value.ToString());
            }
        }

        public double VacancyTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(this.ProgramaticName + "::UCPTvacanDelay"));
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue(this.ProgramaticName + "::UCPTvacanDelay", value.ToString());
            }
        }

        public double WarningTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(this.ProgramaticName + "::UCPTwarnTime"));
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue(this.ProgramaticName + "::UCPTwarnTime", value.ToString());
            }
        }

        /// <summary>
        /// Options bit 6 as 1 or 0. Only exactly 1 sets the bit; any other number clears it. Each
        /// assignment re-reads and rewrites the whole options value.
        /// </summary>
        public double OccMode //1 is ocupancy, 0 is vacancy
        {
            get
            {
                return GetOptionsBitStatus(6) ? 1 : 0;
            }
            set
            {
                SetOptionsBit(6, value == 1);
            }
        }

        /// <summary>
        /// Options bit 0, with the same 1-or-0 mapping as OccMode.
        /// </summary>
        public double Persist
        {
            get
            {
                return GetOptionsBitStatus(0) ? 1 : 0;
            }
            set
            {
                SetOptionsBit(0, value == 1);
            }
        }

        /// <summary>
        /// Options bit 8.
        /// </summary>
        public double AutoOff //needs to be on to achieve pacman
        {
            get
            {
                return GetOptionsBitStatus(8) ? 1 : 0;
            }
            set
            {
                SetOptionsBit(8, value == 1);
            }
        }

        /// <summary>
        /// Options bit 9. DemandResponseValue also reads it to choose how GetSNVT_switch converts.
        /// </summary>
        public double DemandResponseType //ignores schedule if on
        {
            get
            {
                return GetOptionsBitStatus(9) ? 1 : 0;
            }
            set
            {
                SetOptionsBit(9, value == 1);
            }
        }

        /// <summary>
        /// Options bit 10.
        /// </summary>
        public double OverrideCommand //ingnores overriddes
        {
            get
            {
                return GetOptionsBitStatus(10) ? 1 : 0;
            }
            set
            {
                SetOptionsBit(10, value == 1);
            } 
        }

        /// <summary>
        /// Options bit 5.
        /// </summary>
        public double AllowFlick
        {
            get
            {
                return GetOptionsBitStatus(5) ? 1 : 0;
            }
            set
            {
                SetOptionsBit(5, value == 1);
            }
        }

        /// <summary>
        /// Parses the space-separated selector into a fixed 16-slot array; slots past the parsed
        /// fields stay 0. Any failure returns 16 zeros, including a non-number or more than 16
        /// fields.
        /// </summary>
        public int[] SwitchSelect
        {
            get
            {
                try
                {
                    string[] s = device.GetVariableValue(this.ProgramaticName + "::UCPTswitchSelector").Split(' ');
                    int[] ints = new int[16];
                    for (int i = 0; i < s.Length; i++)
                    {
                        ints[i] = Convert.ToInt32(s[i]);
                    }
                    return ints;
                }
                catch
                {
                    return new int[16];
                }
            }
            // A value of -1 or lower keeps the device's current entry, so current "1 2 3" with
            // {-1, 5, -1} writes "1 5 3". The array must be at least as long as the device's field
            // list.
            set
            {
                string[] varstr = device.GetVariableValue(this.ProgramaticName + "::UCPTswitchSelector").Split(' ');

                for (int i = 0; i < varstr.Length; i++)
                {
                    if (value[i] > -1 )
                    {
                        varstr[i] = value[i].ToString();
                    }
                }
                device.SetVariableValue(this.ProgramaticName + "::UCPTswitchSelector", string.Join(" ", varstr));
            }
        }

        /// <summary>
        /// Unlike SwitchSelect, the array is sized to the number of fields read, though failure
        /// still returns 16 zeros.
        /// </summary>
        public int[] OccSelect
        {
            get
            {
                try
                {
                    string[] s = device.GetVariableValue(this.ProgramaticName + "::UCPToccSelector").Split(' ');
                    int[] ints = new int[s.Length];
                    for (int i = 0; i < s.Length; i++)
                    {
                        ints[i] = Convert.ToInt32(s[i]);
                    }

                    return ints;
                }
                catch
                {
                    return new int[16];
                }
            }
            // Same merge as SwitchSelect: negative entries keep the current device value.
            set
            {
                string[] varstr = device.GetVariableValue(this.ProgramaticName + "::UCPToccSelector").Split(' ');

                for (int i = 0; i < varstr.Length; i++)
                {
                    if (value[i] > -1)
                    {
                        varstr[i] = value[i].ToString();
                    }
                }
                device.SetVariableValue(this.ProgramaticName + "::UCPToccSelector", string.Join(" ", varstr));
            }
        }

        /// <summary>
        /// "None" maps to "-1", then eight sensors whose EnumString is the zero-based index while
        /// the label is one-based: "0" is shown as "Lux Sensor 1".
        /// </summary>
        private List<GENERIC_ENUM> _LuxSensorList = null; //used for internal storage and operations on the listings for lux sensors
        public List<GENERIC_ENUM> LuxSensorList
        {
            get
            {
                if (this._LuxSensorList == null)
                {
                    this._LuxSensorList = new List<GENERIC_ENUM>();
                    this._LuxSensorList.Add(new GENERIC_ENUM() { DisplayName = "None", EnumString = "-1" });
                    for (int i = 0; i < 8; i++)
                    {
                        this._LuxSensorList.Add(new GENERIC_ENUM() { DisplayName = "Lux Sensor " + (i + 1).ToString(), EnumString = i.ToString() });
                    }
                }
                return this._LuxSensorList;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Matches UCPTlightSenIndex by exact string comparison and returns null when no entry
        /// matches.
        /// </summary>
        public GENERIC_ENUM LuxSensor
        {
            get
            {
                string s = device.GetVariableValue(this.ProgramaticName + "::UCPTlightSenIndex");

                foreach (GENERIC_ENUM el in this.LuxSensorList)
                {
                    if (el.EnumString == s)
                        return el;
                }
                return null;

            }
            set
            {
                device.SetVariableValue(this.ProgramaticName + "::UCPTlightSenIndex", value.EnumString);
            }
        }

        /// <summary>
        /// Writes the same configuration property as LuxSensor, but as an integer; -1 corresponds
        /// to the "None" entry of LuxSensorList.
        /// </summary>
        public int SelectedLuxSensor
        {
            get
            {
                try
                {
                    return Convert.ToInt32(device.GetVariableValue(this.ProgramaticName + "::UCPTlightSenIndex"));
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue(this.ProgramaticName + "::UCPTlightSenIndex", value.ToString());
            }
        }

        /// <summary>
        /// Double conversion with the VAR_COMM fallback, as in HoldTime.
        /// </summary>
        public double LightSetpoint
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(this.ProgramaticName + "::UCPTlightSetp"));
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue(this.ProgramaticName + "::UCPTlightSetp", value.ToString());
            }
        }

        /// <summary>
        /// Same pattern as LightSetpoint, on UCPTlightHyster.
        /// </summary>
        public double LightHysterisis
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(this.ProgramaticName + "::UCPTlightHyster"));
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue(this.ProgramaticName + "::UCPTlightHyster", value.ToString());
            }
        }

        /// <summary>
        /// Each of these flags recomputes DimmingType, which reads the options from the device.
        /// </summary>
        public bool ShowDimmingPid
        {
            get
            {
                return (this.DimmingType.EnumString == "2");
            }
        }

        public bool ShowManDimming
        {
            get
            {
                return (this.DimmingType.EnumString == "1");
            }
        }

        public bool ShowOnOffDimming
        {
            get
            {
                return (this.DimmingType.EnumString == "0");
            }
        }

        /// <summary>
        /// True for continuous PID and on/off dimming, false for manual dimming.
        /// </summary>
        public bool ShowDimmingSetpoint
        {
            get
            {
                return (this.ShowDimmingPid || this.ShowOnOffDimming);
            }
        }

        /// <summary>
        /// ID 0 gives "nvoLghtCmd_1::UCPTpidParameters2".
        /// </summary>
        public string PidVarName
        {
            get
            {
                return GroupOutputName + "::UCPTpidParameters2";
            }
        }

        /// <summary>
        /// The order must match the indexes DimmingType returns: index 0 is "0", index 1 is "1",
        /// index 2 is "2".
        /// </summary>
        private List<GENERIC_ENUM> _DimmingTypeList = null; //used for internal storage and operations on the listings for Dimming Type
        public List<GENERIC_ENUM> DimmingTypeList
        {
            get
            {
                if (this._DimmingTypeList == null)
                {
                    this._DimmingTypeList = new List<GENERIC_ENUM>();
                    this._DimmingTypeList.Add(new GENERIC_ENUM() { DisplayName = "ON/OFF Dimming", EnumString = "0", ToolTip = "The lights will turn on and off based on a setpoint and hysterisis" });
                    this._DimmingTypeList.Add(new GENERIC_ENUM() { DisplayName = "Manual Dimming", EnumString = "1", ToolTip = "The dimming command will come from a wall slider" });
                    this._DimmingTypeList.Add(new GENERIC_ENUM() { DisplayName = "Continuous Dimming", EnumString = "2", ToolTip = "Continuous dimming on a PID loop to maintain a setpoint" });
                }
                return this._DimmingTypeList;
            }
            set
            {
            }
        }

        /// <summary>
        /// Bit 7 is checked first, so it wins as Continuous even if bit 12 is also set. Bit 12
        /// alone means Manual, and neither bit means ON/OFF.
        /// </summary>
        public GENERIC_ENUM DimmingType
        {
            get
            {
                if (GetOptionsBitStatus(7))
                {
                    return this.DimmingTypeList[2];
                }
                if (GetOptionsBitStatus(12))
                {
                    return this.DimmingTypeList[1];
                }
                return this.DimmingTypeList[0];
            }
            set
            {
                // Each SetOptionsBit is its own read and write, so selecting a type costs two
                // device writes. An unknown EnumString changes nothing, yet the Show notifications
                // below are still raised; a null value throws.
                switch (value.EnumString)
                {
                    case "0":
                        SetOptionsBit(7, false);
                        SetOptionsBit(12, false);
                        break;
                    case "1":
                        SetOptionsBit(12, true);
                        SetOptionsBit(7, false);
                        break;
                    case "2":
                        SetOptionsBit(12, false);
                        SetOptionsBit(7, true);
                        break;
                    default:
                        break;
                }
                this.OnPropertyChange("ShowDimmingPid");
                this.OnPropertyChange("ShowManDimming");
                this.OnPropertyChange("ShowOnOffDimming");
                this.OnPropertyChange("ShowDimmingSetpoint");
            }
        }

        #region Bit Operations
        /// <summary>
        /// Reads the option word fresh on every call and queries the wrapper at indx + 1, so
        /// OccMode's index 6 reads position 7.
        /// </summary>
        private bool GetOptionsBitStatus(int indx)
        {
            cSNVT_State_64BitString snvt = new cSNVT_State_64BitString(device.GetVariableValue(this.ProgramaticName + "::UCPTlmoOptions")); //pulling mode values out
            return snvt.GetBit(indx + 1);
        }

        /// <summary>
        /// Re-reads the options before each change. In multi-bit setters such as DimmingType, the
        /// second call builds on whatever the device returns after the first write.
        /// </summary>
        private void SetOptionsBit(int indx, bool val)
        {
            cSNVT_State_64BitString snvt = new cSNVT_State_64BitString(device.GetVariableValue(this.ProgramaticName + "::UCPTlmoOptions")); //pulling mode values out
            snvt.SetBit(indx + 1, val);

            device.SetVariableValue(this.ProgramaticName + "::UCPTlmoOptions", snvt.CombineArray());
        }

        /// <summary>
        /// Uses the group state variable that GetValues keeps on the update list, with the same
        /// indx + 1 shift as the options bits.
        /// </summary>
        private bool GetFlagBitStatus(int indx)
        {
            cSNVT_State_64BitString snvt = new cSNVT_State_64BitString(this.device.GetVariableValue("nvoGroupState_" + (this.EquipmentObjectID + 1).ToString())); //pulling system flags out
            return snvt.GetBit(indx + 1);
        }
        #endregion

        #endregion Live GUI Interface Properties

        #region NVT Connections
        //exposes to the UI variable connections
        private List<cLnsVariable> connectedVar; //this holds the full lns class object of the connected T_Bundle
        /// <summary>
        /// Loads once: it looks up the output variable, loads its targets, and copies each target
        /// into a new cLnsVariable with device and channel names. The empty list is stored before
        /// the lookup, so if the lookup or LoadTargets throws, later reads return that empty list
        /// until the setter clears it.
        /// </summary>
        public List<cLnsVariable> ConnectedVar
        {
            get
            {
                if (connectedVar == null)
                { //if its not loaded yet get the list and load all the sub vars
                    this.connectedVar = new List<cLnsVariable>(); //create the list
                    cLnsVariable hub = this.device.LnsStringCommon.GetNetworkVariable(GroupOutputName); //get a copy of the network variable -- should have the targets
                    hub.LoadTargets(ref this.device.LnsStringCommon); //load up all the targets and connections
                    foreach (cLnsTargetVariable tar in hub.TargetVariables)
                    {
                        //need to convert from a target class to a variable class
                        cLnsVariable var = new cLnsVariable(tar.TargetVariableName, tar.ProgrammaticName, tar.VariableIndex, tar.DeviceHandleVariableIsOn, tar.ChannelHandleDeviceIsOn, tar.Direction, tar.TypeName, tar.Lenght);
                        var.DeviceName = tar.DeviceName;
                        var.ChannelName = tar.ChannelName;
                        this.connectedVar.Add(var);
                        //add it to our list for the UI
                    }
                }

                return this.connectedVar;
            }
            set
            {
                this.connectedVar = null;
            }
        }

        /// <summary>
        /// Not cached: every read asks the device for the output variable again.
        /// </summary>
        public cLnsVariable HubVariable //exposing the selss network connection object
        {
            get
            {
                return this.device.LnsStringCommon.GetNetworkVariable(this.GroupOutputName);

            }
        }

        //exposes to the UI variable connections
        private List<cLnsVariable> connectedDimmerVar; //this holds the full lns class object of the connected T_Bundle
        /// <summary>
        /// Same loading and caching as ConnectedVar, but for the dimmer level input's targets.
        /// </summary>
        public List<cLnsVariable> ConnectedDimmerVar
        {
            get
            {
                if (connectedDimmerVar == null)
                {
                    //if its not loaded yet get the list and load all the sub vars
                    this.connectedDimmerVar = new List<cLnsVariable>(); //create the list
                    cLnsVariable hub = this.device.LnsStringCommon.GetNetworkVariable(this.DimmerControlVarName); //get a copy of the network variable -- should have the targets
                    hub.LoadTargets(ref this.device.LnsStringCommon); //load up all the targets and connections
                    foreach (cLnsTargetVariable tar in hub.TargetVariables)
                    {
                        //need to convert from a target class to a variable class
                        cLnsVariable var = new cLnsVariable(tar.TargetVariableName, tar.ProgrammaticName, tar.VariableIndex, tar.DeviceHandleVariableIsOn, tar.ChannelHandleDeviceIsOn, tar.Direction, tar.TypeName, tar.Lenght);
                        var.DeviceName = tar.DeviceName;
                        var.ChannelName = tar.ChannelName;
                        this.connectedDimmerVar.Add(var);
                        //add it to our list for the UI
                    }
                }

                return this.connectedDimmerVar;
            }
            set
            {
                this.connectedDimmerVar = null;
            }
        }

        
        /// <summary>
        /// Looked up anew on each read, like HubVariable.
        /// </summary>
        public cLnsVariable DimmerHubVariable //exposing the selss network connection object
        {
            get
            {
                return this.device.LnsStringCommon.GetNetworkVariable(this.DimmerControlVarName);

            }
        }
        #endregion NVT Connections

        #region EnOcean Configuration
        /// <summary>
        /// Built once. Its indexes match what EnOceanCmdType returns, and EnumString "0", "1" and
        /// "2" match the setter's cases.
        /// </summary>
        private List<GENERIC_ENUM> _EnOceanCmdTypeList = null; //used for internal storage and operations on the listings for command types
        public List<GENERIC_ENUM> EnOceanCmdTypeList
        {
            get
            {
                if (this._EnOceanCmdTypeList == null)
                {
                    this._EnOceanCmdTypeList = new List<GENERIC_ENUM>();
                    this._EnOceanCmdTypeList.Add(new GENERIC_ENUM() { DisplayName = "Do Not Send", EnumString = "0", ToolTip = "Do not send EnOcean Commands" });
                    this._EnOceanCmdTypeList.Add(new GENERIC_ENUM() { DisplayName = "0x01 Switching", EnumString = "1", ToolTip = "Send EnOcean Switching type commands" });
                    this._EnOceanCmdTypeList.Add(new GENERIC_ENUM() { DisplayName = "0x02 Dimming", EnumString = "2", ToolTip = "Send EnOcean Dimming type commands" });
                }
                return this._EnOceanCmdTypeList;
            }
            set
            {
            }
        }

        /// <summary>
        /// Bit 1 is checked first, so it shows Switching even if bit 2 is also set. Bit 2 alone
        /// means Dimming, and neither means Do Not Send. Bit 3 is written by the setter but never
        /// read here.
        /// </summary>
        public GENERIC_ENUM EnOceanCmdType
        {
            get
            {
                if (GetOptionsBitStatus(1))
                {
                    return this.EnOceanCmdTypeList[1];
                }
                if (GetOptionsBitStatus(2))
                {
                    return this.EnOceanCmdTypeList[2];
                }
                else
                {
                    return this.EnOceanCmdTypeList[0];
                }
            }
            set
            {
                // Switching sets bits 1 and 3, Dimming sets only bit 2, and Do Not Send clears all
                // three, each as a separate device write. Unknown strings change nothing, and
                // unlike DimmingType no property change is raised here.
                switch (value.EnumString)
                {
                    case "0":
                        SetOptionsBit(1, false);
                        SetOptionsBit(2, false);
                        SetOptionsBit(3, false);
                        break;
                    case "1":
                        SetOptionsBit(1, true);
                        SetOptionsBit(2, false);
                        SetOptionsBit(3, true);
                        break;
                    case "2":
                        SetOptionsBit(1, false);
                        SetOptionsBit(2, true);
                        SetOptionsBit(3, false);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion EnOcean Configuration
    }
}
