/*
 * Wraps one EnOcean equipment function block on a device, identified by its object ID, and binds
 * it to one entry of a shared collection of registered EnOcean devices. The constructor subscribes
 * to that collection, builds four EnOceanDeviceVariable slots and then builds the list of devices
 * a user can pick. That list is rebuilt whenever the collection changes or a listed device is
 * renamed. Setting SelectedEoDevice writes the chosen device's ID to UCPTeoDevIndex, gives every
 * slot the device's EEP profile and raises DeviceChanged. SetDefaults then assigns data fields and
 * variable types according to the kind of device selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVOBEX;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;
using com.DradaDor.Lon;

namespace WpfLnsControlLibrary.EnOcean
{
    public class EnOceanDeviceFb: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;
        public event EventHandler DeviceChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property and then Updated with null args, so
        /// Updated subscribers hear about every property change.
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
        /// Device whose variables and LNS string data back every property here; nearly every member
        /// dereferences it, so it must be non-null from construction on.
        /// </summary>
        public cQ1Device device;

        public int EquipmentObjectID;
        /// <summary>
        /// Shared registered-device collection from the constructor; this class subscribes to its
        /// CollectionChanged and to each offered item's PropertyChanged.
        /// </summary>
        private ObservableCollection<RegisteredEnOceanDevice> _regEoDevices;
        /// <summary>
        /// Choices for SelectedEoDevice: index 0 is always the "Not Used" entry (EnumString "-1"),
        /// and the rest carry a device name and the object ID as a string.
        /// </summary>
        private List<GENERIC_ENUM> _RegisteredEoDevices;
        /// <summary>
        /// Cached selection; null until RegisteredEoDevice resolves it from the stored index or the
        /// SelectedEoDevice setter assigns it.
        /// </summary>
        private RegisteredEnOceanDevice _regEoDevice;


        public List<EnOceanDeviceVariable> EnOceanVariables;

        /// <summary>
        /// When false, the next SelectedEoDevice change skips DeviceChanged once and resets this to
        /// true.
        /// </summary>
        public bool ProcessUpdateDeviceEvent = true;

        public EnOceanDeviceFb(int objectID, cQ1Device q1Dev, RegisteredEnOceanDevices regDevList)
        {
            EquipmentObjectID = objectID;
            device = q1Dev;
            _regEoDevices = regDevList;
            
            _regEoDevices.CollectionChanged += new NotifyCollectionChangedEventHandler(_regEoDevices_CollectionChanged);
            EnOceanVariables = new List<EnOceanDeviceVariable>(); 
            for (int i = 0; i < 4; i++) // FB can hold 4 values
            {
                // RegisteredEoDevice reads the stored UCPTeoDevIndex on first access, so each slot
                // starts with the saved device's EEP profile, or null if no registered device has
                // that ID.
                if (RegisteredEoDevice == null)
                {
                    EnOceanVariables.Add(new EnOceanDeviceVariable(this, null, EquipmentObjectID, device, i));
                }
                else
                {
                    EnOceanVariables.Add(new EnOceanDeviceVariable(this, RegisteredEoDevice.EEPProfile, EquipmentObjectID, device, i));
                }
            }
            // Must run after the slots exist and before any read of SelectedEoDevice, which
            // indexes _RegisteredEoDevices.
            MakeRegDeviceList();
        }

        public string ProgramaticName
        {
            get
            {
                // Example: object ID 3 gives "eoEquipObject[3]"; this prefix plus "::" names the
                // block's configuration variables.
                return "eoEquipObject[" + EquipmentObjectID.ToString() + "]";
            }
        }

        public string ListName
        {
            get
            {
                // SelectedEoDevice falls back to "Not Used" when nothing is selected, giving for
                // example "Room(Not Used)".
                return DisplayName + "(" + SelectedEoDevice.DisplayName + ")";
            }
            set { }
        }

        public string DisplayName
        {
            get
            {
                try
                {
                    // Any failure in the lookup yields an empty name instead of throwing.
                    return device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name;
                }
                catch
                {

                }
                return string.Empty;
            }
            set
            {
                if (DisplayName == value)
                {
                    return;
                }
                string newName = value;
                string message = "";
                // Both checks run before rejecting, so if both apply, the duplicate-name message
                // replaces the illegal-character one.
                if (newName.Contains('.') || newName.Contains('/') || newName.Contains('\\') || newName.Contains(':'))
                {
                    message = "Names cannot contain any of the illegal characters forward slash(/), back slash(\\), and colon(:).";
                }

                // Compares against every network variable name on the device, case-sensitively.
                foreach (cLnsVariable variable in this.device.LnsStringCommon.LnsNetworkVariables)
                {
                    if (newName.Equals(variable.VariableName))
                    {
                        message = "Name already exist. Rename and try again";
                    }
                }

                if (!string.IsNullOrEmpty(message))
                {
                    // Shows the message and leaves the name unchanged.
                    new CustomAlarmWindow(message);
                    return;
                }
                   
                // The event log entry is written before the rename, so it can read and record the
                // old name.
                device.UpdateEvents("Changed FB Name - From:" + device.LnsStringCommon.GetLonMarkObject(ProgramaticName).Name + " To:" + newName);
                cLnsLonMarkObject obj = device.LnsStringCommon.GetLonMarkObject(ProgramaticName);
                obj.Name = newName;
                device.LnsStringCommon.UpdateLonMarkObjectName(obj);
                // ListName embeds DisplayName, so both notifications go out.
                OnPropertyChange("DisplayName");
                OnPropertyChange("ListName");
            }
        }

        public double HeartbeatValue
        {
            get
            {
                try
                {
                    // A read failure or an unparsable value gives NaN.
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::SCPTmaxSendTime"));
                }
                catch
                {

                }
                return double.NaN;
            }
            set
            {
                // Written as the double's ToString text in the current culture.
                device.SetVariableValue(ProgramaticName + "::SCPTmaxSendTime", value.ToString());
            }
        }

        public Visibility ShowHeartbeat
        {
            get
            {
                // Visible only for these two program types, and then only when the program version
                // is positive.
                if (device.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY || device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
                {
                    if (device.ProgramVersion <= 0)
                    {
                        return Visibility.Collapsed;
                    }
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public List<GENERIC_ENUM> RegisteredEoDevices
        {
            get
            {
                return _RegisteredEoDevices;
            }
            set
            {
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch. For the two NBIS light controller program types only
        /// devices whose EEP is in the fixed list are offered; for any other type every registered
        /// device is offered. Each offered device's PropertyChanged is hooked so renames refresh
        /// the list.
        /// </summary>
        private void MakeRegDeviceList()
        {
            _RegisteredEoDevices = new List<GENERIC_ENUM>();
            _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = "Not Used", EnumString = "-1" });
            foreach (RegisteredEnOceanDevice dev in _regEoDevices)
            {
                if (device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC || device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM)
                {
                    if (dev.EEPProfile.EEP == "A5-02-05" || dev.EEPProfile.EEP == "A5-02-14" || dev.EEPProfile.EEP == "A5-02-17" || dev.EEPProfile.EEP == "A5-04-01" ||
                       dev.EEPProfile.EEP == "A5-09-04" || dev.EEPProfile.EEP == "A5-10-01" || dev.EEPProfile.EEP == "A5-10-03" || dev.EEPProfile.EEP == "A5-10-04" ||
                       dev.EEPProfile.EEP == "A5-10-05" || dev.EEPProfile.EEP == "A5-10-07" || dev.EEPProfile.EEP == "A5-10-08" || dev.EEPProfile.EEP == "A5-10-0C" ||
                       dev.EEPProfile.EEP == "A5-10-10" || dev.EEPProfile.EEP == "A5-10-12" || dev.EEPProfile.EEP == "A5-10-13" || dev.EEPProfile.EEP == "A5-10-19" ||
                       dev.EEPProfile.EEP == "A5-04-02" || dev.EEPProfile.EEP == "A5-08-03")
                    {
                        dev.PropertyChanged += new PropertyChangedEventHandler(dev_PropertyChanged);
                        _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = dev.DeviceName, EnumString = dev.EquipmentObjectID.ToString() });
                    }
                }
                else
                { 
                    dev.PropertyChanged += new PropertyChangedEventHandler(dev_PropertyChanged);
                    _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = dev.DeviceName, EnumString = dev.EquipmentObjectID.ToString() });
                }
            }
            OnPropertyChange("RegisteredEoDevices");
        }

        /// <summary>
        /// Reacts only to DeviceName changes. It finds the entry by object ID and, if the text
        /// differs, rebuilds the list and notifies SelectedEoDevice and ListName so bound views
        /// show the new name.
        /// </summary>
        void dev_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DeviceName")
            {
                // Iterates a snapshot because MakeRegDeviceList assigns a new list while this loop
                // is running; the break stops after the first match.
                foreach (GENERIC_ENUM ge in _RegisteredEoDevices.ToList<GENERIC_ENUM>())
                {
                    if (ge.EnumString == ((sender as RegisteredEnOceanDevice).EquipmentObjectID.ToString()))
                    {
                        if (ge.DisplayName != ((sender as RegisteredEnOceanDevice).DeviceName))
                        {
                            ge.DisplayName = (sender as RegisteredEnOceanDevice).DeviceName;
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
        /// Any add, remove or replace in the shared collection rebuilds the choices and re-notifies
        /// the selection.
        /// </summary>
        void _regEoDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MakeRegDeviceList();
            OnPropertyChange("SelectedEoDevice");
        }

        public GENERIC_ENUM SelectedEoDevice
        {
            get
            {
                // Matches by object ID string. If the resolved device is not in the current list,
                // for example because the program type filtered it out, the "Not Used" entry at
                // index 0 is returned.
                if (RegisteredEoDevice != null)
                {
                    foreach (GENERIC_ENUM ge in _RegisteredEoDevices)
                    {
                        if (ge.EnumString == RegisteredEoDevice.EquipmentObjectID.ToString())
                        {
                            return ge;
                        }
                    }
                }
                return _RegisteredEoDevices[0];
            }
            set
            {
                // Picking the device that is already selected does nothing.
                if (_regEoDevice != null && (_regEoDevice.EquipmentObjectID.ToString() == value.EnumString))
                {
                    return;
                }
                _regEoDevice = null;
                // Reads stay stopped until the slots and notifications below are done, and are
                // restarted at the end.
                device.StopAllNvRead();
                // "Not Used" has EnumString "-1", which matches no device, so _regEoDevice stays
                // null.
                foreach (RegisteredEnOceanDevice d in _regEoDevices)
                {
                    if (d.EquipmentObjectID.ToString() == value.EnumString)
                    {
                        _regEoDevice = d;
                        break;
                    }
                }
                // Stores the choice on the device, with "-1" for "Not Used"; RegisteredEoDevice
                // reads this value back.
                device.SetVariableValue(ProgramaticName + "::UCPTeoDevIndex", value.EnumString);

                foreach (EnOceanDeviceVariable eodv in EnOceanVariables)
                {
                    // Each slot gets the new profile, or null, and refreshes its data-field
                    // choices.
                    eodv.EEPProfile = _regEoDevice == null ? null : _regEoDevice.EEPProfile;
                    eodv.UpdateDataFields();
                }
                if (DeviceChanged != null && ProcessUpdateDeviceEvent)
                {
                    DeviceChanged(this, null);
                }
                else if (!ProcessUpdateDeviceEvent)
                {
                    ProcessUpdateDeviceEvent = true;
                }
                OnPropertyChange("ListName");
                device.StartAllNvRead();
            }
        }

        /// <summary>
        /// Reassigns all four slots by device kind: a key card, a switch, or a generic profile
        /// whose data fields fill the slots in order, with any remaining slots forced to "Not
        /// Used". Every slot then refreshes its bindings. On any exception it logs the message and
        /// returns false. It reads the cached _regEoDevice, so a device that is only stored in
        /// UCPTeoDevIndex and has never been resolved counts as none.
        /// </summary>
        public bool SetDefaults()
        {
            try
            {
                if (DeviceIsKeyCard)
                {
                    for (int i = 0; i < 4; i++) // FB can hold 4 values
                    {
                        EnOceanVariables[i].AllowDataFieldChangeEvent = false;
                        // Each key-card slot starts from its first available data field before the
                        // key-card field is applied.
                        EnOceanVariables[i].SetDataField(EnOceanVariables[i].AvailableDataFields[0]);
                        EnOceanVariables[i].SetKeyCardDataField();
                        EnOceanVariables[i].SetDefaultVarType();
                    }
                }
                else if (DeviceIsSwitch)
                {
                    for (int i = 0; i < 4; i++) // FB can hold 4 values
                    {
                        EnOceanVariables[i].SetDataField(EnOceanVariables[i].AvailableDataFields[0]);
                        // Each switch slot's network variable is retyped to SNVT_switch, and the
                        // log records the type name read back afterwards.
                        device.LnsStringCommon.UpdateVariableType(EnOceanVariables[i].ProgramaticName, "SNVT_switch", 95);
                        device.UpdateEvents("Changed " + EnOceanVariables[i].ProgramaticName + " To:" + device.LnsStringCommon.GetNetworkVariable(EnOceanVariables[i].ProgramaticName).TypeName);
                    }
                }
                else
                {
                    // i carries over into the next loop. A profile with 2 data fields fills slots
                    // 0–1 and slots 2–3 get "Not Used"; with 6 fields only the first 4 are used.
                    int i = 0;
                    if (_regEoDevice != null)
                    {
                        for (; i < Math.Min(_regEoDevice.EEPProfile.DataFields.Count, 4); i++) // FB can hold 4 values
                        {
                            EnOceanVariables[i].AllowDataFieldChangeEvent = false;
                            EnOceanVariables[i].SetDataField(_regEoDevice.EEPProfile.DataFields[i]);
                            EnOceanVariables[i].SetDefaultVarType();
                        }
                    }
                    for (; i < 4; i++) // FB can hold 4 values
                    {
                        EnOceanVariables[i].AllowDataFieldChangeEvent = false;
                        EnOceanDatafield ed = new EnOceanDatafield()
                        {
                            Description = "Not Used",
                            ForceOff = true
                        };
                        EnOceanVariables[i].SetDataField(ed);
                        EnOceanVariables[i].SetDefaultVarType();
                    }
                }
                // Runs after every branch so all four slots re-notify their bindings and default
                // types.
                for (int i = 0; i < 4; i++)
                {
                    EnOceanVariables[i].ForcePropChanges();
                    EnOceanVariables[i].UpdateDefaultType();
                }
                OnPropertyChange("DeviceIsSwitch");
                return true;
            }
            catch (Exception x)
            {
                device.UpdateEvents(x.Message);
            }
            return false;
        }

        /// <summary>
        /// Lazily finds the registered device whose object ID equals the stored UCPTeoDevIndex. A
        /// read or parse failure, or no match, leaves it null, and the lookup is retried on each
        /// access while it stays null.
        /// </summary>
        public RegisteredEnOceanDevice RegisteredEoDevice
        {
            get
            {
                if (_regEoDevice == null && _regEoDevices != null)
                {
                    try
                    {
                        int index = Convert.ToInt32(device.GetVariableValue(ProgramaticName + "::UCPTeoDevIndex"));
                        foreach (RegisteredEnOceanDevice d in _regEoDevices)
                        {
                            if (d.EquipmentObjectID == index)
                            {
                                _regEoDevice = d;
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                return _regEoDevice;
            }
        }

        /// <summary>
        /// Switch and key card are both RPS telegram profiles, told apart only by FunctionHex
        /// "0x01", so at most one of the two is true; both are false with no selection.
        /// </summary>
        public bool DeviceIsSwitch
        {
            get
            {
                return (_regEoDevice != null && 
                        _regEoDevice.EEPProfile != null && 
                        _regEoDevice.EEPProfile.TelegramType == EnOceanTelegramType.RPS &&
                        _regEoDevice.EEPProfile.FunctionHex != "0x01");
            }
        }

        public bool DeviceIsKeyCard
        {
            get
            {
                return (_regEoDevice != null && 
                        _regEoDevice.EEPProfile != null && 
                        _regEoDevice.EEPProfile.TelegramType == EnOceanTelegramType.RPS &&
                        _regEoDevice.EEPProfile.FunctionHex == "0x01");
            }
        }

        /// <summary>
        /// Passes the UCPTenumMapping text straight through without parsing.
        /// </summary>
        public string EnumMapping
        {
            get
            {
                return device.GetVariableValue(ProgramaticName + "::UCPTenumMapping");
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::UCPTenumMapping", value);
            }
        }

    }
}
