/*
 * Presents one numbered Modbus network variable of a cQ1Device as a bindable object and edits its
 * Modbus mapping, which is held in one structured config property, UCPTmbRegisterInfo. Each
 * mapping property reads that structure from the device and picks one numbered field. On set it
 * writes the whole structure back with that field replaced, so every field edit is one device read
 * and one device write. Field 0 marks the point active, 1 holds DeviceID, 2 RegisterID, 3 and 4
 * the read and write function codes, 5 the register type, and 7 to 9 the fixed-point scalings.
 * SetAssignment applies a named template to these settings. The option lists for functions and
 * register types depend on whether the device runs the ELLALIX_MODBUS_GATEWAY program.
 */
using com.DradaDor.Lon;
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
namespace WpfLnsControlLibrary.Modbus.ModbusPoints
{
    public class cModbusPoint : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler Updated;

        /// <summary>
        /// Raises PropertyChanged and then Updated, each from a local copy of its delegate, so one
        /// call notifies both kinds of listener.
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
        /// Device that owns this point; all reads, writes and log entries, and the stopping and
        /// restarting of NV reads, go through it.
        /// </summary>
        public cQ1Device device;

        /// <summary>
        /// Zero-based index, id minus one. It is also the text field 0 of the register info must
        /// hold for IsActive to read 1: point id 5 is active when field 0 is "4".
        /// </summary>
        public int index;

        /// <summary>
        /// Stores the device and id, derives index, and subscribes to the device's completion event
        /// so Value notices follow each update cycle.
        /// </summary>
        public cModbusPoint(cQ1Device d, int _id)
        {
            device = d;
            id = _id;

            index = _id - 1;

            device.VariableUpdateComplete += device_VariableUpdateComplete;
        }

        /// <summary>
        /// Only "Value" is announced; the register fields are refreshed by the notices in
        /// SetAssignment.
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

        /// <summary>
        /// Writes the template name to Assignment first. With useDefaults it also sets the type,
        /// field 0 of the register info and the name, then announces every property derived from
        /// the register info so bound editors read the new structure. Without useDefaults only the
        /// name is written. Success and failure are both logged through device.UpdateEvents.
        /// </summary>
        public void SetAssignment(ModbusPointAssignment assToUse, bool useDefaults)
        {
            try
            {
                Assignment = assToUse.Name;
                if (useDefaults)
                {
                    // Reads are stopped before the writes below; the matching StartAllNvRead comes
                    // after the catch, so reads resume whether or not a step fails.
                    device.StopAllNvRead();

                    // The setter shows a modal error box if the type change is refused, but the
                    // steps below still run.
                    SNVTname = assToUse.SnvtType_Name;

                    // A template without register info leaves field 0 untouched, so IsActive keeps
                    // its earlier state.
                    if (assToUse.Registerinfo != null)
                    {
                        // The requested assignment name is tested here. "MBR_NOT_USED" writes 255
                        // to field 0, marking the point inactive; anything else writes this
                        // point's index, marking it active.
                        if (assToUse.Name != "MBR_NOT_USED")
                        {
                            // SetValue returns the structure with field 0 replaced, and assigning
                            // it writes the whole structure to the device in one call.
                            UCPTmbRegisterInfoValue = assToUse.Registerinfo.SetValue(0, index.ToString());
                        }
                        else
                        {
                            UCPTmbRegisterInfoValue = assToUse.Registerinfo.SetValue(0, "255");
                        }
                    }
                    // A name that ends in "_" after trimming gets the id appended, so "Temp_" for
                    // id 4 becomes "Temp_4"; any other name is used as given, so several points
                    // may share it.
                    NvName = assToUse.SnvtName.Trim().EndsWith("_") ? assToUse.SnvtName + id.ToString() : assToUse.SnvtName;

                    // Each of these notices makes bindings read the register info again; without
                    // them, views would keep showing the fields as they were before the writes
                    // above.
                    OnPropertyChange("IsActive");
                    OnPropertyChange("DeviceID");
                    OnPropertyChange("RegisterID");
                    OnPropertyChange("ScalingA");
                    OnPropertyChange("ScalingB");
                    OnPropertyChange("ScalingC");
                    OnPropertyChange("RegReadType");
                    OnPropertyChange("RegWriteType");
                    OnPropertyChange("RegType");
                }
                device.UpdateEvents("Assigned Modbus  " + id + " to:" + Assignment + " with defaults:" + useDefaults);
            }
            catch(Exception e)
            {
                // Any exception in the try ends up here, so steps after the failing one are
                // skipped. The message reads Assignment from the device again and adds the
                // exception text.
                device.UpdateEvents("Failed to Assigned Modbus  " + id + " to:" + Assignment + " with defaults:" + useDefaults + "because: " + e.Message);  
            }

            // Also runs when useDefaults is false, in which case reads were not stopped by this
            // method.
            device.StartAllNvRead();
        }

        public bool IsMetric
        {
            get { return WpfLnsControlLibrary.Properties.Settings.Default.isMeteric; }
        }

        /// <summary>
        /// For the gateway program the getter reports "MBR_NULL" and the setter writes nothing.
        /// Otherwise the name lives in the UCPTmbAssignmentComp config property, and "MBR_NULL" is
        /// also returned if reading it fails.
        /// </summary>
        public string Assignment
        {
            get
            {
                if (device.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY)
                    return "MBR_NULL";
                try
                {
                    return device.GetVariableValue(ProgramaticName+"::UCPTmbAssignmentComp");
                }
                catch
                {
                }
                return "MBR_NULL";
            }
            set
            {
                if (device.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY)
                    return;
                device.SetVariableValue(ProgramaticName + "::UCPTmbAssignmentComp", value);
            }
        }

        /// <summary>
        /// Key for all device reads and writes: id 2 gives "nviModbus_2". The setter ignores its
        /// value.
        /// </summary>
        public string ProgramaticName
        {
            get
            {
                return "nviModbus_" + id.ToString();
            }
            set
            {

            }
        }

        public string FBProgramaticName
        {
            get
            {
                return "mbRegister[" + index + "]";
            }
            set
            {

            }

        }

        /// <summary>
        /// Full path of the register info property, e.g. "nviModbus_2::UCPTmbRegisterInfo" for id
        /// 2.
        /// </summary>
        public string MbRegisterInfoName
        {
            get
            {
                return ProgramaticName + "::UCPTmbRegisterInfo";
            }
        }

        /// <summary>
        /// Each get fetches the text from the device and parses it into a new UCPTmbRegisterInfo;
        /// nothing is cached, so a getter that reads it twice makes two device reads. Set stores
        /// the structure's ToString text. Neither accessor catches errors, so a failed read reaches
        /// callers without their own catch, such as IsActive.
        /// </summary>
        public UCPTmbRegisterInfo UCPTmbRegisterInfoValue
        {
            get
            {
                return new UCPTmbRegisterInfo(device.GetVariableValue(MbRegisterInfoName));
            }
            set
            {
                device.SetVariableValue(MbRegisterInfoName, value.ToString());
            }
        }

        public cLnsVariable GetNetworkVariable()
        {
            return device.LnsStringCommon.GetNetworkVariable(ProgramaticName);
        }

        /// <summary>
        /// True when the current Value text passes cCommon.IsNum; a failure gives false, and the
        /// setter does nothing.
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
        /// True only when the type id from SNVTname equals 95.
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
        /// Type name from the variable record, or "" if the lookup throws. Setting changes the type
        /// through UpdateVariableType and shows a modal OK box when that returns false.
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
                    new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomMessageBox(null, System.Windows.TextAlignment.Center).Show("The type did not successfully change, it may be blocked by being part of a monitoring set", new string[] { "OK" }, "Type Error");
                }
            }
        }

        public VAR_TYPES SNVT_type
        {
            get
            {
                try
                {
                    // Text from the first '#' is dropped before the SNVT_list lookup. The match's
                    // "type" attribute becomes the VAR_TYPES result, and no match or any error
                    // gives VAR_TYPES.NULL.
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
        /// The setter logs old and new name, reading the old one before the rename, then announces
        /// DisplayName, which is built from this name.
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

        public string DisplayName
        {
            get
            {
                try
                {
                    // Id 7 with name "Pump" gives "(7)Pump"; when the name lookup fails the text
                    // is "(7)".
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
        /// Built anew on each read. The gateway program is offered five read codes, including
        /// discrete input and input register reads, while other programs get three. Entry 0 is
        /// "None" in both cases, and RegReadType falls back on it.
        /// </summary>
        public List<GENERIC_ENUM> ReadFunctionTypeEnumCollection
        {
            get
            {
                List<GENERIC_ENUM> functionEnumCollection = new List<GENERIC_ENUM>();
                if (device.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY)
                {
                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_NONE",
                        DisplayName = "None",
                        ToolTip = "Not used"
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_READ_COILS_1",
                        DisplayName = "Read Coil",
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_READ_DISCRETE_INPUTS_2",
                        DisplayName = "Read Discrete Input",
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_READ_HOLDING_REG_3",
                        DisplayName = "Read Holding Register",
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_READ_INPUT_REG_4",
                        DisplayName = "Read Input",
                    });
                }
                else
                {
                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_NONE",
                        DisplayName = "None",
                        ToolTip = "Not used"
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_READ_COILS_1",
                        DisplayName = "Read Coil",
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_READ_HOLDING_REG_3",
                        DisplayName = "Read Holding Register",
                    });
                }
                return functionEnumCollection;
            }
        }

        /// <summary>
        /// Both program types get the same three write entries, with "None" first as the
        /// RegWriteType fallback.
        /// </summary>
        public List<GENERIC_ENUM> WriteFunctionTypeEnumCollection
        {
            get
            {
                List<GENERIC_ENUM> functionEnumCollection = new List<GENERIC_ENUM>();
                if (device.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY)
                {
                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_NONE",
                        DisplayName = "None",
                        ToolTip = "Not used"
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_WRITE_SINGLE_COIL_5",
                        DisplayName = "Write Coil",
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_WRITE_REGISTER_6",
                        DisplayName = "Write Holding Register",
                    });
                }
                else
                {
                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_NONE",
                        DisplayName = "None",
                        ToolTip = "Not used"
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_WRITE_SINGLE_COIL_5",
                        DisplayName = "Write Coil",
                    });

                    functionEnumCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_FUNC_T_WRITE_REGISTER_6",
                        DisplayName = "Write Holding Register",
                    });
                }
                return functionEnumCollection;
            }
        }

        /// <summary>
        /// The gateway program adds byte-reversed variants for six entries, while other programs
        /// get Int 16, Float and Int 32. "Int 16" is first in both lists and is the RegType
        /// fallback.
        /// </summary>
        public List<GENERIC_ENUM> RegTypeEnumCollection
        {
            get
            {
                List<GENERIC_ENUM> regTypeCollection = new List<GENERIC_ENUM>();
                if (device.WhatProgramType == FB_NAMES.ELLALIX_MODBUS_GATEWAY)
                {
                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_INT16",
                        DisplayName = "Int 16",
                        ToolTip = "Standard 16bit integer."
                    });

                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_INT16_REV_BYTES",
                        DisplayName = "Int 16, reversed",
                        ToolTip = "Standard 16bit integer with reversed bytes."
                    });

                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_FLOAT",
                        DisplayName = "Floating Point",
                        ToolTip = "Floating Point number (32 bit).",
                    });

                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_FLOAT_REV_BYTES",
                        DisplayName = "Floating, reversed bytes",
                        ToolTip = "Floating point number with the bytes reversed.",
                    });

                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_INT32",
                        DisplayName = "Int 32",
                        ToolTip = "32bit integer."
                    });

                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_INT32_REV_BYTES",
                        DisplayName = "Int 32, reversed bytes",
                        ToolTip = "32bit integer with the bytes reversed."
                    });
                }
                else
                {
                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_INT16",
                        DisplayName = "Int 16",
                        ToolTip = "Standard 16bit integer."
                    });

                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_FLOAT",
                        DisplayName = "Floating Point",
                        ToolTip = "Floating Point number (32 bit).",
                    });

                    regTypeCollection.Add(new GENERIC_ENUM()
                    {
                        EnumString = "MB_REG_T_INT32",
                        DisplayName = "Int 32",
                        ToolTip = "32bit integer."
                    });
                }
                return regTypeCollection;
            }
        }

        public GENERIC_ENUM RegReadType
        {
            get
            {
                try
                {
                    // Field 3 holds the read function code as text and is matched against the
                    // EnumStrings of the list for the current program type. A code that is not
                    // listed, such as "MB_FUNC_T_READ_INPUT_REG_4" on a non-gateway device, shows
                    // as "None", as does any failure.
                    String readFunctionIndex = UCPTmbRegisterInfoValue.GetValue(3);
                    foreach (GENERIC_ENUM item in ReadFunctionTypeEnumCollection)
                        if (item.EnumString == readFunctionIndex)
                            return item;
                    return ReadFunctionTypeEnumCollection[0];
                }
                catch
                {
                }
                return ReadFunctionTypeEnumCollection[0];
            }
            set
            {
                // Replaces field 3 with the chosen entry's EnumString and writes the structure
                // back.
                UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(3, value.EnumString);
            }
        }

        public GENERIC_ENUM RegWriteType
        {
            get
            {
                try
                {
                    // Field 4 holds the write function code; an unknown code or any failure shows
                    // as "None".
                    String writeFunctionIndex = UCPTmbRegisterInfoValue.GetValue(4);
                    foreach (GENERIC_ENUM item in WriteFunctionTypeEnumCollection)
                        if (item.EnumString == writeFunctionIndex)
                            return item;
                    return WriteFunctionTypeEnumCollection[0];
                }
                catch
                {
                }
                return WriteFunctionTypeEnumCollection[0];
            }
            set
            {
                UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(4, value.EnumString);
            }
        }

        public GENERIC_ENUM RegType
        {
            get
            {
                try
                {
                    // Field 5 holds the register type code; an unknown code or any failure shows
                    // as "Int 16".
                    String regTypeIndex = UCPTmbRegisterInfoValue.GetValue(5);
                    foreach (GENERIC_ENUM item in RegTypeEnumCollection)
                        if (item.EnumString == regTypeIndex)
                            return item;
                    return RegTypeEnumCollection[0];
                }
                catch
                {
                }
                return RegTypeEnumCollection[0];
            }
            set
            {
                UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(5, value.EnumString);
            }
        }


        public String Value
        {
            get
            {
                try
                {
                    // Any read failure returns the text of the VAR_COMM error marker.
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

        /// <summary>
        /// Reads 1 when field 0 equals this point's index as text, else 0. Setting exactly 1 writes
        /// the index; any other number writes "255", the same inactive value SetAssignment uses for
        /// "MBR_NOT_USED".
        /// </summary>
        public double IsActive
        {
            get
            {
                if (UCPTmbRegisterInfoValue.GetValue(0) == index.ToString())
                    return 1;
                else
                    return 0;
            }
            set
            {
                if (value == 1)
                {
                    UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(0, index.ToString());
                }
                else
                {
                    UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(0, "255");
                }
            }
        }

        public double DeviceID
        {
            get
            {
                try
                {
                    // Field 1 as a double; a failure reading or converting returns the VAR_COMM
                    // marker's value.
                    return Convert.ToDouble(UCPTmbRegisterInfoValue.GetValue(1));
                }
                catch
                {

                }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                // Convert.ToInt16 rounds to the nearest whole number, then the result is raised to
                // at least 1: 0 or -5 store "1" and 17.6 stores "18". A value outside the Int16
                // range throws OverflowException, which is not caught.
                UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(1, Math.Max(Convert.ToInt16(value),Convert.ToInt16(1)).ToString());
            }
        }

        public double RegisterID
        {
            get
            {
                try
                {
                    return Convert.ToDouble(UCPTmbRegisterInfoValue.GetValue(2));
                }
                catch
                {

                }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                // Convert.ToUInt16 rounds and accepts 0 to 65535, so 40.6 stores "41" and a
                // negative value throws OverflowException.
                UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(2, Convert.ToUInt16(value).ToString());
            }
        }

        public double ScalingA
        {
            get
            {
                try
                {
                    // Field 7 holds thousandths: a stored 1250 reads as 1.25.
                    return Convert.ToDouble(UCPTmbRegisterInfoValue.GetValue(7)) / 1000;
                }
                catch
                {

                }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                // 1.25 becomes 1250 and is stored as "1250". The Int16 conversion limits the value
                // to about -32.768 to 32.767 and throws outside that range.
                UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(7, Convert.ToInt16(value * 1000).ToString());
            }
        }

        public double ScalingB
        {
            get
            {
                try
                {
                    // Field 8, also in thousandths, with the same limits as ScalingA.
                    return Convert.ToDouble(UCPTmbRegisterInfoValue.GetValue(8)) / 1000;
                }
                catch
                {

                }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(8, Convert.ToInt16(value * 1000).ToString());
            }
        }

        public double ScalingC
        {
            get
            {
                try
                {
                    // Field 9 holds tenths: a stored 123 reads as 12.3.
                    return Convert.ToDouble(UCPTmbRegisterInfoValue.GetValue(9)) / 10;
                }
                catch
                {

                }
                return ERROR_DISPLAY.VAR_COMM.Value;
            }
            set
            {
                // 12.3 becomes 123 and is stored as "123". The range is about -3276.8 to 3276.7,
                // and larger values throw OverflowException.
                UCPTmbRegisterInfoValue = UCPTmbRegisterInfoValue.SetValue(9, Convert.ToInt16(value * 10).ToString());
            }
        }
    }
}
