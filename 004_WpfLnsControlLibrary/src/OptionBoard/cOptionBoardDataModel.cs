/*
 * Wraps one plug-in option-board point on a cQ1Device so a view can bind to it, turning property
 * reads and writes into device variable reads and writes. The constructor stores the device, adds
 * the point's network-variable name to the device's update list and hooks VariableUpdateComplete,
 * so each finished device update raises a "Value" change for bound views. Most getters catch
 * failures and return a fallback value such as false, 0.0, an error flag or a default string,
 * while some setters let exceptions escape. Flag-style settings are packed as bits of a shared
 * device word.
 */
using WELVOBEX;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace WpfLnsControlLibrary.OptionBoard
{
    public class cOptionBoardDataModel : INotifyPropertyChanged
    {
        // Event for notifying about changes to the data-model's properties
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property and then the untyped Updated event,
        /// passing null event args, so listeners to either event hear of every change.
        /// </summary>
        public void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            if (Updated != null)
            {
                Updated(this, null);
            }
        }
        // Event for notifying about updates to the data-model
        public event EventHandler Updated;

        /// <summary>
        /// The device is stored and shared, and every instance built from it adds its own
        /// subscription and update-list entry.
        /// </summary>
        public cOptionBoardDataModel(ref cQ1Device q1Device, int id)
        {
            this.cmn = new cCommon();
            this.lnsCmn = new cLnsCommon();
            this.IsNumeric = true;
            this.id = id;

            this.device = q1Device;

            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            device.LnsStringCommon.AddToUpdateList(ProgramaticName);
        }

        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            this.OnPropertyChange("Value");
        }
        public int id { get; set; }

        cQ1Device device;
        cCommon cmn;
        cLnsCommon lnsCmn;

        /// <summary>
        /// Turns the one-based id into a zero-based index, so id 1 gives "OptionBoard[0]", the
        /// prefix used for the input-assignment, override and send-time settings.
        /// </summary>
        public string FBProgramaticName
        {
            get
            {
                return "OptionBoard[" + (id - 1) + "]";
            }
        }

        /// <summary>
        /// Network-variable name keyed directly on the one-based id, so id 1 gives
        /// "nvoPlugInData_1". It is the prefix for Value, OverrideValue and SendDelta.
        /// </summary>
        public string ProgramaticName
        {
            get
            {
                return "nvoPlugInData_" + id;
            }
            set
            {
            }
        }

        public bool IsOemFormat
        {
            // If the device throws while reporting its program type, this getter returns true.
            get
            {
                try { return (this.device.WhatProgramType == FB_NAMES.OEM); }
                catch { }
                return true;
            }
            set
            {
            }
        }

        public bool IsNumeric;
        public bool IsFilled;
        public string CondOutputName
        {
            get
            {
                // Returns an empty string if the network variable cannot be looked up.
                try
                {
                    return device.LnsStringCommon.GetNetworkVariable(ProgramaticName).VariableName;
                }
                catch { }
                return string.Empty;
            }
            // Logs the old and new names through the device's event log before renaming, then
            // raises "DisplayName". None of this is guarded, so a failed lookup throws to the
            // caller.
            set
            {
                device.UpdateEvents("Changed Point Name - From:" + device.LnsStringCommon.GetNetworkVariable(ProgramaticName).VariableName + " To:" + value);
                device.LnsStringCommon.UpdateVariablePublicName(ProgramaticName, value);
                this.OnPropertyChange("DisplayName");
            }
        }

        /// <summary>
        /// Any failure while zeroing is caught and discarded, so the caller gets no signal that it
        /// failed.
        /// </summary>
        public void ZeroPressureSensor()
        {
            try
            {
                cPressureZero.ZeroPressureSensor(device);
            }
            catch { }
        }

        public string Assignment
        {
            // Falls back to "IN_NOT_USED" when the device read fails.
            get
            {
                try
                {
                    return device.GetVariableValue(FBProgramaticName + "::UCPTinputAssignment");
                }
                catch (Exception)
                {
                    return "IN_NOT_USED";
                }
            }
            set
            {
                device.SetVariableValue(FBProgramaticName + "::UCPTinputAssignment", value);
            }
        }

        /// <summary>
        /// Not guarded, so a failed lookup throws.
        /// </summary>
        public string SNVTname { get { return device.LnsStringCommon.GetNetworkVariable(ProgramaticName).TypeName; } }
        public string Value
        {
            get
            {
                try
                {
                    return device.GetVariableValue(ProgramaticName);
                }
                catch
                {
                    // On a communication failure the bound text becomes the name of the VAR_COMM
                    // error value instead of a reading.
                    return ERROR_DISPLAY.VAR_COMM.ToString();
                }
            }
        }

        public double OverrideValue
        {
            get
            {
                try
                {
                    // A read or parse failure yields the numeric error flag, which must be told
                    // apart from a real override value.
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::SCPTovrValue"));
                }
                catch { }
                return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
            }
            set
            {
                device.SetVariableValue(ProgramaticName + "::SCPTovrValue", value.ToString());
            }
        }

        public bool InOverride
        {
            get
            {
                try
                {
                    // The override is on only when the device returns exactly "1", and any other
                    // text counts as off.
                    return (device.GetVariableValue(FBProgramaticName + "::UCPTioOverrideCmd") == "1");
                }
                catch { }
                return false;
            }
            set
            {
                try
                {
                    device.SetVariableValue(FBProgramaticName + "::UCPTioOverrideCmd", value ? "1" : "0");

                    // The change is announced only after the write succeeds. A failed write is
                    // swallowed silently.
                    this.OnPropertyChange("InOverride");
                }
                catch { }
            }
        }

        public bool FlowInvert
        {
            get
            {
                try
                {
                    System.Collections.BitArray x;
                    // The word is parsed as a 16-bit integer, and text outside that range throws
                    // and yields false. It is wrapped in an int array so the BitArray holds 32
                    // bits, and bit 3 has the value 8.
                    x = new BitArray(new int[] { Convert.ToInt16(this.device.GetVariableValue("5013::1")) });
                    return x.Get(3);
                }
                catch { }
                return false;
            }
            set
            {
                try
                {
                    // Reads the word from "5013::1" and writes the result to "5013::0". For
                    // example, reading 5 (binary 0101) and setting bit 3 writes 13.
                    int[] value2 = new int[] { Convert.ToInt16(this.device.GetVariableValue("5013::1")) };
                    BitArray x = new BitArray(value2);

                    x.Set(3, value);

                    x.CopyTo(value2, 0);
                    this.device.SetVariableValue("5013::0", Convert.ToString(value2[0]));

                    // Air-handler programs also keep this flag as bit 35 of a 64-bit options
                    // string, so both places are updated together.
                    if (this.device.WhatProgramType == FB_NAMES.AIR_HANDLER)
                    {
                        cSNVT_State_64BitString t;
                        t = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType + "::UCPTlmoOptions"));
                        t.SetBit(35, value);
                        device.SetVariableValue(device.WhatProgramType + "::UCPTlmoOptions", t.CombineArray());
                    }
                }
                catch { }
            }
        }

        public bool AverageValue
        {
            get
            {
                try
                {
                    System.Collections.BitArray x;
                    x = new BitArray(new int[] { Convert.ToInt16(this.device.GetVariableValue("5013::1")) });
                    // Bit 2 has the value 4 and shares the word with the flow-invert bit.
                    return x.Get(2);
                }
                catch { }
                return false;
            }
            set
            {
                try
                {
                    int[] value2 = new int[] { Convert.ToInt16(this.device.GetVariableValue("5013::1")) };
                    BitArray x = new BitArray(value2);

                    // Only bit 2 changes and the other bits are written back as read. For example,
                    // clearing it in 13 writes 9.
                    x.Set(2, value);

                    x.CopyTo(value2, 0);
                    this.device.SetVariableValue("5013::0", Convert.ToString(value2[0]));
                }
                catch { }
            }
        }

        public double MaxSendTime
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(FBProgramaticName + "::SCPTmaxSendTime"));
                }
                catch { }
                // 0.0 is returned on failure and cannot be told apart from a real zero send time.
                return 0.0;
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
                catch { }
                // Like MaxSendTime, a failed read returns 0.0 and failed writes are swallowed.
                return 0.0;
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

        public double SendDelta
        {
            get
            {
                try
                {
                    return Convert.ToDouble(device.GetVariableValue(ProgramaticName + "::SCPTsndDelta"));
                }
                catch { }
                // Unlike the send times, this uses the network-variable prefix and falls back to
                // the numeric error flag.
                return (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER;
            }
            set
            {
                try
                {
                    device.SetVariableValue(ProgramaticName + "::SCPTsndDelta", value.ToString());
                }
                catch { }
            }
        }
    }
}
