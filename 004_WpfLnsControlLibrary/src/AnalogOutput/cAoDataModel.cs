using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WpfLnsControlLibrary.AnalogOutput
{
    /// <summary>
    /// Model for one analog output. Every getter reads the device's variable store again, and every
    /// setter writes straight to it. OEM program types use numeric addresses and shared bit fields.
    /// All other types use variables named after the output's function block and network variables.
    /// </summary>
    public class cAoDataModel : INotifyPropertyChanged
    {
        #region Local Members;
        /// <summary>
        /// Reference to the current running q1 device.
        /// </summary>
        private WELVOBEX.cQ1Device device;
        /// <summary>
        /// NV conversions 
        /// </summary>
        private WELVOBEX.cLnsCommon lnsCmn = new WELVOBEX.cLnsCommon();
        /// <summary>
        /// Value to return when getting the Value (for high performance writes.)
        /// </summary>
        private double returnValue = -1;

        #endregion
        #region Events
        /// <summary>
        /// Event that is fired when the property changes. Used by UI to update.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Event that is fired whenever a property change is raised on this analog output.
        /// </summary>
        public event EventHandler Updated;
        #endregion

        #region Constructor
        /// <summary>
        /// constructor for analog output data model.
        /// </summary>
        /// <param name="q1Device">the Q1 device this AO is connected to.</param>
        /// <param name="aoId">the index for this AO.</param>
        public cAoDataModel(WELVOBEX.cQ1Device q1Device, int aoId)
        {
            // id is 1-based. The name properties and the neighbour lookups in IsCoupled and
            // NviAssignmentList all depend on that.
            id = aoId;
            device = q1Device;
            if (device != null)
            {
                // The subscription means each completed device update refreshes Value. It also
                // keeps this model reachable from the device for as long as the device holds the
                // handler.
                device.VariableUpdateComplete += device_VariableUpdateComplete;
            }
        }
        #endregion

        /// <summary>
        /// Handle updates and forward them to the UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            // Only Value is re-raised here. Other bound properties refresh only when their own
            // setters raise them.
            if (!IsOemFormat) { returnValue = -1; }
            OnPropertyChange("Value");
        }
        
        /// <summary>
        /// This function is used to trigger screen updates.
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChange(string propertyName)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot leave a null delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
            if (Updated != null)
            {
                // Updated fires once for every property name raised, with null event args, so
                // listeners must not read the args.
                Updated(this, null);
            }
        }

        #region General Properties
        /// <summary>
        /// ID of the AO.
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// Description of this point.
        /// </summary>
        public string description { get; set; }
        

        /// <summary>
        /// Gets the point ID number.
        /// </summary>
        public int uoId
        {
            // uoId is offset by 8 from id, so id 1 gives 9. OEM bit fields use it as the bit
            // index, and the "21::" and "5841::" addresses use it as a suffix. The voltage range
            // addresses use id instead.
            get { return 8 + id; }
        }
        
        /// <summary>
        /// Gets if our program type is OEM
        /// </summary>
        public bool IsOemFormat
        {
            get {return device.WhatProgramType == FB_NAMES.OEM; }
            set { }
        }
        #endregion

        #region IO Properties
        /// <summary>
        /// Gets the Network Variable name of this AO for outputting.
        /// </summary>
        public string ProgramaticOutputName
        {
            get { return "nvoHwAoValue_" + id.ToString(); }
            set { }
        }

        /// <summary>
        /// Gets the Network Variable name of this AO for input.
        /// </summary>
        public string ProgramaticInputName
        {
            get { return "nviHwAoCmd_" + id.ToString(); }
            set { }
        }

        /// <summary>
        /// Gets the Programatic FB name of this AO.
        /// </summary>
        public string FBProgramaticName
        {
            // The block index is 0-based while the NV names are 1-based. id 1 gives
            // "HwAnalogOut[0]" but "nviHwAoCmd_1".
            get { return "HwAnalogOut[" + (id - 1).ToString() + "]"; }
            set { }
        }
        /// <summary>
        /// Gets or sets the output name of the Network Variable
        /// </summary>
        public string NVOutputName
        {
            get { 
                try {return device.LnsStringCommon.GetNetworkVariable(ProgramaticOutputName).VariableName;}
                catch{ return String.Empty;}

            }
            set {
                try
                {
                // The log text uses the name read before the rename. If that lookup throws,
                // nothing is logged and nothing is renamed.
                device.UpdateEvents("Changed Point Name - From:" +
                    device.LnsStringCommon.GetNetworkVariable(ProgramaticOutputName).VariableName +
                     " To:" + value);
                    device.LnsStringCommon.UpdateVariablePublicName(ProgramaticOutputName,value);
                }
                catch { }
            }
        }
        /// <summary>
        /// Gets or sets the input name of the Network Variable
        /// </summary>
        public string NVCommandName
        {
            get
            {
                try { return device.LnsStringCommon.GetNetworkVariable(ProgramaticInputName).VariableName; }
                catch
                { return ""; }
                
            }
            set
            {
                try
                {
                    device.UpdateEvents("Changed Point Name - From:" +
                      device.LnsStringCommon.GetNetworkVariable(ProgramaticInputName).VariableName +
                      " To:" + value);
                    device.LnsStringCommon.UpdateVariablePublicName(ProgramaticInputName, value);
                    // DisplayName embeds the command name, and the NBIS assignment list is built
                    // from output display names, so all three are refreshed.
                    OnPropertyChange("DisplayName");
                    OnPropertyChange("NviAssignmentList");
                    OnPropertyChange("AoNviAssignment");
                }
                catch { }
            }
        }
        /// <summary>
        /// Gets the Display name of this point.
        /// The AO Id for oem, otherwise the AO Id and Name of the command NV.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // OEM gives "AO 3". Other types give "(AO3) " followed by the command NV name, or
                // just the prefix when the name can't be read.
                if (IsOemFormat) { return "AO " + id.ToString(); }
                return "(AO" + id.ToString() + ") " + NVCommandName;
            }
            set { }
        }
        #endregion

        #region DA Properties
        /// <summary>
        /// Sets a new assignment on this da.
        /// </summary>
        /// <param name="assToUse">the assignment to set.</param>
        /// <param name="useDefaults">wether to use the properties defined in the assignment.</param>
        public void SetAssignment(OutputAssignment assToUse, bool useDefaults)
        {
            // Assignment is written first, so it is stored even if a later step throws.
            Assignment = assToUse.Name;
            MaxReciveTime = assToUse.MaxReciveTime;
            // Only the first space-separated token is parsed, so "5 1" gives 5. These parses sit
            // outside any try. A non-numeric token throws out of SetAssignment after Assignment
            // and MaxReciveTime are already written.
            DefaultVal = Convert.ToDouble(assToUse.Default.Split(' ')[0].ToString());
            MinSendTime = assToUse.MinHeartbeat;
            MaxSendTime = assToUse.MaxHeartbeat;
            SendDelta = Convert.ToDouble(assToUse.Throttle.Split(' ')[0].ToString());
            if (useDefaults)
            {
                // If one step in this block throws, the rest are skipped silently and the earlier
                // writes stay.
                try
                {
                    IsInverted = assToUse.Invert;
                    VoltageMin = assToUse.HardwareRange_Min;
                    VoltageMax = assToUse.HardwareRage_Max;
                    UseAnalogAsDigital = assToUse.UseAsDigital;

                    // With AoSnvtName "Volt" and id 2 this gives "nvoVolt2" and "nviVolt2".
                    NVOutputName = "nvo" + assToUse.AoSnvtName + id.ToString();
                    NVCommandName = "nvi" + assToUse.AoSnvtName + id.ToString();
                }
                catch { }
            }
            // These four are raised whether or not defaults were applied.
            OnPropertyChange("IsInverted");
            OnPropertyChange("VoltageMin");
            OnPropertyChange("VoltageMax");
            OnPropertyChange("UseAnalogAsDigital");
            device.UpdateEvents("Assigned AO " + id.ToString() + " to:" + Assignment + " with defaults:" + useDefaults.ToString());
        }
        /// <summary>
        /// Gets and sets the assignment of this analog output.
        /// </summary>
        public string Assignment
        {
            get
            {
                try
                {
                    // Air-compressor program types keep the assignment under a separate variable.
                    // The getter and setter must test the same three types.
                    if (device.WhatProgramType == FB_NAMES.AIR_COMP ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_MASTER)
                    {
                        return device.GetVariableValue(FBProgramaticName + "::UCPToutputAssignmentComp");
                    }
                    return device.GetVariableValue(FBProgramaticName + "::UCPToutputAssignment");
                }
                catch (Exception)
                {
                    // A failed read reports unassigned, so IsAssigned then depends only on
                    // IsCoupled.
                    return "OUT_NOT_USED";
                }
            }
            set
            {
                // No try here, so a failed write reaches the caller and IsAssigned is not raised.
                if (device.WhatProgramType == FB_NAMES.AIR_COMP ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_BRANCH ||
                        device.WhatProgramType == FB_NAMES.AIR_COMP_MASTER)
                {
                    device.SetVariableValue(FBProgramaticName + "::UCPToutputAssignmentComp", value);
                }
                else
                {
                    device.SetVariableValue(FBProgramaticName + "::UCPToutputAssignment", value);
                }
                OnPropertyChange("IsAssigned");
            }
        }
        /// <summary>
        /// Gets if this analog output is assigned.
        /// </summary>
        public bool IsAssigned
        {
            // OEM outputs always report unassigned. Value's cached shortcut relies on this.
            get {if (IsOemFormat) { return false; } return (Assignment != "OUT_NOT_USED" || IsCoupled); }
            set { }
        }

        /// <summary>
        /// Gets and sets the maximum send time for this analog output.
        /// </summary>
        public double MaxSendTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticOutputName + "::SCPTmaxSendTime"));
                }
                catch { return 0; }
            }
            set
            {
                try
                {
                    device.SetVariableValue(ProgramaticOutputName + "::SCPTmaxSendTime", value.ToString());
                }
                catch { }
            }

        }
        /// <summary>
        /// Gets and sets the minimum send time for this analog output.
        /// </summary>
        public double MinSendTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticOutputName + "::SCPTminSendTime"));
                }
                catch { return 0; }
            }
            set
            {
                try
                {
                    device.SetVariableValue(ProgramaticOutputName + "::SCPTminSendTime", value.ToString());
                }
                catch { }
            }
        }
        /// <summary>
        /// Gets and sets the send delta for this analog output.
        /// </summary>
        public double SendDelta
        {
            get
            {
                try
                {
                    // The stored form is "value flag", and only the value token is returned.
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticOutputName + "::SCPTsndDelta").Split(' ')[0].ToString());
                }
                catch { return 0; }
            }
            set
            {
                // Positive values are written with flag 1, and zero or negative with flag 0. So
                // 2.5 becomes "2.5 1", and 0 or -1 get "0 0" or "-1 0".
                string newval = value > 0 ? (value.ToString() + " " + 1.ToString()) : (value.ToString() + " " + 0.ToString());
                try
                {
                    device.SetVariableValue(ProgramaticOutputName + "::SCPTsndDelta", newval);
                }
                catch { }
            }
        }
        /// <summary>
        /// Gets and sets the max receive time for this analog output.
        /// </summary>
        public double MaxReciveTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticInputName + "::SCPTmaxRcvTime"));
                }
                catch { return 0; }
            }
            set
            {
                try
                {
                    device.SetVariableValue(ProgramaticInputName + "::SCPTmaxRcvTime", value.ToString());
                }
                catch { }
            }
        }
        /// <summary>
        /// Gets and sets the default value of this analog output.
        /// </summary>
        public double DefaultVal
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticInputName + "::SCPTdefOutput").Split(' ')[0].ToString());
                }
                catch { return 0; }
            }
            set
            {
                    string newval = value > 0 ? (value.ToString() + " " + 1.ToString()) : (value.ToString() + " " + 0.ToString());
                try
                {
                    device.SetVariableValue(ProgramaticInputName + "::SCPTdefOutput", newval);
                }
                catch { }
            }
        }
        /// <summary>
        /// Gets if this is using analog as digital
        /// </summary>
        public bool IsDigital
        {
            get { return UseAnalogAsDigital; }
        }
        /// <summary>
        /// Gets and sets the value of this analog output.
        /// </summary>
        public double Value
        {
            get
            {
                try
                {
                    // returnValue starts at -1, so this shortcut applies only after a write above
                    // -1, and only while the output is unassigned. It comes before the OEM check,
                    // so after any OEM write Value returns the last written number without reading
                    // the device.
                    if (returnValue > -1 && !IsAssigned) { return returnValue; }
                    if (IsOemFormat) {return 0;}
                    // Override takes priority over the live value. NBIS reads the command input,
                    // and other types read the output.
                    if (InOverride) { return OverrideValue; }
                    if (IsNBIS)
                    {
                        return Convert.ToDouble(lnsCmn.GetSNVT_switch(device.GetVariableValue(ProgramaticInputName), false));
                    }
                    return Convert.ToDouble(lnsCmn.GetSNVT_switch(device.GetVariableValue(ProgramaticOutputName), false));
                }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;}
            }
            set
            {
                // The cache is updated before the write, even if the write fails.
                returnValue = value;
                if (IsOemFormat)
                {
                    // OEM stores value × 200 as a 16-bit integer, so 2.5 writes 500 to "21::9" for
                    // id 1. Convert.ToInt16 rounds, and it throws above 32767, i.e. value >
                    // 163.835. That throw is outside any try.
                    device.SetVariableValue("21::"+uoId.ToString(), Convert.ToInt16(value * 200).ToString());
                    return;
                }
                string newval = value > 0 ? (value.ToString() + " " + 1.ToString()) : (value.ToString() + " " + 0.ToString());
                try{device.SetVariableValue(ProgramaticInputName, newval);}
                catch { }
            }
            
        }
        /// <summary>
        /// Gets and sets if this analog output is inverted.
        /// </summary>
        public bool IsInverted
        {
            get
            {
                if (IsOemFormat)
                {
                    // The inversion bits of all OEM outputs share one word at "5030::1", and this
                    // output uses bit uoId.
                    WELVOBEX.cBitField myField = new WELVOBEX.cBitField(Convert.ToInt16(device.GetVariableValue("5030::1")));
                    return myField.GetBit(uoId);
                }
                try
                {
                    // Any stored text other than "ST_OFF" counts as inverted.
                    return (device.GetVariableValue(FBProgramaticName + "::SCPTinvrtOut") == "ST_OFF" ? 0 : 1) == 1;
                }
                catch { return false; }
            }
            set
            {
                if (IsOemFormat)
                {
                    // This is a read-modify-write of the shared word. It is re-read just before
                    // writing so the value written back comes from the current word.
                    WELVOBEX.cBitField myField = new WELVOBEX.cBitField(Convert.ToInt16(device.GetVariableValue("5030::1")));
                    device.SetVariableValue("5030::1", myField.WriteBit( uoId,value).ToString());
                    return;
                }
                try
                {
                    device.SetVariableValue(FBProgramaticName + "::SCPTinvrtOut", value ? "ST_ON" : "ST_OFF");
                }
                catch { }
            }
        }
        /// <summary>
        /// Gets and sets the override value of the AO.
        /// </summary>
        public double OverrideValue
        {
            get
            {
                if (IsOemFormat)
                {
                    // OEM override is stored × 200, so a raw 500 reads as 2.5. The setter writes
                    // value × 200 unrounded, so 2.501 becomes "500.2".
                    return Convert.ToDouble(device.GetVariableValue("5841::"+uoId.ToString()))/200;
                }
                // The NBIS override lives on the input NV. It is read outside the try, so failures
                // propagate.
                if (IsNBIS)
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticInputName + "::SCPTovrValue").Split(' ')[0].ToString());
                }
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticOutputName + "::SCPTovrValue").Split(' ')[0].ToString());
                }
                catch { return 0;}
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue("5841::" + uoId.ToString(),(value *200).ToString());
                    return;
                }
                string newval = value > 0 ? (value.ToString() + " " + 1.ToString()) : (value.ToString() + " " + 0.ToString());
                // The NBIS path returns without raising Value, and so does the OEM path above.
                if (IsNBIS)
                {
                    device.SetVariableValue(ProgramaticInputName + "::SCPTovrValue", newval);
                    return;
                }
                try{device.SetVariableValue(ProgramaticOutputName + "::SCPTovrValue", newval);}
                catch { }
                OnPropertyChange("Value");
            }
        }
        /// <summary>
        /// Gets and sets if this analog output is in override.
        /// </summary>
        public bool InOverride
        {
            get
            {
                if (IsOemFormat)
                {
                    WELVOBEX.cBitField myField = new WELVOBEX.cBitField(Convert.ToInt16(device.GetVariableValue("5840::1")));
                    return myField.GetBit(uoId);
                }
                // Only the exact text "1" means override. UseAnalogAsDigital, by contrast, treats
                // anything but "0" as true.
                try { return device.GetVariableValue(FBProgramaticName+"::UCPTioOverrideCmd") == "1"; }
                catch { return false;}
            }
            set
            {
                if (IsOemFormat)
                {
                    WELVOBEX.cBitField myField = new WELVOBEX.cBitField(Convert.ToInt16(device.GetVariableValue("5840::1")));
                    device.SetVariableValue("5840::1", myField.WriteBit(uoId, value).ToString());
                }
                else
                {
                    try { device.SetVariableValue(FBProgramaticName + "::UCPTioOverrideCmd", value ? "1" : "0"); } catch { }
                    returnValue = -1;
                }
                // Raised on both paths, because ShowOverrideValue and Value both depend on
                // InOverride.
                OnPropertyChange("ShowOverrideValue");
                OnPropertyChange("Value");
            }
        }
        /// <summary>
        /// Gets if we should show the override value.
        /// </summary>
        public bool ShowOverrideValue
        {
            // NBIS always shows the override field, whether or not the output is in override.
            get { return InOverride || IsNBIS; }
        }
        /// <summary>
        /// Gets and sets if this analog output is using analog as digital.
        /// </summary>
        public bool UseAnalogAsDigital
        {
            get
            {
                if (IsOemFormat)
                {
                    WELVOBEX.cBitField myField = new WELVOBEX.cBitField(Convert.ToInt16(device.GetVariableValue("5009::1")));
                    return myField.GetBit(uoId);
                }
                // Any text other than "0", including an empty string, counts as digital.
                try { return device.GetVariableValue(FBProgramaticName+"::UCPTuseAnalogAsDigital") != "0"; }
                catch { return false; }
            }
            set
            {
                if (IsOemFormat)
                {
                    WELVOBEX.cBitField myField = new WELVOBEX.cBitField(Convert.ToInt16(device.GetVariableValue("5009::1")));
                    device.SetVariableValue("5009::1", myField.WriteBit(uoId, value).ToString());
                    // The OEM path returns before the notifications below are raised.
                    return;
                }
                try { device.SetVariableValue(FBProgramaticName + "::UCPTuseAnalogAsDigital", value ? "1" : "0"); }
                catch { }
                OnPropertyChange("IsDigital");
                OnPropertyChange("ShowDigType");
                OnPropertyChange("ShowPulse");
            }
        }
        /// <summary>
        /// Gets and sets the voltage minimum of this analog output.
        /// </summary>
        public double VoltageMin
        {
            get
            {
                if (IsOemFormat)
                {
                    // The OEM range is addressed by id, not uoId, and scaled by 100, so a raw 250
                    // reads as 2.5.
                    return Convert.ToDouble(device.GetVariableValue("5860::" + id.ToString()))/100;
                }
                // Other types scale by 0.12 and round to one decimal, so raw 50 reads as 6.0. The
                // round trip is not exact: raw 51 reads 6.1 and writes back as about 50.83.
                try { return Math.Round(Convert.ToDouble(device.GetVariableValue(FBProgramaticName+"::SCPTminRnge").Split(' ')[0].ToString()) * .12,1);}
                catch { return 0;}
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue("5860::" + id.ToString(), (value * 100).ToString());
                    return;
                }
                value /= .12;
                string newval = lnsCmn.SetSNVT_switch(value.ToString());
                try { device.SetVariableValue(FBProgramaticName+"::SCPTminRnge", newval); }
                catch { }
            }
        }
        /// <summary>
        /// Gets and sets the voltage maximum of this analog output.
        /// </summary>
        public double VoltageMax
        {
            get
            {
                if (IsOemFormat)
                {
                    return Convert.ToDouble(device.GetVariableValue("5864::" + id.ToString()))/100;
                }
                try 
                {
                    string val = device.GetVariableValue(FBProgramaticName + "::SCPTmaxRnge");
                    // Only the maximum switches scale on XLV3, to 0.02 with two decimals. Raw 500
                    // reads 10.00 on XLV3 and 60.0 otherwise. The minimum always uses 0.12.
                    if (ShowAsXLV3)
                    {
                        return Math.Round(Convert.ToDouble(val.Split(' ')[0].ToString()) * .02, 2);
                    }
                    return Math.Round(Convert.ToDouble(val.Split(' ')[0].ToString()) * .12, 1);
                }
                catch { return 0; }
            }
            set
            {
                if (IsOemFormat)
                {
                    device.SetVariableValue("5864::" + id.ToString(), (value * 100).ToString());
                    return;
                }
                // The divisor must match the getter's scale for the same program type.
                if (ShowAsXLV3)
                {
                    value /= .02;
                }
                else
                {
                    value /= .12;
                }
                string newval = lnsCmn.SetSNVT_switch(value.ToString());
                try {device.SetVariableValue(FBProgramaticName+"::SCPTmaxRnge" , newval);} catch { }
            }
        }

        /// <summary>
        /// Gets the caption for the output. This changes when programmed as an NBIS.
        /// </summary>
        public string OutputDisplayLabel
        {
            get
            {
                if (!IsNBIS)
                {
                    return "Physical Output Command";
                }
                return "Logical Output Status";
            }
        }
        #endregion

        #region XLV3 Properties
        /// <summary>
        /// Gets if we are programed for XLV3, used to show xlv3 only features.
        /// </summary>
        public bool ShowAsXLV3
        {
            get { return device.WhatProgramType == FB_NAMES.XLV3; }
        }
        /// <summary>
        /// Gets and sets if we should show the transition time. (not used when coupled.)
        /// </summary>
        public bool ShowFadeTime
        {
            get { return ShowAsXLV3 && !IsCoupled; }
            set { }
        }
        /// <summary>
        /// Gets and sets the fade time.
        /// </summary>
        public double FadeTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(FBProgramaticName + "::SCPTfadeTime"));
                }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            // No try here, so a failed write reaches the caller.
            set{device.SetVariableValue(FBProgramaticName + "::SCPTfadeTime", value.ToString());}
        }
        /// <summary>
        /// Gets and sets the drive couple.
        /// </summary>
        public double DriveCouple
        {
            get
            {
                try
                {
                    // Only the first token of the floating-point configuration holds the coupling
                    // flag.
                    return Convert.ToDouble(device.GetVariableValue(FBProgramaticName+"::UCPTfloatingPntCfg").Split(' ')[0]);
                }
                catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
            }
            set
            {
                try
                {
                    // The stored string is read and only its first token replaced, so the other
                    // tokens are written back unchanged. On any failure the write is skipped and
                    // IsCoupled is not raised.
                    string[] vals = device.GetVariableValue(FBProgramaticName+"::UCPTfloatingPntCfg").Split(' ');
                    vals[0] = value > 0 ? "1" : "0";
                    device.SetVariableValue(FBProgramaticName+"::UCPTfloatingPntCfg", string.Join(" ",vals));
                    OnPropertyChange("IsCoupled");
                }
                catch { }
            }
        }
        /// <summary>
        /// Gets and sets if we should show the drive couple field. 
        /// (there is more than one condition that stipalates this, so it's grouped in to it's own variable)
        /// </summary>
        public bool ShowDriveCouple
        {
            // The coupling switch appears only on odd outputs, each of which leads the pair it
            // forms with the next output.
            get { return ShowAsXLV3 && id % 2 == 1; }
            set { }
        }
        /// <summary>
        /// Gets and sets if this analog output is coupled.
        /// </summary>
        public bool IsCoupled
        {
            get
            {
                // An even output checks the odd output before it. The device list is 0-based, so
                // id 2 reads index 0, which is output 1. Outside XLV3 or on odd ids the && stops
                // before the list is touched.
                return ShowAsXLV3 && (id % 2 == 0) && device.PhysicalAnalogOutputs[id - 2].DriveCouple > 0;
            }
            set { }
        }
        #endregion

        #region NBIS Properties
        /// <summary>
        /// Gets if we are programmed to be an NBIS, used to show NBIS only features.
        /// </summary>
        public bool IsNBIS
        {
            get { return device.WhatProgramType == FB_NAMES.NBIS_8_8; }
        }
        /// <summary>
        /// Gets if we should show the pulse duration.
        /// </summary>
        public bool ShowPulse
        {
            get { return IsNBIS && IsDigital && SignalType.EnumString != "STANDARD_OUTPUT_TYPE"; }
        }
        public bool ShowDigType
        {
            get { return IsNBIS && IsDigital; }
        }
        /// <summary>
        /// Gets the list of network inputs this output can listen to.
        /// </summary>
        public List<WELVOBEX.GENERIC_ENUM> NviAssignmentList
        {
            get
            {
                List<WELVOBEX.GENERIC_ENUM> zz = new List<WELVOBEX.GENERIC_ENUM>();
                try
                {
                    // "Not Assigned" is always first with EnumString "0". AoNviAssignment falls
                    // back to index 0.
                    zz.Add(new WELVOBEX.GENERIC_ENUM() { DisplayName = "Not Assigned", EnumString = "0" 
                    , ToolTip = "This output will not listen to any network inputs."});
                    if (IsNBIS)
                    {
                        // Entries 1 to 6 take the digital outputs at indexes 0 to 5, and entries 7
                        // and 8 take the analog outputs at indexes 0 and 1. EnumString is the
                        // entry number. If a lookup throws, the entries added so far are kept.
                        for(int i = 1; i <9;i++)
                        {
                            string key = "";
                            if(i < 7)
                            {
                                key = device.PhysicalDigitalOutputs[i -1].DisplayName;
                            }
                            else
                            {
                                key = device.PhysicalAnalogOutputs[i - 7].DisplayName;
                            }
                            zz.Add(new WELVOBEX.GENERIC_ENUM() { DisplayName = key, EnumString = i.ToString()
                            , ToolTip = "This output will listen to " + key+ " for commands."});
                        }
                    }
                    
                }catch { }
                return zz;

            }
            set { }
        }
        /// <summary>
        /// Gets and sets the NVI assignment of this output.
        /// </summary>
        public WELVOBEX.GENERIC_ENUM AoNviAssignment
        {
            get
            {
                if(IsNBIS)
                {
                    try
                    {
                        // The device value is read again for each list entry. SingleOrDefault
                        // gives null when the stored value matches no entry.
                        return NviAssignmentList.SingleOrDefault(st => st.EnumString == device.GetVariableValue(FBProgramaticName+"::UCPTioIndex"));
                    }catch{}
                }
                // Non-NBIS types, and NBIS reads that throw, report "Not Assigned".
                return NviAssignmentList[0];
            }
                set
            {
                // Only EnumString is stored, with no try, so a null value or failed write reaches
                // the caller.
                device.SetVariableValue(FBProgramaticName + "::UCPTioIndex", value.EnumString);
            }
        }
        /// <summary>
        /// Gets the DO signal type list.
        /// </summary>
        public List<WELVOBEX.GENERIC_ENUM> DoSignalTypeList
        {
            get
            {
                List<WELVOBEX.GENERIC_ENUM> zz = new List<WELVOBEX.GENERIC_ENUM>() {
                new WELVOBEX.GENERIC_ENUM()
                {
                    DisplayName = "Standard On/Off",
                    EnumString = "STANDARD_OUTPUT_TYPE", 
                    ToolTip = "This will configure for standard on/off output."
                },
                    new WELVOBEX.GENERIC_ENUM()
                {
                    DisplayName = "Single Shot on True Update",
                    EnumString = "OUTPUT_SINGLE_SHOT_RISING",
                    ToolTip = "This will configure for a single shot output that listens to the rising edge."
                },
                    new WELVOBEX.GENERIC_ENUM()
                {
                    DisplayName = "Single Shot on False Update",
                    EnumString = "OUTPUT_SINGLE_SHOT_FALLING",
                    ToolTip = "This will configure for a single shot output that listens to the falling edge."
                },
                    new WELVOBEX.GENERIC_ENUM()
                {
                    DisplayName = "Single Shot on Any Update",
                    EnumString = "OUTPUT_SINGLE_SHOT_ANY",
                    ToolTip = "This will configure for a single shot output that listens to any edge."
                }
                };

                return zz;

            }
            set { }
        }
        /// <summary>
        /// Gets and sets the signal type.
        /// </summary>
        public WELVOBEX.GENERIC_ENUM SignalType
        {
            get
            {
                if (IsNBIS)
                {
                    try
                    {
                        // The stored signal type is read once per list entry. An unmatched value
                        // gives null.
                        return DoSignalTypeList.SingleOrDefault(st => st.EnumString == device.GetVariableValue(FBProgramaticName+"::UCPToutputSignalType"));
                    }
                    catch { }
                }
                // Non-NBIS types, and NBIS reads that throw, report Standard On/Off.
                return DoSignalTypeList[0];
            }
            set
            {
                device.SetVariableValue(FBProgramaticName+"::UCPToutputSignalType",value.EnumString);
                // The signal type feeds ShowPulse and the other bound fields named here, so they
                // are refreshed together.
                OnPropertyChange("IsDigital");
                OnPropertyChange("ShowPulse");
                OnPropertyChange("ShowNBISAssignment");
                OnPropertyChange("PulseDurationCaption");
            }
        }
        /// <summary>
        /// Gets and sets the pulse duration. (Single shot time)
        /// </summary>
        public double PulseDuration
        {
            get
            {
                if (IsNBIS)
                {
                    try
                    {
                        return Convert.ToDouble(device.GetVariableValue(FBProgramaticName + "::SCPTtimeout"));
                    }
                    catch { }
                }
                // Non-NBIS types, and unreadable values, report a pulse of 0.
                return 0;
            }
            set
            {
                device.SetVariableValue(FBProgramaticName + "::SCPTtimeout",value.ToString());
            }
        }
        #endregion
    }
}
