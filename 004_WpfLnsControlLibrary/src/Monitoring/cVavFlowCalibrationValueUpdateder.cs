/*
 * Caches a VAV box's flow calibration settings and exposes them as typed properties, while live
 * readings are fetched from the device on each get. GetAllVariables(callback) reads the
 * configuration strings on a BackgroundWorker and then runs the callback. It must be called, and
 * allowed to finish, before the cached getters return device values. Until then their fields hold
 * the VAR_COMM text. Setters write straight to the device or its configuration, and most leave the
 * cached string alone, so a get after a set shows the old value until the next read.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows;
using com.DradaDor.Lon;
using WELVOBEX;


namespace WpfLnsControlLibrary.Monitoring
{
    public class cVavFlowCalibrationValueUpdateder
    {
        public cQ1Device device;
        /// <summary>
        /// Option bits cached by GetAllVariables; null when the read or parse failed, in which case
        /// every bit getter returns false.
        /// </summary>
        private cSNVT_State_64BitString UCPTlmoOptions;
        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();

        /// <summary>
        /// Runs the DoWork overload of GetAllVariables off the calling thread; RunWorkerCompleted
        /// is raised back through the synchronization context of the thread that started it.
        /// </summary>
        BackgroundWorker bw = new BackgroundWorker();
        bool IsFilled;
        /// <summary>
        /// The cached strings below start as the VAR_COMM text and keep it until GetAllVariables
        /// replaces them.
        /// </summary>
        string _nviManOverride = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _SCPTminFlowStby = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _BoxType = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _SCPTminFlow = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _SCPTminFlowHeat = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _SCPTmaxFlow = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _SCPTmaxFlowHeat = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _SCPTnomAirFlow = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _SCPTductArea = ERROR_DISPLAY.VAR_COMM.ToString();
        public string _SCPTgainVAV = ERROR_DISPLAY.VAR_COMM.ToString();
        /// <summary>
        /// PID gains parsed from the variable named by pidVariableName, or null when reading or
        /// parsing failed; SetPid writes it back.
        /// </summary>
        public cPidParameters _pid;

        string pidVariableName = "";

        /// <summary>
        /// Only wires the worker handlers and registers the live-read variables with the device's
        /// update list when LnsStringCommon exists; no configuration is read here.
        /// </summary>
        public cVavFlowCalibrationValueUpdateder(ref cQ1Device q1Device, string pidName)
        {
            device = q1Device;
            pidVariableName = pidName;
            bw.DoWork += new DoWorkEventHandler(GetAllVariables);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);

            if (device.LnsStringCommon != null)
            {
                device.LnsStringCommon.AddToUpdateList("nviDuctInTemp");
                device.LnsStringCommon.AddToUpdateList("nviUnitInfo");
                device.LnsStringCommon.AddToUpdateList("nvoBoxFlow");
                device.LnsStringCommon.AddToUpdateList("nvoFlowControlPt");
                device.LnsStringCommon.AddToUpdateList("nvoPlugInData_1");
                device.LnsStringCommon.AddToUpdateList("nvoBoxDamper");
            }
        }

        public void CalibratePressureSensor()
        {
            WpfLnsControlLibrary.OptionBoard.cPressureZero.ZeroPressureSensor(device);
        }

        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // The callback runs only when the worker ended without an exception; since the worker
            // body catches everything, a partly failed read still reaches this branch.
            if (e.Error == null)
            {
                IsFilled = _callWhenDone();
            }
        }

        /// <summary>
        /// Worker body: reads each value into its cached string, prefixing configuration names with
        /// the program type. The outer catch swallows any failure, so fields read before the
        /// failing call keep their new text and later ones keep what they held before.
        /// </summary>
        void GetAllVariables(object sender, DoWorkEventArgs e)
        {
            try
            {
                _nviManOverride = device.GetVariableValue("nviManOverride");
                _SCPTminFlowStby = device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTminFlowStby");
                _SCPTminFlow = device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTminFlow");
                _SCPTminFlowHeat = device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTminFlowHeat");
                _SCPTmaxFlow = device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTmaxFlow");
                _SCPTductArea = device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTductArea");
                _SCPTgainVAV = device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTgainVAV");
                _BoxType = device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTboxType");
                _SCPTmaxFlowHeat = device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTmaxFlowHeat");
                _SCPTnomAirFlow = device.GetVariableValue(device.WhatProgramType.ToString() + "::SCPTnomAirFlow");

                try
                {
                    // The PID text is parsed with the FLOW gain format; any failure leaves _pid
                    // null, so SetPid then does nothing.
                    _pid = new cPidParameters(device.GetVariableValue(pidVariableName), cPidParameters.GAIN_FORMAT_TYPE.FLOW);
                }
                catch
                {
                    _pid = null;
                }

                // Lmo Options
                try
                {
                    UCPTlmoOptions = new cSNVT_State_64BitString(device.GetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions"));
                }
                catch
                {
                    UCPTlmoOptions = null;
                }

                // The load ranges arrive as space-separated numbers and tokens 1 and 3 are taken:
                // "0 4000 0 6000" gives heat 4000 and cool 6000. A null reply or fewer than four
                // tokens sets both to 0.
                string heatCoolStrange = device.GetVariableValue("nvoZoneInfo::UCPTzoneLoadRanges");
                try
                {
                    _HeatStrength = Convert.ToInt32(heatCoolStrange.Split(' ')[1]);
                    _CoolStrength = Convert.ToInt32(heatCoolStrange.Split(' ')[3]);
                }
                catch
                {
                    _HeatStrength = 0;
                    _CoolStrength = 0;
                }
            }
            catch { }
        }

        /// <summary>
        /// Stores the callback before starting the worker so the completed handler can invoke it;
        /// BackgroundWorker throws InvalidOperationException if this is called again while a read
        /// is still running.
        /// </summary>
        public void GetAllVariables(Func<bool> callWhenDone)
        {
            _callWhenDone = callWhenDone;

            bw.RunWorkerAsync();
        }


        Func<bool> _callWhenDone;

        /// <summary>
        /// Raw stored load values; HeatStrength and CoolStrength present them divided by 2000.
        /// </summary>
        int _HeatStrength = 0;
        int _CoolStrength = 0;

        public string DuctInTemp
        {
            get
            {
                // Read live from the device on every get rather than from the cached fields.
                string myReturn = device.GetVariableValue("nviDuctInTemp");
                try
                {
                    // Check to se if invalid
                    if (Convert.ToDouble(myReturn) == 621.806)
                    {
                        // Exactly 621.806 switches the source to InTemp from nviUnitInfo, parsed
                        // with the AIRSIDE format; a non-numeric reading or a unit-info failure
                        // lands in the catch and returns the VAR_COMM text.
                        myReturn = new cUnitInfo(device.GetVariableValue("nviUnitInfo"), cUnitInfo.GAIN_FORMAT_TYPE.AIRSIDE).InTemp.ToString();
                    }
                }
                catch
                {
                    myReturn = ERROR_DISPLAY.VAR_COMM.ToString();
                }

                return myReturn;
            }
        }

        public int HeatStrength
        {
            get
            {
                // Integer division truncates: a stored 5000 reads as 2.
                return _HeatStrength / 2000;
            }
            set
            {
                // Set the member variable
                _HeatStrength = value * 2000;

                // Set the database value
                cmnLns.SetConfigValue(ref device.AppDevice, "0 " + _HeatStrength + " 0 " + _CoolStrength, "UCPTzoneLoadRanges", "nvoZoneInfo");
            }
        }
        public int CoolStrength
        {
            get
            {
                return _CoolStrength / 2000;
            }
            set
            {
                // Set the member variable
                _CoolStrength = value * 2000;

                // Set the database value
                cmnLns.SetConfigValue(ref device.AppDevice, "0 " + _HeatStrength + " 0 " + _CoolStrength, "UCPTzoneLoadRanges", "nvoZoneInfo");
            }
        }
        /// <summary>
        /// Bit 20 of the cached options. The getter reads the cached copy. The setter sends
        /// SetBit's result through device.SetVariableValue, whereas IsVav, FlowAverage and
        /// FlowInvert write through cmnLns.SetConfigValue.
        /// </summary>
        public bool IgnoreWhileAlarmed
        {
            get
            {
                return (UCPTlmoOptions != null && UCPTlmoOptions.GetBit(20));
            }
            set
            {
                device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", UCPTlmoOptions.SetBit(20, value));
            }
        }
        public bool ParticipateInDamperOffset
        {
            get
            {
                return (UCPTlmoOptions != null && UCPTlmoOptions.GetBit(21));
            }
            set
            {
                device.SetVariableValue(device.WhatProgramType.ToString() + "::UCPTlmoOptions", UCPTlmoOptions.SetBit(21, value));
            }
        }
        /// <summary>
        /// Inverted bit: IsVav is true when bit 2 is clear, and setting it true writes bit 2 as
        /// false; null options read as false.
        /// </summary>
        public bool IsVav
        {
            get
            {
                return (UCPTlmoOptions != null && !UCPTlmoOptions.GetBit(2));
            }
            set
            {
                cmnLns.SetConfigValue("UCPTlmoOptions", ref device.AppDevice, device.WhatProgramType.ToString(), UCPTlmoOptions.SetBit(2, !value));
            }
        }

        public bool FlowAverage
        {
            get
            {
                return (UCPTlmoOptions != null && UCPTlmoOptions.GetBit(14));
            }
            set
            {
                cmnLns.SetConfigValue("UCPTlmoOptions", ref device.AppDevice, device.WhatProgramType.ToString(), UCPTlmoOptions.SetBit(14, value));
            }
        }

        public bool FlowInvert
        {
            get
            {
                return (UCPTlmoOptions != null && UCPTlmoOptions.GetBit(15));
            }
            set
            {
                cmnLns.SetConfigValue("UCPTlmoOptions", ref device.AppDevice, device.WhatProgramType.ToString(), UCPTlmoOptions.SetBit(15, value));
            }
        }

        public string nviManOverride
        {
            get
            {
                // A cached value containing "error" in any letter case is shown as
                // "HVO_OFF,0.000,0" instead; the setter writes straight to the device and leaves
                // the cache unchanged.
                if (_nviManOverride.ToLower().Contains("error"))
                    return "HVO_OFF,0.000,0";
                else
                    return _nviManOverride;
            }
            set
            {
                device.SetVariableValue("nviManOverride", value);
            }
        }

        /// <summary>
        /// The integer getters below all follow this pattern. Convert.ToInt32 runs on the cached
        /// string, and any failure, such as text like "12.5", returns ERROR_FLAG_NUMBER. The
        /// setters write value.ToString() as a configuration value under the program type and leave
        /// the cached string unchanged.
        /// </summary>
        public int SCPTminFlowStby
        {
            get
            {
                try
                {
                    return Convert.ToInt32(_SCPTminFlowStby);
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cmnLns.SetConfigValue("SCPTminFlowStby", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
            }
        }

        public int BoxType
        {
            get
            {
                try
                {
                    return Convert.ToInt32(_BoxType);
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cmnLns.SetConfigValue("UCPTboxType", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
            }
        }

        public int SCPTminFlow
        {
            get
            {
                try
                {
                    return Convert.ToInt32(_SCPTminFlow);
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cmnLns.SetConfigValue("SCPTminFlow", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
            }
        }

        public int SCPTminFlowHeat
        {
            get
            {
                try
                {
                    return Convert.ToInt32(_SCPTminFlowHeat);
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cmnLns.SetConfigValue("SCPTminFlowHeat", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
            }
        }

        public int SCPTmaxFlow
        {
            get
            {
                try
                {
                    return Convert.ToInt32(_SCPTmaxFlow);
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cmnLns.SetConfigValue("SCPTmaxFlow", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
            }
        }

        public int SCPTmaxFlowHeat
        {
            get
            {
                try
                {
                    return Convert.ToInt32(_SCPTmaxFlowHeat);
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cmnLns.SetConfigValue("SCPTmaxFlowHeat", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
            }
        }
        public int SCPTnomAirFlow
        {
            get
            {
                try
                {
                    return Convert.ToInt32(_SCPTnomAirFlow);
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cmnLns.SetConfigValue("SCPTnomAirFlow", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
            }
        }

        /// <summary>
        /// When isMeteric is false, the stored value is multiplied by 10.7639 for display and
        /// divided by it on write, so a stored 0.5 reads as 5.38195; a conversion failure returns
        /// ERROR_FLAG_NUMBER in both branches.
        /// </summary>
        public double SCPTductArea
        {
            get
            {
                if (Properties.Settings.Default.isMeteric)
                {
                    try
                    {
                        return Convert.ToDouble(_SCPTductArea);
                    }
                    catch
                    {
                        return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                    }
                }
                else
                {
                    try
                    {
                        return Convert.ToDouble(_SCPTductArea) * 10.7639;
                    }
                    catch
                    {
                        return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                    }
                }
            }
            set
            {
                if (Properties.Settings.Default.isMeteric)
                {
                    cmnLns.SetConfigValue("SCPTductArea", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
                    // Unlike the other setters, this one refreshes the cached string, so the next
                    // get shows the new area without another read.
                    _SCPTductArea = value.ToString();
                }
                else
                {
                    // The same divided value is written and cached, so a display value of 5.38195
                    // is stored as 0.5 and reads back unchanged.
                    cmnLns.SetConfigValue("SCPTductArea", ref device.AppDevice, device.WhatProgramType.ToString(), (Convert.ToDouble(value) / 10.7639).ToString());
                    _SCPTductArea = (Convert.ToDouble(value) / 10.7639).ToString();
                }
            }
        }

        public double SCPTgainVAV
        {
            get
            {
                try
                {
                    return Convert.ToDouble(_SCPTgainVAV);
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
                }
            }
            set
            {
                cmnLns.SetConfigValue("SCPTgainVAV", ref device.AppDevice, device.WhatProgramType.ToString(), value.ToString());
            }
        }

        /// <summary>
        /// Writes the cached PID back as text; nothing is written when the PID was never read or
        /// failed to parse.
        /// </summary>
        public void SetPid()
        {
            if (_pid != null)
                device.SetVariableValue(pidVariableName, _pid.ToString());
        }

        /// <summary>
        /// Live read on each get; int.TryParse rejects decimal text such as "12.0", which then
        /// returns ERROR_FLAG_NUMBER.
        /// </summary>
        public int nvoBoxFlow
        {
            get
            {
                int myReturn;
                if (int.TryParse(device.GetVariableValue("nvoBoxFlow"), out myReturn))
                    return myReturn;
                else
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }

        public int nvoFlowControlPt
        {
            get
            {
                int myReturn;
                if (int.TryParse(device.GetVariableValue("nvoFlowControlPt"), out myReturn))
                    return myReturn;
                else
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }

        /// <summary>
        /// Takes the first physical input whose assignment is BOX_FLOW_1, relying on PhysicalInputs
        /// and InputAsignmentArray sharing indexes. If that input's value does not convert, the
        /// error flag is returned at once. nvoPlugInData_1 is used only when no input has that
        /// assignment.
        /// </summary>
        public double BoxVelPressure
        {
            get
            {                        double myReturn;

                // Cycle through all the inputs, and find the correct one.
                for (int i = 0; i < device.PublicInputSelector.InputAsignmentArray.Count; i++)
                {
                    if (device.PublicInputSelector.InputAsignmentArray[i] == UCPTinputAssignment.BOX_FLOW_1.ToString())
                    {
                        try
                        {
                            return Convert.ToDouble(device.PhysicalInputs[i].Value);
                        }
                        catch { return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value; }
                    }
                }

                // Note this is for the Omron
                if (double.TryParse(device.GetVariableValue("nvoPlugInData_1"), out myReturn))
                    return myReturn;
                
                return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;


            }
        }

        /// <summary>
        /// Same live TryParse pattern, parsed as a double so fractional readings are kept.
        /// </summary>
        public double nvoBoxDamper
        {
            get
            {
                double myReturn;
                if (double.TryParse(device.GetVariableValue("nvoBoxDamper"), out myReturn))
                    return myReturn;
                else
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value;
            }
        }

    }
}
