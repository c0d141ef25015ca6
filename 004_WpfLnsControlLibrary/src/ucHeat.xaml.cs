/*
 * A WPF control that reads the heating settings of the active Q1 device into its fields and writes
 * edited values back. On load, a control docked in a selected dock window queues initialize(),
 * which picks the device, wraps it in a cHeat and fills the view through updateGUI(). Each refresh
 * step asks heat to fetch one group of values from the device before copying them into controls,
 * and the save handler does the reverse in a fixed order. The refresh, save and setpoint handlers
 * use heat without a null check, so initialize() must have run first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls;
using AlraRel;



namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucHeat.xaml
    /// </summary>
    public partial class ucHeat : UserControl
    {
        /// <summary>
        /// Stays null until initialize() assigns it; UserControl_Loaded treats null as "not yet
        /// initialized".
        /// </summary>
        public cQ1Device device;
        public cHeat heat;
        /// <summary>
        /// Created at field initialization, so it already exists when the constructor body calls
        /// it.
        /// </summary>
        cCommon cmn = new cCommon();

        public string ID = "Heat";
        public string DisplayName = "Heating";
    
        public ucHeat()
        {
            // Runs before InitializeComponent, so no named control of this view exists yet at this
            // point.
            cmn.UpdateConnectionStatus();

            InitializeComponent();
        }

        #region Initialize functions
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A later Loaded event, for example after re-docking, skips initialization once a
            // device is set, but retries if the last lookup left device null.
            if (device == null)
            {
                if (Parent is DevComponents.WpfDock.DockWindow dw)
                {
                    if (dw.IsSelected)
                        Dispatcher.BeginInvoke(new Action(() => { initialize(); }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }           
        }

        public void initialize()
        {
            // Replaces any device assigned to the public field from outside.
            device = new cCommon().GetActiveQ1Device(this);

            lblPgain.Content = "PGain %per 1" + UNIT_SYMBOL.TEMPERATURE;
            lblIgain.Content = "IGain %per 1" + UNIT_SYMBOL.TEMPERATURE;
            lblDgain.Content = "DGain %per 1" + UNIT_SYMBOL.TEMPERATURE;

            // heat is built before the null check below, so it is created even when no device was
            // found; ref passes this field itself.
            heat = new cHeat(ref device);

            // A null device throws here, and the catch turns that into an error label; btnSave
            // then keeps its previous enabled state.
            try
            {
                lblDeviceName.Content = "Device: " + device.Name + ", Channel: " + device.Channel;
                btnSave.IsEnabled = true;
            }
            catch(Exception)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
            }

            // With no device, the view is left without values and updateGUI() is not called.
            if (device == null)
                return;

            // HideStages is checked only when the device's program ID maps to the heat pump name.
            if (new cLnsCommon().ProgramIdToLonmarkName(device.ProgramID) == FB_NAMES.HEAT_PUMP)
            {
                HideStages.IsChecked = true;                    
            }
            else
            {
                HideStages.IsChecked = false;                    
            }

            updateGUI();
        }


        #endregion

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            updateGUI();
        }

        #region Refresh & Save

        public void updateGUI()
        {
            // IO is refreshed with false, so it shows heat's current assignment strings without
            // re-reading selector assignments.
            RefreshVariable();
            RefreshIO(false);
            RefreshStages();
            RefreshPid();
        }       

        private void RefreshVariable()
        {
            // Must run first so the properties read below hold values fetched from the device.
            heat.GetAllVariables();

            //Load values from the device
            txtLoad.Text = heat.HeatingLoad.ToString() + UNIT_SYMBOL.PERCENT;
            txtDischTemp.Text = heat.DischargeTemp.ToString() + UNIT_SYMBOL.TEMPERATURE;

            //Loading GUI

            cbStages.SelectedIndex = heat.StageCount - 1;            
            // Setting cbStages.SelectedIndex just above fires cbStages_SelectionChanged; for
            // example, StageCount 3 gives index 2, which enables the stage 2 and 3 controls.
            cmn.diUpdate(ref diSetpoint, heat.Setpoint);
            cmn.diUpdate(ref diSetpointFailover, heat.FailOverSetpoint);
        }

        private void RefreshStages()
        {
            // Fetches the delays before they are read; each value is narrowed to short for the
            // integer inputs.
            heat.GetStageDelays();
            cmn.iiUpdate(ref iiMinOff, (short)heat.MinOff);
            cmn.iiUpdate(ref iiMinRun, (short)heat.MinOn);
            cmn.iiUpdate(ref iiStage2Dly, (short)heat.Stage2Delay);
            cmn.iiUpdate(ref iiStage3Dly, (short)heat.Stage3Delay);
            cmn.iiUpdate(ref iiStage4Dly, (short)heat.Stage4Delay);
        }

        private void RefreshPid()
        {
            heat.GetPidParameters();
            // The range slider's two thumbs show the minimum and maximum output of the load span.
            rsLoadSpan.LowerValue = heat.MinOut;
            rsLoadSpan.UpperValue = heat.MaxOut;
            cmn.diUpdate(ref iiKpPid, heat.PGain);
            cmn.diUpdate(ref iiKiPid, heat.IGain);
            cmn.diUpdate(ref iiKdPid, heat.DGain);
            cmn.diUpdate(ref iiDtPid, heat.PidTime);
        }

        /// <summary>
        /// When load is true, the device's input and output assignments are re-read before the
        /// stage and discharge-input names are shown.
        /// </summary>
        private void RefreshIO(bool load)
        {             
            try
            {
                // Any exception is swallowed, and text boxes not yet reached keep their old text.
                if (load)
                {
                    device.PublicInputSelector.RefreshAssignments();
                    device.PublicOutputSelector.RefreshAssignments();
                }

                txtOutputStage1.Text = heat.Stage1;
                txtOutputStage2.Text = heat.Stage2;
                txtOutputStage3.Text = heat.Stage3;
                txtOutputStage4.Text = heat.Stage4;
                txtDischInput.Text = heat.DischargeTempUI;
            }
            catch 
            {
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty input ends the save here, before any field is assigned on heat or written
            // to the device.
            if (!iiMinOff.Value.HasValue || !iiMinRun.Value.HasValue || !iiStage2Dly.Value.HasValue ||
                !iiStage3Dly.Value.HasValue || !iiStage4Dly.Value.HasValue || !diSetpointFailover.Value.HasValue ||
                !iiKpPid.Value.HasValue || !iiKiPid.Value.HasValue || !iiKdPid.Value.HasValue ||
                !iiDtPid.Value.HasValue) return;

            // Values are only copied into heat here; nothing reaches the device until the three
            // update calls at the end.
            heat.MinOff = iiMinOff.Value.Value;
            heat.MinOn = iiMinRun.Value.Value;

            heat.Stage2Delay = iiStage2Dly.Value.Value;
            heat.Stage3Delay = iiStage3Dly.Value.Value;
            heat.Stage4Delay = iiStage4Dly.Value.Value;

            // Inverse of the refresh mapping: index 1 becomes StageCount 2, and no selection (-1)
            // becomes 0.
            heat.StageCount = Convert.ToInt16(cbStages.SelectedIndex + 1);
            heat.FailOverSetpoint = diSetpointFailover.Value.Value;
            // Minimum and maximum output come from the range slider, which has no empty state and
            // so is not part of the guard above.
            heat.MinOut = rsLoadSpan.LowerValue;
            heat.MaxOut = rsLoadSpan.UpperValue;


            heat.PGain = iiKpPid.Value.Value;
            heat.IGain = iiKiPid.Value.Value;
            heat.DGain = iiKdPid.Value.Value;
            heat.PidTime = iiDtPid.Value.Value;

            // Writes in this order: stage delays, then PID parameters, then all variables, which
            // include the stage count and failover setpoint.
            heat.UpdateStageDelays();
            heat.UpdatePidParameters();
            heat.SetAllVariables();
        }


        #endregion


        /// <summary>
        /// Cascades enablement by index: 0 or none leaves only stage 1, 1 adds stage 2, 2 adds
        /// stage 3 and 3 enables all four stage outputs and delays.
        /// </summary>
        private void cbStages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Each level disables every stage above the chosen count, so lowering the count
                // also turns off higher stages.
                if (cbStages.SelectedIndex > 0)
                {
                    txtOutputStage2.IsEnabled = btnSelectOutputStage2.IsEnabled = lblStg2Out.IsEnabled = true;
                    lblStage2Dly.IsEnabled = iiStage2Dly.IsEnabled = true;

                    if (cbStages.SelectedIndex > 1)
                    {
                        txtOutputStage3.IsEnabled = btnSelectOutputStage3.IsEnabled = lblStg3Out.IsEnabled = true;
                        lblStage3Dly.IsEnabled = iiStage3Dly.IsEnabled = true;

                        if (cbStages.SelectedIndex > 2)
                        {
                            txtOutputStage4.IsEnabled = btnSelectOutputStage4.IsEnabled = lblStg4Out.IsEnabled = true;
                            lblStage4Dly.IsEnabled = iiStage4Dly.IsEnabled = true;
                        }
                        else
                        {
                            txtOutputStage4.IsEnabled = btnSelectOutputStage4.IsEnabled = lblStg4Out.IsEnabled = false;
                            lblStage4Dly.IsEnabled = iiStage4Dly.IsEnabled = false;
                        }
                    }
                    else
                    {
                        txtOutputStage3.IsEnabled = btnSelectOutputStage3.IsEnabled = lblStg3Out.IsEnabled =
                        txtOutputStage4.IsEnabled = btnSelectOutputStage4.IsEnabled = lblStg4Out.IsEnabled = false;
                        lblStage3Dly.IsEnabled = iiStage3Dly.IsEnabled = lblStage4Dly.IsEnabled = iiStage4Dly.IsEnabled = false;
                    }
                }
                else
                {
                    txtOutputStage2.IsEnabled = btnSelectOutputStage2.IsEnabled = lblStg2Out.IsEnabled =
                    txtOutputStage3.IsEnabled = btnSelectOutputStage3.IsEnabled = lblStg3Out.IsEnabled =
                    txtOutputStage4.IsEnabled = btnSelectOutputStage4.IsEnabled = lblStg4Out.IsEnabled = false;

                    lblStage2Dly.IsEnabled = iiStage2Dly.IsEnabled = lblStage3Dly.IsEnabled = iiStage3Dly.IsEnabled =
                    lblStage4Dly.IsEnabled = iiStage4Dly.IsEnabled = false;
                }
            }
            catch
            {
            }

        }

        private void btnSelectOutput_Click(object sender, RoutedEventArgs e)
        {
            ucOutputSelector ucOutput = new ucOutputSelector();
                                                            
            if (new cLnsCommon().ProgramIdToLonmarkName(device.ProgramID) == FB_NAMES.HEAT_PUMP)
            {
                if (cbStages.SelectedIndex == 3)
                { 
                }
                else if (cbStages.SelectedIndex == 1)
                {
                }
                else if (cbStages.SelectedIndex == 2)
                {
                }
            }
            else if (new cLnsCommon().ProgramIdToLonmarkName(device.ProgramID) == FB_NAMES.FAN_COIL)
            {
                if (cbStages.SelectedIndex == 3)
                {
                }
                else if (cbStages.SelectedIndex == 1)
                {
                }
                else if (cbStages.SelectedIndex == 2)
                {
                }
            }
            else
            {
                if (cbStages.SelectedIndex == 3)
                {                                       
                }
                else if (cbStages.SelectedIndex == 1)
                {                    
                }
                else
                {                    
                }
            }


            // The modal window blocks until closed; IO is then refreshed with load true so the
            // text boxes show the assignments made in the selector.
            new cNewWindow().NewModalWindow(this, ucOutput, "Output Selector");
            RefreshIO(true);
        }



        private void btnSetpoint_Click(object sender, RoutedEventArgs e)
        {
            // An empty setpoint leaves heat unchanged; this handler, not the save handler, is the
            // only place here that assigns the setpoint.
            if (diSetpoint.Value.HasValue) heat._Setpoint = diSetpoint.Value.Value;
        }

        private void btnDischTempSelect_Click(object sender, RoutedEventArgs e)
        {
            ucInputSelector ucInput = new ucInputSelector();                            
            // As with outputs, after the modal selector closes the assignments are reloaded so the
            // discharge input text is current.
            new cNewWindow().NewModalWindow(this, ucInput, "Input Selector");
            RefreshIO(true);
        }
    }
}
