/*
 * Presents one numbered output network variable of a cQ1Device as a bindable object, building its
 * names from the id and sending every read and write through the device's GetVariableValue and
 * SetVariableValue. The type name and the public name come from the device's LnsStringCommon
 * variable record, while throttle and pulse times are the SCPTminSendTime and SCPTmaxSendTime
 * config properties of the same variable. PointAssigned links the output to one of the device's
 * Modbus points by storing that point's variable index in the UCPTnvIndex property, with 255
 * meaning none. When the device reports VariableUpdateComplete, the point announces a change of
 * Value so bound views read it again. Many getters catch failures and return empty text, false,
 * null or an error marker instead.
 */
using com.DradaDor.Lon;
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using System.ComponentModel;

namespace WpfLnsControlLibrary.Modbus.ModbusPoints
{
    public class cModbusOutputPoint : INotifyPropertyChanged
    {
        /// <summary>
        /// Device that owns this output; every property reads or writes through it.
        /// ucModbusOutputDetail passes this field by ref, so the callee may replace the reference
        /// it holds.
        /// </summary>
        public cQ1Device device;

        /// <summary>
        /// Zero-based position, one less than id: id 1 gives index 0 and FBProgramaticName
        /// "nvOutput[0]".
        /// </summary>
        public int index;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler Updated;

        /// <summary>
        /// Raises PropertyChanged with the given name and then the argument-free Updated event, so
        /// listeners of either kind hear every change. Each delegate is copied to a local first, so
        /// the null test and the call use the same instance.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

            EventHandler updated = this.Updated;
            if (updated != null)
            {
                updated(this, null);
            }
        }

        /// <summary>
        /// Entry for an output with no Modbus point. Its EnumString "255" is the value
        /// PointAssigned reads and writes for the unattached state, and it is always the first item
        /// of ModbusPointEnumCollection.
        /// </summary>
        private GENERIC_ENUM defaultPoint = new GENERIC_ENUM()
        {
            EnumString = "255",
            DisplayName = "Not Attached"
        };

        /// <summary>
        /// Stores the device and id, derives index, and subscribes to the device's completion
        /// event, so Value notices follow each device update cycle.
        /// </summary>
        public cModbusOutputPoint(cQ1Device d, int _id)
        {
            device = d;
            id = _id;
            index = _id - 1;

            device.VariableUpdateComplete += device_VariableUpdateComplete;
        }

        /// <summary>
        /// Only "Value" is announced; PointAssigned, ThrottleTime and the name properties are not
        /// refreshed by this handler.
        /// </summary>
        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            OnPropertyChange("Value");
        }

        public int id
        {
            get;
            set;
        }

        public bool IsMetric
        {
            get { return WpfLnsControlLibrary.Properties.Settings.Default.isMeteric; }
        }

        /// <summary>
        /// Key for all device reads and writes: id 3 gives "nvoGenOutput_3", and config properties
        /// are reached by appending "::" and the property name. The setter ignores its value.
        /// </summary>
        public string ProgramaticName
        {
            get
            {
                return "nvoGenOutput_" + id.ToString();
            }
            set
            {

            }
        }

        public string FBProgramaticName
        {
            get
            {
                return "nvOutput[" + index + "]";
            }
            set
            {

            }

        }

        public cLnsVariable GetNetworkVariable()
        {
            return device.LnsStringCommon.GetNetworkVariable(ProgramaticName);
        }

        /// <summary>
        /// True when the current Value text passes cCommon.IsNum; any failure while reading or
        /// testing gives false. The setter does nothing.
        /// </summary>
        public bool IsNumeric
        {
            get
            {
                try
                {
                    return new WELVOBEX.cCommon().IsNum(Value);
                }
                catch
                {

                }
                return false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Compares the type id derived from SNVTname with 95; every other id gives false.
        /// </summary>
        public bool IsSwitch
        {
            get
            {
                return SNVTformatId == 95 ? true : false;
            }
            set
            {

            }
        }

        /// <summary>
        /// Returns the variable record's TypeName, or "" if the lookup throws. Setting passes the
        /// new name and its type id to UpdateVariableType and, when that returns false, shows a
        /// modal box with a single OK button.
        /// </summary>
        public string SNVTname
        {
            get
            {
                try
                {
                    return GetNetworkVariable().TypeName;
                }
                catch
                {

                }
                return "";
            }
            set
            {
                if (!device.LnsStringCommon.UpdateVariableType(ProgramaticName, value, new cLnsCommon().GetSnvtTypeId(value)))
                {
                    new CustomMessageBox(null, System.Windows.TextAlignment.Center).Show("The type did not successfully change, it may be blocked by being part of a monitoring set", new string[] { "OK" }, "Type Error");
                }
            }
        }

        public VAR_TYPES SNVT_type
        {
            get
            {
                try
                {
                    // Text from the first '#' on is cut off, so "abc#2" is looked up as "abc". The
                    // matching SNVT_list element's "type" attribute is then cast to VAR_TYPES; no
                    // match, a missing attribute or a non-integer type all give VAR_TYPES.NULL.
                    String snvt_name = SNVTname;
                    if (snvt_name.Contains('#'))
                        snvt_name = snvt_name.Substring(0, snvt_name.IndexOf('#'));

                    var resultItem = from el in new cLnsCommon().SNVT_list.Elements()
                                     where (string)el.Attribute("name") == snvt_name
                                     orderby (string)el.Attribute("name")
                                     select el.Attribute("name");
                    if (resultItem.Count() > 0)
                    {
                        foreach (var a in resultItem)
                        {
                            return (VAR_TYPES)Convert.ToInt32(resultItem.First().Parent.Attribute("type").Value);
                        }
                    }
                    return VAR_TYPES.NULL;
                }
                catch
                {
                }
                return VAR_TYPES.NULL;
            }
        }

        public int SNVTformatId
        {
            get
            {
                return new cLnsCommon().GetSnvtTypeId(SNVTname);
            }
        }

        /// <summary>
        /// The getter returns the record's VariableName, or empty text if the lookup throws. The
        /// setter logs the old name, read before UpdateVariablePublicName runs, so the log holds
        /// both names, then announces DisplayName because that is built from NvName. Errors in the
        /// setter are not caught.
        /// </summary>
        public string NvName
        {
            get
            {
                try
                {
                    return device.LnsStringCommon.GetNetworkVariable(ProgramaticName).VariableName;
                }
                catch
                {

                }
                return string.Empty;
            }
            set
            {
                device.UpdateEvents("Changed Point Name"
                    + " - From:" + device.LnsStringCommon.GetNetworkVariable(ProgramaticName).VariableName
                    + " To:" + value);
                device.LnsStringCommon.UpdateVariablePublicName(ProgramaticName, value);
                OnPropertyChange("DisplayName");
            }
        }

        /// <summary>
        /// Id in parentheses followed by NvName: id 3 with name "Fan" gives "(3)Fan", and an empty
        /// name gives "(3)".
        /// </summary>
        public string DisplayName
        {
            get
            {
                try
                {
                    return "(" + id + ")" + NvName;
                }
                catch
                {

                }
                return string.Empty;
            }
            set
            {

            }
        }

        /// <summary>
        /// Built anew on each read: the unattached entry first, then one entry per device Modbus
        /// point, whose EnumString is that point's network variable index, the same number
        /// PointAssigned stores. An exception from any point's lookup is not caught here.
        /// </summary>
        public List<GENERIC_ENUM> ModbusPointEnumCollection
        {
            get
            {
                List<GENERIC_ENUM> modbusPointEnumCollection = new List<GENERIC_ENUM>();
                modbusPointEnumCollection.Add(defaultPoint);

                foreach (cModbusPoint point in device.ModbusPoints)
                {
                    modbusPointEnumCollection.Add(new GENERIC_ENUM() {
                        EnumString = point.GetNetworkVariable().VariableIndex.ToString(),
                        DisplayName = point.DisplayName
                    });
                }
                return modbusPointEnumCollection;
            }
        }

        public GENERIC_ENUM PointAssigned
        {
            get
            {
                try
                {
                    // 255 returns the unattached entry. Otherwise the entry whose EnumString
                    // parses to the same number wins, so a stored 4 selects the point with
                    // variable index 4, and no match also returns the unattached entry. Entries
                    // whose text does not parse are skipped; a failure reading the index or
                    // building the list gives null.
                    int cVal = Convert.ToInt32(device.GetVariableValue(ProgramaticName + "::UCPTnvIndex"));
                    if (cVal == 255)
                    {
                        return defaultPoint;
                    }
                    foreach (GENERIC_ENUM ecp in ModbusPointEnumCollection.ToList())
                    {
                        try
                        {
                            if (Convert.ToInt32(ecp.EnumString) == cVal)
                                return ecp;
                        }
                        catch
                        {
                        }
                    }
                    return defaultPoint;
                }
                catch
                {
                }
                return null;
            }
            set
            {
                // Writes the chosen entry's EnumString straight into UCPTnvIndex, so choosing the
                // unattached entry stores "255".
                device.SetVariableValue(ProgramaticName + "::UCPTnvIndex", value.EnumString);
            }
        }

        public String Value
        {
            get
            {
                try
                {
                    // Returns the variable's current value as text; any read failure returns the
                    // text of the VAR_COMM error marker instead.
                    return device.GetVariableValue(ProgramaticName);
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
            }
            set
            {
                device.SetVariableValue(ProgramaticName, value);
            }
        }

        public double ThrottleTime
        {
            get
            {
                try
                {
                    // Reads SCPTminSendTime as a double; a failure reading or converting returns
                    // the VAR_COMM marker's numeric value. Writes use the double's default
                    // ToString.
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::SCPTminSendTime"));
                }
                catch
                {

                }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::SCPTminSendTime", value.ToString());
            }
        }

        public double PulseTime
        {
            get
            {
                try
                {
                    // Same pattern as ThrottleTime, on SCPTmaxSendTime.
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::SCPTmaxSendTime"));
                }
                catch
                {

                }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::SCPTmaxSendTime", value.ToString());
            }
        }
    }
}
