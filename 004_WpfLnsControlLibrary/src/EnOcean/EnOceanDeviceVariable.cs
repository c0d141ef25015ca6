/*
 * Wraps one output network variable of a device as a bindable view model: it builds the variable's
 * name from its index and equipment ID, reads and writes the variable and its configuration
 * properties through the device, and raises change notifications so bound controls refresh. Its
 * configuration lives in two device-side strings, a two-number bit configuration and an
 * eight-number data scale. GetValues parses the data scale into a cached DataScale; the setters
 * edit that cache in place and write the whole string back. The selected data field is found
 * lazily by matching those strings against the profile's data fields, with a "Not Used" entry
 * listed first. Other members rename the variable, pick a network type for it and expose its
 * default output value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using com.DradaDor.Lon;
using WELVOBEX;
using System.Windows;

namespace WpfLnsControlLibrary.EnOcean
{
    /// <summary>
    /// Each instance stands for one output, addressed on the device by ProgramaticName; every
    /// property key is that name plus "::" and a property name.
    /// </summary>
    public class EnOceanDeviceVariable : INotifyPropertyChanged
    {

        /// <summary>
        /// Owning device; every read and write goes through it, and the constructor subscribes to
        /// its VariableUpdateComplete event.
        /// </summary>
        public WELVOBEX.cQ1Device device;
        /// <summary>
        /// Zero-based; ProgramaticName adds one.
        /// </summary>
        public int VariableIndex;
        /// <summary>
        /// Parent function block whose DeviceIsKeyCard and DeviceIsSwitch flags drive the Show*
        /// properties and the type choices.
        /// </summary>
        public EnOceanDeviceFb EnOceanFb;
        /// <summary>
        /// Gate for the device update handler: set by GetValues, cleared by StopValues, so Value
        /// notifications flow only between those calls.
        /// </summary>
        bool propagateUpdates = false;
        /// <summary>
        /// Cached parse of the UCPTeoDataScale property. It stays null until GetValues runs, so the
        /// scale-based getters and setters depend on that call.
        /// </summary>
        DataScale varDataScale;
        EnOceanProfile _EEPProfile;
        /// <summary>
        /// Zero-based like VariableIndex; ProgramaticName adds one.
        /// </summary>
        public int EquipmentObjectID;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised with null args alongside every PropertyChanged, so listeners hear about any
        /// change without a property name.
        /// </summary>
        public event EventHandler Updated;
        /// <summary>
        /// Raised by SetDataField after a new data field is written, unless
        /// AllowDataFieldChangeEvent was cleared.
        /// </summary>
        public event EventHandler ChangedDataField;
        /// <summary>
        /// Raises PropertyChanged for the given name and then Updated, whenever each has
        /// subscribers.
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
        /// One-shot suppression: a caller sets it false before a data field change to skip one
        /// ChangedDataField event, and SetDataField sets it back to true at the end of every call
        /// that gets past its early returns.
        /// </summary>
        public bool AllowDataFieldChangeEvent = true;

        /// <summary>
        /// EnumString values are compared with the digitalType number in the data scale; "0" (Not
        /// Used) also makes the SwitchType setter write a zeroed configuration.
        /// </summary>
        List<GENERIC_ENUM> _SwitchTypes = new List<GENERIC_ENUM>() 
            {new GENERIC_ENUM(){  DisplayName = "Not Used", EnumString = "0"}, 
            new GENERIC_ENUM(){  DisplayName = "Rocker", EnumString = "64"},   
            new GENERIC_ENUM(){  DisplayName = "Toggle", EnumString = "32"},
            new GENERIC_ENUM(){  DisplayName = "Momentary", EnumString = "16"},
            new GENERIC_ENUM(){  DisplayName = "Dimming", EnumString = "8"}};

        /// <summary>
        /// EnumString values are compared with the buttonSignal number in the data scale by
        /// ButtonInstance.
        /// </summary>
        List<GENERIC_ENUM> _ButtonInstances = new List<GENERIC_ENUM>() 
            {new GENERIC_ENUM(){  DisplayName = "Not Used", EnumString = "0"}, 
            new GENERIC_ENUM(){  DisplayName = "AO", EnumString = "16"},   
            new GENERIC_ENUM(){  DisplayName = "AI", EnumString = "32"},
            new GENERIC_ENUM(){  DisplayName = "BO", EnumString = "64"},
            new GENERIC_ENUM(){  DisplayName = "BI", EnumString = "128"}};

        /// <summary>
        /// Also compared with buttonSignal, so button and rocker choices share that one slot in the
        /// data scale.
        /// </summary>
        List<GENERIC_ENUM> _RockerInstances = new List<GENERIC_ENUM>() 
            {new GENERIC_ENUM(){  DisplayName = "Not Used", EnumString = "0"}, 
            new GENERIC_ENUM(){  DisplayName = "Rocker A", EnumString = "8"},   
            new GENERIC_ENUM(){  DisplayName = "Rocker B", EnumString = "4"}};

        /// <summary>
        /// Stores the identity of the output and subscribes to device updates; it reads nothing
        /// from the device, so the data scale cache stays empty until GetValues.
        /// </summary>
        public EnOceanDeviceVariable(EnOceanDeviceFb sender, EnOceanProfile eep, int objectID, cQ1Device q1Dev, int varIndx)
        {
            EnOceanFb = sender;
            _EEPProfile = eep;
            EquipmentObjectID = objectID;
            device = q1Dev;
            VariableIndex = varIndx;
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
        }

        /// <summary>
        /// Raises notifications for seventeen display properties so bindings re-read them from the
        /// device and cache; each one also raises Updated.
        /// </summary>
        public void ForcePropChanges()
        {
            OnPropertyChange("DisplayName");
            OnPropertyChange("AvailableDataFields");
            OnPropertyChange("SelectedDataField");
            OnPropertyChange("InvertDigital");
            OnPropertyChange("DimmingModeDelay");
            OnPropertyChange("DimmingRampDelay");
            OnPropertyChange("ShowEnum");
            OnPropertyChange("ShowSwitchTypes");
            OnPropertyChange("ShowAnalogSignalPicker");
            OnPropertyChange("ShowRockerOptions");
            OnPropertyChange("ShowButtonOptions");
            OnPropertyChange("ShowDimmingOptions");
            OnPropertyChange("ShowInvertDigital");
            OnPropertyChange("MaxValue");
            OnPropertyChange("MinValue");
            OnPropertyChange("OffsetValue");
            OnPropertyChange("DefaultValue");
        }

        /// <summary>
        /// Parses the data scale before enabling updates, so the cache is in place before the first
        /// Value notification. The add/remove pair with StopValues controls whether this variable
        /// is polled.
        /// </summary>
        public void GetValues()
        {
            varDataScale = new DataScale(device.GetVariableValue(ProgramaticName + "::UCPTeoDataScale"));
            device.LnsStringCommon.AddToUpdateList(ProgramaticName);
            propagateUpdates = true;
        }

        /// <summary>
        /// Takes the variable off the update list; later device update events no longer raise
        /// Value.
        /// </summary>
        public void StopValues()
        {
            device.LnsStringCommon.RemoveFromUpdateList(ProgramaticName);
            propagateUpdates = false;
        }

        /// <summary>
        /// Fires for any completed update on the device, not only this variable, so Value is
        /// re-announced on every device update while enabled.
        /// </summary>
        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            if (propagateUpdates)
            {
                OnPropertyChange("Value");
            }
        }

        
        /// <summary>
        /// Read straight from the device on each access; nothing is cached here.
        /// </summary>
        public string Value
        {
            get
            {
                return device.GetVariableValue(ProgramaticName);
            }
        }

        /// <summary>
        /// Setting a profile announces AvailableDataFields but does not rebuild the cached list;
        /// UpdateDataFields does that.
        /// </summary>
        public EnOceanProfile EEPProfile
        {
            set
            {
                _EEPProfile = value;
                OnPropertyChange("AvailableDataFields");
            }
            get
            {
                return _EEPProfile;
            }
        }


        /// <summary>
        /// Example: VariableIndex 0 and EquipmentObjectID 2 give "nvoEOSoutput1_3".
        /// </summary>
        public string ProgramaticName
        {
            get
            {
                return "nvoEOSoutput" + (VariableIndex + 1) + "_" + (EquipmentObjectID + 1);
            }
        }

        /// <summary>
        /// Any failure while looking up the variable gives an empty name. The setter ignores input;
        /// renaming goes through SetNvName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                try
                {
                    return device.LnsStringCommon.GetNetworkVariable(ProgramaticName).VariableName;
                }
                catch { }
                return string.Empty;
            }
            set { }
        }

        /// <summary>
        /// Validates the new name, reports the first problem found in an alarm window and stops,
        /// otherwise logs the change and renames. newName must be non-empty because the
        /// first-character check calls Substring(0, 1).
        /// </summary>
        public void SetNvName(string newName)
        {
            string inputName = newName;

            string errorTypeString = "";

            // Rejects a leading digit, as judged by IsNum, and any of space, dot, slash,
            // backslash, colon or comma.
            if (new WELVOBEX.cCommon().IsNum((inputName.Substring(0, 1))) ||
            inputName.Contains(' ') ||
            inputName.Contains('.') ||
            inputName.Contains('/') ||
            inputName.Contains('\\') ||
            inputName.Contains(':') ||
            inputName.Contains(','))
            {
                errorTypeString = "Variable names cannot start with a number or contain any of the illegal characters forward slash(/), back slash(\\), dot(.), colon(:), comma(,), and whitespace( ).";
            }

            // Case-sensitive exact match against every network variable on the device, including
            // this one, so re-entering the current name is reported as a duplicate. A duplicate
            // message replaces a character-rule message.
            foreach (cLnsVariable v in device.LnsStringCommon.LnsNetworkVariables)
            {
                if (inputName.Equals(v.VariableName))
                {
                    errorTypeString = "Variable name already exist. Rename and try again";
                }
            }
            if (!string.IsNullOrEmpty(errorTypeString))
            {
                new CustomControls.CustomWindows.CustomAlarmWindow(errorTypeString);
                return;
            }

            // Logged before the rename so the old name can still be read from the device.
            device.UpdateEvents("Changed Point Name - From:" + device.LnsStringCommon.GetNetworkVariable(ProgramaticName).VariableName + " To:" + inputName);
            device.LnsStringCommon.UpdateVariablePublicName(ProgramaticName, inputName);
        }

        /// <summary>
        /// Lazily matched value behind SelectedDataField; SetDataField and SetKeyCardDataField set
        /// or clear it.
        /// </summary>
        EnOceanDatafield _SelectedDataField = null;
        /// <summary>
        /// When nothing is cached, the first available field matching the device configuration
        /// wins. "Not Used" needs bit config "0 0" and the first two scale numbers at 0; switch
        /// fields match digitalType and buttonSignal to ButtonStyle and Button; other fields match
        /// bit config "Offset Size", e.g. "8 4" picks the field with Offset 8 and Size 4.
        /// </summary>
        public EnOceanDatafield SelectedDataField
        {
            get
            {
                try
                {
                    if (_SelectedDataField == null)
                    {
                        // The bit config string is "offset size"; varatts[0] is the offset and
                        // varatts[1] the size.
                        string[] varatts = device.GetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig").Split(' ');
                        // Uses the cached scale from GetValues rather than re-reading the device;
                        // before GetValues this throws and the getter returns null.
                        string[] varScale = varDataScale.ToString().Split(' ');

                        if (AvailableDataFields != null)
                        {
                            foreach (EnOceanDatafield e in AvailableDataFields.ToList())
                            {
                                if (e.Description == "Not Used")
                                {
                                    if (varatts[0] == "0" && varatts[1] == "0" && varScale[0] == "0" && varScale[1] == "0")
                                    {
                                        _SelectedDataField = e;
                                        break;
                                    }
                                }
                                else if (e.IsSwitch)
                                {
                                    if (varScale[0] == e.ButtonStyle.ToString() && varScale[1] == e.Button.ToString())
                                    {
                                        _SelectedDataField = e;
                                        break;
                                    }
                                }
                                else if (varatts[0] == e.Offset.ToString())
                                {
                                    if (varatts[1] == e.Size.ToString())
                                    {
                                        _SelectedDataField = e;
                                        break;
                                    }
                                }

                            }
                        }
                    }
                    // With no match the cache stays null, so the search runs again on the next
                    // read.
                    return _SelectedDataField;
                }
                catch
                { }
                // Reached when the device value has too few parts or any other step throws.
                return null;

            }
            set { SetDataField(value); }
        }

        /// <summary>
        /// Finds the selected field by reference in AvailableDataFields. A miss (-1) or any
        /// exception gives 0, the "Not Used" entry.
        /// </summary>
        public int DataFieldIndex
        {
            get
            {
                try
                {
                    return Math.Max(AvailableDataFields.ToList().FindIndex(s => s == SelectedDataField), 0);
                }
                catch
                {
                    return 0;
                }
            }

        }
        
        /// <summary>
        /// Built on first read of AvailableDataFields; rebuilt only by UpdateDataFields.
        /// </summary>
        List<EnOceanDatafield> _AvailableDataFields = null;
        public List<EnOceanDatafield> AvailableDataFields
        {
            get
            {
                if (_AvailableDataFields == null)
                {
                    UpdateDataFields();
                }
                return _AvailableDataFields;
            }
        }
        
        /// <summary>
        /// ToList copies the profile's fields, so inserting the placeholder does not change the
        /// profile. Without a profile the list holds only "Not Used". Each rebuild makes a new "Not
        /// Used" object.
        /// </summary>
        public void UpdateDataFields()
        {
            List<EnOceanDatafield> avDataFieldsTemp = new List<EnOceanDatafield>();
            if (EEPProfile != null)
            {
                avDataFieldsTemp = EEPProfile.DataFields.ToList();
            }
            avDataFieldsTemp.Insert(0, new EnOceanDatafield() { Description = "Not Used" });
            _AvailableDataFields = avDataFieldsTemp;
        }

        /// <summary>
        /// Writes a zero bit config and a fixed scale string straight to the device for a key card
        /// output. The cached varDataScale is not changed here, and the cleared _SelectedDataField
        /// is re-matched against that cache on its next read.
        /// </summary>
        public void SetKeyCardDataField()
        {
            device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
            string[] scaleData = new string[8];
            try
            {
                scaleData[0] = "128";
                scaleData[1] = "64";
                scaleData[2] = "0";
                scaleData[3] = "0";
                scaleData[4] = "0";
                scaleData[5] = "0";
                scaleData[6] = "0";
                scaleData[7] = "0";
            }
            catch { }
            if (!string.IsNullOrEmpty(scaleData[2]))
            {
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", String.Join(" ", scaleData));
            }
            _SelectedDataField = null;
        }

        /// <summary>
        /// Writes the device configuration for the chosen field in one of three ways, then caches
        /// the field and announces the dependent properties. A null field is ignored.
        /// </summary>
        public void SetDataField(EnOceanDatafield dataField)
        {
            if (dataField == null)
                return;

            // Fields count as the same when their Description matches; re-selecting the current
            // field does nothing unless ForceOff asks for a reset.
            if (SelectedDataField != null)
                if (dataField.Description == SelectedDataField.Description && !dataField.ForceOff)
                    return;

            // ForceOff zeroes the bit config and all eight scale numbers, the same state the "Not
            // Used" match looks for.
            if (dataField.ForceOff)
            {
                //varatts
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
                //varscale
                varDataScale.digitalType = 0;
                varDataScale.buttonSignal = 0;
                varDataScale.scaleMin = 0;
                varDataScale.scaleMax = 0;
                varDataScale.rangeMin = 0;
                varDataScale.rangeMax = 0;
                varDataScale.offSet = 0;
                varDataScale.inv = 0;
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());

            }
            else if (dataField.IsSwitch)
            {
                //varatts
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
                //varscale
                varDataScale.digitalType = dataField.ButtonStyle;
                // Switch fields keep the bit config at zero and are identified only by digitalType
                // (ButtonStyle) and buttonSignal (Button), the pair SelectedDataField matches on.
                varDataScale.buttonSignal = dataField.Button;
                varDataScale.scaleMin = 0;
                varDataScale.scaleMax = 0;
                varDataScale.rangeMin = 0;
                varDataScale.rangeMax = 0;
                varDataScale.offSet = 0;
                varDataScale.inv = 0;
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
            else
            {
                // Data fields are located by bit offset and size; e.g. Offset 16 and Size 8 are
                // written as "16 8".
                string[] dataBits = new string[2];
                try
                {
                    dataBits[0] = dataField.Offset.ToString();
                    dataBits[1] = dataField.Size.ToString();
                }
                catch { }
                if (!string.IsNullOrEmpty(dataBits[0]))
                {
                    device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", String.Join(" ", dataBits));
                }
                // Fields with enum entries are marked with digitalType 4 and carry no scale; other
                // fields copy ScaleMin, ScaleMax, RangeMin and RangeMax from the field. Offset and
                // inversion go back to 0 in both cases.
                if (dataField.Enums != null && dataField.Enums.Count > 0)
                {
                    varDataScale.digitalType = 4;
                    varDataScale.buttonSignal = 0;
                    varDataScale.scaleMin = 0;
                    varDataScale.scaleMax = 0;
                    varDataScale.rangeMin = 0;
                    varDataScale.rangeMax = 0;
                    varDataScale.offSet = 0;
                    varDataScale.inv = 0;
                }
                else
                {
                    varDataScale.digitalType = 0;
                    varDataScale.buttonSignal = 0;
                    varDataScale.scaleMin = dataField.ScaleMin;
                    varDataScale.scaleMax = dataField.ScaleMax;
                    varDataScale.rangeMin = dataField.RangeMin;
                    varDataScale.rangeMax = dataField.RangeMax;
                    varDataScale.offSet = 0;
                    varDataScale.inv = 0;

                }

                // The whole eight-number string is written once after the cache is filled.
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }

            // Caching the field here means the next SelectedDataField read returns it without
            // matching against the device.
            _SelectedDataField = dataField;
            OnPropertyChange("SwitchType");
            OnPropertyChange("ButtonInstance");
            OnPropertyChange("RockerInstance");
            OnPropertyChange("InvertDigital");
            OnPropertyChange("MaxValue");
            OnPropertyChange("MinValue");
            OnPropertyChange("OffsetValue");
            OnPropertyChange("ShowAnalogSignalPicker");
            OnPropertyChange("ShowOffsetValue");
            OnPropertyChange("ShowDimmingOptions");
            OnPropertyChange("ShowEnum");
            OnPropertyChange("ShowInvertDigital");

            // The flag is reset after the check, so a suppression covers only this call.
            if (ChangedDataField != null && AllowDataFieldChangeEvent)
            {
                ChangedDataField(this, null);
            }
            AllowDataFieldChangeEvent = true;
        }

        #region switching properties


        /// <summary>
        /// Maps the cached digitalType to a switch type entry; e.g. 8 gives "Dimming". Values not
        /// in the list, such as 4 for enum fields, and a missing cache give the "Not Used" entry.
        /// </summary>
        public GENERIC_ENUM SwitchType
        {
            get
            {
                try
                {
                    foreach (GENERIC_ENUM g in SwitchTypes)
                    {
                        if (g.EnumString == varDataScale.digitalType.ToString())
                        {
                            return g;
                        }
                    }
                }
                catch { }
                return SwitchTypes[0];
            }
            // Changes only the cache for a non-zero type and resets the button signal; the device
            // is written for such a type only when a button or rocker instance is chosen
            // afterwards. Choosing "Not Used" writes the zeroed state at once.
            set
            {
                varDataScale.digitalType = Convert.ToInt32(value.EnumString);
                varDataScale.buttonSignal = 0;
                if (value.EnumString == "0")
                {
                    device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
                    device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
                }
                OnPropertyChange("ButtonInstance");
                OnPropertyChange("RockerInstance");
                OnPropertyChange("ShowButtonOptions");
                OnPropertyChange("ShowRockerOptions");
                OnPropertyChange("ShowAnalogSignalPicker");
                OnPropertyChange("ShowSwitchTypes");
                OnPropertyChange("ShowInvertDigital");
                OnPropertyChange("ShowDimmingOptions");

            }
        }

    

        /// <summary>
        /// Maps the cached buttonSignal to a button entry; with no match it returns the first
        /// switch type entry, which is "Not Used".
        /// </summary>
        public GENERIC_ENUM ButtonInstance
        {
            get
            {
                try
                {
                    foreach (GENERIC_ENUM g in _ButtonInstances)
                    {
                        if (g.EnumString == varDataScale.buttonSignal.ToString())
                        {
                            return g;
                        }
                    }
                }
                catch { }
                return SwitchTypes[0];
            }
            // Ignored while the switch type is "Not Used". Otherwise it writes a zero bit config
            // and the scale with this signal and the current switch type.
            set
            {
                if (SwitchType.EnumString == "0")
                {
                    return;
                }
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
                varDataScale.buttonSignal = Convert.ToInt32(value.EnumString);
                varDataScale.digitalType = Convert.ToInt32(SwitchType.EnumString);
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }

        /// <summary>
        /// Reads the same buttonSignal slot as ButtonInstance, so a rocker value such as 8 shows as
        /// "Rocker A" here and finds no button entry there.
        /// </summary>
        public GENERIC_ENUM RockerInstance
        {
            get
            {
                try
                {
                    foreach (GENERIC_ENUM g in _RockerInstances)
                    {
                        if (g.EnumString == varDataScale.buttonSignal.ToString())
                        {
                            return g;
                        }
                    }
                }
                catch { }
                return SwitchTypes[0];
            }
            // Same rules as the ButtonInstance setter: no effect while the switch type is "Not
            // Used", otherwise bit config "0 0" and the scale are written.
            set
            {
                if (SwitchType.EnumString == "0")
                {
                    return;
                }
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", "0 0");
                varDataScale.buttonSignal = Convert.ToInt32(value.EnumString);
                varDataScale.digitalType = Convert.ToInt32(SwitchType.EnumString);
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }
        
        /// <summary>
        /// Exposed as double but stored as an int; Convert.ToInt32 rounds half to even, so 0.5 is
        /// stored as 0 and 1.5 as 2. An unchanged value skips the device write.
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
        /// An unchanged value skips the device write; any other value rewrites the whole scale
        /// string.
        /// </summary>
        public double OffsetValue
        {
            get
            {
                return varDataScale.offSet;
            }
            set
            {
                if (value == varDataScale.offSet)
                    return;
                varDataScale.offSet = value;
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }


        /// <summary>
        /// Returns the same list instance each time, so bindings and SwitchType compare against the
        /// same entry objects.
        /// </summary>
        public List<GENERIC_ENUM> SwitchTypes
        {
            get
            {
                return _SwitchTypes;
            }
        }

        public List<GENERIC_ENUM> ButtonInstances
        {
            get
            {
                return _ButtonInstances;
            }
        }

        public List<GENERIC_ENUM> RockerInstances
        {
            get
            {
                return _RockerInstances;
            }
        }


        /// <summary>
        /// Parsed from SCPTdebounce on every read; a read or parse failure shows the error display
        /// value. The setter writes the number's string form without checks.
        /// </summary>
        public double DimmingModeDelay
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::SCPTdebounce"));
                }
                catch { }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::SCPTdebounce", value.ToString());
            }
        }

        /// <summary>
        /// Same pattern as DimmingModeDelay, backed by SCPTupdateRate.
        /// </summary>
        public double DimmingRampDelay
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::SCPTupdateRate"));
                }
                catch { }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::SCPTupdateRate", value.ToString());
            }
        }

        /// <summary>
        /// Upper end of the cached scale; a field whose scale min and max differ by exactly 1
        /// counts as analog-digital.
        /// </summary>
        public double MaxValue
        {
            get
            {
                return varDataScale.scaleMax;
            }
            set
            {
                if (value == varDataScale.scaleMax)
                    return;
                varDataScale.scaleMax = value;
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }

        /// <summary>
        /// Lower end of the cached scale; writes go through only when the value changes.
        /// </summary>
        public double MinValue
        {
            get
            {
                return varDataScale.scaleMin;
            }
            set
            {
                if (value == varDataScale.scaleMin)
                    return;
                varDataScale.scaleMin = value;
                device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", varDataScale.ToString());
            }
        }




        
        /// <summary>
        /// True only for the "Dimming" switch type, EnumString "8".
        /// </summary>
        public bool ShowDimmingOptions
        {
            get
            {
                if (SwitchType.EnumString == "8")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True when the selected field defines enum entries; false when no field is selected.
        /// </summary>
        public bool ShowEnum
        {
            get
            {
                if (SelectedDataField == null)
                {
                    return false;
                }
                return SelectedDataField.Enums.Count > 0;
            }
        }

        /// <summary>
        /// On switch devices, button options show for the Toggle (32) and Momentary (16) types;
        /// Rocker (64) and Dimming (8) show rocker options instead.
        /// </summary>
        public bool ShowButtonOptions
        {
            get
            {
                return ShowSwitchTypes && (SwitchType.EnumString == "128" || SwitchType.EnumString == "32" || SwitchType.EnumString == "16");
            }
        }

        public bool ShowRockerOptions
        {
            get
            {
                return ShowSwitchTypes && (SwitchType.EnumString == "64" || SwitchType.EnumString == "8");
            }
        }

        /// <summary>
        /// Shown only when a profile is set and the device is neither a key card nor a switch.
        /// </summary>
        public bool ShowAnalogSignalPicker
        {
            get
            {
                if (_EEPProfile != null && !EnOceanFb.DeviceIsKeyCard && !EnOceanFb.DeviceIsSwitch)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Switch choices belong only to devices flagged as switches.
        /// </summary>
        public bool ShowSwitchTypes
        {
            get
            {
                return EnOceanFb.DeviceIsSwitch;
            }
        }

        /// <summary>
        /// Inversion is offered for key cards, for switch devices with a type other than "Not
        /// Used", and for analog-digital fields.
        /// </summary>
        public bool ShowInvertDigital
        {
            get
            {
                if (EnOceanFb.DeviceIsKeyCard)
                {
                    return true;
                }
                if (EnOceanFb.DeviceIsSwitch && SwitchType.EnumString != "0")
                {
                    return true;
                }
                else if (IsAnalogDigital)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The offset editor needs a real selected field that is scaled, not analog-digital and not
        /// an enum, on a profile whose telegram type is not RPS.
        /// </summary>
        public bool ShowOffsetValue
        {
            get
            {
                return _EEPProfile != null && SelectedDataField != null && SelectedDataField.Description != "Not Used" && !IsAnalogDigital && !NoScale && _EEPProfile.TelegramType != EnOceanTelegramType.RPS && !ShowEnum;
            }
        }
        
        /// <summary>
        /// True only when a field is selected and it sets ForceNoScale.
        /// </summary>
        private bool NoScale
        {
            get
            {
                return SelectedDataField?.ForceNoScale ?? false;
            }
        }

        /// <summary>
        /// A field without enums whose scale spans exactly 1, e.g. ScaleMin 0 and ScaleMax 1,
        /// counts as on/off; it enables inversion and hides the offset editor.
        /// </summary>
        private bool IsAnalogDigital
        {
            get
            {
                if (SelectedDataField == null)
                    return false;
                if (SelectedDataField.Enums.Count > 0)
                    return false;
                if (Math.Abs(SelectedDataField.ScaleMax - SelectedDataField.ScaleMin) == 1)
                {
                    return true;
                }
                return false;
            }

        }


        /// <summary>
        /// Sets the network type from the device kind or the selected field's Shortcut. On failure
        /// it shows a message box and returns without logging; on success it logs the type read
        /// back. For non-key-card devices SelectedDataField must be set, since its Shortcut is read
        /// directly.
        /// </summary>
        public void SetDefaultVarType()
        {
            string err = "The type did not successfully change. The change may be blocked by being bound or part of a monitoring set";

            if(EnOceanFb.DeviceIsKeyCard)
            {
                   if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_occupancy", 109))
                   {
                       CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                       b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                       return;
                   }
            }
            else
            {
                // Each group of shortcuts maps to one type name and its numeric argument; any
                // other shortcut gets SNVT_count_f. This mapping is not the same as
                // PerferedSNVTTypes: VIB gets SNVT_switch here but falls to the count types there.
                switch (SelectedDataField.Shortcut)
                {
                    case "Conc":
                    case "CO":
                        if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_ppm", 29))
                        {
                            CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                            b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                            return;
                        }
                        break;
                    case "SP":
                    case "TMP":
                    case "TMP Sp":
                        if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_temp_p", 105))
                        {
                            CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                            b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                            return;
                        }
                        break;
                    case "OCC":
                    case "PIRS":
                    case "OED":
                        if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_occupancy", 109))
                        {
                            CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                            b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                            return;
                        }
                        break;
                    case "ILL":
                    case "ILL2":
                    case "ILL1":
                        if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_lux", 79))
                        {
                            CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                            b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                            return;
                        }
                        break;
                    case "FAN":
                    case "OB":
                    case "IPS":
                    case "VIB":
                        if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_switch", 95))
                        {
                            CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                            b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                            return;
                        }
                        break;
                    case "HUM":
                        if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_lev_percent", 81))
                        {
                            CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                            b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                            return;
                        }
                        break;
                    case "ACC_S":
                        if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_count", 8))
                        {
                            CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                            b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                            return;
                        }
                        break;
                    default:
                        if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, "SNVT_count_f", 51))
                        {
                            CustomControls.CustomWindows.CustomMessageBox b = new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center);
                            b.Show(err, new string[] { "OK" }, ProgramaticName + " Type Error");
                            return;
                        }
                        break;
                }
            }
            // The type name is read back from the device after the change, so the log shows the
            // type actually set.
            device.UpdateEvents("Changed " + ProgramaticName + " To:" + device.LnsStringCommon.GetNetworkVariable(ProgramaticName).TypeName);
        }


        /// <summary>
        /// Builds a new list on each read. Key cards and switches always get occupancy and switch;
        /// other devices get types chosen by the selected field's Shortcut, which must then be set.
        /// </summary>
        public List<string> PerferedSNVTTypes
        {
            get
            {
                List<string> newTypes = new List<string>();
                if (EnOceanFb.DeviceIsKeyCard || EnOceanFb.DeviceIsSwitch)
                {
                    newTypes.Add("SNVT_occupancy");
                    newTypes.Add("SNVT_switch");
                }
                else
                {
                    switch (SelectedDataField.Shortcut)
                    {
                        case "Conc":
                        case "CO":
                            newTypes.Add("SNVT_ppm");
                            break;
                        case "SP":
                        case "TMP":
                        case "TMP Sp":
                            newTypes.Add("SNVT_temp_p");
                            break;
                        case "OCC":
                        case "PIRS":
                        case "OED":
                        case "OB":
                        case "IPS":
                            newTypes.Add("SNVT_occupancy");
                            newTypes.Add("SNVT_switch");
                            break;
                        case "ILL":
                        case "ILL2":
                        case "ILL1":
                            newTypes.Add("SNVT_lux");
                            break;
                        case "FAN":
                            newTypes.Add("SNVT_switch");
                            newTypes.Add("SNVT_count");
                            break;
                        case "HUM":
                            newTypes.Add("SNVT_lev_percent");
                            break;
                        default:
                            newTypes.Add("SNVT_count_inc");
                            newTypes.Add("SNVT_count");
                            newTypes.Add("SNVT_count_f");
                            break;
                    }
                }

                return newTypes;
            }
        }

        #endregion

        #region Default Value

        /// <summary>
        /// Visible only for that program type when ProgramVersion is above zero; every other case
        /// collapses the control.
        /// </summary>
        public Visibility ShowDefault
        {
            get
            {
                if(device.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY || device.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY)
                {
                    if (device.ProgramVersion > 0)
                    {
                        return Visibility.Visible;
                    }
                    else
                        return Visibility.Collapsed;
                }
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns at once; on a thread-pool thread it waits 500 ms, replaces and re-reads the
        /// SCPTdefOutput object, then raises DefaultValue from that thread.
        /// </summary>
        public void UpdateDefaultType()
        {
            Task.Run(() =>
                {
                    Task.Delay(500).Wait();
                    device.LnsStringCommon.ReplaceLnsDataObject(ProgramaticName + "::SCPTdefOutput");
                    device.LnsStringCommon.UpdateVariableValue(ProgramaticName + "::SCPTdefOutput");
                    OnPropertyChange("DefaultValue");
                }
                );
        }

        /// <summary>
        /// Passed through as the device's raw string, with no parsing or checks.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return device.GetVariableValue(ProgramaticName + "::SCPTdefOutput");
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::SCPTdefOutput", value);
            }
        }

        #endregion

        //Class that allow easier access to reading the datascales that this object uses for variables
        private class DataScale
        {
            /// <summary>
            /// Field order matches the eight space-separated positions read by the constructor and
            /// written by ToString.
            /// </summary>
            public int digitalType;
            public int buttonSignal;
            public double scaleMin;
            public double scaleMax;
            public double rangeMin;
            public double rangeMax;
            public double offSet;
            public int inv;

            /// <summary>
            /// Parses the eight numbers in order; extra tokens are ignored. Any failure (null
            /// input, fewer than eight parts, a non-number) sets all eight fields to the error
            /// display value, including those already parsed. Example: "8 4 0 0 0 0 0 0" gives
            /// digitalType 8 and buttonSignal 4.
            /// </summary>
            public DataScale(string raw)
            {
                try
                {
                    string[] trator = raw.Split(' ');
                    digitalType = Convert.ToInt32(trator[0]);
                    buttonSignal = Convert.ToInt32(trator[1]);
                    scaleMin = Convert.ToDouble(trator[2]);
                    scaleMax = Convert.ToDouble(trator[3]);
                    rangeMin = Convert.ToDouble(trator[4]);
                    rangeMax = Convert.ToDouble(trator[5]);
                    offSet = Convert.ToDouble(trator[6]);
                    inv = Convert.ToInt32(trator[7]);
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

            /// <summary>
            /// Rebuilds the string in the constructor's order, so parsing and re-serializing "8 4 0
            /// 0 0 0 0 0" gives the same text back.
            /// </summary>
            public override string ToString()
            {
                return digitalType + " "
                    + buttonSignal + " "
                    + scaleMin + " "
                    + scaleMax + " "
                    + rangeMin + " "
                    + rangeMax + " "
                    + offSet + " "
                    + inv;
            }
        }
    }
}
