/*
 * Edits one physical input of a device, found by a 1-based UI number, and keeps the device's data
 * model in step with the on-screen controls. The constructor fills the consistency-check combo
 * box. Initialize stores the device and the 0-based index, sets numeric limits for the variable
 * type, binds the DataContext, registers network value names for updates, and ends with updateGUI,
 * which loads the signal control and makes the control visible. Because signal_DownloadValue acts
 * only while the control is visible, changes to the signal type can rewrite the network variable
 * type. ChangeSNVTType then refreshes the dependent configuration properties and resets the
 * default values in both the model and the controls.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WELVOBEX;
using WpfLnsControlLibrary.Inputs;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucUIv2.xaml
    /// </summary>
    public partial class ucUIv2 : UserControl
    {
        public cQ1Device device;
        /// <summary>
        /// Zero-based index into device.PhysicalInputs, one less than the UI number passed to
        /// Initialize.
        /// </summary>
        public int indexId;

        public ucUIv2()
        {
            InitializeComponent();
            // The option with EnumString "0" marks the input as unused. The loop then offers "1"
            // through "6", one for each digital output.
            uoCheck.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Not Used", EnumString = "0", ToolTip = "This input will not be used to test consistency for an output." };
            for (int I = 1; I < 7; I++)
            {
                uoCheck.ComboBoxItems = new GENERIC_ENUM { DisplayName = "Digital Output " + I.ToString(), EnumString = I.ToString(), ToolTip = "This input will be used to test Digital Output " + I.ToString() + "." };
            }

        }
        /// <summary>
        /// For example, uiId 3 selects PhysicalInputs[2]. usedAsDetail only chooses the header
        /// text. The control is hidden first and becomes visible again in updateGUI.
        /// </summary>
        public void Initialize(ref cQ1Device q1Device, int uiId, bool usedAsDetail)
        {

            Visibility = System.Windows.Visibility.Hidden;
            // Any exception in this block is swallowed, so the registration steps below still run
            // with whatever device and indexId were set before the failure.
            try
            {
                device = q1Device;
                indexId = uiId - 1;
                SetTheMinMaxValues();
                DataContext = device.PhysicalInputs[indexId];
                if (!usedAsDetail)
                {
                    try
                    {
                        lblDeviceName.Content = "Device: " + device.Name + "   Channel: " + device.Channel;
                    }
                    catch (Exception ex)
                    {

                        lblDeviceName.Content = "ERROR: Device is NULL";

                    }
                }
                else
                {
                    lblDeviceName.Content = "Details for UI" + (indexId + 1).ToString();
                }



            }
            catch
            {

            }


            // Only inputs not in OEM format register their raw hardware value, named with the
            // 1-based id (uiId 3 gives "nvoRawHwData_3"), together with their own programmatic
            // name.
            if (!device.PhysicalInputs[indexId].IsOemFormat)
            {
                ucSnvtNameChanger.Initialize(ref device, device.PhysicalInputs[indexId]);
                device.LnsStringCommon.AddToUpdateList("nvoRawHwData_" + uiId);
                device.LnsStringCommon.AddToUpdateList(device.PhysicalInputs[indexId].ProgramaticName);
            }

            // The state-fail value is registered for NBIS inputs, except when the device's program
            // type is NBIS_16.
            if (device.PhysicalInputs[indexId].IsNBIS && device.WhatProgramType != FB_NAMES.NBIS_16)
            {
                device.LnsStringCommon.AddToUpdateList("nvoStateFail_" + uiId);
            }
            updateGUI();

        }


        /// <summary>
        /// Returns false on any exception. If the failure comes before the visibility line, the
        /// control stays hidden.
        /// </summary>
        public bool updateGUI()
        {
            try
            {
                signal.SetSignalVals(indexId, device.PhysicalInputs[indexId].SignalType, device.PhysicalInputs[indexId].InMin, device.PhysicalInputs[indexId].InMax);
                signal.PulseMultiplier = device.PhysicalInputs[indexId].PulseMultiplier;

                Visibility = Visibility.Visible;

                // The pulse count is loaded only for inputs whose model allows pulse counting.
                if (device.PhysicalInputs[indexId].AllowPulse())
                {
                    SetPulseCount.Value = device.PhysicalInputs[indexId].SetPulseCount;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the limits of the edit controls from the input's variable type. For UNSIGNED_LONG
        /// the outputs run from 0 to 65500 while the offset stays signed (±32500). For STRUCTURED
        /// everything runs from 0 to 100. FLOAT, ENUM and any other type keep the limits the
        /// controls already have. Only NULL also forces whole numbers, with precision 0 and step 1.
        /// </summary>
        private void SetTheMinMaxValues()
        {
            switch (device.PhysicalInputs[indexId].SNVT_type)
            {
                case VAR_TYPES.UNSIGNED_LONG:
                    minOutput.MaxValue = maxOutput.MaxValue = overrideValue.MaxValue = failover.MaxValue = 65500;

                    minOutput.MinValue = maxOutput.MinValue = overrideValue.MinValue = failover.MinValue = 0;
                    offset.MaxValue = 32500;
                    offset.MinValue = -32500;
                    break;
                case VAR_TYPES.STRUCTURED:
                    overrideValue.MaxValue = minOutput.MaxValue = maxOutput.MaxValue = offset.MaxValue = failover.MaxValue = 100;

                    overrideValue.MinValue = minOutput.MinValue = maxOutput.MinValue = offset.MinValue = failover.MinValue = 0;
                    break;
                case VAR_TYPES.SIGNED_LONG:
                    offset.MaxValue = overrideValue.MaxValue = minOutput.MaxValue = maxOutput.MaxValue = failover.MaxValue = 32500;
                    offset.MinValue = overrideValue.MinValue = minOutput.MinValue = maxOutput.MinValue = failover.MinValue = -32500;
                    break;
                case VAR_TYPES.NULL:
                    offset.MaxValue = overrideValue.MaxValue = minOutput.MaxValue = maxOutput.MaxValue = failover.MaxValue = 32500;
                    offset.MinValue = overrideValue.MinValue = minOutput.MinValue = maxOutput.MinValue = failover.MinValue = -32500;

                    failover.Precision = offset.Precision = overrideValue.Precision = minOutput.Precision = maxOutput.Precision = 0;
                    offset.Increment = overrideValue.Increment = minOutput.Increment = maxOutput.Increment = failover.Increment = 1;


                    break;
                case VAR_TYPES.FLOAT:
                case VAR_TYPES.ENUM:
                default:
                    break;
            }


        }



        /// <summary>
        /// Takes a Fahrenheit value and returns it as text. For metric inputs it is converted to
        /// Celsius and rounded to two decimals, otherwise it is returned unchanged. For example,
        /// 122 gives (122 − 32) × 5 / 9 = 50, and 14 gives −10.
        /// </summary>
        private string DoubleFtoC(double val)
        {
            if (device.PhysicalInputs[indexId].IsMetric)
            {
                return Math.Round((val - 32.0) * 5.0 / 9.0, 2).ToString();
            }
            else
            {
                return val.ToString();
            }
        }

        /// <summary>
        /// Limits are reset before values are written so that the new defaults fall within the new
        /// type's range. Each chained assignment stores the default in the model property and then
        /// puts the same value into the matching control.
        /// </summary>
        private void SetDefaultsForTypeChange()
        {
            SetTheMinMaxValues();
            
            string snvtName = device.PhysicalInputs[indexId].GetNetworkVariable().TypeName;
            
            switch (snvtName)
            {

                case "SNVT_hvac_emerg":
                case "SNVT_lev_disc":
                case "SNVT_occupancy":
                    // Enum types use their first enum value for every field except the maximum
                    // output, which takes the second.
                    CustomControls.SNVT_Enum mySnvtEnum = new CustomControls.SNVT_Enum(device.PhysicalInputs[indexId].SNVTname);

                    overrideValue.Value = device.PhysicalInputs[indexId].OverrideValue = mySnvtEnum.IndexToEnum(0);
                    minOutput.Value = device.PhysicalInputs[indexId].OutMin = mySnvtEnum.IndexToEnum(0);
                    maxOutput.Value = device.PhysicalInputs[indexId].OutMax = mySnvtEnum.IndexToEnum(1);
                    offset.Value = device.PhysicalInputs[indexId].CalibrationAddConstant = mySnvtEnum.IndexToEnum(0);
                    failover.Value = device.PhysicalInputs[indexId].DefaultVal = mySnvtEnum.IndexToEnum(0);
                    device.PhysicalInputs[indexId].SendDelta = mySnvtEnum.IndexToEnum(0);
                    break;
                case "SNVT_temp":
                case "SNVT_temp_p":
                case "SNVT_temp_f":
                    // Temperature defaults are given in Fahrenheit: 32 for override and failover,
                    // 14 to 122 for the output range. For a metric input these become 0, −10 and
                    // 50.
                    overrideValue.Value = device.PhysicalInputs[indexId].OverrideValue = DoubleFtoC(32);
                    minOutput.Value = device.PhysicalInputs[indexId].OutMin = DoubleFtoC(14);
                    maxOutput.Value = device.PhysicalInputs[indexId].OutMax = DoubleFtoC(122);



                    failover.Value = device.PhysicalInputs[indexId].DefaultVal = DoubleFtoC(32);
                    // Non-NBIS inputs get a zero offset and send delta. NBIS inputs get the
                    // converted 32 °F value, which is "0" when metric and "32" otherwise.
                    if (!device.PhysicalInputs[indexId].IsNBIS)
                    {
                        offset.Value = device.PhysicalInputs[indexId].CalibrationAddConstant = "0";
                        device.PhysicalInputs[indexId].SendDelta = "0";
                    }
                    else
                    {
                        offset.Value = device.PhysicalInputs[indexId].CalibrationAddConstant = DoubleFtoC(32);
                        device.PhysicalInputs[indexId].SendDelta = DoubleFtoC(32);
                    }
                    break;
                case "SNVT_switch":
                case "SNVT_lev_percent":
                    overrideValue.Value = device.PhysicalInputs[indexId].OverrideValue = "0";
                    minOutput.Value = device.PhysicalInputs[indexId].OutMin = "0";
                    maxOutput.Value = device.PhysicalInputs[indexId].OutMax = "100";
                    offset.Value = device.PhysicalInputs[indexId].CalibrationAddConstant = "0";
                    failover.Value = device.PhysicalInputs[indexId].DefaultVal = "0";
                    device.PhysicalInputs[indexId].SendDelta = "0";
                    break;
                // Any unlisted type sets every field to zero, including the maximum output.
                default:
                    overrideValue.Value = device.PhysicalInputs[indexId].OverrideValue = "0";
                    minOutput.Value = device.PhysicalInputs[indexId].OutMin = "0";
                    maxOutput.Value = device.PhysicalInputs[indexId].OutMax = "0";
                    offset.Value = device.PhysicalInputs[indexId].CalibrationAddConstant = "0";
                    failover.Value = device.PhysicalInputs[indexId].DefaultVal = "0";
                    device.PhysicalInputs[indexId].SendDelta = "0";
                    break;
            }

        }

        private void btnCustomTherm_Click(object sender, EventArgs e)
        {
            ucCustThermTable custTherm = new ucCustThermTable();
            // The thermistor table editor takes the 1-based input number.
            custTherm.Initialize(ref device, indexId + 1);
            cNewWindow wnd = new cNewWindow();
            wnd.NewModalWindow(this, custTherm, "Custom Resistance Table");
        }

        private void netVal_SnvtButtonClicked(object sender, EventArgs e)
        {
            if (device.PhysicalInputs[indexId] != null)
            {
                ucSnvtChanger snvtChange = new ucSnvtChanger();
                snvtChange.Initialize(ref device, device.PhysicalInputs[indexId].ProgramaticName, null, false);

                // ChangeSNVTType runs only if the changer raises its save-and-close event.
                snvtChange.SaveAndCloseButtonClicked += new EventHandler(ChangeSNVTType);
                cNewWindow wnd = new cNewWindow();
                wnd.NewModalWindow(this, snvtChange, "Network Variable Type Changer");
            }
        }

        /// <summary>
        /// Also called directly, with null arguments, from signal_DownloadValue. The offset
        /// property is looked up under the function block's programmatic name, while the other five
        /// are looked up under the variable's own name. The property-change notification comes
        /// before the defaults are reset.
        /// </summary>
        private void ChangeSNVTType(object sender, EventArgs e)
        {
            
            device.LnsStringCommon.ReplaceLnsDataObject(device.PhysicalInputs[indexId].ProgramaticName + "::SCPTmaxRnge");
            device.LnsStringCommon.ReplaceLnsDataObject(device.PhysicalInputs[indexId].ProgramaticName + "::SCPTminRnge");
            device.LnsStringCommon.ReplaceLnsDataObject(device.PhysicalInputs[indexId].ProgramaticName + "::SCPTovrValue");
            device.LnsStringCommon.ReplaceLnsDataObject(device.PhysicalInputs[indexId].ProgramaticName + "::SCPTsndDelta");
            device.LnsStringCommon.ReplaceLnsDataObject(device.PhysicalInputs[indexId].FBProgramaticName + "::SCPToffset");
            device.LnsStringCommon.ReplaceLnsDataObject(device.PhysicalInputs[indexId].ProgramaticName + "::SCPTdefOutput");
            device.PhysicalInputs[indexId].OnPropertyChange("SNVTname");
            SetDefaultsForTypeChange();

        }
        private void btnChangeHrtBt_Click(object sender, EventArgs e)
        {
            cUiDataModel dataModel = device.PhysicalInputs[indexId];
            // The model is passed by reference to the heartbeat editor, so edits made there act on
            // the same input model.
            ucNetworkOutputHeartbeat_Throttle_COV hrtbtThrot = new ucNetworkOutputHeartbeat_Throttle_COV(ref dataModel);

            cNewWindow wnd = new cNewWindow();
            wnd.NewModalWindow(this, hrtbtThrot, "Network Heartbeat");


        }
 

        /// <summary>
        /// The signal changed so we need to update the UI options and then update the Model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void signal_DownloadValue(object sender, EventArgs e)
        {
            // Exceptions are swallowed, so a failure partway through can leave the model partly
            // updated.
            try
            {
                // Skips events while the control is hidden, which covers the time before updateGUI
                // has loaded the signal settings.
                if (Visibility == System.Windows.Visibility.Visible)
                {
                    if (device.PhysicalInputs[indexId].SignalType != signal.SignalType)
                    {
                        // Auto-configuration is offered only for NBIS inputs moving to a non-pulse
                        // signal, and it runs only if the user picks "Yes" (button index 0).
                        if (device.PhysicalInputs[indexId].IsNBIS)
                        {
                            if (signal.SignalType != UI_SIGNALTYPE.PULSE_RESISTIVE.Enum)
                            {
                                if (new CustomControls.CustomWindows.CustomMessageBox(null, TextAlignment.Center).Show("Would you like to set the default values, for this type of signal?", new string[] { "Yes", "No" }, "Auto Configure") == 0)
                                {
                                    string snvt = "";
                                    int netConfigPropertySD = -1;
                                    // Digital signals map to SNVT_switch, scaled signals to
                                    // SNVT_lev_percent, and any other signal to SNVT_temp_p, each
                                    // with the number passed alongside it. For example,
                                    // "SCALED_AMPERAGE" gives "SNVT_lev_percent" with 81.
                                    switch (signal.SignalType)
                                    {

                                        case "DIGITAL_RESISTIVE":
                                        case "DIGITAL_AMPERAGE":
                                        case "DIGITAL_VOLTAGE":
                                            snvt = "SNVT_switch";
                                            netConfigPropertySD = 95;
                                            break;
                                        case "SCALED_VOLTAGE":
                                        case "SCALED_AMPERAGE":
                                        case "SCALED_RESISTIVE":
                                            snvt = "SNVT_lev_percent";
                                            netConfigPropertySD = 81;
                                            break;

                                        default:
                                            snvt = "SNVT_temp_p";
                                            netConfigPropertySD = 105;
                                            break;
                                    }
                                    // If the type change is refused, only a message is shown, and
                                    // the new signal type is still stored below.
                                    if (!device.LnsStringCommon.UpdateVariableType(device.PhysicalInputs[indexId].ProgramaticName, snvt, netConfigPropertySD))
                                    {
                                        MessageBox.Show("The type did not successfully change, it may be blocked by being part of a monitoring set");
                                    }
                                    else
                                    {
                                        // TypeIsChanging is set on the model for as long as
                                        // ChangeSNVTType rewrites the configuration properties and
                                        // defaults.
                                        device.PhysicalInputs[indexId].TypeIsChanging = true;
                                        ChangeSNVTType(null, null);
                                        device.PhysicalInputs[indexId].TypeIsChanging = false;
                                    }
                                }
                            }
                        }
                        // Runs whether the user accepted or declined the auto-configuration.
                        device.PhysicalInputs[indexId].SignalType = signal.SignalType;
                    }

                    // Runs on every download, not only on a type change. Pulse signals store only
                    // the multiplier, while all others store the A/D range narrowed to short.
                    if (signal.SignalType == UI_SIGNALTYPE.PULSE_RESISTIVE.Enum)
                    {
                        device.PhysicalInputs[indexId].PulseMultiplier = signal.PulseMultiplier;
                    }
                    else
                    {
                        device.PhysicalInputs[indexId].InMin = (short)signal.MinSignalA2D;
                        device.PhysicalInputs[indexId].InMax = (short)signal.MaxSignalA2D;
                    }

                }


            }
            catch
            {

            }
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            // Only sets the model's clear request flag. The counter is not reset here.
            device.PhysicalInputs[indexId].ClearPulseCounter = true;
        }

        private void SetPulseValue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the value cannot be converted to double, the exception is swallowed and the
                // model keeps its previous count.
                device.PhysicalInputs[indexId].SetPulseCount = Convert.ToDouble(SetPulseCount.Value);
            }
            catch
            {

            }
        }


    }
}
