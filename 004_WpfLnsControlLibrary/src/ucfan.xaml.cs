/*
 * Provides a fan configuration panel that reads a fan's settings from the active device into WPF
 * controls and writes edited values back. On load, when the panel sits in a selected DockWindow,
 * initialize is queued on the dispatcher; it finds the active device, wraps it in a cFan and calls
 * updateGUI. updateGUI runs three refreshes that read the fan's variables, I/O assignments and PID
 * values into the controls. btnSave checks every numeric editor, copies the controls into the
 * fan's properties, then calls SetAllVariables and UpdatePidParameters to write them. The
 * selection handlers only enable or show controls, except proof type 1, which also zeroes the
 * fan's proof setpoint.
 */
using com.DradaDor.Lon;
using WELVOBEX;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WpfLnsControlLibrary.CustomControls;
using DevComponents.WpfEditors;

namespace WpfLnsControlLibrary
{
    public partial class ucFan : UserControl
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        /// <summary>
        /// Stays null until initialize runs; UserControl_Loaded uses null to mean the panel has not
        /// been initialized yet.
        /// </summary>
        public cQ1Device device;
        /// <summary>
        /// Built by initialize from device; every refresh and download handler goes through it and
        /// assumes it is set.
        /// </summary>
        public cFan fan;
        WELVOBEX.cCommon cmn = new WELVOBEX.cCommon();

        public string ID = "SFan";
        public string DisplayName = "Supply Fan";
        
        public ucFan()
        {
            cmnLns = new com.DradaDor.Lon.cCommon();
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Skips the work on later Loaded events once a device has been found, for example when
            // the dock window is shown again.
            if (device == null)
            {
                DockWindow owner = this.Parent as DockWindow;
                if (owner != null)
                {
                    if (owner.IsSelected)
                    {
                        // Queued at Background priority, so initialize runs after the current
                        // loading work has been processed rather than inside the Loaded handler.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            initialize();
                        }), DispatcherPriority.Background);
                    }
                }
            }
        }

        public void initialize()
        {

            // The device is looked up from this control, and the cFan is built from it before the
            // null check below.
            device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            fan = new cFan(ref device);
            
            try
            {
                // If device is null, reading device.Name throws, and the catch puts an error text
                // in the label instead.
                lblDeviceName.Content = "Device: " + device.Name + ", Channel: " + device.Channel;
            }
            catch (Exception)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
            }
            // With no device the controls keep their XAML defaults and no refresh is made.
            if (device == null)
            {
                return;
            }
            updateGUI();
        }

        public void updateGUI()
        {
            btnSave.IsEnabled = true;
            RefreshVariable();
            // false skips re-reading the selector assignments; the selector buttons pass true
            // after their window call returns.
            RefreshIO(false);
            RefreshPid();
        }

        private void RefreshVariable()
        {
            fan.GetAllVariables();
            cmn.TxtBoxUpdate(ref txtFanSpeed, fan.nvoFanSpeed + UNIT_SYMBOL.PERCENT.ToString());
            cmn.TxtBoxUpdate(ref txtDuctPressure, fan.DuctPressure + UNIT_SYMBOL.PRESSURE.ToString());

            // Any mode string other than the continuous one selects cycling, but "???" leaves both
            // radio buttons as they were.
            if (fan.nvoFanSpeed_SCPTfanOperation == "HVF_CONTINUOUS")
            {
                rbFanCont.IsChecked = true;
                rbFanCycle.IsChecked = false;
            }
            else if (fan.nvoFanSpeed_SCPTfanOperation != "???")
            {
                rbFanCont.IsChecked = false;
                rbFanCycle.IsChecked = true;
            }

            if (fan.isAnalogFan == true)
            {
                rbFanAnalog.IsChecked = true;
                rbFanDigital.IsChecked = false;
            }
            else
            {
                rbFanDigital.IsChecked = true;
                rbFanAnalog.IsChecked = false;
            }

            // The stage count is 1-based and the combo index 0-based: 3 stages select index 2.
            cbStages.SelectedIndex = fan.nvoFanSpeed_UCPTStages - 1;
            
            cmn.diUpdate(ref iiFanDelay, fan.OffDelay);
            cmn.diUpdate(ref diPressSet, fan.PressureSetpoint);

            // Setting a new index raises cbProofType_SelectionChanged, which also updates the
            // proof controls' visibility.
            cbProofType.SelectedIndex = fan.FanProofType;

            cmn.iiUpdate(ref iiProofDelay, fan.FanAlarmDelay);

            // For proof type 3 the stored setpoint is shown halved: a stored 100 appears as 50;
            // btnSave doubles it back.
            if (cbProofType.SelectedIndex == 3)
            {
                cmn.diUpdate(ref diProofSet, fan.FanProofSetpoint / 2);
            }
            else
            {
                cmn.diUpdate(ref diProofSet, fan.FanProofSetpoint);
            }
        }

        private void RefreshPid()
        {
            fan.GetPidParameters();

            cmn.diUpdate(ref iiKpPid1, fan.PGain);
            cmn.diUpdate(ref iiKiPid1, fan.IGain);
            cmn.diUpdate(ref iiKdPid1, fan.DGain);
            cmn.diUpdate(ref iiDtPid1, fan.PidTime);

            // Reads the fan's speed limits into the range slider after GetPidParameters, so they
            // are reloaded together with the PID gains.
            rsSpeedSpan.UpperValue = fan.MaxFanSpeed;
            rsSpeedSpan.LowerValue = fan.MinFanSpeed;
        }

        private void RefreshIO(bool load)
        {
            // Any exception is swallowed, so text boxes set before the failure keep their new text
            // and the rest keep the old.
            try
            {
                // When true, the input and output selectors' assignments are refreshed before the
                // fan's I/O text is read.
                if (load)
                {
                    device.PublicInputSelector.RefreshAssignments();
                    device.PublicOutputSelector.RefreshAssignments();
                }

                txtOvrPresUi.Text = fan.OverPressureUI;

                txtPhyProof.Text = fan.FanProofUI;

                txtFanOutputModulating.Text = fan.FanOutputMod;

                txtDPresUi.Text = fan.DuctPressureUI;

                txtFanOutputStage1.Text = fan.FanOutputStage1;
                txtFanOutputStage2.Text = fan.FanOutputStage2;
                txtFanOutputStage3.Text = fan.FanOutputStage3;
                txtFanOutputStage4.Text = fan.FanOutputStage4;
            }
            catch { }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Without a device a refresh would dereference fan, so the button does nothing until
            // initialize has found one.
            if (device != null)
            {
                updateGUI();
            }
        }

        private void btnSelectOutputStage1_Click(object sender, RoutedEventArgs e)
        {
            ucOutputSelector Selector = new ucOutputSelector();
            cNewWindow cWindow = new cNewWindow();
            cWindow.NewModalWindow(this, Selector, "Output Selector");

            // Reloads the assignments so a choice made in the selector window shows up in the text
            // boxes.
            RefreshIO(true);
        }

        private void btnSelectDPres_Click(object sender, RoutedEventArgs e)
        {
            ucInputSelector Selector = new ucInputSelector();
            cNewWindow cWindow = new cNewWindow();
            cWindow.NewModalWindow(this, Selector, "Input Selector");

            RefreshIO(true);
        }

        #region Btn Downloads...
        //Btn Download...
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // If any numeric editor is empty the save stops here and nothing is copied or written.
            if (!iiKpPid1.Value.HasValue || !iiKiPid1.Value.HasValue || !iiKdPid1.Value.HasValue || !iiDtPid1.Value.HasValue ||
                !iiFanDelay.Value.HasValue || !diPressSet.Value.HasValue || !iiProofDelay.Value.HasValue ||
                !diProofSet.Value.HasValue) return;

            // These handlers ignore their arguments, so they are called with nulls just to copy
            // each control's value into fan.
            btnDownloadFanMode_Click(null, null);
            btnDownloadFanType_Click(null, null);
            btnDownloadNumberOfStages_Click(null, null);
            Pid_ValueChanged(null, null);
            btnPidUpdate_Click(null, null);
            btnOffDelay_Click(null, null);
          
            // Only in-memory properties are set up to here; SetAllVariables and
            // UpdatePidParameters below do the writing.
            fan.PressureSetpoint = diPressSet.Value.Value;
            fan.FanProofType = cbProofType.SelectedIndex;
            fan.FanAlarmDelay = (short)iiProofDelay.Value.Value;

            if (cbProofType.SelectedIndex == 3)
            {
                // Reverses the halving done in RefreshVariable: an entered 50 is stored as 100.
                fan.FanProofSetpoint = diProofSet.Value.Value * 2;
            }
            else
            {
                fan.FanProofSetpoint = diProofSet.Value.Value;
            }

            fan.SetAllVariables();
            fan.UpdatePidParameters();
        }

        private void btnDownloadFanMode_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so the cast throws if the radio button is in the
            // indeterminate state.
            fan.nvoFanSpeed_SCPTfanOperation = (bool)rbFanCont.IsChecked ? "HVF_CONTINUOUS" : "HVF_CON_CYCLE";
        }

        private void btnDownloadFanType_Click(object sender, RoutedEventArgs e)
        {
            fan.isAnalogFan = (bool)rbFanAnalog.IsChecked;            
        }

        private void btnDownloadNumberOfStages_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 becomes 1 stage; an empty selection (-1) becomes 0.
            fan.nvoFanSpeed_UCPTStages = Convert.ToInt16(cbStages.SelectedIndex + 1);
        }

        private void btnPidUpdate_Click(object sender, RoutedEventArgs e)
        {
            fan.UpdatePidParameters();
        }

        #endregion Btn Downloads

        private void lstFanOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VisibilityControlForMultiStage();
        }

        private void VisibilityControlForMultiStage()
        {
            try
            {
                // Only the digital fan type changes enabled states; with the analog type the stage
                // controls keep whatever state they had.
                if ((bool)rbFanDigital.IsChecked)
                {
                    btnSelectOutputStage1.IsEnabled = lblStg1Out.IsEnabled = txtFanOutputStage1.IsEnabled = cbStages.IsEnabled = lblNumOfStage.IsEnabled = true;
                    // Each higher index enables one more stage output: index 1 (2 stages) enables
                    // stages 1 and 2 and disables 3 and 4.
                    if (cbStages.SelectedIndex > 0)
                    {
                        txtFanOutputStage2.IsEnabled =
                        btnSelectOutputStage2.IsEnabled = lblStg2Out.IsEnabled = true;
                        if (cbStages.SelectedIndex > 1)
                        {
                            txtFanOutputStage3.IsEnabled =
                            btnSelectOutputStage3.IsEnabled = lblStg3Out.IsEnabled = true;
                            if (cbStages.SelectedIndex > 2)
                            {
                                txtFanOutputStage4.IsEnabled =
                                btnSelectOutputStage4.IsEnabled = lblStg4Out.IsEnabled = true;
                            }
                            else
                            {
                                txtFanOutputStage4.IsEnabled =
                                btnSelectOutputStage4.IsEnabled = lblStg4Out.IsEnabled = false;
                            }
                        }
                        else
                        {
                            txtFanOutputStage4.IsEnabled =
                            btnSelectOutputStage4.IsEnabled = lblStg4Out.IsEnabled =
                            txtFanOutputStage3.IsEnabled =
                            btnSelectOutputStage3.IsEnabled = lblStg3Out.IsEnabled = false;
                        }
                    }
                    else
                    {
                        txtFanOutputStage4.IsEnabled =
                        btnSelectOutputStage4.IsEnabled = lblStg4Out.IsEnabled =
                        txtFanOutputStage3.IsEnabled =
                        btnSelectOutputStage3.IsEnabled = lblStg3Out.IsEnabled =
                        btnSelectOutputStage2.IsEnabled = lblStg2Out.IsEnabled =
                        txtFanOutputStage2.IsEnabled = false;
                    }
                }
            }
            catch { }
        }

        #region Btn ValueChanged...
        private void Pid_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The gains are copied only when all four PID editors hold a value; otherwise the
            // speed span is not copied either.
            if (!iiKpPid1.Value.HasValue || !iiKiPid1.Value.HasValue || !iiKdPid1.Value.HasValue || !iiDtPid1.Value.HasValue) return;

            fan.PGain = iiKpPid1.Value.Value;
            fan.IGain = iiKiPid1.Value.Value;
            fan.DGain = iiKdPid1.Value.Value;
            fan.PidTime = iiDtPid1.Value.Value;

            fan.MinFanSpeed = rsSpeedSpan.LowerValue;
            fan.MaxFanSpeed = rsSpeedSpan.UpperValue;
        }

        private void btnOffDelay_Click(object sender, RoutedEventArgs e)
        {
            // Reads the value without a check, so an empty delay editor throws; btnSave checks it
            // before calling this.
            fan.OffDelay = iiFanDelay.Value.Value;
        }

        private void btnPresSet_Click(object sender, RoutedEventArgs e)
        {
            // Writes the _PressureSetpoint member, not the PressureSetpoint property that btnSave
            // sets, and only when a value is entered.
            if (diPressSet.Value.HasValue) fan._PressureSetpoint = diPressSet.Value.Value;
        }
        
        #endregion Btn ValueChanged

        private void cbProofType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cbProofType.SelectedIndex)
            {
                // Type 1 shows the delay and the physical proof input but no setpoint, and clears
                // the fan's proof setpoint.
                case 1:
                    lblDelay.Visibility = Visibility.Visible;
                    iiProofDelay.Visibility = Visibility.Visible;
                    lblProofSet.Visibility = Visibility.Collapsed; diProofSet.Visibility = Visibility.Collapsed;
                    lblProofInpt.Visibility = Visibility.Visible; txtPhyProof.Visibility = Visibility.Visible;
                    btnSelectPhyProof.Visibility = Visibility.Visible;
                    // This changes the fan object as soon as the type is picked, also when
                    // RefreshVariable sets the index; it is written to the device on the next
                    // save.
                    fan.FanProofSetpoint = 0;
                    break;
                // Type 2 uses both a physical input and a setpoint, labelled as a current
                // threshold.
                case 2:
                    lblDelay.Visibility = Visibility.Visible;
                    iiProofDelay.Visibility = Visibility.Visible;
                    lblProofSet.Visibility = Visibility.Visible; diProofSet.Visibility = Visibility.Visible;
                    lblProofInpt.Visibility = Visibility.Visible; txtPhyProof.Visibility = Visibility.Visible;
                    btnSelectPhyProof.Visibility = Visibility.Visible;
                    lblProofSet.Content = "Amp Threshold";
                    break;
                // Type 3 uses a setpoint without a physical input; this is the type whose setpoint
                // is halved for display and doubled on save.
                case 3:
                    lblDelay.Visibility = Visibility.Visible;
                    iiProofDelay.Visibility = Visibility.Visible;
                    lblProofSet.Visibility = Visibility.Visible; diProofSet.Visibility = Visibility.Visible;
                    lblProofInpt.Visibility = Visibility.Collapsed; txtPhyProof.Visibility = Visibility.Collapsed;
                    btnSelectPhyProof.Visibility = Visibility.Collapsed;
                    lblProofSet.Content = "Speed Threshold";
                    break;
                // Index 0, or no selection, hides every proof control.
                default:
                    lblDelay.Visibility = Visibility.Collapsed;
                    iiProofDelay.Visibility = Visibility.Collapsed;
                    lblProofSet.Visibility = Visibility.Collapsed; diProofSet.Visibility = Visibility.Collapsed;
                    lblProofInpt.Visibility = Visibility.Collapsed; txtPhyProof.Visibility = Visibility.Collapsed;
                    btnSelectPhyProof.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
