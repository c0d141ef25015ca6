/*
 * Represents one slot of the gateway's registered-device table, which is held in the single string
 * variable eoManagerObject::UCPTeoDevice. Records in that string are separated by '^' and indexed
 * by EquipmentObjectID, and each record has '$'-separated fields for ID, name, EEP and heartbeat.
 * Getters parse their field from the record on first use and cache it. Setters update the cache
 * and mark the record dirty, and SaveDeviceInfo writes the record back into the table. DeRegister
 * clears the fields and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVOBEX;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

namespace WpfLnsControlLibrary.EnOcean
{
    public class RegisteredEnOceanDevice: INotifyPropertyChanged, ICloneable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;
        public event EventHandler Removed;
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

        private cQ1Device device;
        public string FullDevicePacket;
        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the device, the profile object and the
        /// current event handlers.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Set by any setter that changes ID, name, profile or heartbeat; SaveDeviceInfo writes
        /// only while this is true.
        /// </summary>
        private bool deviceIsDirty;

        private string _DeviceID;
        /// <summary>
        /// -1 means not loaded yet; the getter reads the stored value while it is negative.
        /// </summary>
        private double _DeviceHeartbeat = -1;
        private EnOceanProfile _EEPProfile;
        private string _DeviceName;
        private string _Data = "";
        public int EquipmentObjectID;
        private string _RSSI = "";
        private bool _IsLastUpdate;

        public RegisteredEnOceanDevice(EnOceanProfile eep, int objectID, cQ1Device q1Dev)
        {
            _EEPProfile = eep;
            EquipmentObjectID = objectID;
            device = q1Dev;
            // Every variable update on the device re-notifies DeviceAlarm, which reads the gateway
            // state bit again.
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete); 
        }

        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            OnPropertyChange("DeviceAlarm");
        }

        /// <summary>
        /// Splits the table on '^', takes the record at EquipmentObjectID and splits it on '$'.
        /// Example: "1 2 3 4$Lamp$A5-02-05$60" gives ["1 2 3 4","Lamp","A5-02-05","60"]. Any
        /// failure, such as an index past the end, returns four null fields.
        /// </summary>
        private string[] DeviceInfo
        {
            get
            {
                try
                {
                    return device.GetVariableValue("eoManagerObject::UCPTeoDevice").Split('^').ToList<string>()[EquipmentObjectID].Split('$');
                }
                catch
                {
                    return new string[4];
                }
            }
        }

        public void SaveDeviceInfo()
        {
            if (!deviceIsDirty)
            {
                return;
            }
            // Cleared first, so a failure further down still leaves the record not dirty.
            deviceIsDirty = false;
            // The DeviceID getter reads the stored ID when none is cached yet.
            try
            {
                _DeviceID = DeviceID;
            }
            catch
            {
            }
            // Takes hex pairs from the end of the ID: "0180AB12" gives "01","80","AB","12". A
            // shorter or null ID leaves the missing leading pairs as "00".
            string[] devID = new string[4] { "00", "00", "00", "00" };
            try
            {
                devID[3] = (_DeviceID[_DeviceID.Length - 2].ToString() + _DeviceID[_DeviceID.Length - 1].ToString()).ToString();
            }
            catch
            {
                devID[3] = "00";
            }
            try
            {
                devID[2] = (_DeviceID[_DeviceID.Length - 4].ToString() + _DeviceID[_DeviceID.Length - 3].ToString()).ToString();
            }
            catch
            {
                devID[2] = "00";
            }
            try
            {
                devID[1] = (_DeviceID[_DeviceID.Length - 6].ToString() + _DeviceID[_DeviceID.Length - 5].ToString()).ToString();
            }
            catch
            {
                devID[1] = "00";
            }
            try
            {
                devID[0] = (_DeviceID[_DeviceID.Length - 8].ToString() + _DeviceID[_DeviceID.Length - 7].ToString()).ToString();
            }
            catch
            {
                devID[0] = "00";
            }

            // Each pair is parsed as hex, so "AB" becomes 171. A parse failure skips the remaining
            // pairs and leaves them 0.
            int[] ids = new int[4];
            try
            {
                ids[0] = int.Parse(devID[0], NumberStyles.HexNumber);
                ids[1] = int.Parse(devID[1], NumberStyles.HexNumber);
                ids[2] = int.Parse(devID[2], NumberStyles.HexNumber);
                ids[3] = int.Parse(devID[3], NumberStyles.HexNumber);
            }
            catch
            {
            }
            // Builds a record such as "1 128 171 18$Lamp$A5-02-05$60", the format that DeviceInfo
            // splits.
            string str = string.Join(" ", ids) + "$" + DeviceName + "$" + EEP + "$" + DeviceHeartbeat.ToString();
            // Reads the current table and replaces only this device's record, keeping the others.
            List<string> strList = device.GetVariableValue("eoManagerObject::UCPTeoDevice").Split('^').ToList<string>();
            strList[EquipmentObjectID] = str;
            device.SetVariableValue("eoManagerObject::UCPTeoDevice", string.Join("^", strList.ToArray()));
            OnPropertyChange("DeviceName");
        }

        public string DeviceID
        {
            get
            {
                if (string.IsNullOrEmpty(_DeviceID))
                {
                    // Reverses SaveDeviceInfo: decimal bytes "1 128 171 18" become "0180AB12".
                    // Throws if the record is missing or malformed, and nothing is cached in that
                    // case.
                    string[] devID = DeviceInfo[0].Split(' ');
                    _DeviceID = (Convert.ToInt32(devID[0])).ToString("X2") + (Convert.ToInt32(devID[1])).ToString("X2") + (Convert.ToInt32(devID[2])).ToString("X2") + (Convert.ToInt32(devID[3])).ToString("X2");
                }
                return _DeviceID;
            }
            set
            {
                if (_DeviceID != value)
                {
                    deviceIsDirty = true;
                    _DeviceID = value;
                    OnPropertyChange("DeviceID"); 
                }
            }
        }


        public string DeviceAlarm
        {
            get
            {
                try
                {
                    cSNVT_State_64BitString bitStr = new cSNVT_State_64BitString(device.GetVariableValue("nvoGWstate"));
                    // If bit EquipmentObjectID + 1 of nvoGWstate is set, the device is reported as
                    // failed; a read or parse error returns the communication-error text instead.
                    if (bitStr.GetBit(EquipmentObjectID + 1))
                    {
                        return "Failed";
                    }
                    return "Normal";
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
            }
        }

        public string EEPfuntion
        {
            get
            {
                if (EEPProfile != null)
                {
                    return EEPProfile.FunctionName;
                }
                return "Unknown";
            }
        }

        public string EEPtype
        {
            get
            {
                if (EEPProfile != null)
                {
                    return EEPProfile.TypeName;
                }
                return "Unknown";
            }
        }

        public EnOceanProfile EEPProfile
        {
            get
            {
                return _EEPProfile;
            }
            set
            {
                // Compares by reference, then notifies the text properties derived from the
                // profile.
                if (_EEPProfile != value)
                {
                    deviceIsDirty = true;
                    _EEPProfile = value;
                    OnPropertyChange("EEPfuntion");
                    OnPropertyChange("EEPtype");
                    OnPropertyChange("EEP");
                    OnPropertyChange("DeviceIsSwitch");
                }
            }
        }

        public string EEP
        {
            get
            {
                if (_EEPProfile != null)
                {
                    return EEPProfile.EEP;
                }
                return "Unknown";
            }
        }

        public string DeviceName
        {
            get
            {
                if (_DeviceName == null)
                {
                    // The name is read from the stored record once; an empty or missing field
                    // gives "Device N", for example "Device 5".
                    _DeviceName = DeviceInfo[1];
                    if (string.IsNullOrEmpty(_DeviceName))
                    {
                        _DeviceName = "Device " + EquipmentObjectID.ToString();
                    }
                }
                return _DeviceName;
            } 
            set
            {
                if (_DeviceName != value)
                {
                    deviceIsDirty = true;
                    // Values longer than 31 characters are cut to 31, after the equality check.
                    if (value.Length > 31)
                    {
                        value = value.Substring(0, 31);
                    }
                    _DeviceName = value;
                    OnPropertyChange("DeviceName");
                }
            }
        }

        public double DeviceHeartbeat
        {
            get
            {
                try
                {
                    // Loaded once and then cached; an error returns the communication-error value
                    // and leaves the cache at -1, so the next read tries again.
                    if (_DeviceHeartbeat < 0)
                    {
                        _DeviceHeartbeat = Convert.ToDouble(DeviceInfo[3]);
                    }
                    return _DeviceHeartbeat;
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.Value;
                }
            }
            set
            {
                // Marks the record dirty but raises no notification.
                if (_DeviceHeartbeat != value)
                {
                    deviceIsDirty = true;
                    _DeviceHeartbeat = value;
                }
            }
        }

        /// <summary>
        /// Removed fires before the fields are cleared. Each setter that sees a change marks the
        /// record dirty, so the save writes ID 0 0 0 0, an empty name, "Unknown" as the EEP and
        /// heartbeat 0.
        /// </summary>
        public void DeRegister()
        {
            if (Removed != null)
            {
                Removed(this, new EventArgs());
            }
            DeviceName = "";
            EEPProfile = null;
            DeviceHeartbeat = 0;
            DeviceID = "00000000";
            SaveDeviceInfo();
        }

        /// <summary>
        /// DataString, IsLastUpdate and RSSI live only in memory and are never written to the
        /// table.
        /// </summary>
        public string DataString
        {
            get
            {
                return _Data;
            }
            set
            {
                _Data = value;
                OnPropertyChange("DataString");
            }
        }

        public bool IsLastUpdate
        {
            get
            {
                return _IsLastUpdate;
            }
            set
            {
                _IsLastUpdate = value;
                OnPropertyChange("IsLastUpdate");
            }
        }

        public string RSSI
        {
            get
            {
                try
                {
                    return _RSSI;
                }
                catch
                {
                }
                return "";
            }
            set
            {
                _RSSI = value;

                OnPropertyChange("RSSI");
            }
        }

    }
}
