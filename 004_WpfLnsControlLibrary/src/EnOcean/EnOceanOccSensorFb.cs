/*
 * Binds one occupancy-sensor function block on a device to a view through property-change
 * notifications, reading and writing the block's settings as named device variables. Each block is
 * addressed by EquipmentObjectID, from which the block, output variable and input variable names
 * are built. The selected input source is stored in UCPTeoDevIndex: -2 means the network, -1 means
 * not used, and any other value is the EquipmentObjectID of a registered device whose profile is
 * one of six A5-07 or A5-08 profiles. Picking a registered device also writes its PIR data field's
 * scaling and bit position to the block. GetValues must run before any data-scale property is
 * used, and StopValues ends live value updates.
 */
using com.DradaDor.Lon;
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using WpfLnsControlLibrary.CustomControls.CustomWindows;

namespace WpfLnsControlLibrary.EnOcean
{
    public class EnOceanOccSensorFb : INotifyPropertyChanged
    {

        /// <summary>
        /// Source and sink of every variable read and write here; also raises
        /// VariableUpdateComplete, which drives OccValue notifications.
        /// </summary>
        public cQ1Device device;
        /// <summary>
        /// Set by GetValues and cleared by StopValues; while false, device updates raise no
        /// OccValue notification.
        /// </summary>
        private bool propagateUpdates = false;
        /// <summary>
        /// Zero-based block index. It appears as-is in ProgramaticName and plus one in the variable
        /// names, so 0 gives "occupancySensor[0]" and "nvoOccupancy_1".
        /// </summary>
        public int EquipmentObjectID;
        /// <summary>
        /// Shared list of registered devices passed in by the caller; this class only subscribes to
        /// it and reads it.
        /// </summary>
        private ObservableCollection<RegisteredEnOceanDevice> _regEoDevices;
        /// <summary>
        /// Choice list shown to the user, rebuilt by MakeRegDeviceList. Index 0 is always the
        /// network entry ("-2") and index 1 is always "Not Used" ("-1"); code elsewhere relies on
        /// these two positions.
        /// </summary>
        private List<GENERIC_ENUM> _RegisteredEoDevices;
        /// <summary>
        /// Cached registered device behind the current selection, or null when the network or
        /// not-used is selected or it has not been resolved yet.
        /// </summary>
        private RegisteredEnOceanDevice _regEoDevice;
        /// <summary>
        /// Parsed copy of UCPTeoDataScale. It is only created in GetValues, so ConfigEoDevivice and
        /// InvertDigital depend on GetValues having run first.
        /// </summary>
        private DataScale varDataScale;
        private List<GENERIC_ENUM> _DefaultOptions;
        /// <summary>
        /// Lazy cache of the first binding target of the input variable; cleared through the
        /// ConnectedVar setter.
        /// </summary>
        private cLnsVariable connectedVar;

        public event PropertyChangedEventHandler PropertyChanged;
        public event System.EventHandler Updated;
        public event System.EventHandler DeviceChanged;

        /// <summary>
        /// Every property notification also raises Updated with null arguments, so Updated fires
        /// once per changed property name, for example six times from ForcePropChanges.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));

            if (Updated != null)
                Updated(this, null);
        }

        /// <summary>
        /// Starts live display. It loads the data scale first, registers the output variable for
        /// polling, enables OccValue notifications, then refreshes the listed bindings.
        /// </summary>
        public void GetValues()
        {
            varDataScale = new DataScale(device.GetVariableValue(ProgramaticName + "::UCPTeoDataScale"));
            device.LnsStringCommon.AddToUpdateList(VariableProgrammaticName);
            propagateUpdates = true;
            ForcePropChanges();
        }

        /// <summary>
        /// Reverses GetValues' polling registration; varDataScale is kept, so later data-scale
        /// writes still use the last loaded values.
        /// </summary>
        public void StopValues()
        {
            device.LnsStringCommon.RemoveFromUpdateList(VariableProgrammaticName);
            propagateUpdates = false;
        }

        /// <summary>
        /// Renotifies a fixed set of properties so bindings reread them from the device; properties
        /// not listed here are not refreshed.
        /// </summary>
        public void ForcePropChanges()
        {
            OnPropertyChange("DisplayName");
            OnPropertyChange("ShowEnOceanOptions");
            OnPropertyChange("ShowLonOptions");
            OnPropertyChange("ShowQ1LonOptions");
            OnPropertyChange("SendHeartbeat");
            OnPropertyChange("ReciveHeartbeat");
        }

        /// <summary>
        /// One-shot switch: when false, the next SelectedEoDevice change skips DeviceChanged and
        /// turns the switch back on.
        /// </summary>
        public bool ProcessUpdateDeviceEvent = true;
        /// <summary>
        /// -3 marks "not read yet". SelectedInputType replaces it on first access with the stored
        /// index, or with -1 if that read fails.
        /// </summary>
        private int _selectedInputType = -3;

        /// <summary>
        /// Order matters: the choice list is built before the selection is resolved.
        /// SelectedInputType then reads UCPTeoDevIndex from the device once and caches it. Any
        /// exception during the lookup leaves _regEoDevice null, and RegisteredEoDevice retries
        /// later.
        /// </summary>
        public EnOceanOccSensorFb(int objectID, cQ1Device q1Dev, RegisteredEnOceanDevices regDevList)
        {
            EquipmentObjectID = objectID;
            device = q1Dev;
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            _regEoDevices = regDevList;
            _regEoDevices.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_regEoDevices_CollectionChanged);
            MakeRegDeviceList();

            //Get the selected registered device
            try
            {
                // A value of -2 or -1 matches no registered device, so _regEoDevice stays null for
                // the network and not-used choices.
                int ints = SelectedInputType;
                foreach (RegisteredEnOceanDevice dev in _regEoDevices)
                {
                    if (dev.EquipmentObjectID == ints)
                    {
                        _regEoDevice = dev;
                        break;
                    }
                }
            }
            catch
            {
                //Do nothing
            }
        }

        public string VariableProgrammaticName
        {
            get
            {
                return "nvoOccupancy_" + (EquipmentObjectID + 1).ToString();
            }
        }

        public string ProgramaticName
        {
            get
            {
                return "occupancySensor[" + EquipmentObjectID.ToString() + "]";
            }
        }

        /// <summary>
        /// Combines the block name with the chosen source, for example "Hall(Lon Network)"; the
        /// setter discards any value.
        /// </summary>
        public string ListName
        {
            get
            {
                return DisplayName + "(" + SelectedEoDevice.DisplayName + ")";
            }
            set
            {
                //Not used
            }
        }

        public string DisplayName
        {
            get
            {
                // Any failure looking up the block, such as a missing object, returns an empty
                // name instead of throwing.
                try
                {
                    return device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name;
                }
                catch
                {
                    //Do nothing
                }
                return string.Empty;
            }
            set
            {
                // Assigning the current name does nothing: no validation, event log entry or
                // notification.
                if (DisplayName == value)
                    return;

                string newName = value;
                string error = "";
                // Rejects names holding '.', '/', '\' or ':' anywhere in the string.
                if (newName.Contains('.') || newName.Contains('/') || newName.Contains('\\') || newName.Contains(':'))
                    error = "Names cannot contain any of the illegal characters forward slash(/), back slash(\\), and colon(:).";

                // Also rejects a name equal to any network variable name on the device; the
                // comparison is exact and case-sensitive.
                foreach (cLnsVariable var in device.LnsStringCommon.LnsNetworkVariables)
                {
                    if (newName.Equals(var.VariableName))
                        error = "Name already exist. Rename and try again";
                }

                // On any error an alarm window is opened with the message and the stored name is
                // left unchanged.
                if (!string.IsNullOrEmpty(error))
                {
                    new CustomAlarmWindow(error);
                    return;
                }

                // Logs the old and new names before the rename, so the old name is read while it
                // is still current.
                device.UpdateEvents("Changed FB Name - From:" + device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name + " To:" + newName);
                cLnsLonMarkObject fb = device.LnsStringCommon.GetLonMarkObject(ProgramaticName);
                fb.Name = newName;
                device.LnsStringCommon.UpdateLonMarkObjectName(fb);
                OnPropertyChange("DisplayName");
                OnPropertyChange("ListName");
            }
        }

        public List<WELVOBEX.GENERIC_ENUM> RegisteredEoDevices
        {
            get
            {
                return _RegisteredEoDevices;
            }
            set
            {
                //not used
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch each call, so entries from a previous build are replaced
        /// by new objects. Only devices whose EEP is one of the six listed strings are added, each
        /// as its EquipmentObjectID in text form. The first fixed entry's label depends on the
        /// program type, but its value is always "-2".
        /// </summary>
        private void MakeRegDeviceList()
        {
            _RegisteredEoDevices = new List<GENERIC_ENUM>();
            if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
                _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = "Wired Network", EnumString = "-2" });
            else
                _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = "Lon Network", EnumString = "-2" });
            _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = "Not Used", EnumString = "-1" });

            foreach (RegisteredEnOceanDevice dev in _regEoDevices)
            {
                if (dev.EEPProfile.EEP == "A5-07-01" || dev.EEPProfile.EEP == "A5-07-02" ||
                    dev.EEPProfile.EEP == "A5-07-03" || dev.EEPProfile.EEP == "A5-08-01" ||
                    dev.EEPProfile.EEP == "A5-08-02" || dev.EEPProfile.EEP == "A5-08-03")
                {
                    // Name changes on listed devices are routed to dev_PropertyChanged so the list
                    // labels follow renames.
                    dev.PropertyChanged += dev_PropertyChanged;
                    _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = dev.DeviceName, EnumString = dev.EquipmentObjectID.ToString() });
                }
            }
            OnPropertyChange("RegisteredEoDevices");
        }

        /// <summary>
        /// Reacts only to DeviceName changes. It finds the list entry whose value equals the
        /// sender's EquipmentObjectID and acts only when the label differs. Because
        /// MakeRegDeviceList replaces the entries, SelectedEoDevice and ListName are renotified so
        /// bindings pick up the new objects.
        /// </summary>
        private void dev_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DeviceName")
            {
                // Iterates a copy made by ToList, because MakeRegDeviceList below reassigns the
                // list during the loop.
                foreach (GENERIC_ENUM item in _RegisteredEoDevices.ToList())
                {
                    if (item.EnumString == (sender as RegisteredEnOceanDevice).EquipmentObjectID.ToString())
                    {
                        if (item.DisplayName != (sender as RegisteredEnOceanDevice).DeviceName)
                        {
                            item.DisplayName = (sender as RegisteredEnOceanDevice).DeviceName;
                            MakeRegDeviceList();
                            OnPropertyChange("SelectedEoDevice");
                            OnPropertyChange("ListName");
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// When a device is removed while a registered device is selected, it checks whether the
        /// cached device is still in the collection. If it is gone, the selection is moved to the
        /// "Not Used" entry, which also writes -1 to the device. Any exception, such as a
        /// non-numeric value, is ignored, and the list is rebuilt for every kind of change.
        /// </summary>
        private void _regEoDevices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove &&
                    Convert.ToInt32(SelectedEoDevice.EnumString) > -1)
                {
                    bool sel = true;
                    // if the selected device was removed then set the selection to "Not Used"
                    foreach (RegisteredEnOceanDevice dev in _regEoDevices)
                    {
                        if (dev == _regEoDevice)
                        {
                            sel = false;
                            break;
                        }
                    }
                    if (sel)
                        SelectedEoDevice = _RegisteredEoDevices[1];
                }
            }
            catch
            {
                // Do nothing
            }
            MakeRegDeviceList();
            OnPropertyChange("SelectedEoDevice");
        }

        /// <summary>
        /// The getter prefers the resolved registered device. If that device's ID is no longer in
        /// the list, or none is resolved, it falls back to entry 1 when the stored index is -1 and
        /// otherwise to entry 0, the network entry.
        /// </summary>
        public GENERIC_ENUM SelectedEoDevice
        {
            get
            {
                if (RegisteredEoDevice != null)
                {
                    foreach (GENERIC_ENUM item in _RegisteredEoDevices)
                    {
                        if (item.EnumString == RegisteredEoDevice.EquipmentObjectID.ToString())
                            return item;
                    }
                }
                if (SelectedInputType == -1)
                    return _RegisteredEoDevices[1];

                return _RegisteredEoDevices[0];
            }
            set
            {
                //Check if we need to change
                if (_regEoDevice != null)
                {
                    if (_regEoDevice.EquipmentObjectID.ToString() == value.EnumString)
                        return;
                }

                _regEoDevice = null;
                // A value of "-2" or "-1" matches no registered device, so _regEoDevice stays null
                // and no data-scale configuration is written.
                foreach (RegisteredEnOceanDevice item in _regEoDevices)
                {
                    if (item.EquipmentObjectID.ToString() == value.EnumString)
                    {
                        _regEoDevice = item;
                        ConfigEoDevivice();
                        break;
                    }
                }

                // The index is stored on the device before the local cache changes, so both hold
                // the same value when the notifications below run.
                device.SetVariableValue(ProgramaticName + "::UCPTeoDevIndex", value.EnumString);
                _selectedInputType = Convert.ToInt32(value.EnumString);

                // DeviceChanged fires only when it has subscribers and suppression is off. If
                // suppression is on, this change consumes it and resets the switch.
                if (DeviceChanged != null && ProcessUpdateDeviceEvent)
                    DeviceChanged(this, null);
                else if (!ProcessUpdateDeviceEvent)
                    ProcessUpdateDeviceEvent = true;
                OnPropertyChange("ListName");
                OnPropertyChange("ShowEnOceanOptions");
                OnPropertyChange("ShowLonOptions");
                OnPropertyChange("ShowQ1LonOptions");
                OnPropertyChange("ShowNetworkInputHeartbeatOption");
            }
        }

        /// <summary>
        /// Writes scaling for every data field whose Shortcut contains "PIR" in any case; fields
        /// that do not match are skipped. Button signal, digital type and offset are forced to 0,
        /// the range and scale limits come from the field, and inv is left as it was.
        /// </summary>
        private void ConfigEoDevivice()
        {
            if (_regEoDevice == null)
                return;

            foreach (EnOceanDatafield df in _regEoDevice.EEPProfile.DataFields)
            {
                if (df.Shortcut.ToUpper().Contains("PIR"))
                {
                    varDataScale.buttonSignal = 0;
                    varDataScale.digitalType = 0;
                    varDataScale.offSet = 0;
                    varDataScale.rangeMax = df.RangeMax;
                    varDataScale.rangeMin = df.RangeMin;
                    varDataScale.scaleMax = df.ScaleMax;
                    varDataScale.scaleMin = df.ScaleMin;
                    device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
                    // If reading Offset or Size throws, strings[0] may stay null and the bit
                    // configuration write is skipped. A field with Offset 7 and Size 1 writes "7
                    // 1".
                    string[] strings = new string[2];
                    try
                    {
                        strings[0] = df.Offset.ToString();
                        strings[1] = df.Size.ToString();
                    }
                    catch
                    {
                        //something is null
                    }
                    if (!string.IsNullOrEmpty(strings[0]))
                        device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", string.Join(" ", strings));
                }
            }
        }

        /// <summary>
        /// Lazily resolves the device from the stored index on first use when the constructor could
        /// not. It stays null for -2, -1 or an ID that no longer exists.
        /// </summary>
        public RegisteredEnOceanDevice RegisteredEoDevice
        {
            get
            {
                if (_regEoDevice == null && _regEoDevices != null)
                {
                    try
                    {
                        int ints = SelectedInputType;
                        foreach (RegisteredEnOceanDevice dev in _regEoDevices)
                        {
                            if (dev.EquipmentObjectID == ints)
                            {
                                _regEoDevice = dev;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        //Do nothing
                    }
                }
                return _regEoDevice;
            }
        }

        /// <summary>
        /// Reads UCPTeoDevIndex only once; after that the cached value is returned, and the
        /// SelectedEoDevice setter keeps it current.
        /// </summary>
        public int SelectedInputType
        {
            get
            {
                if (_selectedInputType == -3)
                {
                    try
                    {
                        _selectedInputType = Convert.ToInt32(device.GetVariableValue(ProgramaticName + "::UCPTeoDevIndex"));
                    }
                    catch
                    {
                        _selectedInputType = -1;
                    }
                }
                return _selectedInputType;
            }
        }

        /// <summary>
        /// Called for every variable update on the device, not only this block's variable;
        /// notifications go out only between GetValues and StopValues.
        /// </summary>
        private void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            if (propagateUpdates)
                OnPropertyChange("OccValue");
        }

        /// <summary>
        /// Returns the raw string from the device for the output variable registered in GetValues.
        /// </summary>
        public string OccValue
        {
            get
            {
                return device.GetVariableValue(VariableProgrammaticName);
            }
        }

        /// <summary>
        /// True only when the selection value is zero or more, which means a registered device; a
        /// non-numeric value throws from Convert.
        /// </summary>
        public bool ShowEnOceanOptions
        {
            get
            {
                return Convert.ToInt32(SelectedEoDevice.EnumString) > -1;
            }
        }

        /// <summary>
        /// Exposes the integer inv as a double. The setter converts with banker's rounding (0.6
        /// becomes 1, 0.5 becomes 0, 1.5 becomes 2) and writes the whole data scale back.
        /// </summary>
        public double InvertDigital
        {
            get
            {
                return varDataScale.inv;
            }
            set
            {
                if (value == varDataScale.inv)
                    return;

                varDataScale.inv = Convert.ToInt32(value);
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }

        /// <summary>
        /// Built once and reused, so the same three objects are returned on each call, and
        /// DefaultValue can return one of them by value match.
        /// </summary>
        public List<GENERIC_ENUM> DefaultOptions
        {
            get
            {
                if (_DefaultOptions == null)
                {
                    _DefaultOptions = new List<GENERIC_ENUM>();
                    _DefaultOptions.Add(new GENERIC_ENUM() { DisplayName = "NULL", EnumString = "OC_NUL" });
                    _DefaultOptions.Add(new GENERIC_ENUM() { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" });
                    _DefaultOptions.Add(new GENERIC_ENUM() { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" });
                }

                return _DefaultOptions;
            }
            set
            {
                //Not used
            }
        }

        /// <summary>
        /// Returns the option whose EnumString equals the stored SCPTdefOutput text, or null when
        /// the stored text matches none of the three.
        /// </summary>
        public GENERIC_ENUM DefaultValue
        {
            get
            {
                string ret = device.GetVariableValue(VariableProgrammaticName + "::SCPTdefOutput");
                foreach (GENERIC_ENUM item in DefaultOptions)
                {
                    if (ret == item.EnumString)
                        return item;
                }
                return null;
            }
            set
            {
                device.SetVariableValue(VariableProgrammaticName + "::SCPTdefOutput", value.EnumString);
            }
        }

        /// <summary>
        /// Heartbeat send time on the output variable; text that cannot be parsed shows as
        /// ERROR_DISPLAY.VAR_COMM.Value instead of throwing.
        /// </summary>
        public double SendHeartbeat
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(VariableProgrammaticName + "::SCPTmaxSendTime"));
                }
                catch
                {
                    return global::ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue(VariableProgrammaticName + "::SCPTmaxSendTime", value.ToString());
            }
        }

        /// <summary>
        /// Receive heartbeat on the input variable, named from EquipmentObjectID the same way as
        /// InputVariableProgrammaticName; parse failures return the same error value.
        /// </summary>
        public double ReciveHeartbeat
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue("nviOccupancy_" + (EquipmentObjectID + 1).ToString() + "::SCPTmaxRcvTime"));
                }
                catch
                {
                    return global::ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                device.SetVariableValue("nviOccupancy_" + (EquipmentObjectID + 1).ToString() + "::SCPTmaxRcvTime", value.ToString());
            }
        }

        /// <summary>
        /// True only for the network choice (-2), whatever the program type.
        /// </summary>
        public bool ShowLonOptions
        {
            get
            {
                return Convert.ToInt32(SelectedEoDevice.EnumString) == -2;
            }
        }

        public string NameLabel
        {
            get
            {
                if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
                    return "Occupancy Sensor Name";
                return "Functional Block Name";
            }
        }

        public string SnvtType
        {
            get
            {
                if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
                    return "SNVT_occupancy";
                return "";
            }
        }

        public bool IsFormatedText
        {
            get
            {
                return device.WhatProgramType != FB_NAMES.ELLALIX_LIGHT_CONTROLLER;
            }
        }

        /// <summary>
        /// Loads the input variable's binding targets and copies the first target into a new
        /// variable object. When there are no targets the cache stays null, the next call tries
        /// again, and the returned list holds one null entry. Assigning any value clears the cache.
        /// </summary>
        public List<cLnsVariable> ConnectedVar
        {
            get
            {
                if (connectedVar == null)
                {
                    cLnsVariable var = device.LnsStringCommon.GetNetworkVariable(InputVariableProgrammaticName);
                    var.LoadTargets(ref device.LnsStringCommon);
                    if (var.TargetVariables.Count > 0)
                    {
                        connectedVar = new cLnsVariable(var.TargetVariables[0].TargetVariableName, var.TargetVariables[0].ProgrammaticName, var.TargetVariables[0].VariableIndex, var.TargetVariables[0].DeviceHandleVariableIsOn, var.TargetVariables[0].ChannelHandleDeviceIsOn, var.TargetVariables[0].Direction, var.TargetVariables[0].TypeName, var.TargetVariables[0].Lenght);
                        connectedVar.DeviceName = var.TargetVariables[0].DeviceName;
                        connectedVar.ChannelName = var.TargetVariables[0].ChannelName;
                    }
                }
                return new List<cLnsVariable>() { connectedVar };
            }
            set
            {
                connectedVar = null;
            }
        }

        /// <summary>
        /// Looked up anew on each call, with no caching, unlike ConnectedVar.
        /// </summary>
        public cLnsVariable HubVariable
        {
            get
            {
                return device.LnsStringCommon.GetNetworkVariable(InputVariableProgrammaticName);
            }
        }

        /// <summary>
        /// Narrower than ShowLonOptions: it also requires the light-controller program type.
        /// </summary>
        public bool ShowQ1LonOptions
        {
            get
            {
                return Convert.ToInt32(SelectedEoDevice.EnumString) == -2 && device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER;
            }
        }

        public string InputVariableProgrammaticName
        {
            get
            {
                return "nviOccupancy_" + (EquipmentObjectID + 1).ToString();
            }
        }
        /// <summary>
        /// Depends only on the program type, not on the current selection.
        /// </summary>
        public bool ShowNetworkHeartbeatOption
        {
            get
            {
                return device.WhatProgramType != FB_NAMES.ELLALIX_LIGHT_CONTROLLER;
            }
        }

        /// <summary>
        /// For the light-controller type this always yields false. For other types it is shown
        /// whenever the selection is the network or not-used.
        /// </summary>
        public bool ShowNetworkInputHeartbeatOption
        {
            get
            {
                if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
                    return device.WhatProgramType != FB_NAMES.ELLALIX_LIGHT_CONTROLLER;
                else
                    return !ShowEnOceanOptions;
            }
        }



        /// <summary>
        /// Same variable path that SendHeartbeat reads and writes; assignments are ignored.
        /// </summary>
        public string OutputHeartbeatVarName
        {
            get
            {
                return VariableProgrammaticName + "::SCPTmaxSendTime";
            }
            set { }
        }
        /// <summary>
        /// Same variable path that ReciveHeartbeat reads and writes; assignments are ignored.
        /// </summary>
        public string InputHeartbeatVarName
        {
            get
            {
                return InputVariableProgrammaticName + "::SCPTmaxRcvTime";
            }
            set { }
        }

        /// <summary>
        /// Holds eight space-separated values in a fixed order: digital type, button signal, scale
        /// min, scale max, range min, range max, offset, invert. "1 0 0 100 0 255 0 1" parses to
        /// scaleMax 100, rangeMax 255 and inv 1.
        /// </summary>
        private class DataScale
        {
            public DataScale(string raw)
            {
                // A null string, fewer than eight parts or any value that cannot be parsed sets
                // every field to the error value, including fields already parsed.
                try
                {
                    string[] vals = raw.Split(' ');
                    digitalType = Convert.ToInt32(vals[0]);
                    buttonSignal = Convert.ToInt32(vals[1]);
                    scaleMin = Convert.ToDouble(vals[2]);
                    scaleMax = Convert.ToDouble(vals[3]);
                    rangeMin = Convert.ToDouble(vals[4]);
                    rangeMax = Convert.ToDouble(vals[5]);
                    offSet = Convert.ToDouble(vals[6]);
                    inv = Convert.ToInt32(vals[7]);
                }
                catch
                {
                    digitalType = global::ERROR_DISPLAY.VAR_COMM.Value;
                    buttonSignal = global::ERROR_DISPLAY.VAR_COMM.Value;
                    scaleMin = global::ERROR_DISPLAY.VAR_COMM.Value;
                    scaleMax = global::ERROR_DISPLAY.VAR_COMM.Value;
                    rangeMin = global::ERROR_DISPLAY.VAR_COMM.Value;
                    rangeMax = global::ERROR_DISPLAY.VAR_COMM.Value;
                    offSet = global::ERROR_DISPLAY.VAR_COMM.Value;
                    inv = global::ERROR_DISPLAY.VAR_COMM.Value;
                }
            }

            public int digitalType;
            public int buttonSignal;
            public double scaleMin;
            public double scaleMax;
            public double rangeMin;
            public double rangeMax;
            public double offSet;
            public int inv;

            /// <summary>
            /// Writes the fields in the same order the constructor reads them, so a parsed value is
            /// written back with the same layout.
            /// </summary>
            public override string ToString()
            {
                return digitalType.ToString() + " " + buttonSignal.ToString() + " " + scaleMin.ToString() + " " + scaleMax.ToString() + " " + rangeMin.ToString() + " " + rangeMax.ToString() + " " + offSet.ToString() + " " + inv.ToString();
            }
        }
    }
}
