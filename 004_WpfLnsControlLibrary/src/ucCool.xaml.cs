/*
 * Shows and edits the cooling settings of the active Q1 device in a WPF user control, with a cCool
 * object between the editors and the device. initialize looks up the device, builds cool from it,
 * and fills every editor through updateGUI, which reads variables, I/O assignments, stage delays
 * and PID parameters in turn. The save button copies the editors back into cool and pushes them to
 * the device. The selector buttons open an input or output selector window and then reload the
 * assignments, so a changed assignment shows here. Every refresh and save handler depends on cool,
 * so initialize must have succeeded before any of them runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;

using DevComponents.WpfEditors;

using WpfLnsControlLibrary;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.CustomControls.CustomButtons;
using WELVOBEX;
using AlraRel;
using com.DradaDor.Lon;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucCool.xaml
    /// </summary>
    public partial class ucCool : System.Windows.Controls.UserControl
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        //Q1 Device
        public cQ1Device device;

        /// <summary>
        /// Created only in initialize, from the device found there. It stays null when no active
        /// device is found, and any refresh or save handler then fails on it.
        /// </summary>
        public cCool cool;

        //Q common class for the functions it provides
        private WELVOBEX.cCommon cmn = new WELVOBEX.cCommon();

        #region Initialize

        public string ID;
        public string DisplayName;

        public ucCool()
        {
            cmnLns = new com.DradaDor.Lon.cCommon();
            ID = "Cool";
            DisplayName = "Cooling";
            InitializeComponent();
        }
        /// <summary>
        /// Automatic start happens only when no device is loaded yet and the control sits in a
        /// selected DockWindow. In every other case nothing starts here, and initialize must be
        /// called some other way. Background priority queues initialize behind the dispatcher's
        /// higher-priority work.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                var host = this.Parent as DevComponents.WpfDock.DockWindow;
                if (host != null && host.IsSelected)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        initialize();
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }
        #endregion

        #region Cool Functions
        /// <summary>
        /// On a null device this shows the error text and returns before cool is created, so the
        /// remaining setup runs only with a device.
        /// </summary>
        public void initialize()
        {
            device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            if (device == null)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
                return;
            }

            lblPgain.Content = "PGain %per 1" + UNIT_SYMBOL.TEMPERATURE.ToString();
            lblIgain.Content = "IGain %per 1" + UNIT_SYMBOL.TEMPERATURE.ToString();
            lblDgain.Content = "DGain %per 1" + UNIT_SYMBOL.TEMPERATURE.ToString();

            // At this point the reversing-valve text box still holds its earlier text, so only the
            // heat-pump test decides here. RefreshIO, reached through updateGUI, runs this check
            // again once the real output assignment is loaded.
            HideReversingValve();

            cool = new cCool(ref device);
            try
            {
                // If reading the name or channel throws, the label shows the error text but setup
                // still goes on.
                lblDeviceName.Content = "Device: " + device.Name + ", Channel: " + device.Channel;
            }
            catch (Exception)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
            }

            // The setpoint reset button is shown only for the air-handler program type.
            if (device.WhatProgramType != FB_NAMES.AIR_HANDLER)
                resetBtn.Visibility = Visibility.Hidden;
            
            updateGUI();
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            updateGUI();
        }

        /// <summary>
        /// Re-enables save and reloads every section from the device. Setting the stage selector
        /// index in RefreshVariable raises cbStages_SelectionChanged, which enables or disables the
        /// stage 2 to 4 fields. RefreshIO is passed false here, so the selector assignments are
        /// read as they are and not reloaded from the device first.
        /// </summary>
        public void updateGUI()
        {
            btnSave.IsEnabled = true;
            RefreshVariable();
            RefreshIO(false);
            RefreshStages();
            RefreshPid();
        }

        /// <summary>
        /// The valve controls are shown when the program is a heat pump, or when the assigned
        /// output text contains "out" in any letter case. Otherwise they are collapsed, so they
        /// take no layout space.
        /// </summary>
        private void HideReversingValve()
        {
            if ((new cLnsCommon()).ProgramIdToLonmarkName(device.ProgramID) == FB_NAMES.HEAT_PUMP||
                txtRevValveOutput.Text.ToLower().Contains("out"))
            {
                txtRevValveOutput.Visibility = rbRevValveForCool.Visibility = rbRevValveForHeat.Visibility =
                    lblRevControl.Visibility = lblRevOutput.Visibility = btnRevValveAssign.Visibility = Visibility.Visible;
            }
            else
            {
                txtRevValveOutput.Visibility = rbRevValveForCool.Visibility = rbRevValveForHeat.Visibility =
                    lblRevControl.Visibility = lblRevOutput.Visibility = btnRevValveAssign.Visibility = Visibility.Collapsed;
            }
        }

        private void RefreshVariable()
        {
            //Call update from device
            cool.GetAllVariables();

            //Update UI
            txtLoad.Text = cool.CoolingLoad.ToString() + UNIT_SYMBOL.PERCENT;
            // The combo index is zero-based: a StageCount of 3 selects index 2. A StageCount of 0
            // gives index -1, which clears the selection and disables stages 2 to 4.
            txtDischTemp.Text = cool.DischargeTemp.ToString() + UNIT_SYMBOL.TEMPERATURE;
            //Update stage count
            cbStages.SelectedIndex = cool.StageCount - 1;
            // The editors are passed by ref and filled from the values just read.
            cmn.diUpdate(ref diSetpoint, cool.Setpoint);
            cmn.diUpdate(ref diSetpointFailover, cool.FailOverSetpoint);

            // Both radio buttons are set explicitly, so one of them is always checked after a
            // refresh. btnSave_Click depends on that when it reads IsChecked.Value.
            if (cool.RevForCool)
            {
                rbRevValveForCool.IsChecked = true;
                rbRevValveForHeat.IsChecked = false;
            }
            else
            {
                rbRevValveForCool.IsChecked = false;
                rbRevValveForHeat.IsChecked = true;
            }
        }

        private void RefreshStages()
        {
            // Stage Delays
            cool.GetStageDelays();
            
            //Update the text fields
            cmn.iiUpdate(ref iiMinOff, (short)cool.MinOff);
            // Each delay is cast to short to fit the integer editors.
            cmn.iiUpdate(ref iiMinRun, (short)cool.MinOn);
            cmn.iiUpdate(ref iiStage2Dly, (short)cool.Stage2Delay);
            cmn.iiUpdate(ref iiStage3Dly, (short)cool.Stage3Delay);
            cmn.iiUpdate(ref iiStage4Dly, (short)cool.Stage4Delay);
        }

        private void RefreshPid()
        {
            // PID Parameters
            cool.GetPidParameters();
            
            // The range slider's two thumbs map to the minimum and maximum output, and save writes
            // them back the same way.
            rsLoadSpan.LowerValue = cool.MinOut;
            rsLoadSpan.UpperValue = cool.MaxOut;

            cmn.diUpdate(ref iiKpPid, cool.PGain);
            cmn.diUpdate(ref iiKiPid, cool.IGain);
            cmn.diUpdate(ref iiKdPid, cool.DGain);
            cmn.diUpdate(ref iiDtPid, cool.PidTime);
        }

        /// <summary>
        /// With load true, both selectors first reload their assignments from the device. Any
        /// exception is swallowed. Fields set before the failing step keep their new text, later
        /// ones keep the old text, and the valve visibility check is skipped.
        /// </summary>
        private void RefreshIO(bool load)
        {
            try
            {
                //Refreshes assignments for the selectors if a new assignment was changed
                if (load)
                {
                    device.PublicInputSelector.RefreshAssignments();
                    device.PublicOutputSelector.RefreshAssignments();
                }

                // Assignments
                txtOutputStage1.Text = cool.Stage1;
                txtOutputStage2.Text = cool.Stage2;
                txtOutputStage3.Text = cool.Stage3;
                txtOutputStage4.Text = cool.Stage4;
                txtDischInput.Text = cool.DischargeTempUI;
                //Output
                txtRevValveOutput.Text = cool.RevValveUO;

                HideReversingValve();
            }
            catch { } // selector probably isn't open.
        }
        #endregion

        #region Save Data
        /// <summary>
        /// Every editor must hold a value: an empty input ends the save before anything is
        /// sent. Stage delays are written first, then PID parameters, then the remaining variables.
        /// The setpoint itself isn't saved here; it goes through its own download button.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!iiMinOff.Value.HasValue || !iiMinRun.Value.HasValue || !iiStage2Dly.Value.HasValue ||
                !iiStage3Dly.Value.HasValue || !iiStage4Dly.Value.HasValue || !diSetpointFailover.Value.HasValue ||
                !iiKpPid.Value.HasValue || !iiKiPid.Value.HasValue || !iiKdPid.Value.HasValue ||
                !iiDtPid.Value.HasValue) return;

            // Stage Delay
            cool.MinOff = iiMinOff.Value.Value;
            cool.MinOn = iiMinRun.Value.Value;
            cool.Stage2Delay = iiStage2Dly.Value.Value;
            cool.Stage3Delay = iiStage3Dly.Value.Value;
            cool.Stage4Delay = iiStage4Dly.Value.Value;

            // Reverses the mapping used on load: index 1 becomes a StageCount of 2. With no
            // selection, index -1 gives 0.
            cool.StageCount = Convert.ToInt16(cbStages.SelectedIndex + 1);
            cool.FailOverSetpoint = diSetpointFailover.Value.Value;
           
            // PID Settings
            cool.MinOut = rsLoadSpan.LowerValue;
            cool.MaxOut = rsLoadSpan.UpperValue;
            cool.PGain = iiKpPid.Value.Value;
            cool.IGain = iiKiPid.Value.Value;
            cool.DGain = iiKdPid.Value.Value;
            cool.PidTime = iiDtPid.Value.Value;
           
            cool.RevForCool = rbRevValveForCool.IsChecked.Value;


            //Send the data to the Device
            cool.UpdateStageDelays();
            cool.UpdatePidParameters();
            cool.SetAllVariables();
        }

        #endregion

        #region Stage Selector
        /// <summary>
        /// The nested index checks enable each stage up to the selected count and disable the rest.
        /// Index 0 leaves only stage 1, index 1 enables stage 2, and index 3 enables stages 2 to 4.
        /// Stage 1 controls are never changed here. Exceptions are swallowed, so a failure leaves
        /// the enabled states partly updated.
        /// </summary>
        private void cbStages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbStages.SelectedIndex > 0)
                {
                    //2 stages selected
                    txtOutputStage2.IsEnabled = lblStg2Out.IsEnabled = btnSelectOutputStage2.IsEnabled = true;
                    lblStage2Dly.IsEnabled = iiStage2Dly.IsEnabled = true;

                    if (cbStages.SelectedIndex > 1)
                    {
                        //3 stages selected
                        txtOutputStage3.IsEnabled = lblStg3Out.IsEnabled = btnSelectOutputStage3.IsEnabled = true;
                        lblStage3Dly.IsEnabled = iiStage3Dly.IsEnabled = true;

                        if (cbStages.SelectedIndex > 2)
                        {
                            //4 stages selected
                            txtOutputStage4.IsEnabled = lblStg4Out.IsEnabled = btnSelectOutputStage4.IsEnabled = true;
                            lblStage4Dly.IsEnabled = iiStage4Dly.IsEnabled = true;
                        }
                        else
                        {
                            //4th output/stage not selected
                            txtOutputStage4.IsEnabled = lblStg4Out.IsEnabled = btnSelectOutputStage4.IsEnabled = false;
                            lblStage4Dly.IsEnabled = iiStage4Dly.IsEnabled = false;
                        }
                    }
                    else
                    {
                        //3rd output/stage not selected
                        bool state = false;
                        txtOutputStage3.IsEnabled = lblStg3Out.IsEnabled = btnSelectOutputStage3.IsEnabled =
                            txtOutputStage4.IsEnabled = lblStg4Out.IsEnabled = btnSelectOutputStage4.IsEnabled = state;
                        lblStage3Dly.IsEnabled = iiStage3Dly.IsEnabled = lblStage4Dly.IsEnabled = iiStage4Dly.IsEnabled = state;
                    }

                }
                else
                {
                    //nothing selected
                    bool state = false;
                    txtOutputStage4.IsEnabled = lblStg4Out.IsEnabled = btnSelectOutputStage4.IsEnabled =
                        txtOutputStage3.IsEnabled = lblStg3Out.IsEnabled = btnSelectOutputStage3.IsEnabled =
                        txtOutputStage2.IsEnabled = lblStg2Out.IsEnabled = btnSelectOutputStage2.IsEnabled = state;
                    lblStage2Dly.IsEnabled = iiStage2Dly.IsEnabled = lblStage3Dly.IsEnabled = iiStage3Dly.IsEnabled =
                        lblStage4Dly.IsEnabled = iiStage4Dly.IsEnabled = state;
                }
            }
            catch { }
        }
        #endregion

        #region Misc Functions

        /// <summary>
        /// Every output-select button shares this handler, and none of them passes the stage it
        /// came from to the selector. After NewModalWindow returns, RefreshIO(true) reloads the
        /// assignments so the stage and valve text boxes match the device.
        /// </summary>
        private void btnSelectOutput_Click(object sender, RoutedEventArgs e)
        {

            ucOutputSelector oselector = new ucOutputSelector();

            new cNewWindow().NewModalWindow(this, oselector, "Output Selector");


            //Refresh the Analog objects in case any had output objects in it.
            RefreshIO(true);
        }

        #endregion

        /// <summary>
        /// An empty setpoint editor leaves the setpoint unchanged and gives no message.
        /// </summary>
        private void btnSetpoint_Click(object sender, RoutedEventArgs e)
        {
            if (diSetpoint.Value.HasValue) cool._Setpoint = diSetpoint.Value.Value;
        }

        #region Setpoint Input Selector
        /// <summary>
        /// Works like the output selector: it opens the input selector, then reloads the
        /// assignments so the discharge input text is current.
        /// </summary>
        private void btnDischTempSelect_Click(object sender, RoutedEventArgs e)
        {
            ucInputSelector iselector = new ucInputSelector();
            new cNewWindow().NewModalWindow(this, iselector, "Input Selector");
            RefreshIO(true);
        }
        #endregion

        /// <summary>
        /// Sets up the reset control with the cooling setpoint and reset point names, temperature
        /// units and output type, and with UseMaxAsDefault off, before showing it in its own
        /// window.
        /// </summary>
        private void resetBtn_Click(object sender, RoutedEventArgs e)
        {
            ucReset reset = new ucReset();
            reset.ActiveSetpointName = "nvoEffDATempSP";
            reset.UseMaxAsDefault = false;
            reset.SetpointUnits = UNIT_SYMBOL.TEMPERATURE;
            reset.ActiveResetName = "nvoCoolOutput::UCPTsetpointReset";
            reset.OutputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.TEMPERATURE;
            new cNewWindow().NewModalWindow(this, reset, "Cooling Discharge Setpoint Reset");
        }
    }

}
