using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
namespace WpfLnsControlLibrary.EnOcean
{
    /// <summary>
    /// Represents an EnOcean Illumination Sensor
    /// Contains all the configuration information for this function block and its
    /// input network variable(s)
    /// </summary>
    public class EnOceanLuxSensorFb : INotifyPropertyChanged
    {
        #region Class Vars
        /// <summary>
        /// Reference to the hosting Q1 device
        /// </summary>
        public WELVOBEX.cQ1Device device;
        /// <summary>
        /// Flag to propagate update operations to the UI or not
        /// </summary>
        private bool propagateUpdates;
        /// <summary>
        /// the object number for this channel (count - 1)
        /// </summary>
        public int EquipmentObjectID;
        /// <summary>
        /// Collection that contains all the registered EnOcean devices
        /// </summary>
        private ObservableCollection<RegisteredEnOceanDevice> _regEoDevices;
        /// <summary>
        /// List of <see cref="Q1.GENERIC_ENUM"/> object for  the registered EnOcean devices
        /// </summary>
        private List<WELVOBEX.GENERIC_ENUM> _RegisteredEoDevices;
        /// <summary>
        /// <see cref="RegisteredEnOceanDevice"/> object for the EnOcean device associated with this channel
        /// </summary>
        private RegisteredEnOceanDevice _regEoDevice;
        /// <summary>
        /// <see cref="DataScale"/> object
        /// </summary>
        private DataScale varDataScale;
        /// <summary>
        /// List of available <see cref="EnOceanDatafield"/> to choose from
        /// </summary>
        private List<EnOceanDatafield> _AvailableDataFields;
        /// <summary>
        /// <see cref="EnOceanDatafield"/> object for the currently selected data field
        /// </summary>
        private EnOceanDatafield _SelectedDataField;
        /// <summary>
        /// Lon cLnsvariable object for the targeted bound variable
        /// </summary>
        private com.DradaDor.Lon.cLnsVariable connectedVar;
        #endregion Class Vars

        #region Constructors
        /// <summary>
        /// Object Constructor
        /// </summary>
        /// <param name="objectID">Count </param>
        /// <param name="q1Dev"></param>
        /// <param name="regDevList"></param>
        public EnOceanLuxSensorFb(int objectID, WELVOBEX.cQ1Device q1Dev, RegisteredEnOceanDevices regDevList)
        {
            // Each instance subscribes to the device's update event and to the registered-device
            // collection, so the device and the collection keep this object alive while they live.
            EquipmentObjectID = objectID;
            device = q1Dev;
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            _regEoDevices = regDevList;
            _regEoDevices.CollectionChanged += new NotifyCollectionChangedEventHandler(_regEoDevices_CollectionChanged);

            // The list must exist before anything reads SelectedEoDevice, which indexes entries 0
            // and 1 of it.
            MakeRegDeviceList();

            //Get the registered device for this fb
            try
            {
                // Reading SelectedInputType here may read UCPTeoDevIndex from the device the first
                // time. A value of -2 or -1 matches no registered device, so _regEoDevice stays
                // null.
                int fbInputType = SelectedInputType;

                foreach (RegisteredEnOceanDevice d in _regEoDevices)
                {
                    if (d.EquipmentObjectID == fbInputType)
                    {
                        _regEoDevice = d;
                        break;
                    }
                }
            }
            catch { }
        }
        #endregion Constructors

        #region Generic Properties
        /// <summary>
        /// constructs the network variable name
        /// </summary>
        public string VariableProgrammaticName
        {
            get
            {
                // The object number is zero-based and the variable suffix is one-based, so object
                // 0 gives "nvoLux_1".
                return "nvoLux_" + (EquipmentObjectID + 1).ToString();
            }
        }
        /// <summary>
        /// Base name of the function block
        /// </summary>
        public string ProgramaticName
        {
            get
            {
                // Object 0 gives "lightSensor[0]". Configuration properties for this channel are
                // addressed as this name plus "::" and the property name.
                return "lightSensor[" + EquipmentObjectID.ToString() + "]";
            }
        }
        /// <summary>
        /// Display label for the hosting listboxitem
        /// </summary>
        public string ListName
        {
            get
            {
                // SelectedEoDevice never returns null while the list holds its two fixed entries,
                // so the suffix is always the source name.
                return DisplayName + "(" + SelectedEoDevice.DisplayName + ")";
            }
            set { }
        }
        /// <summary>
        /// User editable name, must be acceptable per the GENERAL_NAME regular expression
        /// </summary>
        public string DisplayName
        {
            get
            {
                try
                {
                    // Any failure to find the LonMark object gives an empty name rather than an
                    // exception.
                    return device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name;
                }
                catch { }
                return string.Empty;
            }
            set
            {
                if (DisplayName == value)
                    return;

                string newName = value;
                string msg = "";

                //catch illegal file characters
                if (newName.Contains('.') || newName.Contains('/') || newName.Contains('\\') || newName.Contains(':'))
                {
                    msg = "Names cannot contain any of the illegal characters forward slash(/), back slash(\\), and colon(:).";
                }

                //this first - renaming a variable has to be done in multiple places
                foreach (com.DradaDor.Lon.cLnsVariable variable in device.LnsStringCommon.LnsNetworkVariables)
                {
                    if (newName.Equals(variable.VariableName))
                    {
                        msg = "Name already exist. Rename and try again";
                    }
                }

                if (!string.IsNullOrEmpty(msg))
                {
                    // The alarm window is only constructed here, and the setter returns without
                    // renaming.
                    new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomAlarmWindow(msg);
                    return;
                }

                // The event is logged before the rename so it can still read the old name.
                device.UpdateEvents("Changed FB Name - From:" + device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name + " To:" + newName);

                //Update the name
                com.DradaDor.Lon.cLnsLonMarkObject lonMarkObject = device.LnsStringCommon.GetLonMarkObject(ProgramaticName);
                lonMarkObject.Name = newName;
                device.LnsStringCommon.UpdateLonMarkObjectName(lonMarkObject);

                OnPropertyChange("DisplayName");
                // ListName is built from DisplayName, so it is raised as well.
                OnPropertyChange("ListName");
            }
        }
        #endregion Generic Properties

        #region This channel's Enocean Variables and properties

        #region Data
        /// <summary>
        /// Property update model and signal
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChange(string propertyName)
        {
            // Every property notification also raises Updated with null arguments, so
            // ForcePropChanges raises Updated once per property it names.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            if (Updated != null)
                Updated(this, null);
        }
        /// <summary>
        /// Get the variables as a collective list
        /// </summary>
        public void GetValues()
        {
            //get the data scaling
            varDataScale = new DataScale(device.GetVariableValue(this.ProgramaticName + "::UCPTeoDataScale"));

            //add to the LONWorksCommon update list
            device.LnsStringCommon.AddToUpdateList(VariableProgrammaticName);
            // This is set after the variable is added to the update list and before the forced
            // refresh, so LuxValue notifications start only once values are being polled.
            propagateUpdates = true;
            //and force all the object properties to load
            ForcePropChanges();
        }
        /// <summary>
        /// Cease looking at the NV's
        /// </summary>
        public void StopValues()
        {
            device.LnsStringCommon.RemoveFromUpdateList(VariableProgrammaticName);
            // Once this is cleared, VariableUpdateComplete no longer raises LuxValue.
            propagateUpdates = false;
        }
        /// <summary>
        /// Notify the parent that the displayed properties have changed
        /// </summary>
        public void ForcePropChanges()
        {
            OnPropertyChange("DisplayName");

            OnPropertyChange("ShowEnOceanOptions");
            OnPropertyChange("AvailableDataFields");

            OnPropertyChange("ShowLonOptions");

            OnPropertyChange("OffSetpoint");
            OnPropertyChange("OnSetpoint");
            OnPropertyChange("SendHeartbeat");
            OnPropertyChange("SendThrottle");
            OnPropertyChange("RecvHeartbeat");
        }
        /// <summary>
        /// Event handler flag for Device Update event
        /// </summary>
        public bool ProcessUpdateDeviceEvent = true;
        #endregion Data

        //-3 is start up value
        //-2 is FB value
        //-1 is not used
        //1 to 100 are device indexes
        int _selectedInputType = -3;
        /// <summary>
        /// Registered Device Combo box item source/selected item name pair container object
        /// </summary>
        public List<WELVOBEX.GENERIC_ENUM> RegisteredEoDevices
        {
            get
            {
                return _RegisteredEoDevices;
            }
            set
            { }
        }

        /// <summary>
        /// Combo box item source generation
        /// </summary>
        private void MakeRegDeviceList()
        {
            // A new list is built every time rather than editing the old one, so bindings only see
            // changes through the RegisteredEoDevices notification at the end.
            _RegisteredEoDevices = new List<WELVOBEX.GENERIC_ENUM>();

            // Entry 0 is always the network source ("-2") and entry 1 is always Not Used ("-1").
            // SelectedEoDevice and the collection handler rely on these positions.
            if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
                _RegisteredEoDevices.Add(new WELVOBEX.GENERIC_ENUM() { DisplayName = "Wired Network", EnumString = "-2" });
            else
                _RegisteredEoDevices.Add(new WELVOBEX.GENERIC_ENUM() { DisplayName = "Lon Network", EnumString = "-2" });

            _RegisteredEoDevices.Add(new WELVOBEX.GENERIC_ENUM() { DisplayName = "Not Used", EnumString = "-1" });
            foreach (RegisteredEnOceanDevice d in _regEoDevices)
            {
                // Only devices with one of these six profiles are offered. Their entries carry
                // EquipmentObjectID as text, and all matching elsewhere compares that text.
                if (d.EEPProfile.EEP == "A5-06-01" ||
                    d.EEPProfile.EEP == "A5-06-02" ||
                    d.EEPProfile.EEP == "A5-07-03" ||
                    d.EEPProfile.EEP == "A5-08-01" ||
                    d.EEPProfile.EEP == "A5-08-02" ||
                    d.EEPProfile.EEP == "A5-08-03")
                {
                    // Subscribing lets a rename of the device refresh the combo box text.
                    d.PropertyChanged +=new PropertyChangedEventHandler(dev_PropertyChanged);
                    _RegisteredEoDevices.Add(new WELVOBEX.GENERIC_ENUM() { DisplayName = d.DeviceName, EnumString = d.EquipmentObjectID.ToString() });
                }
            }
            
            OnPropertyChange("RegisteredEoDevices");
        }
        /// <summary>
        /// Catch <see cref="RegisteredEnOceanDevice"/> property changed events and rebuild the list item source if needed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dev_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DeviceName")
            {
                // A copy is iterated because MakeRegDeviceList inside the loop replaces
                // _RegisteredEoDevices.
                foreach (WELVOBEX.GENERIC_ENUM ge in _RegisteredEoDevices.ToList())
                {
                    if (ge.EnumString == (sender as RegisteredEnOceanDevice).EquipmentObjectID.ToString())
                    {
                        if (ge.DisplayName != (sender as RegisteredEnOceanDevice).DeviceName)
                        {
                            ge.DisplayName = (sender as RegisteredEnOceanDevice).DeviceName;
                            // The list is rebuilt and SelectedEoDevice is raised again so the
                            // combo box picks up the new entry object with the new name.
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
        /// Keep track of the RegisteredEoDevices Manager and make changes as needed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _regEoDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    if (Convert.ToInt32(SelectedEoDevice.EnumString) > -1) //bound to eo device
                    {
                        bool existsStill = true;
                        foreach (RegisteredEnOceanDevice d in _regEoDevices)
                        {
                            if (d == _regEoDevice)
                            {
                                existsStill = false;
                                break;
                            }
                        }

                        if (existsStill == true)
                        {
                            SelectedEoDevice = _RegisteredEoDevices[1];
                        }
                    }   
                }
            }
            catch { }
            // The list is rebuilt for every kind of collection change, and SelectedEoDevice is
            // raised so the selection binds to an entry in the new list.
            MakeRegDeviceList();
            OnPropertyChange("SelectedEoDevice");
        }
        /// <summary>
        /// Gets and sets the self
        /// </summary>
        public WELVOBEX.GENERIC_ENUM SelectedEoDevice
        {
            get
            {
                // A bound wireless device wins. Its entry is found by comparing EquipmentObjectID
                // as text.
                if (RegisteredEoDevice != null)
                {
                    foreach (WELVOBEX.GENERIC_ENUM ge in _RegisteredEoDevices)
                    {
                        if (ge.EnumString == RegisteredEoDevice.EquipmentObjectID.ToString())
                        {
                            return ge;
                        }
                    }
                }

                // With no bound device, -1 maps to Not Used. Every other value, including -2, -3
                // and an index whose device is no longer registered, maps to the network entry.
                if (SelectedInputType == -1)
                {
                    return _RegisteredEoDevices[1];
                }
                else
                {
                    return _RegisteredEoDevices[0];
                }
            }
            set
            {
                //No change - already what is wanted
                if (_regEoDevice != null && _regEoDevice.EquipmentObjectID.ToString() == value.EnumString)
                    return;

                // For "-2" and "-1" no device matches, so the binding is cleared and no defaults
                // are written.
                _regEoDevice = null;
                foreach (RegisteredEnOceanDevice d in _regEoDevices)
                {
                    if (d.EquipmentObjectID.ToString() == value.EnumString)
                    {
                        _regEoDevice = d;
                        ConfigEoDevivice();
                        break;
                    }
                }

                // The stored index is written even when no registered device matched, so the
                // controller always holds the chosen entry's number.
                device.SetVariableValue(this.ProgramaticName + "::UCPTeoDevIndex", value.EnumString);
                _selectedInputType = Convert.ToInt32(value.EnumString);

                //update the list of data fields
                UpdateDataFields();

                // Setting ProcessUpdateDeviceEvent to false suppresses DeviceChanged for exactly
                // one set, after which the flag is restored to true.
                if (DeviceChanged != null && ProcessUpdateDeviceEvent)
                {
                    DeviceChanged(this, null);
                }
                else if (!ProcessUpdateDeviceEvent)
                {
                    ProcessUpdateDeviceEvent = true; //reset the event handler flag
                }

                OnPropertyChange("ListName");
                OnPropertyChange("ShowEnOceanOptions");
                OnPropertyChange("ShowLonOptions");
                OnPropertyChange("AvailableDataFields");
                OnPropertyChange("ShowQ1LonOptions");
                OnPropertyChange("ShowNetworkHeartbeatOption");
                OnPropertyChange("ShowNetworkInputHeartbeatOption");
            }
        }
        /// <summary>
        /// When a device is selected, fill in the possible dafault data if any
        /// </summary>
        private void ConfigEoDevivice()
        {
            if (_regEoDevice != null)
            {
                // Every field whose shortcut contains "ILL" in any case writes the scale and bit
                // config, so with several such fields the last one wins. The digital type, button
                // signal and offset are reset to 0, and inv is kept.
                foreach (EnOceanDatafield ed in _regEoDevice.EEPProfile.DataFields)
                {
                    if (ed.Shortcut.ToUpper().Contains("ILL"))
                    {
                        varDataScale.buttonSignal = 0;
                        varDataScale.digitalType = 0;
                        varDataScale.offSet = 0;
                        varDataScale.rangeMax = ed.RangeMax;
                        varDataScale.rangeMin = ed.RangeMin;
                        varDataScale.scaleMax = ed.ScaleMax;
                        varDataScale.scaleMin = ed.ScaleMin;
                        //set the scale string
                        device.SetVariableValue(this.ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());

                        string[] info = new string[2];
                        try
                        {
                            // The bit config is written as "offset size". If reading either value
                            // throws, info[0] stays null and nothing is written.
                            info[0] = ed.Offset.ToString();
                            info[1] = ed.Size.ToString();
                        }
                        catch { }

                        //set the offset and bitfield info only when it is not empty
                        if (!string.IsNullOrEmpty(info[0]))
                        {
                            //set the offset and bitfield info
                            device.SetVariableValue(this.ProgramaticName + "::UCPTeoDataBitConfig", String.Join(" ", info));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Currently selected device for binding purpoues
        /// </summary>
        public RegisteredEnOceanDevice RegisteredEoDevice
        {
            get
            {
                // The bound device is resolved lazily from the stored index and cached. A failure
                // leaves it null, and the lookup is retried on the next read.
                if (_regEoDevice == null && _regEoDevices != null)
                {
                    //Get the registered device for this fb
                    try
                    {
                        int fbInputType = SelectedInputType;

                        foreach (RegisteredEnOceanDevice d in _regEoDevices)
                        {
                            if (d.EquipmentObjectID == fbInputType)
                            {
                                _regEoDevice = d;
                                break;
                            }
                        }
                    }
                    catch { }
                }
                return _regEoDevice;
            }
        }
        /// <summary>
        /// the currently selected bind device indicator
        /// </summary>
        public int SelectedInputType
        {
            get
            {
                if (_selectedInputType == -3)
                {
                    //try to get it
                    try
                    {
                        // A missing or non-numeric stored index falls back to -1 (Not Used).
                        _selectedInputType = Convert.ToInt32(device.GetVariableValue(this.ProgramaticName + "::UCPTeoDevIndex"));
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
        /// Lon variable update complete event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void device_VariableUpdateComplete(object sender, System.EventArgs e)
        {
            if (propagateUpdates)
                OnPropertyChange("LuxValue");
        }
        /// <summary>
        /// the current illumination value
        /// </summary>
        public string LuxValue
        {
            get
            {
                return device.GetVariableValue(VariableProgrammaticName);
            }
        }
        /// <summary>
        /// Visibility control identifier for EnOcean related options
        /// </summary>
        public bool ShowEnOceanOptions
        {
            get
            {
                // True only when the source is a registered wireless device. Both -2 and -1 give
                // false.
                return (Convert.ToInt32(SelectedEoDevice.EnumString) > -1);
            }
        }
        /// <summary>
        /// Visibility control identifier for custom Lon settings
        /// </summary>
        public bool ShowLonOptions
        {
            get
            {
                return (Convert.ToInt32(SelectedEoDevice.EnumString) == -2);
            }
        }
        /// <summary>
        /// Generates and returns the available data fields this channel can use
        /// </summary>
        public List<EnOceanDatafield> AvailableDataFields
        {
            get
            {
                if (_AvailableDataFields == null)
                {
                    // The list is built on first read and afterwards only when UpdateDataFields is
                    // called, for example from the SelectedEoDevice setter.
                    UpdateDataFields();
                }
                return _AvailableDataFields;
            }
        }
        /// <summary>
        /// update the available data fields - typically done when another device is selected
        /// </summary>
        public void UpdateDataFields()
        {
            List<EnOceanDatafield> datafields = new List<EnOceanDatafield>();

            // With no bound device or profile, the list holds only the Not Used entry.
            if(_regEoDevice != null && _regEoDevice.EEPProfile != null)
                foreach (EnOceanDatafield ed in _regEoDevice.EEPProfile.DataFields)
                {
                    if (ed.Shortcut.ToUpper().Contains("ILL"))
                    {
                        datafields.Add(ed);
                    }
                }
            
            //Not used option as First item
            datafields.Insert(0, new EnOceanDatafield() { Description = "Not Used" });
            _AvailableDataFields = datafields;
            
        }
        /// <summary>
        /// Returns and sets the selected data field
        /// </summary>
        public EnOceanDatafield SelectedDataField
        {
            get
            {
                try
                {
                    //If not being set new, figure out what it was
                    if (_SelectedDataField == null)
                    {
                        //data field offset and size
                        string[] values = device.GetVariableValue(this.ProgramaticName + "::UCPTeoDataBitConfig").Split(' ');

                        //data scale settings
                        string[] scaleStrings = varDataScale.ToString().Split(' ');

                        if (AvailableDataFields != null)
                        {
                            foreach (EnOceanDatafield ed in AvailableDataFields.ToList())
                            {
                                if (ed.Description == "Not Used")
                                {
                                    // Not Used matches only when offset, size, digital type and
                                    // button signal are all "0".
                                    if (values[0] == "0" && values[1] == "0" && scaleStrings[0] == "0" && scaleStrings[1] == "0")
                                    {
                                        _SelectedDataField = ed;
                                        break;
                                    }
                                }
                                else if (ed.IsSwitch)
                                {
                                    // Switch fields are identified by button style and button,
                                    // compared against the digital type and button signal, and not
                                    // by bit position.
                                    if (scaleStrings[0] == ed.ButtonStyle.ToString() && scaleStrings[1] == ed.Button.ToString())
                                    {
                                        _SelectedDataField = ed;
                                        break;
                                    }
                                }
                                else
                                {
                                    // Other fields match on offset and size compared as text. The
                                    // first match in list order is taken and cached.
                                    if (values[0] == ed.Offset.ToString())
                                    {
                                        if (values[1] == ed.Size.ToString())
                                        {
                                            _SelectedDataField = ed;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return _SelectedDataField;
                }
                catch { return null; }
            }
            set
            {
                //clean flick out if the registered device is not created yet
                if (_regEoDevice == null)
                    return;
                
                _SelectedDataField = value;
                varDataScale.buttonSignal = 0;
                varDataScale.digitalType = 0;
                varDataScale.offSet = 0;
                // The scale and range are copied from the chosen field, so picking Not Used writes
                // that placeholder's default values.
                varDataScale.rangeMax = _SelectedDataField.RangeMax;
                varDataScale.rangeMin = _SelectedDataField.RangeMin;
                varDataScale.scaleMax = _SelectedDataField.ScaleMax;
                varDataScale.scaleMin = _SelectedDataField.ScaleMin;
                //set the scale string
                device.SetVariableValue(this.ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());

                string[] scaleStrings = new string[2];
                try
                {
                    scaleStrings[0] = _SelectedDataField.Offset.ToString();
                    scaleStrings[1] = _SelectedDataField.Size.ToString();
                }
                catch { }

                //set the offset and bitfield info only when it is not empty
                if (!string.IsNullOrEmpty(scaleStrings[0]))
                {
                    //set the offset and bitfield info
                    device.SetVariableValue(this.ProgramaticName + "::UCPTeoDataBitConfig", String.Join(" ", scaleStrings));
                }

                // The scale fields changed, so the numeric editors are told to reread them.
                OnPropertyChange("MaxValue");
                OnPropertyChange("MinValue");
                OnPropertyChange("OffsetValue");
            }
        }
        /// <summary>
        /// Gets and sets the Max Value
        /// </summary>
        public double MaxValue
        {
            get { return varDataScale.scaleMax; }
            set
            {
                if (value == varDataScale.scaleMax)
                    return;
                varDataScale.scaleMax = value;
                // Each single-field edit rewrites the whole eight-field scale string.
                device.SetVariableValue(this.ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }
        /// <summary>
        /// Gets and sets the Min Value
        /// </summary>
        public double MinValue
        {
            get { return varDataScale.scaleMin; }
            set
            {
                if (value == varDataScale.scaleMin)
                    return;
                varDataScale.scaleMin = value;
                device.SetVariableValue(this.ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }
        /// <summary>
        /// Gets and sets the offset Value
        /// </summary>
        public double OffsetValue
        {
            get { return varDataScale.offSet; }
            set
            {
                if (value == varDataScale.offSet)
                    return;
                varDataScale.offSet = value;
                device.SetVariableValue(this.ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }
        #endregion This channel's Enocean Variables and properties

        #region This channel's Network Variables and properties
        /// <summary>
        /// Gets and sets the Heartbeat value
        /// </summary>
        public double SendHeartbeat
        {
            get
            {
                // Unlike the setpoints, a non-numeric stored value throws here instead of showing
                // the error value.
                return Convert.ToDouble(device.GetVariableValue(VariableProgrammaticName + "::SCPTmaxSendTime"));
            }
            set
            {
                device.SetVariableValue(VariableProgrammaticName + "::SCPTmaxSendTime", value.ToString());
            }
        }
        /// <summary>
        /// Gets and sets the Throttle value
        /// </summary>
        public double SendThrottle
        {
            get
            {
                return Convert.ToDouble(device.GetVariableValue(VariableProgrammaticName + "::SCPTminSendTime"));
            }
            set
            {
                device.SetVariableValue(VariableProgrammaticName + "::SCPTminSendTime", value.ToString());
            }
        }
        /// <summary>
        /// Gets and sets the Heartbeat value
        /// </summary>
        public double RecvHeartbeat
        {
            get
            {
                // Replacing "nvo" with "nvi" gives the input variable name, the same as
                // InputVariableProgrammaticName. For example, "nvoLux_1" becomes "nviLux_1".
                return Convert.ToDouble(device.GetVariableValue(VariableProgrammaticName.Replace("nvo", "nvi") + "::SCPTmaxRcvTime"));
            }
            set
            {
                device.SetVariableValue(VariableProgrammaticName.Replace("nvo", "nvi") + "::SCPTmaxRcvTime", value.ToString());
            }
        }
        /// <summary>
        /// Gets and sets the off setpoint Value
        /// </summary>
        public double OffSetpoint
        {
            get
            {
                try
                {
                    // A read failure shows the error display value instead of throwing to the
                    // binding.
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTlightOffSetp"));
                }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::UCPTlightOffSetp", value.ToString());
            }
        }
        /// <summary>
        /// Gets and sets the on setpoint Value
        /// </summary>
        public double OnSetpoint
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::UCPTlightOnSetp"));
                }
                catch { return ERROR_DISPLAY.VAR_COMM.Value; }
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::UCPTlightOnSetp", value.ToString());
            }
        }
        #endregion This channel's Network Variables and properties

        #region Illumination Sensor properties
        /// <summary>
        /// Proper names dependiong on chanbnel type
        /// </summary>
        public string NameLabel
        {
            get
            {
                if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
                    return "Illumination Sensor Name";
                else
                    return "Functional Block Name";
            }
        }
        /// <summary>
        /// Disallow channels with Automation interface instead
        /// </summary>
        public bool ShowSetpointOptions
        {
            get
            {
                return !(device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER);
            }
        }
        /// <summary>
        /// The bound variable for wired network modules
        /// </summary>
        public List<com.DradaDor.Lon.cLnsVariable> ConnectedVar
        {
            get
            {
                if (connectedVar == null)
                {
                    // Only the first target of the input variable's connection is used. The result
                    // is cached until the setter clears it.
                    com.DradaDor.Lon.cLnsVariable inputVariable = device.LnsStringCommon.GetNetworkVariable(InputVariableProgrammaticName);
                    inputVariable.LoadTargets(ref device.LnsStringCommon);

                    if (inputVariable.TargetVariables.Count > 0)
                    {
                        connectedVar = new com.DradaDor.Lon.cLnsVariable(inputVariable.TargetVariables[0].TargetVariableName, inputVariable.TargetVariables[0].ProgrammaticName, inputVariable.TargetVariables[0].VariableIndex, inputVariable.TargetVariables[0].DeviceHandleVariableIsOn, inputVariable.TargetVariables[0].ChannelHandleDeviceIsOn, inputVariable.TargetVariables[0].Direction, inputVariable.TargetVariables[0].TypeName, inputVariable.TargetVariables[0].Lenght);
                        connectedVar.DeviceName = inputVariable.TargetVariables[0].DeviceName;
                        connectedVar.ChannelName = inputVariable.TargetVariables[0].ChannelName;
                    }
                }
                // With no connection the list holds a single null element rather than being empty.
                return new List<com.DradaDor.Lon.cLnsVariable> { connectedVar };
            }
            set
            {
                // The assigned value is ignored. Any set only clears the cache so the next read
                // reloads the connection.
                this.connectedVar = null;
            }
        }
        /// <summary>
        /// The bound variable for a quantum module
        /// </summary>
        public com.DradaDor.Lon.cLnsVariable HubVariable
        {
            get
            {
                return device.LnsStringCommon.GetNetworkVariable(InputVariableProgrammaticName);
            }
        }
        /// <summary>
        /// Visibility control identifier for custom Q1 Lon settings
        /// </summary>
        public bool ShowQ1LonOptions
        {
            get
            {
                // True only for the network source on the light controller program type.
                return (Convert.ToInt32(SelectedEoDevice.EnumString) == -2) && (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER);
            }
        }
        /// <summary>
        /// proper name of nvi
        /// </summary>
        public string InputVariableProgrammaticName
        {
            get
            {
                return "nviLux_" + (EquipmentObjectID + 1).ToString();
            }
        }
        /// <summary>
        /// Wired network heartbeat option flag
        /// </summary>
        public bool ShowNetworkHeartbeatOption
        {
            get
            {
                return !(device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER);
            }
        }
        /// <summary>
        /// Network input heartbeat option flag
        /// </summary>
        public bool ShowNetworkInputHeartbeatOption
        {
            get
            {
                // On the light controller program type this is always false. Otherwise it is true
                // unless a wireless device is the source.
                if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER) //wired network
                    return !(device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER); //disallow wired network
                else //automation network
                    return !(ShowEnOceanOptions); //there's no hb options for the lon interface
            }
        }
        /// <summary>
        /// output variable heartbeat var name for wired network
        /// </summary>
        public string OutputHeartbeatVarName
        {
            set
            { }
            get
            {
                return VariableProgrammaticName + "::SCPTmaxSendTime";
            }
        }
        /// <summary>
        /// input variable heartbeat var name for wired network
        /// </summary>
        public string InputHeartbeatVarName
        {
            set
            { }
            get
            {
                return InputVariableProgrammaticName + "::SCPTmaxRcvTime";
            }
        }
        #endregion Illumination Sensor properties

        #region Events- PropertyChanged, Updated, DeviceChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;
        public event EventHandler DeviceChanged;
        #endregion Events- PropertyChanged, Updated, DeviceChanged

        #region Local Class
        /// <summary>
        /// Data scaling object
        /// </summary>
        private class DataScale
        {
            public int digitalType = 0; //0 - dim up; 1 - dim down; default 0
            public int buttonSignal = 0; //-1 unpressed; 0 - pressed; default 0
            public double scaleMin = 0;
            public double scaleMax = 0;
            public double rangeMin = 0;
            public double rangeMax = 0;
            public double offSet = 0;
            /// <summary>
            /// The serialized order is digitalType, buttonSignal, scaleMin, scaleMax, rangeMin,
            /// rangeMax, offSet, inv, separated by single spaces, for example "0 0 0 100 0 510 0
            /// 0".
            /// </summary>
            public int inv = 0; //byte flag

            /// <summary>
            /// Parsing constructor
            /// </summary>
            /// <param name="raw">
            /// <see cref="ToString"/> string
            /// </param>
            public DataScale(string raw)
            {
                try
                {
                    // Fewer than eight parts or any non-numeric part sends every field, the int
                    // ones included, to the error display value.
                    string[] values = raw.Split(' ');
                    digitalType = Convert.ToInt32(values[0]);
                    buttonSignal = Convert.ToInt32(values[1]);
                    scaleMin = Convert.ToDouble(values[2]);
                    scaleMax = Convert.ToDouble(values[3]);
                    rangeMin = Convert.ToDouble(values[4]);
                    rangeMax = Convert.ToDouble(values[5]);
                    offSet = Convert.ToDouble(values[6]);
                    inv = Convert.ToInt32(values[7]);
                }
                catch
                {
                    digitalType = ERROR_DISPLAY.VAR_COMM.Value;
                    buttonSignal = ERROR_DISPLAY.VAR_COMM.Value;
                    scaleMin = ERROR_DISPLAY.VAR_COMM.Value;
                    scaleMax = ERROR_DISPLAY.VAR_COMM.Value;
                    rangeMin = ERROR_DISPLAY.VAR_COMM.Value;
                    rangeMax = ERROR_DISPLAY.VAR_COMM.Value;
                    offSet = ERROR_DISPLAY.VAR_COMM.Value;
                    inv = ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            public override string ToString()
            {
                // The numbers are formatted with the current culture, as Convert parses them in
                // the constructor, so the string reads back under the same culture.
                return digitalType.ToString() + " " +
                        buttonSignal.ToString() + " " +
                        scaleMin.ToString() + " " +
                        scaleMax.ToString() + " " +
                        rangeMin.ToString() + " " +
                        rangeMax.ToString() + " " +
                        offSet.ToString() + " " +
                        inv.ToString();
            }
        }
        #endregion Local Class
    }
}
