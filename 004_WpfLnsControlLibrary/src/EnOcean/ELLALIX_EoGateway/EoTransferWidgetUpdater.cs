using com.DradaDor.Lon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WELVOBEX;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_EoGateway
{
    /// <summary>
    /// One "eoTransfer[n]" block of the gateway: the wireless points it sends to one Q1 device
    /// through its UNVT_EoTransfer variable. Each point's registered device, bit config and data
    /// scale are one element of the block's UCPTeoDevIndex, UCPTeoDataBitConfig and UCPTeoDataScale
    /// arrays, read and written '^'-joined.
    /// </summary>
    public class EoTransferWidgetUpdater : INotifyPropertyChanged
    {
        private cQ1Device device;
        private cLnsVariable connectedVar;
        private List<EoTransferPoint> _Points;
        private List<GENERIC_ENUM> _RegisteredEoDevices;

        /// <summary>
        /// The n of "eoTransfer[n]". For example, 2 gives the ProgramaticName "eoTransfer[2]".
        /// </summary>
        public int index;

        /// <summary>Registered devices of the gateway; set by the screen before the points are read.</summary>
        public RegisteredEnOceanDevices regDevices;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public EoTransferWidgetUpdater(cQ1Device q1Dev, int indx)
        {
            device = q1Dev;
            index = indx;
        }

        public string ProgramaticName
        {
            get
            {
                return "eoTransfer[" + index.ToString() + "]";
            }
        }

        /// <summary>
        /// Reads the variable from the device on every call. "3^-1^5" gives three elements, and an
        /// empty value still gives one element.
        /// </summary>
        private string[] Elements(string configProp)
        {
            return device.GetVariableValue(ProgramaticName + "::" + configProp).Split('^');
        }

        /// <summary>
        /// One point per element of UCPTeoDevIndex, built on first read.
        /// </summary>
        public List<EoTransferPoint> Points
        {
            get
            {
                // The point count is fixed at the first read and does not follow later changes in
                // the array length.
                if (_Points == null)
                {
                    _Points = new List<EoTransferPoint>();
                    // The condition calls Elements, so the variable is read again on each pass of
                    // the loop.
                    for (int i = 0; i < Elements("UCPTeoDevIndex").Length; i++)
                    {
                        _Points.Add(new EoTransferPoint(this, i));
                    }
                }
                return _Points;
            }
        }

        /// <summary>
        /// Entry 0 is "Not Used" with index "-1", as on the gateway's equipment blocks.
        /// </summary>
        public List<GENERIC_ENUM> RegisteredEoDevices
        {
            get
            {
                // Built once. If regDevices is still null at the first read, the list holds only
                // "Not Used" from then on.
                if (_RegisteredEoDevices == null)
                {
                    _RegisteredEoDevices = new List<GENERIC_ENUM>();
                    _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = "Not Used", EnumString = "-1" });
                    if (regDevices != null)
                    {
                        foreach (RegisteredEnOceanDevice dev in regDevices)
                        {
                            _RegisteredEoDevices.Add(new GENERIC_ENUM() { DisplayName = dev.DeviceName, EnumString = dev.EquipmentObjectID.ToString() });
                        }
                    }
                }
                return _RegisteredEoDevices;
            }
        }

        /// <summary>
        /// Null when no registered device has this ID, which includes the "Not Used" index -1.
        /// </summary>
        public RegisteredEnOceanDevice GetRegisteredDevice(int deviceIndex)
        {
            if (regDevices != null)
            {
                foreach (RegisteredEnOceanDevice d in regDevices)
                {
                    if (d.EquipmentObjectID == deviceIndex)
                    {
                        return d;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for an unparsable element or an index past the array. That matches the "Not
        /// Used" entry.
        /// </summary>
        public int DeviceIndex(int sensorIndex)
        {
            try
            {
                return Convert.ToInt32(Elements("UCPTeoDevIndex")[sensorIndex]);
            }
            catch
            {
            }
            return -1;
        }

        /// <summary>
        /// There is no guard here, so an index past the array throws.
        /// </summary>
        public string BitConfig(int sensorIndex)
        {
            return Elements("UCPTeoDataBitConfig")[sensorIndex];
        }

        public string DataScale(int sensorIndex)
        {
            return Elements("UCPTeoDataScale")[sensorIndex];
        }

        /// <summary>
        /// Writes the point's device index, bit config ("offset size") and eight-field data scale
        /// by the rules of the equipment block variables: off and switch fields keep no bits,
        /// enumerated fields take digital type 4 and no scaling, other fields their scale and range.
        /// </summary>
        public void UpdateDataField(int sensorIndex, int deviceIndex, EnOceanDatafield dataField)
        {
            // All three arrays are read fresh. An index past any of them throws before anything is
            // written.
            string[] devIndexes = Elements("UCPTeoDevIndex");
            string[] bitConfigs = Elements("UCPTeoDataBitConfig");
            string[] scales = Elements("UCPTeoDataScale");

            // The device index is written even when the field is cleared.
            devIndexes[sensorIndex] = deviceIndex.ToString();
            if (dataField == null || dataField.ForceOff)
            {
                // These zeros are what SelectedDataField reads back as "Not Used".
                bitConfigs[sensorIndex] = "0 0";
                scales[sensorIndex] = "0 0 0 0 0 0 0 0";
            }
            else if (dataField.IsSwitch)
            {
                bitConfigs[sensorIndex] = "0 0";
                scales[sensorIndex] = dataField.ButtonStyle + " " + dataField.Button + " 0 0 0 0 0 0";
            }
            else
            {
                // Offset 8 and size 16 give "8 16".
                bitConfigs[sensorIndex] = dataField.Offset + " " + dataField.Size;
                if (dataField.Enums != null && dataField.Enums.Count > 0)
                {
                    scales[sensorIndex] = "4 0 0 0 0 0 0 0";
                }
                else
                {
                    // Scale 0 to 100 with range 0 to 250 gives "0 0 0 100 0 250 0 0".
                    scales[sensorIndex] = "0 0 " + dataField.ScaleMin + " " + dataField.ScaleMax + " " + dataField.RangeMin + " " + dataField.RangeMax + " 0 0";
                }
            }

            // These are three separate writes. If a later one fails, the earlier ones stay
            // written.
            device.SetVariableValue(ProgramaticName + "::UCPTeoDevIndex", string.Join("^", devIndexes));
            device.SetVariableValue(ProgramaticName + "::UCPTeoDataBitConfig", string.Join("^", bitConfigs));
            device.SetVariableValue(ProgramaticName + "::UCPTeoDataScale", string.Join("^", scales));

            // This builds Points first if they have not been read yet.
            Points[sensorIndex].Refresh();
        }

        public string FanMap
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

        /// <summary>
        /// The block's UNVT_EoTransfer variable, the hub the Q1 device is bound to.
        /// </summary>
        public cLnsVariable HubVariable
        {
            get
            {
                // Works on a snapshot of the list. The first UNVT_EoTransfer variable whose
                // LonMark object is this block wins, and null is returned when there is none.
                foreach (cLnsVariable v in device.LnsStringCommon.LnsNetworkVariables.ToList())
                {
                    if (v.TypeName == "UNVT_EoTransfer")
                    {
                        cLnsLonMarkObject obj = v.GetLonMarkObject(ref device.LnsStringCommon);
                        if (obj != null && obj.ProgrammaticName == ProgramaticName)
                        {
                            return v;
                        }
                    }
                }
                return null;
            }
        }

        public string ConnectedDeviceName
        {
            get
            {
                // Only the first target is shown; nothing is cached while nothing is bound.
                if (connectedVar == null)
                {
                    try
                    {
                        cLnsVariable hub = HubVariable;
                        // When no hub exists, HubVariable is null and the exception is swallowed,
                        // so "Not Connected" is shown.
                        hub.LoadTargets(ref device.LnsStringCommon);
                        if (hub.TargetVariables.Count > 0)
                        {
                            connectedVar = new cLnsVariable(hub.TargetVariables[0].TargetVariableName, hub.TargetVariables[0].ProgrammaticName, hub.TargetVariables[0].VariableIndex, hub.TargetVariables[0].DeviceHandleVariableIsOn,
                                hub.TargetVariables[0].ChannelHandleDeviceIsOn, hub.TargetVariables[0].Direction, hub.TargetVariables[0].TypeName, hub.TargetVariables[0].Lenght);
                            connectedVar.DeviceName = hub.TargetVariables[0].DeviceName;
                        }
                    }
                    catch
                    {
                    }
                }
                if (connectedVar != null)
                {
                    return connectedVar.DeviceName;
                }
                return "Not Connected";
            }
            set
            {
                // The value is ignored: setting clears the cache so the next read looks again.
                connectedVar = null;
                OnPropertyChange("ConnectedDeviceName");
            }
        }

        /// <summary>
        /// One transferred point: the registered device it takes and the field of that device's
        /// profile. Choices are written through UpdateDataField.
        /// </summary>
        public class EoTransferPoint : INotifyPropertyChanged
        {
            private EoTransferWidgetUpdater owner;
            /// <summary>
            /// Holds -2 before the first build. The null check on _AvailableDataFields forces that
            /// first build anyway.
            /// </summary>
            private int dataFieldsDevice = -2;
            private List<EnOceanDatafield> _AvailableDataFields;

            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChange(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public EoTransferPoint(EoTransferWidgetUpdater updater, int sensorIndex)
            {
                owner = updater;
                SensorIndex = sensorIndex;
            }

            public int SensorIndex { get; private set; }

            public string DisplayName
            {
                get
                {
                    return "Point " + (SensorIndex + 1).ToString();
                }
            }

            public List<GENERIC_ENUM> RegisteredEoDevices
            {
                get
                {
                    return owner.RegisteredEoDevices;
                }
            }

            /// <summary>
            /// An index with no registered device shows as "Not Used".
            /// </summary>
            public GENERIC_ENUM SelectedEoDevice
            {
                get
                {
                    // An unreadable element gives "-1", which selects "Not Used".
                    string deviceIndex = owner.DeviceIndex(SensorIndex).ToString();
                    foreach (GENERIC_ENUM ge in RegisteredEoDevices)
                    {
                        if (ge.EnumString == deviceIndex)
                        {
                            return ge;
                        }
                    }
                    return RegisteredEoDevices[0];
                }
            }

            /// <summary>
            /// "Not Used" first, then the fields of the selected device's profile; rebuilt when
            /// the device changes.
            /// </summary>
            public List<EnOceanDatafield> AvailableDataFields
            {
                get
                {
                    // "Not Used" carries "-1", so this converts for every entry of
                    // RegisteredEoDevices.
                    int deviceIndex = Convert.ToInt32(SelectedEoDevice.EnumString);
                    if (_AvailableDataFields == null || dataFieldsDevice != deviceIndex)
                    {
                        List<EnOceanDatafield> fields = new List<EnOceanDatafield>();
                        RegisteredEnOceanDevice dev = owner.GetRegisteredDevice(deviceIndex);
                        if (dev != null && dev.EEPProfile != null)
                        {
                            // ToList makes a copy, so the Insert below leaves the profile's own
                            // list unchanged.
                            fields = dev.EEPProfile.DataFields.ToList();
                        }
                        fields.Insert(0, new EnOceanDatafield() { Description = "Not Used" });
                        _AvailableDataFields = fields;
                        dataFieldsDevice = deviceIndex;
                    }
                    return _AvailableDataFields;
                }
            }

            /// <summary>
            /// Found from the stored bit config and scale as the equipment block variables find
            /// theirs; null when they cannot be read.
            /// </summary>
            public EnOceanDatafield SelectedDataField
            {
                get
                {
                    try
                    {
                        // Order matters: "Not Used" is tested first, so a zeroed point never
                        // matches a profile field with offset and size 0. A short element makes
                        // the indexing throw, and the catch then gives null.
                        string[] bits = owner.BitConfig(SensorIndex).Split(' ');
                        string[] scale = owner.DataScale(SensorIndex).Split(' ');
                        foreach (EnOceanDatafield df in AvailableDataFields)
                        {
                            if (df.Description == "Not Used")
                            {
                                // Matches what UpdateDataField writes for a cleared or forced-off
                                // field.
                                if (bits[0] == "0" && bits[1] == "0" && scale[0] == "0" && scale[1] == "0")
                                {
                                    return df;
                                }
                            }
                            else if (df.IsSwitch)
                            {
                                // Switch fields keep no bits, so they are told apart only by
                                // button style and button.
                                if (scale[0] == df.ButtonStyle.ToString() && scale[1] == df.Button.ToString())
                                {
                                    return df;
                                }
                            }
                            else if (bits[0] == df.Offset.ToString() && bits[1] == df.Size.ToString())
                            {
                                return df;
                            }
                        }
                    }
                    catch
                    {
                    }
                    return null;
                }
            }

            /// <summary>
            /// A write can change the device, its field list and the chosen field, so all three are
            /// raised.
            /// </summary>
            public void Refresh()
            {
                OnPropertyChange("SelectedEoDevice");
                OnPropertyChange("AvailableDataFields");
                OnPropertyChange("SelectedDataField");
            }
        }
    }
}
