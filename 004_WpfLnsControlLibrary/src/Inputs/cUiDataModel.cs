/*
 * Presents one numbered universal input of a device as a bindable model, with each property
 * reading or writing device variables through a cQ1Device. Most members pick between two
 * addressing schemes. OEM programs use numbered registers such as "5031::id". Other programs use
 * named network variables and function-block properties built from ProgramaticName and
 * FBProgramaticName. NBIS and air-compressor programs get further branches. The device's
 * VariableUpdateComplete event and the property setters raise PropertyChanged and Updated, so
 * views refresh dependent properties. Values are turned between stored and displayed form by the
 * FormatValueFor* helpers, which depend on the current network-variable type looked up in
 * lnsCmn.SNVT_list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using WELVOBEX;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using System.Windows.Automation.Peers;
using System.Linq;
using DevComponents.WPF.Controls;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using WPF_ControlLibrary;

namespace WpfLnsControlLibrary.Inputs
{
    /// <summary>
    /// Each instance is tied to one device and one 1-based input number, id. Nothing is cached
    /// except the OEM signal type and the last looked-up assignment, so every property get normally
    /// goes back to the device.
    /// </summary>
    public class cUiDataModel : INotifyPropertyChanged
    {
        #region event declarations

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;
        /// <summary>
        /// Raises PropertyChanged for the given name and then Updated with null args. Updated
        /// therefore fires once per name, so a setter that announces five properties raises Updated
        /// five times.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            // The delegate is copied to a local before the null test so that the test and the call
            // see the same handler list.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

            if (Updated != null)
            {
                Updated(this, null);
            }
        }
        #endregion
        /// <summary>
        /// Every read and write in this class goes through this device object, which is set once in
        /// the constructor.
        /// </summary>
        cQ1Device device;
        /// <summary>
        /// While true, SNVTname reports the network variable's type name even for pulse signal
        /// types, for which it otherwise returns an empty string.
        /// </summary>
        public bool TypeIsChanging;
        public bool IsFilled;
        /// <summary>
        /// Used for the SNVT lookup table and for the switch-value string conversions in the
        /// getters and setters.
        /// </summary>
        cLnsCommon lnsCmn = new cLnsCommon();
        /// <summary>
        /// Last assignment found by AllowUserChanges. It is looked up again only when the current
        /// Assignment name differs from the cached name.
        /// </summary>
        InputAssignment cachedAssignment;
        /// <summary>
        /// Cache for the OEM signal type. Once it is non-empty, SignalType returns it without
        /// reading the device, whatever the program type.
        /// </summary>
        string oemSignalInternal = string.Empty;
        /// <summary>
        /// The device must be non-null, since its event is subscribed here. _id is 1-based:
        /// ProgramaticName uses it as is and FBProgramaticName subtracts one.
        /// </summary>
        public cUiDataModel(cQ1Device d,int _id)
        {
            device = d;
            id = _id;

            // The device's event handler list keeps a reference to this instance, so each refresh
            // of device variables re-announces RawValue and Value.
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
        }

        /// <summary>
        /// Only notifies and reads nothing itself. Bound views then re-read RawValue, Value and,
        /// for NBIS programs, StateFail through their getters.
        /// </summary>
        void device_VariableUpdateComplete(Object sender, EventArgs e)
        {
            OnPropertyChange("RawValue");
            OnPropertyChange("Value");
            if (IsNBIS)
            {
                OnPropertyChange("StateFail");
            }
        }

        /// <summary>
        /// These end points are fixed constants. The VDC_5/2/1 and MA_4 points between them are
        /// derived by linear interpolation, and RawValue scales raw counts with the span between
        /// them.
        /// </summary>
        public int VDC_10
        {
            get { return 3653; }
        }

        /// <summary>
        /// Point at 5 of 10 between VDC_0 and VDC_10. For example, 5 * (3653 - 10) / 10 + 10 =
        /// 1831.5, and Convert.ToInt16 rounds halves to even, giving 1832.
        /// </summary>
        public int VDC_5
        {
            get
            {
                return Convert.ToInt16(
                5 * ((double)VDC_10 - (double)VDC_0) / 10 + VDC_0);
            }
        }

        /// <summary>
        /// 2 * 3643 / 10 + 10 = 738.6, which rounds to 739.
        /// </summary>
        public int VDC_2
        {
            get
            {
                return Convert.ToInt16(
                2 * ((double)VDC_10 - (double)VDC_0) / 10 + VDC_0);

            }
        }

        /// <summary>
        /// 1 * 3643 / 10 + 10 = 374.3, which rounds to 374.
        /// </summary>
        public int VDC_1
        {
            get
            {
                return Convert.ToInt16(
                1 * ((double)VDC_10 - (double)VDC_0) / 10 + VDC_0);

            }
        }
        public int VDC_0
        {
            get { return 10; }
        }

        public int MA_20
        {
            get { return 3367; }
        }

        /// <summary>
        /// 4 of 20 along the MA_0..MA_20 span. For example, 4 * (3367 - 20) / 20 + 20 = 689.4,
        /// which rounds to 689.
        /// </summary>
        public int MA_4
        {
            get
            {
                return Convert.ToInt16(
                4 * ((double)MA_20 - (double)MA_0) / 20 + MA_0);

            }
        }
        public int MA_0
        {
            get { return 20; }
        }

        public int id { get; set; }

        /// <summary>
        /// Read from application settings on each access. The UNSIGNED_LONG and format-105
        /// conversions below only apply their non-metric branches when this is false.
        /// </summary>
        public bool IsMetric
        {
            get { return WpfLnsControlLibrary.Properties.Settings.Default.isMeteric; }
        }


        #region Base Properties
        #region Base routing Properties

        /// <summary>
        /// Network variable name of this input. For id 3 this is "nvoHwData_3". The setter ignores
        /// its value.
        /// </summary>
        public string ProgramaticName { get { return "nvoHwData_" + id.ToString(); } set { ; } }
        /// <summary>
        /// Function-block array element with a zero-based index. For id 3 this is "HwInput[2]".
        /// Most UCPT/SCPT configuration properties are addressed under it.
        /// </summary>
        public string FBProgramaticName { get { return "HwInput[" + (id - 1).ToString() + "]"; } set { ; } }

        /// <summary>
        /// If reading the program type throws, the input is treated as OEM format.
        /// </summary>
        public bool IsOemFormat
        {
            get
            {
                try
                {
                    if (device.WhatProgramType == FB_NAMES.OEM)
                    {
                        return true;
                    }
                    else
                        return false;
                }
                catch { }
                return true;
            }
            set { ; }
        }

        /// <summary>
        /// True when the current Value text counts as a number under cCommon.IsNum. Any exception
        /// gives false.
        /// </summary>
        public bool IsNumeric
        {
            get
            {
                try
                {
                    cCommon com = new cCommon();
                    return com.IsNum(Value);
                }
                catch { }

                return false;
            }
            set { ; }
        }

        /// <summary>
        /// True only when the SNVT format id is 95. In that case OutMin, OutMax, OverrideValue,
        /// DefaultVal and Value pass through the SNVT_switch string converters.
        /// </summary>
        public bool IsSwitch
        {
            get
            {
                if (SNVTformatId != 95)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set { ; }
        }

        /// <summary>
        /// Looks up the network variable by ProgramaticName on the device's LNS helper. SNVTname
        /// reads its TypeName.
        /// </summary>
        public com.DradaDor.Lon.cLnsVariable GetNetworkVariable()
        {
            return device.LnsStringCommon.GetNetworkVariable(ProgramaticName);
        }
        #endregion

        #region Base setting Properties
        /// <summary>
        /// Applies an InputAssignment. The name is always written. With useDefaults, the input is
        /// also renamed, its network-variable type is changed, and every configuration value is
        /// rewritten from the assignment. Device reads are stopped during the rewrite and restarted
        /// at the end, and device reads are restarted even when useDefaults is false.
        /// </summary>
        public void SetAssignment(InputAssignment assToUse,bool useDefaults)
        {
            Assignment = assToUse.Name;
            if (useDefaults)
            {
                try
                {
                    device.StopAllNvRead();
                    // A SnvtName that ends in "_" after trimming gets the input number appended to
                    // the untrimmed name. For example, "Temp_" on input 3 becomes "Temp_3".
                    CondOutputName = assToUse.SnvtName.Trim().EndsWith("_") ? assToUse.SnvtName + id.ToString() : assToUse.SnvtName;
                    // The type change has to come before the value writes below. SendDelta and
                    // CalibrationAddConstant convert through SNVT_type and SNVTformatId, which are
                    // derived from the network variable's current type name.
                    device.LnsStringCommon.UpdateVariableType(ProgramaticName, assToUse.SnvtType_Name, (int)assToUse.SnvtType_index);
                    // Each configuration property of the network variable is replaced before its
                    // new default is written by the setters that follow.
                    device.LnsStringCommon.ReplaceLnsDataObject(ProgramaticName + "::SCPTmaxRnge");
                    device.LnsStringCommon.ReplaceLnsDataObject(ProgramaticName + "::SCPTminRnge");
                    device.LnsStringCommon.ReplaceLnsDataObject(ProgramaticName + "::SCPTovrValue");
                    device.LnsStringCommon.ReplaceLnsDataObject(ProgramaticName + "::SCPTsndDelta");
                    device.LnsStringCommon.ReplaceLnsDataObject(FBProgramaticName + "::SCPToffset");
                    device.LnsStringCommon.ReplaceLnsDataObject(ProgramaticName + "::SCPTdefOutput");
                    // SignalType is set before the range and averaging values because its setter
                    // may reset NBIS state-fail settings and write to the device.
                    SignalType = assToUse.SignalType;
                    InMin = assToUse.HardwareRange_Min;
                    InMax = assToUse.HardwareRage_Max; 
                    AverageValue = assToUse.Average;
                    IsInverted = assToUse.Invert;
                    MinSendTime = assToUse.MinHeartbeat;
                    MaxSendTime = assToUse.MaxHeartbeat;
                    SendDelta = assToUse.Throttle;
                    OutMin = assToUse.MinCondValue;
                    OutMax = assToUse.MaxCondValue;
                    CalibrationAddConstant = assToUse.Offset;
                    DefaultVal = assToUse.Default;
                }
                catch { }
                OnPropertyChange("SignalType");
                OnPropertyChange("InMin");
                OnPropertyChange("InMax");
                OnPropertyChange("AverageValue");
                OnPropertyChange("IsInverted");
                OnPropertyChange("OutMin");
                OnPropertyChange("OutMax");
                OnPropertyChange("CalibrationAddConstant");
            }
            // Announced whether or not defaults were applied, since IsChangeableType depends on
            // the new assignment through AllowUserChanges.
            OnPropertyChange("IsChangeableType");
            // Logs the change to the device's event list before reads are restarted.
            device.UpdateEvents("Assigned UI " + id.ToString() + " to:" + Assignment + " with defaults:" + useDefaults.ToString());
            device.StartAllNvRead();
        }

        /// <summary>
        /// NBIS programs always allow changes. Otherwise the answer comes from the InputAssignment
        /// whose Name matches Assignment in the selector's full list. If no entry matches, the
        /// previously cached assignment, if any, decides, and with no cache the result is false.
        /// </summary>
        public bool AllowUserChanges
        {
            get
            {
                if (IsNBIS)
                {
                    return true;
                }
                else if (cachedAssignment == null || cachedAssignment.Name != Assignment)
                {
                    foreach (InputAssignment assg in device.PublicInputSelector.AllAssignmentList)
                    {
                        if (assg.Name == Assignment)
                        {
                            cachedAssignment = assg;
                            return assg.AllowUserChanges;
                        }
                    }
                }
                return cachedAssignment != null && cachedAssignment.AllowUserChanges;
            }
        }
        /// <summary>
        /// The assignment name lives in a function-block property. The three air-compressor program
        /// types use a separate "Comp" property. A failed read reports "IN_NOT_USED".
        /// </summary>
        public string Assignment
        {
            get
            {
                try
                {
                    if (device.WhatProgramType == FB_NAMES.AIR_COMP ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_MASTER)
                        return device.GetVariableValue(FBProgramaticName + "::UCPTinputAssignmentComp");

                    return device.GetVariableValue(FBProgramaticName + "::UCPTinputAssignment");
                }
                catch
                {
                    return "IN_NOT_USED";
                }
            }

            set
            {
                if (device.WhatProgramType == FB_NAMES.AIR_COMP ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_MASTER)
                    device.SetVariableValue(FBProgramaticName + "::UCPTinputAssignmentComp", value);
                else
                    device.SetVariableValue(FBProgramaticName + "::UCPTinputAssignment", value);

                // Also keeps the selector's array in step, at index id - 1 because id is 1-based.
                // The setter has no try, so a failed device write throws before the array is
                // updated.
                device.PublicInputSelector.InputAsignmentArray[id - 1] = value;
            }
        }


        /// <summary>
        /// Pulse signal types report an empty type name unless TypeIsChanging is set. Any failure,
        /// including a failed network-variable lookup, gives "".
        /// </summary>
        public string SNVTname
        {
            get
            {
                try
                {
                    
                    if (!TypeIsChanging && SignalType.Contains("PULSE"))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return GetNetworkVariable().TypeName;
                    }
                }
                catch { }

                return "";
            }
        }

        /// <summary>
        /// Finds the SNVT entry by name in lnsCmn.SNVT_list and converts its "type" attribute to
        /// VAR_TYPES. Any text from '#' onwards is dropped first, so "abc#1" is looked up as "abc".
        /// No match or any exception gives VAR_TYPES.NULL.
        /// </summary>
        public VAR_TYPES SNVT_type
        {
            get
            {
                try
                {
                    string snvt_name = SNVTname;
                    if (snvt_name.Contains('#')) snvt_name = snvt_name.Substring(0, snvt_name.IndexOf('#'));

                    var snvtLookups = from el in lnsCmn.SNVT_list.Elements()
                                      where (string)el.Attribute("name") == snvt_name
                                      orderby (string)el.Attribute("name")
                                      select el;
                    // Only the first matching element is used. The loop returns on its first pass.
                    if (snvtLookups.Count() > 0)
                        foreach (XElement el in snvtLookups)
                        {
                            string cellString = el.Attribute("type").Value;
                            return (VAR_TYPES)Convert.ToInt32(cellString);
                        }

                    return VAR_TYPES.NULL;
                }
                catch
                {
                    return VAR_TYPES.NULL;
                }
            }
        }

        /// <summary>
        /// Returns the "id" attribute of the first SNVT entry whose name equals SNVTname, or -1
        /// when none matches. This getter has no try, so a missing or non-numeric attribute throws
        /// to the caller.
        /// </summary>
        public int SNVTformatId
        {
            get
            {
                var snvtLookups = from el in lnsCmn.SNVT_list.Elements()
                                  where (string)el.Attribute("name") == SNVTname
                                  orderby (string)el.Attribute("name")
                                  select el;
                if (snvtLookups.Count() > 0)
                    foreach (XElement el in snvtLookups)
                    {
                        string cellString = el.Attribute("id").Value;

                        return Convert.ToInt32(cellString);
                    }
                return -1;
            }
        }

        /// <summary>
        /// The public (user-visible) name of the nvoHwData network variable, which DisplayName
        /// shows for non-OEM programs. A failed read gives an empty string.
        /// </summary>
        public string CondOutputName
        {
            get
            {
                try
                {
                    return device.LnsStringCommon.GetNetworkVariable("nvoHwData_" + id).VariableName;
                }
                catch { }
                return string.Empty;
            }
            set
            {
                // The old name is read and logged before the rename. A failed lookup throws here,
                // before anything changes.
                device.UpdateEvents("Changed Point Name - From:" + device.LnsStringCommon.GetNetworkVariable("nvoHwData_" + id).VariableName + " To:" + value);
                device.LnsStringCommon.UpdateVariablePublicName("nvoHwData_" + id.ToString(), value);
                OnPropertyChange("DisplayName");
            }
        }

        /// <summary>
        /// OEM inputs show only their number, e.g. "UI 3". Others show "(UI3) " followed by
        /// CondOutputName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (IsOemFormat)
                {
                    return "UI " + id.ToString() ;
                }
                else
                {
                    return "(UI" + id.ToString() + ") " + CondOutputName;
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// OEM programs keep all inputs' invert flags as bits of one register, "5029::1", indexed
        /// by id. Others use the SCPTinvrtOut property with "ST_ON"/"ST_OFF". Read failures give
        /// false.
        /// </summary>
        public bool IsInverted
        {
            get
            {
                try
                {
                    if (IsOemFormat)
                    {
                        cBitField bitfield = new cBitField(Convert.ToInt16(device.GetVariableValue("5029::1")));
                        return bitfield.GetBit(id);
                    }
                    else
                    {

                        return (device.GetVariableValue("nvoHwData_" + id.ToString() + "::SCPTinvrtOut") == "ST_ON");
                    }
                }
                catch { }
                return false;
            }
            set
            {
                if (IsOemFormat)
                {
                    // Read-modify-write. The register is read, only bit id is changed through
                    // cBitField, and the whole word is written back, so the other inputs' bits
                    // keep their values.
                    cBitField bitfield = new cBitField(Convert.ToInt16(device.GetVariableValue("5029::1")));
                    device.SetVariableValue("5029::1",bitfield.WriteBit(id,value).ToString());
                }
                else
                {

                    String valueToSet = value ? "ST_ON" : "ST_OFF";
                    device.SetVariableValue("nvoHwData_" + id.ToString() + "::SCPTinvrtOut", valueToSet);
                }
            }
        }

        /// <summary>
        /// The live reading as display text. OEM reads register "1::id". Non-pulse inputs read the
        /// network variable, convert switch values, and map digital values equal to OutMax/OutMin
        /// to "ON"/"OFF". Pulse inputs read an nvoPulse_ variable whose index depends on the
        /// program type. Any exception gives the VAR_COMM error text.
        /// </summary>
        public string Value
        {
            get
            {
                try
                {
                    string oemAddress;
                    if (IsOemFormat)
                    {
                        oemAddress =  "1::" + id.ToString();
                        return device.GetVariableValue(oemAddress).ToString();
                    }
                    else if (!IsPulse)
                    {
                        String valueFound = device.GetVariableValue(ProgramaticName).ToString();
                        // Switch-format values are converted to their display string first, so the
                        // ON/OFF comparison below sees the same form as OutMin/OutMax, which use
                        // the same conversion.
                        if (IsSwitch)
                        {
                            valueFound = lnsCmn.GetSNVT_switch(valueFound, false);
                        }
                        if (IsDigital)
                        {
                            cCommon common = new cCommon();
                            if (common.IsNum(valueFound))
                            {
                                try
                                {
                                    double dV, dMin, dMax;
                                    // The comparison is numeric when the value and both limits
                                    // parse. For example, a value "100.0" with OutMax "100" gives
                                    // "ON". A numeric value matching neither limit is returned
                                    // unchanged here.
                                    if (double.TryParse(valueFound, out dV) &&
                                        double.TryParse(OutMin, out dMin) &&
                                        double.TryParse(OutMax, out dMax))
                                    {
                                        if (dV == dMax)
                                        {
                                            return "ON";
                                        }
                                        else if (dV == dMin)
                                        {
                                            return "OFF";
                                        }
                                        return valueFound;
                                    }
                                }
                                catch { }
                            }
                            // Reached when the value is not numeric or a limit does not parse. The
                            // strings are compared exactly.
                            if (valueFound == OutMax)
                            {
                                return "ON";
                            }
                            else if (valueFound == OutMin)
                            {
                                return "OFF";
                            }
                        }
                        return valueFound;
                    }
                    else if (IsNBIS)
                    {
                        // Maps input numbers to pulse channels. On NBIS_16, inputs above 5
                        // subtract 4, so input 9 reads nvoPulse_5 and inputs 1–4 read
                        // nvoPulse_1–4. On NBIS_8_8 the offset is 2, so inputs 3–4 read
                        // nvoPulse_1–2.
                        int offst = 0;
                        if(device.WhatProgramType == FB_NAMES.NBIS_16)
                        {
                            if (id > 5)
                                offst = 4;
                        }
                        else offst = 2;
                        // The pulse variable is added to the LNS update list so later refreshes
                        // keep polling it.
                        device.LnsStringCommon.AddToUpdateList("nvoPulse_" + (id - offst).ToString());
                        return device.GetVariableValue("nvoPulse_" + (id - offst).ToString()).ToString();
                    }
                    else
                    {
                        // Non-NBIS programs subtract 4, so inputs 5–8 read nvoPulse_1–4, matching
                        // the range AllowPulse accepts for them.
                        device.LnsStringCommon.AddToUpdateList("nvoPulse_" + (id - 4).ToString());
                        return device.GetVariableValue("nvoPulse_" + (id - 4).ToString()).ToString();
                    }
                }
                catch
                {
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
            }
        }
        /// <summary>
        /// Compared by enum name string. Only PULSE_RESISTIVE counts as a pulse input.
        /// </summary>
        public bool IsPulse
        {
            get
            {
                return (SignalType == UI_SIGNALTYPE.PULSE_RESISTIVE.Enum);
            }
        }
        /// <summary>
        /// Inputs that can act as pulse counters. NBIS_8_8 allows 3–4, NBIS_16 allows 1–4 and 9–12,
        /// and all other program types allow 5–8. The pulse properties below return the error flag
        /// number, or do nothing, outside these ranges.
        /// </summary>
        public bool AllowPulse()
        {
            if (device.WhatProgramType == FB_NAMES.NBIS_8_8)
                return (id > 2 && id < 5);
            else if (device.WhatProgramType == FB_NAMES.NBIS_16)
                return ((id > 0 && id < 5) || (id > 8 && id < 13 ));
            else
                return (id > 4 && id < 9);
        }


        /// <summary>
        /// Device values are stored multiplied by 1000 and divided back on read, so a stored 2500
        /// reads as 2.5. SCPTpulseValue text can carry a second token, so only the part before the
        /// first space is parsed. Any failure outside the OEM branch gives the error flag number.
        /// </summary>
        public double PulseMultiplier
        {
            get
            {
                try
                {
                    if (AllowPulse())
                    {
                        if (IsOemFormat)
                        {
                            try
                            {
                                return (Convert.ToDouble(device.GetVariableValue("5888::" + id.ToString())) / 1000);
                            }
                            catch { return 0; }
                        }
                        else if (IsNBIS)
                        {
                            string pstr = "";
                            if (device.WhatProgramType == FB_NAMES.NBIS_16)
                            {
                                // On NBIS_16, inputs 1–4 use their own number and higher allowed
                                // inputs subtract 4, so input 9 maps to nvoPulse_5.
                                if (id < 5)
                                    pstr = device.GetVariableValue("nvoPulse_" + id.ToString() + "::SCPTpulseValue").Split(' ')[0];
                                else
                                    pstr = device.GetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTpulseValue").Split(' ')[0];
                            }
                            else
                                pstr = device.GetVariableValue("nvoPulse_" + (id - 2).ToString() + "::SCPTpulseValue").Split(' ')[0];
                            
                            return (Convert.ToDouble(pstr) / 1000);
                        }
                        else
                        {
                            return (Convert.ToDouble(device.GetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTpulseValue").Split(' ')[0]) / 1000);
                        }

                    }
                    else
                        return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
                catch (Exception)
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                // The current value is read first and the write is skipped when nothing changed.
                // This read goes through the getter, so it costs a device round trip.
                if (AllowPulse() && PulseMultiplier != value)
                {
                    if (IsOemFormat)
                    {
                        try
                        {
                            // OEM stores value * 1000 rounded to two decimals, so 2.5 is written
                            // as "2500". If that write throws, it falls back to the nvoPulse_
                            // property with id - 4.
                            device.SetVariableValue("5888::" + id.ToString(), (Math.Round(value * 1000, 2)).ToString());
                        }
                        catch
                        {
                            device.SetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTpulseValue", (value * 1000).ToString() + " 1");
                        }
                    }
                    else if (IsNBIS)
                    {
                        if (device.WhatProgramType == FB_NAMES.NBIS_16)
                        {
                            if (id < 5)
                                device.SetVariableValue("nvoPulse_" + id.ToString() + "::SCPTpulseValue", (value * 1000).ToString() + " 1");
                            else
                                device.SetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTpulseValue", (value * 1000).ToString() + " 1");
                        }
                        else
                            device.SetVariableValue("nvoPulse_" + (id - 2).ToString() + "::SCPTpulseValue", (value * 1000).ToString() + " 1");
                    }
                    else
                    {
                        device.SetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTpulseValue", (value * 1000).ToString() + " 1");
                    }
                }
            }
        }

        /// <summary>
        /// Only NBIS programs with a pulse-capable input have a debounce. The NBIS program types
        /// never count as OEM here, so in practice the nvoPulse_ SCPTdebounce property is read,
        /// using the same input-to-channel mapping as Value. Other cases give the error flag
        /// number.
        /// </summary>
        public double PulseDebounce
        {
            get
            {
                try
                {
                    if (AllowPulse() && IsNBIS)
                    {
                        if (IsOemFormat)
                        {
                            try
                            {
                                return Convert.ToDouble(device.GetVariableValue("5892::" + (id-4).ToString()))/1000;
                            }
                            catch { return 0; }
                        }
                        else if (IsNBIS)
                        {
                            if (device.WhatProgramType == FB_NAMES.NBIS_16)
                            {
                                if (id < 5)
                                    return Convert.ToDouble(device.GetVariableValue("nvoPulse_" + id.ToString() + "::SCPTdebounce"));
                                else
                                    return Convert.ToDouble(device.GetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTdebounce"));
                            }
                            else
                                return Convert.ToDouble( device.GetVariableValue("nvoPulse_" + (id - 2).ToString() + "::SCPTdebounce"));
                        }
                        else
                        {
                            return Convert.ToDouble(device.GetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTdebounce"));
                        }
                    }
                    else
                        return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
                catch (Exception)
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                // Writes only for NBIS pulse-capable inputs. The value is written as given, with
                // no scaling by 1000.
                if (AllowPulse() && IsNBIS)
                {
                    if (IsOemFormat)
                    {
                        try
                        {
                            device.SetVariableValue("5892::" + (id - 4).ToString(), (Math.Round(value)).ToString());
                        }
                        catch
                        {
                            device.SetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTdebounce", value.ToString());
                        }
                    }
                    else if (IsNBIS)
                    {
                        if (device.WhatProgramType == FB_NAMES.NBIS_16)
                        {
                            if (id < 5)
                                device.SetVariableValue("nvoPulse_" + id.ToString()  + "::SCPTdebounce", value.ToString());
                            else
                                device.SetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTdebounce", value.ToString());
                        }
                        else 
                            device.SetVariableValue("nvoPulse_" + (id - 2).ToString() + "::SCPTdebounce", value.ToString());
                    }
                    else
                    {
                        device.SetVariableValue("nvoPulse_" + (id - 4).ToString() + "::SCPTdebounce", value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Pulse debounce appears only for NBIS pulse inputs. Pulse clear appears only on NBIS_8_8,
        /// and the NS16 options only on NBIS_16.
        /// </summary>
        public bool ShowPulseDebounce
        {
            get
            {
                return IsPulse && IsNBIS;
            }
        }

        public bool ShowPulseClear
        {
            get
            {
                return IsPulse && IsNBIS && device.WhatProgramType == FB_NAMES.NBIS_8_8;
            }
        }

        public bool ShowPulseNS16Options
        {
            get
            {
                return IsPulse && IsNBIS && device.WhatProgramType == FB_NAMES.NBIS_16;
            }
        }
        

        /// <summary>
        /// Preset count for the pulse counter in nviSetPulse_N. Here N is id minus 4 for inputs
        /// above 4, so input 9 uses nviSetPulse_5 and input 6 uses nviSetPulse_2. This mapping is
        /// shared by MaxPulseValue and differs from Value's NBIS_8_8 offset of 2.
        /// </summary>
        public double SetPulseCount
        {
            get
            {
                try
                {
                    if (AllowPulse())
                    {
                        int pid = id;
                        if (pid > 4) pid -= 4;
                        return Convert.ToDouble(device.GetVariableValue("nviSetPulse_" + pid));
                    }
                    else
                        return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
                catch (Exception)
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                if (AllowPulse())
                {
                    int pid = id;
                    if (pid > 4) pid -= 4;
                    device.SetVariableValue("nviSetPulse_" + pid, value.ToString());
                }
            }
        }

        /// <summary>
        /// Pulse range maximum, read from and written to SCPTmaxRnge of nvoPulse_N with the same
        /// id-to-N rule as SetPulseCount. The value is not scaled.
        /// </summary>
        public double MaxPulseValue
        {
            get
            {
                try
                {
                    if (AllowPulse())
                    {
                        int pid = id;
                        if (pid > 4) pid -= 4;
                        return Convert.ToDouble(device.GetVariableValue("nvoPulse_" + pid + "::SCPTmaxRnge"));
                    }
                    else
                        return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
                catch (Exception)
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                if (AllowPulse())
                {
                    int pid = id;
                    if (pid > 4) pid -= 4;
                    device.SetVariableValue("nvoPulse_" + pid + "::SCPTmaxRnge", value.ToString());
                }
            }
        }

        /// <summary>
        /// OEM reads the numeric code at "5031::id" once, converts it to its enum name, and caches
        /// it in oemSignalInternal. Other programs read UCPTinputSignalType each time. Any failure
        /// reports "NOT_USED".
        /// </summary>
        public string SignalType
        {
            get
            {
                try
                {
                    if (IsOemFormat && string.IsNullOrEmpty(oemSignalInternal))
                    {
                        oemSignalInternal = ConvertToUiSignalType(
                            Convert.ToInt32(
                            device.GetVariableValue("5031::" + id.ToString())))
                            .Enum;
                        return oemSignalInternal;
                    }
                    else if(!string.IsNullOrEmpty(oemSignalInternal))
                    {
                        return oemSignalInternal;
                    }

                    return device.GetVariableValue(FBProgramaticName + "::UCPTinputSignalType");
                }
                catch(Exception)
                {
                    return "NOT_USED";
                }
            }
            set
            {
                // The old value is captured before the write so that a change into or out of
                // PULSE_RESISTIVE can be detected below.
                string oldVal = SignalType;
                if (IsOemFormat)
                {
                    // OEM stores the signal type's Index, not its name. The cache is updated so
                    // the next get does not read back from the device.
                    device.SetVariableValue("5031::" + id.ToString(), ConvertToUiSignalType(value).Index.ToString());
                    oemSignalInternal = value;
                }
                else
                {
                    device.SetVariableValue(FBProgramaticName + "::UCPTinputSignalType", value);
                }
                // On NBIS_8_8 the state-fail link is reset to the "Not Used" entry whenever the
                // signal type changes. AllowNBISStatusCheck is re-announced because it depends on
                // the new type.
                if (IsNBIS && device.WhatProgramType != FB_NAMES.NBIS_16)
                {
                    StateFailUOIndex = StateFailIndexEnumList[0];
                    OnPropertyChange("AllowNBISStatusCheck");
                }
                // On any change involving a pulse type, non-NBIS_16 programs write a fixed value
                // to register "399::1".
                if (value == UI_SIGNALTYPE.PULSE_RESISTIVE.Enum || oldVal == UI_SIGNALTYPE.PULSE_RESISTIVE.Enum)
                {
                    if (device.WhatProgramType != FB_NAMES.NBIS_16)
                    {
                        device.SetVariableValue("399::1", "-32693");
                    }
                }
                
                // Every property derived from SignalType is announced so bound views re-read them.
                // A new property that depends on SignalType must be added here.
                OnPropertyChange("IsUsed");
                OnPropertyChange("IsDigital");
                OnPropertyChange("MaxOutputLabel");
                OnPropertyChange("MinOutputLabel");
                OnPropertyChange("IsPulse");
                OnPropertyChange("ShowPulseDebounce");
                OnPropertyChange("ShowPulseClear");
                OnPropertyChange("ShowPulseNS16Options");
                OnPropertyChange("IsChangeableType");
                OnPropertyChange("SNVTname");
                OnPropertyChange("ShowOverrideValue");
                OnPropertyChange("IsUsedAnalog");
                OnPropertyChange("ShowFailOverValue");
                OnPropertyChange("AverageValueSwitchLabel");
                OnPropertyChange("ShowDigitalDebounce");
                OnPropertyChange("ShowSmoothingValue");
                OnPropertyChange("ShowAveraging");
            }
        }

        /// <summary>
        /// True for used inputs that are not digital. Pulse inputs count as digital and as unused,
        /// so they never qualify.
        /// </summary>
        public bool IsUsedAnalog
        {
            get
            {
                return !IsDigital && IsUsed;
            }
        }

        /// <summary>
        /// PULSE_RESISTIVE and the three DIGITAL_* types count as digital. This switches the output
        /// labels, the ON/OFF mapping in Value, and the debounce versus smoothing choice.
        /// </summary>
        public bool IsDigital
        {
            get
            {
                if (SignalType == UI_SIGNALTYPE.PULSE_RESISTIVE.Enum)
                {
                    return true;
                }
                return (SignalType == UI_SIGNALTYPE.DIGITAL_RESISTIVE.Enum ||
                        SignalType == UI_SIGNALTYPE.DIGITAL_VOLTAGE.Enum ||
                        SignalType == UI_SIGNALTYPE.DIGITAL_AMPERAGE.Enum);
            }
        }

        /// <summary>
        /// Both NOT_USED and PULSE_RESISTIVE count as not used.
        /// </summary>
        public bool IsUsed
        {
            get
            {
                return SignalType != UI_SIGNALTYPE.NOT_USED.Enum &&
                        SignalType != UI_SIGNALTYPE.PULSE_RESISTIVE.Enum;
            }
        }
        public bool ShowFailOverValue
        {
            get
            {
                return IsUsed && !IsOemFormat && !IsDigital;
            }
        }
        public string MaxOutputLabel
        {
            get
            {
                if (!IsDigital)
                {
                    return "Maximum Engineering Output";
                }
                return "Digital \"ON\" Value";
            }
        }

        public string MinOutputLabel
        {
            get
            {
                if (!IsDigital)
                {
                    return "Minimum Engineering Output";
                }
                return "Digital \"OFF\" Value";
            }
        }

        /// <summary>
        /// Calibration offset. OEM reads and writes register "5043::id" raw with no conversion.
        /// Others pass SCPToffset through FormatValueForVarType and then FormatValueForSnvtType,
        /// and the setter applies the set-direction versions before writing. A failed read gives
        /// "Null".
        /// </summary>
        public string CalibrationAddConstant
        {

            get
            {
                try
                {
                    string strValue;
                    if (IsOemFormat)
                    {
                        return device.GetVariableValue("5043::" + id.ToString());
                    }
                    else
                    {

                        strValue = device.GetVariableValue(FBProgramaticName + "::SCPToffset");                        
                    }

                    string val = FormatValueForVarType(strValue);
                    return FormatValueForSnvtType(val);
                }
                catch (Exception)
                {
                    return "Null";
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue("5043::" + id.ToString(), value);
                    return;
                }

                string setVal = FormatValueForVarType(value, true);
                setVal = FormatValueForSnvtType(setVal, true);
                device.SetVariableValue(FBProgramaticName + "::SCPToffset", setVal);
            }
        }

        /// <summary>
        /// Raw hardware reading as display text. NBIS, XLV3 and Q2 devices read nvoRawHwData_id.
        /// Others read register block 501 or, for resistive types, 41, at index id, and OEM then
        /// returns the raw count with " A-D's". Codes above 32760 become status text, and
        /// everything else is scaled by signal type. Pulse inputs and failures give the error flag
        /// number text.
        /// </summary>
        public string RawValue
        {
            get
            {
                try
                {
                    int val = 0;
                    if (SignalType != UI_SIGNALTYPE.PULSE_RESISTIVE.Enum)
                    {
                        if (IsNBIS || device.WhatProgramType == FB_NAMES.XLV3 || device.LnsStringCommon.IsQ2)
                            val = Convert.ToInt32(device.GetVariableValue( "nvoRawHwData_" + id.ToString()));
                        else
                        {
                            // The register block is chosen by signal type. NOT_USED returns "--"
                            // before any device read.
                            int offset = 501;
                            switch (SignalType)
                            {
                                case "THERM_10k_TYPE2":
                                case "THERM_10k_TYPE3":
                                case "THERM_3k":
                                case "THERM_TABLE":
                                case "SCALED_RESISTIVE":
                                    offset = 41;
                                    break;
                                case "NOT_USED":
                                    return "--";
                            }
                            if (device.LnsStringCommon.IsQ2)
                                offset += 10000;

                            val = Convert.ToInt32(device.GetVariableValue( "" + offset + "::" + id.ToString()));

                            if (IsOemFormat)
                            {
                                return val.ToString() + " A-D's";
                            }
                            
                        }

                        // Values 32761, 32762 and 32763 map to shorted, open and slave comm
                        // failure. Anything above 32765 also reads as open, and 32764 and 32765
                        // show "--".
                        if (val > 32760)
                        {
                            if (val == 32761)
                            {
                                return "Shorted Signal";
                            }
                            else if (val == 32762)
                            {
                                return "Open Signal";
                            }
                            else if (val == 32763)
                            {
                                return "Slave Comm Failure";
                            }
                            else if (val > 32765)
                            {
                                return "Open Signal";
                            }
                            else
                            {
                                return "--";
                            }
                        }

                        switch (SignalType)
                        {
                            case "THERM_10k_TYPE2":
                            case "THERM_10k_TYPE3":
                            case "THERM_3k":
                            case "THERM_TABLE":
                            case "SCALED_RESISTIVE":
                                return val.ToString() + UNIT_SYMBOL.OHM.ToString();
                            case "DIGITAL_VOLTAGE":
                            case "SCALED_VOLTAGE":
                                // Volts are val * 10 / (VDC_10 - VDC_0), rounded to one decimal.
                                // For example, val 1832 gives 18320 / 3643 ≈ 5.03, shown as 5.0
                                // with the volts symbol.
                                return Math.Round(((Convert.ToDouble(val) * 10) / ((double)VDC_10 - (double)VDC_0)), 1).ToString() + UNIT_SYMBOL.VOLTS.ToString();
                            case "DIGITAL_AMPERAGE":
                            case "SCALED_AMPERAGE":
                                // Milliamps are val * 20 / (MA_20 - MA_0). For example, val 689
                                // gives 13780 / 3347 ≈ 4.12, shown as 4.1.
                                return Math.Round(((Convert.ToDouble(val) * 20) / ((double)MA_20 - (double)MA_0)), 1).ToString() + UNIT_SYMBOL.MILLI_AMPERES.ToString();
                            case "DIGITAL_RESISTIVE":
                                // For a digital resistive input the reading is shown only as a
                                // state: above 3000 is open, otherwise shorted.
                                if (val > 3000)
                                    return "Open Signal";
                                else
                                    return "Shorted Signal";
                            default:
                                return ERROR_DISPLAY.VAR_COMM.ToString();
                        }
                    }
                }
                catch
                {
                }
                // Reached for pulse inputs and after any exception above.
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString(); ;
            }
        }

        /// <summary>
        /// OEM inputs have four consecutive range registers each. reg + (id - 1) * 4 picks this
        /// input's copy: for id 3 and reg 5055 it returns "5063::1". InMin, InMax, OutMin and
        /// OutMax use bases 5055 to 5058.
        /// </summary>
        public string MinMaxRegIdOffset(int reg)
        {
            return (reg + (id-1)*4).ToString() + "::1";
        }

        /// <summary>
        /// Raw hardware range minimum. Non-OEM programs keep min and max together as one
        /// space-separated UCPTrawHwRange value, and this reads the first token. Failures give the
        /// error flag number.
        /// </summary>
        public int InMin
        {
            get
            {
                try
                {
                    if (IsOemFormat)
                        return Convert.ToInt32(device.GetVariableValue(MinMaxRegIdOffset(5055)));

                    else
                        return Convert.ToInt32(device.GetVariableValue(FBProgramaticName + "::UCPTrawHwRange").Split(' ')[0]);
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue(MinMaxRegIdOffset(5055), value.ToString());
                }
                else
                {
                    try
                    {
                        // Read-modify-write of the paired range. For example, "100 200" with InMin
                        // set to 50 becomes "50 200". Only the first two tokens are written back,
                        // and any failure is swallowed.
                        var rng = device.GetVariableValue(FBProgramaticName + "::UCPTrawHwRange").Split(' ');
                        rng[0] = value.ToString();
                        device.SetVariableValue(FBProgramaticName + "::UCPTrawHwRange", rng[0] + " " + rng[1]);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// The second token of UCPTrawHwRange, or OEM register 5056 in this input's block.
        /// </summary>
        public int InMax
        {
            get
            {
                try
                {
                    if (IsOemFormat)
                        return Convert.ToInt32(device.GetVariableValue(MinMaxRegIdOffset(5056)));

                    else
                        return Convert.ToInt32(device.GetVariableValue(FBProgramaticName + "::UCPTrawHwRange").Split(' ')[1]);
                }
                catch { }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue(MinMaxRegIdOffset(5056), value.ToString());
                }
                else
                {
                    try
                    {
                        // Same read-modify-write as InMin, but replaces the second token, so "100
                        // 200" with InMax 300 becomes "100 300".
                        var rng = device.GetVariableValue(FBProgramaticName + "::UCPTrawHwRange").Split(' ');
                        rng[1] = value.ToString();
                        device.SetVariableValue(FBProgramaticName + "::UCPTrawHwRange", rng[0] + " " + rng[1]);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Engineering output minimum, which doubles as the digital "OFF" value that Value compares
        /// against. Switch-format values are converted both ways. Only the non-OEM setter announces
        /// the change.
        /// </summary>
        public string OutMin
        {
            get
            {
                if (IsOemFormat)
                    return device.GetVariableValue(MinMaxRegIdOffset(5057));

                else
                {
                    if (IsSwitch)
                    {
                        return lnsCmn.GetSNVT_switch(device.GetVariableValue(ProgramaticName + "::SCPTminRnge"), false);
                    }
                    else
                    {
                        return device.GetVariableValue(ProgramaticName + "::SCPTminRnge");
                    }
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue(MinMaxRegIdOffset(5057), value);
                }
                else
                {
                    
                    if (IsSwitch)
                    {
                        device.SetVariableValue(ProgramaticName + "::SCPTminRnge", lnsCmn.SetSNVT_switch(value));
                    }
                    else
                    {
                        device.SetVariableValue(ProgramaticName + "::SCPTminRnge", value);                 
                    }
                    OnPropertyChange("OutMin");
                }
            }
        }

        /// <summary>
        /// Engineering output maximum and the digital "ON" value, handled like OutMin with
        /// SCPTmaxRnge and OEM register base 5058.
        /// </summary>
        public string OutMax
        {
            get
            {
                if (IsOemFormat)
                    return device.GetVariableValue(MinMaxRegIdOffset(5058));
                else
                {
                    if (IsSwitch)
                    {
                        return lnsCmn.GetSNVT_switch(device.GetVariableValue(ProgramaticName + "::SCPTmaxRnge"), false);
                    }
                    else
                    {
                        return device.GetVariableValue(ProgramaticName + "::SCPTmaxRnge");
                    }
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue(MinMaxRegIdOffset(5058), value);
                }
                else
                {
                    if (IsSwitch)
                    {
                        device.SetVariableValue(ProgramaticName + "::SCPTmaxRnge", lnsCmn.SetSNVT_switch(value));
                    }
                    else
                    {
                        device.SetVariableValue(ProgramaticName + "::SCPTmaxRnge", value);                        
                    }
                    OnPropertyChange("OutMax");
                }
            }
        }

        /// <summary>
        /// Value used while the input is overridden. OEM uses register "5821::id" and returns
        /// without announcing. Others use SCPTovrValue with switch conversion and announce
        /// OverrideValue.
        /// </summary>
        public string OverrideValue
        {
            get
            {
                if (IsOemFormat)
                {
                    return device.GetVariableValue("5821::" + id.ToString());
                }
                else
                {
                    if (IsSwitch)
                    {
                        return lnsCmn.GetSNVT_switch(device.GetVariableValue(ProgramaticName + "::SCPTovrValue"), false);
                    }
                    else
                    {
                        return device.GetVariableValue(ProgramaticName + "::SCPTovrValue");
                    }
                }
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue("5821::" + id.ToString(), value);
                    return;
                }
                else
                {
                    if (IsSwitch)
                    {
                        device.SetVariableValue(ProgramaticName + "::SCPTovrValue", lnsCmn.SetSNVT_switch(value));
                    }
                    else
                    {
                        device.SetVariableValue(ProgramaticName + "::SCPTovrValue", value);
                    }
                    OnPropertyChange("OverrideValue");
                }
            }
        }

        /// <summary>
        /// OEM reads bit id of register "5820::1". Others compare UCPTioOverrideCmd with "1". Read
        /// failures give false.
        /// </summary>
        public bool InOverride
        {
            get
            {
                try
                {
                    if (IsOemFormat)
                    {
                        cBitField bitfield = new cBitField(Convert.ToInt16(device.GetVariableValue("5820::1")));
                        return bitfield.GetBit(id);
                    }
                    else 
                    {
                        return (device.GetVariableValue(FBProgramaticName + "::UCPTioOverrideCmd") == "1");
                    }
                }
                catch { }
                return false;
            }
            set
            {
                if (IsOemFormat)
                {
                    cBitField bitfield = new cBitField(Convert.ToInt16(device.GetVariableValue( "5820::1")));
                    // The bit is read from "5820::1" and the word is written to "5820::0".
                    device.SetVariableValue( "5820::0", bitfield.WriteBit(id, value).ToString());
                }
                else
                {
                    try
                    {
                        device.SetVariableValue(FBProgramaticName + "::UCPTioOverrideCmd", value ? "1" : "0");
                    }
                    catch { }                    
                }
                // ShowOverrideValue depends on InOverride, so it is re-announced after either
                // branch.
                OnPropertyChange("ShowOverrideValue");
            }
        }

        /// <summary>
        /// The override value field shows while overridden or always on NBIS, but never for pulse
        /// inputs.
        /// </summary>
        public bool ShowOverrideValue
        {
            get
            {
                return (InOverride || IsNBIS) && !IsPulse;
            }
        }

        /// <summary>
        /// Type changes are offered only for non-OEM, non-pulse inputs whose assignment allows user
        /// changes.
        /// </summary>
        public bool IsChangeableType
        {
            get
            {
                return !IsOemFormat && !IsPulse && AllowUserChanges;
            }
        }

        /// <summary>
        /// Averaging flag. OEM uses bit id of register 5028, read from "::1" and written to "::0".
        /// Others use UCPTaverageInVal as "1"/"0". The OEM setter returns early, so only the
        /// non-OEM path announces the debounce and smoothing visibility.
        /// </summary>
        public bool AverageValue
        {
            get
            {
                try
                {
                    if (IsOemFormat)
                    {
                        cBitField bitfield = new cBitField(Convert.ToInt16(device.GetVariableValue("5028::1")));
                        return bitfield.GetBit(id);
                    }
                    else 
                    {
                        return device.GetVariableValue(FBProgramaticName + "::UCPTaverageInVal") == "1";
                    }

                }
                catch { }
                return false;
            }
            set
            {
                if (IsOemFormat)
                {
                    cBitField bitfield = new cBitField(Convert.ToInt16(device.GetVariableValue( "5028::1")));
                    device.SetVariableValue("5028::0", bitfield.WriteBit(id, value).ToString());
                    return;
                }
                else
                {
                    try
                    {
                        device.SetVariableValue(FBProgramaticName + "::UCPTaverageInVal", value ? "1" : "0");
                    }
                    catch { }
                }
                OnPropertyChange("ShowDigitalDebounce");
                OnPropertyChange("ShowSmoothingValue");
            }
        }

        public bool ShowAveraging
        {
            get
            {
                // On NBIS the averaging switch shows for any used non-pulse type, digital
                // included. Elsewhere it shows only for used analog inputs.
                if (IsNBIS)
                {
                    return (SignalType != "NOT_USED" &&
                            !SignalType.Contains("PULSE"));
                }
                else
                    return IsUsedAnalog;
            }
            set
            {

            }
        }

        /// <summary>
        /// On NBIS the same averaging flag means debounce for digital inputs and output smoothing
        /// for analog ones, so the label follows IsDigital.
        /// </summary>
        public string AverageValueSwitchLabel
        {
            get
            {
                if (IsNBIS)
                {
                    if (IsDigital)
                    {
                        return "Enable Debounce Delay";
                    }
                    return "Enable Output Smoothing";
                }
                return "Time Average the Input Signal";
            }
            set
            {
                
            }
        }

        public bool ShowDigitalDebounce
        {
            get
            {
                // Debounce shows only when NBIS, digital, averaging on, and the type is neither
                // pulse nor NOT_USED.
                return IsNBIS &&
                        IsDigital &&
                        AverageValue &&
                        !SignalType.Contains("PULSE") &&
                        SignalType != "NOT_USED"; }
            set
            {
                
            }
        }

        public bool ShowSmoothingValue
        {
            get
            {
                // The analog counterpart of ShowDigitalDebounce. Both need AverageValue, so the
                // two are never shown together.
                return IsNBIS &&
                       !IsDigital &&
                       AverageValue &&
                        !SignalType.Contains("PULSE") &&
                        SignalType != "NOT_USED";
            }
            set
            {

            }
        }

        /// <summary>
        /// Smoothing gain, read only on NBIS and 0 otherwise or on failure. The setter writes on
        /// every program type, rounding through Convert.ToInt16, which rounds halves to even, so
        /// 2.5 is stored as "2".
        /// </summary>
        public double SmoothingValue
        {
            get
            {
                if (IsNBIS)
                {
                    try
                    {
                        return Convert.ToDouble(device.GetVariableValue(FBProgramaticName + "::UCPTsmoothingGain"));
                    }
                    catch { }
                }
                return 0;
            }
            set
            {
                device.SetVariableValue(FBProgramaticName + "::UCPTsmoothingGain",Convert.ToInt16(value).ToString());
            }
        }

        /// <summary>
        /// This is a node-level property, not per input, so every input model reads and writes the
        /// same translation table.
        /// </summary>
        public string TransTable
        {
            get
            {
                try
                {
                    return device.GetVariableValue("NodeObject::UCPTuserTranslation");
                }
                catch (Exception) { return ""; }
            }
            set
            {
                device.SetVariableValue("NodeObject::UCPTuserTranslation", value);
            }
        }

        /// <summary>
        /// Default output value from SCPTdefOutput, switch-converted when IsSwitch. Read failures
        /// give an empty string, and write failures are swallowed.
        /// </summary>
        public string DefaultVal
        {
            get
            {
                try
                {
                    if (IsSwitch)
                        return lnsCmn.GetSNVT_switch(device.GetVariableValue(ProgramaticName + "::SCPTdefOutput"), false);
                    else
                        return device.GetVariableValue(ProgramaticName + "::SCPTdefOutput");
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                try
                {
                    if (IsSwitch)
                        device.SetVariableValue(ProgramaticName + "::SCPTdefOutput", lnsCmn.SetSNVT_switch(value));
                    else
                        device.SetVariableValue(ProgramaticName + "::SCPTdefOutput",value);
                    OnPropertyChange("DefaultVal");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Maximum send time, read and written as a plain number. Read failures give 0, and write
        /// failures are swallowed.
        /// </summary>
        public double MaxSendTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(FBProgramaticName + "::SCPTmaxSendTime"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    device.SetVariableValue(FBProgramaticName + "::SCPTmaxSendTime", value.ToString());
                }
                catch { }
            }
        }

        public double MinSendTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(FBProgramaticName + "::SCPTminSendTime"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    device.SetVariableValue(FBProgramaticName + "::SCPTminSendTime", value.ToString());
                }
                catch { }
            }
        }

        /// <summary>
        /// Send delta from SCPTsndDelta, converted like CalibrationAddConstant. A failed read shows
        /// the DEV_COMM error text.
        /// </summary>
        public string SendDelta
        {
            get
            {
                try
                {
                    string strValue = device.GetVariableValue(ProgramaticName + "::SCPTsndDelta");

                    string val = FormatValueForVarType(strValue);
                    return FormatValueForSnvtType(val);   
                }
                catch
                {
                    return ERROR_DISPLAY.DEV_COMM.ToString();
                }
            }
            set
            {
                try
                {
                    string setVal = FormatValueForVarType(value, true);
                    setVal = FormatValueForSnvtType(setVal, true);
                    device.SetVariableValue(ProgramaticName + "::SCPTsndDelta", setVal);
                }
                catch { }
            }

        }

        #endregion
        #endregion

        /// <summary>
        /// True for the NBIS_8_8 and NBIS_16 program types. The setter does nothing.
        /// </summary>
        public bool IsNBIS
        {
            get
            {
                return device.WhatProgramType == FB_NAMES.NBIS_8_8 ||
                        device.WhatProgramType == FB_NAMES.NBIS_16;
            }
            set
            {

            }
        }

        public bool IsNBISStatusCheck
        {
            get
            {
                // Active only on NBIS_8_8 when the state-fail link selects an output, that is, an
                // index above 0.
                return (device.WhatProgramType == FB_NAMES.NBIS_8_8 &&
                        Convert.ToInt32(StateFailUOIndex.EnumString) > 0);
            }
            set
            {

            }
        }

        public bool AllowNBISStatusCheck
        {
            get
            {
                if (device.WhatProgramType == FB_NAMES.NBIS_8_8)
                {
                    string type = SignalType;
                    // The status-check link is offered only on NBIS_8_8 and only for the three
                    // digital signal types.
                    return (type == UI_SIGNALTYPE.DIGITAL_VOLTAGE.Enum ||
                            type == UI_SIGNALTYPE.DIGITAL_AMPERAGE.Enum ||
                            type == UI_SIGNALTYPE.DIGITAL_RESISTIVE.Enum);
                }
                return false;
            }
            set
            {
                
            }
        }
        public string StateFail
        {
            get
            {
                if (IsNBIS)
                {
                    // The state-fail variable reads "100.0 1" when failed. Any other text is
                    // "Good". Non-NBIS programs always report "Failed".
                    if (device.GetVariableValue("nvoStateFail_" + id.ToString()) == "100.0 1")
                        return "Failed";
                    else
                        return "Good";
                }
                return "Failed";
            }
            set
            {

            }
        }

        /// <summary>
        /// Debounce of the state-fail variable, read only on NBIS and the error flag number
        /// otherwise or on failure. The setter writes on every program type.
        /// </summary>
        public double StateFailDebounce
        {
            get
            {
                if (IsNBIS)
                {
                    try
                    {
                        return Convert.ToDouble(device.GetVariableValue("nvoStateFail_" + id.ToString() + "::SCPTdebounce"));
                    }
                    catch { }
                }
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
            set
            {
                device.SetVariableValue("nvoStateFail_" + id.ToString() + "::SCPTdebounce", value.ToString());
            }
        }

        /// <summary>
        /// The UCPTioIndex number is used as a position in StateFailIndexEnumList. A non-numeric or
        /// out-of-range value, such as 7 or more, throws, is caught, and falls back to the "Not
        /// Used" entry.
        /// </summary>
        public GENERIC_ENUM StateFailUOIndex
        {
            get
            {
                if (IsNBIS)
                {
                    try
                    {
                        return StateFailIndexEnumList[Convert.ToInt32(
                            device.GetVariableValue("nvoStateFail_" + id.ToString() + "::UCPTioIndex"))];
                    }
                    catch { }
                }
                return StateFailIndexEnumList[0];
            }
            set
            {
                // The entry's EnumString, "0" to "6", is written. IsNBISStatusCheck is
                // re-announced because it tests this value.
                device.SetVariableValue("nvoStateFail_" + id.ToString() + "::UCPTioIndex", value.EnumString);
                OnPropertyChange("IsNBISStatusCheck");
            }
        }

        /// <summary>
        /// Builds a new seven-entry list on every get: "Not Used" with "0", then Digital Output 1
        /// to 6 with "1" to "6". List position equals the stored number, which StateFailUOIndex
        /// relies on.
        /// </summary>
        public List<GENERIC_ENUM> StateFailIndexEnumList
        {
            get
            {
                List<GENERIC_ENUM> lst = new List<GENERIC_ENUM>();
                lst.Add(new GENERIC_ENUM() { DisplayName = "Not Used", EnumString = "0", ToolTip = "This input will not be used to test consistency for an output." });
                for (int i = 1; i < 7; i++)
                {
                    lst.Add(new GENERIC_ENUM() { DisplayName = "Digital Output " + i.ToString(), EnumString = i.ToString(), ToolTip = "This input will be used to test Digital Output " + i.ToString() + "." });
                }

                return lst;
            }
            set
            {
            }
        }

        /// <summary>
        /// Write-only trigger. Setting true on NBIS writes "100.0 1" to the clear variable of this
        /// input's pulse channel, using the same mapping as Value: id - 4 above 4 on NBIS_16, and
        /// id - 2 on NBIS_8_8. False does nothing.
        /// </summary>
        public bool ClearPulseCounter
        {
            set
            {
                if (value && IsNBIS)
                {
                    if (device.WhatProgramType == FB_NAMES.NBIS_16)
                    {
                        if (id < 5)
                            device.SetVariableValue("nviClearPulse_" + id.ToString(), "100.0 1");
                        else
                            device.SetVariableValue("nviClearPulse_" + (id - 4).ToString(), "100.0 1");
                    }
                    else
                        device.SetVariableValue("nviClearPulse_" + (id - 2).ToString(), "100.0 1");
                }
            }
        }


        /// <summary>
        /// Turns the OEM numeric signal-type code from register "5031::id" into a UI_SIGNALTYPE.
        /// Any code not listed, like an unknown value, becomes NOT_USED.
        /// </summary>
        UI_SIGNALTYPE ConvertToUiSignalType(int num)
        {
            switch (num)
            {
                case -1:
                    return UI_SIGNALTYPE.NUL;
                case 0:
                    return UI_SIGNALTYPE.NOT_USED;
                case 16:
                    return UI_SIGNALTYPE.DIGITAL_RESISTIVE;
                case 17:
                    return UI_SIGNALTYPE.THERM_10k_TYPE2;
                case 18:
                    return UI_SIGNALTYPE.THERM_10k_TYPE3;
                case 19:
                    return UI_SIGNALTYPE.THERM_3k;
                case 20:
                    return UI_SIGNALTYPE.THERM_TABLE;
                case 21:
                    return UI_SIGNALTYPE.SCALED_RESISTIVE;
                case 22:
                    return UI_SIGNALTYPE.PULSE_RESISTIVE;
                case 32:
                    return UI_SIGNALTYPE.DIGITAL_VOLTAGE;
                case 37:
                    return UI_SIGNALTYPE.SCALED_VOLTAGE;
                case 48:
                    return UI_SIGNALTYPE.DIGITAL_AMPERAGE;
                case 53:
                    return UI_SIGNALTYPE.SCALED_AMPERAGE;
                case 125:
                    return UI_SIGNALTYPE.PLUG_IN_PRESS_1;
                case 126:
                    return UI_SIGNALTYPE.PLUG_IN_PRESS_2;
            }
            return UI_SIGNALTYPE.NOT_USED;
        }

        /// <summary>
        /// Turns a signal-type enum name into its UI_SIGNALTYPE so the SignalType setter can write
        /// its Index to the OEM register. Unknown names become NOT_USED.
        /// </summary>
        UI_SIGNALTYPE ConvertToUiSignalType(string name)
        {
            switch (name)
            {
                case "NUL":
                    return UI_SIGNALTYPE.NUL;
                case "NOT_USED":
                    return UI_SIGNALTYPE.NOT_USED;
                case "DIGITAL_RESISTIVE":
                    return UI_SIGNALTYPE.DIGITAL_RESISTIVE;
                case "THERM_10k_TYPE2":
                    return UI_SIGNALTYPE.THERM_10k_TYPE2;
                case "THERM_10k_TYPE3":
                    return UI_SIGNALTYPE.THERM_10k_TYPE3;
                case "THERM_3k":
                    return UI_SIGNALTYPE.THERM_3k;
                case "THERM_TABLE":
                    return UI_SIGNALTYPE.THERM_TABLE;
                case "SCALED_RESISTIVE":
                    return UI_SIGNALTYPE.SCALED_RESISTIVE;
                case "PULSE_RESISTIVE":
                    return UI_SIGNALTYPE.PULSE_RESISTIVE;
                case "DIGITAL_VOLTAGE":
                    return UI_SIGNALTYPE.DIGITAL_VOLTAGE;
                case "SCALED_VOLTAGE":
                    return UI_SIGNALTYPE.SCALED_VOLTAGE;
                case "DIGITAL_AMPERAGE":
                    return UI_SIGNALTYPE.DIGITAL_AMPERAGE;
                case "SCALED_AMPERAGE":
                    return UI_SIGNALTYPE.SCALED_AMPERAGE;
                case "PLUG_IN_PRESS_1":
                    return UI_SIGNALTYPE.PLUG_IN_PRESS_1;
                case "PLUG_IN_PRESS_2":
                    return UI_SIGNALTYPE.PLUG_IN_PRESS_2;
            }
            return UI_SIGNALTYPE.NOT_USED;
        }


        /// <summary>
        /// Converts a stored value to display form, but only when the SNVT type is UNSIGNED_LONG. A
        /// format-specific offset is subtracted, with 15 divided by 2.119 first when not metric.
        /// For example, format 160 with stored 400 gives 72.32, and the default stored 32770 gives
        /// 2. Zero, other types and parse failures return the text unchanged.
        /// </summary>
        string FormatValueForVarType(string val)
        {
            try
            {
                if (SNVT_type == VAR_TYPES.UNSIGNED_LONG)
                {
                    if (Convert.ToDouble(val) == 0)
                        return val;

                    if (SNVTformatId == (2+13) && !IsMetric)
                    {
                        return Convert.ToString(Convert.ToDouble(val) / 2.119 - 32768);
                    }
                    else if(SNVTformatId == 0 && !IsMetric)
                    {
                        return Convert.ToString(Convert.ToDouble(val) - 1442.42);
                    }
                    else if (SNVTformatId == 160)
                    {
                        return Convert.ToString(Convert.ToDouble(val) - 327.68);
                    }  
                    else if (SNVTformatId == 3
                        || SNVTformatId == 143)
                    {
                        return Convert.ToString(Convert.ToDouble(val) - 32.768);
                    }
                    else if (SNVTformatId == 110
                        || SNVTformatId == 78)
                    {
                        return Convert.ToString(Convert.ToDouble(val) - 3.2768);
                    }
                    else if (SNVTformatId == 100
                        || SNVTformatId == 76
                        || SNVTformatId == 77
                        || SNVTformatId == 17
                        || SNVTformatId == 18
                        || SNVTformatId == 19
                        || SNVTformatId == 20
                        || SNVTformatId == 34
                        || SNVTformatId == 23
                        || SNVTformatId == 24
                        || SNVTformatId == 25
                        || SNVTformatId == 26
                        || SNVTformatId == 27
                        || SNVTformatId == 28
                        || SNVTformatId == 39
                        || SNVTformatId == 41
                        || SNVTformatId == 42
                        || SNVTformatId == 43
                        )
                    {
                        return Convert.ToString(Convert.ToDouble(val) - 3276.8);
                    }
                    return Convert.ToString(Convert.ToDouble(val) - 32768);
                }
                return val;
            }
            catch
            {
                return val;
            }
        }

        /// <summary>
        /// Reverse of the getter conversion for writing. For example, format 160 with 72.32 gives
        /// 400, and the default 2 gives 32770. The default branch parses with Convert.ToInt32, so
        /// non-integer text throws and is returned unchanged.
        /// </summary>
        string FormatValueForVarType(string val, bool set)
        {
            try
            {
                if (SNVT_type == VAR_TYPES.UNSIGNED_LONG)
                {
                    if (SNVTformatId == (2 + 13) && !IsMetric)
                    {
                        return Convert.ToString((Convert.ToDouble(val) + 32768) * 2.119);
                    }
                    else if (SNVTformatId == 0 && !IsMetric)
                    {
                        return Convert.ToString(Convert.ToDouble(val) + 1442.42);
                    }
                    else if (SNVTformatId == 160)
                    {
                        return Convert.ToString(Convert.ToDouble(val) + 327.68);
                    }
                    else if (SNVTformatId == 3
                        || SNVTformatId == 143)
                    {
                        return Convert.ToString(Convert.ToDouble(val) + 32.768);
                    }
                    else if (SNVTformatId == 110
                       || SNVTformatId == 78)
                    {
                        return Convert.ToString(Convert.ToDouble(val) + 3.2768);
                    }
                    else if (SNVTformatId == 100
                        || SNVTformatId == 76
                        || SNVTformatId == 77
                        || SNVTformatId == 17
                        || SNVTformatId == 18
                        || SNVTformatId == 19
                        || SNVTformatId == 20
                        || SNVTformatId == 34
                        || SNVTformatId == 23
                        || SNVTformatId == 24
                        || SNVTformatId == 25
                        || SNVTformatId == 26
                        || SNVTformatId == 27
                        || SNVTformatId == 28
                        || SNVTformatId == 39
                        || SNVTformatId == 41
                        || SNVTformatId == 42
                        || SNVTformatId == 43
                        )
                    {
                        return Convert.ToString(Convert.ToDouble(val) + 3276.8);
                    }
                    return (Convert.ToInt32(val) + 32768).ToString();
                }
                return val;
            }
            catch
            {
                return val;
            }
        }

        /// <summary>
        /// Second display step after FormatValueForVarType. Format 95 becomes a switch display
        /// string. Format 105 subtracts 32 when neither metric nor NBIS, so "72" becomes "40".
        /// Anything else, or any failure, passes through.
        /// </summary>
        string FormatValueForSnvtType(string val)
        {
            try
            {
                switch (SNVTformatId)
                {
                    case 95:
                        return lnsCmn.GetSNVT_switch(val, false);
                    case 105:
                        if (!IsMetric && !IsNBIS)
                        {
                            return (Convert.ToDouble(val) - 32).ToString();
                        }
                        return val;
                    default:
                        return val;
                }
            }
            catch
            {
                return val;
            }
        }

        /// <summary>
        /// Set-direction counterpart. Format 95 goes through SetSNVT_switch, and format 105 adds 32
        /// under the same non-metric, non-NBIS condition, so "40" becomes "72".
        /// </summary>
        string FormatValueForSnvtType(string val, bool set)
        {
            try
            {
                switch (SNVTformatId)
                {
                    case 95:
                        return lnsCmn.SetSNVT_switch(val);
                    case 105:
                        if (!IsMetric && !IsNBIS)
                        {
                            return (Convert.ToDouble(val) + 32).ToString();
                        }
                        return val;
                    default:
                        return val;
                }
            }
            catch
            {
                return val;
            }
        }
       
    }
}
