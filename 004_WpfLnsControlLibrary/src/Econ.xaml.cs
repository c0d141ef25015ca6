/*
 * Shows and edits an economizer's values for the active device. When the control loads inside a
 * selected dock window and has no device yet, initialize is queued. It fetches the device, wraps
 * it in a cEcon and labels it, then updateGUI reads values and I/O assignments from econ into the
 * editors. Save copies the editors back into econ and writes them in one call, Refresh rereads
 * them, and the selector buttons open windows and then reload assignments. initialize must have
 * set econ before updateGUI or a save can use it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.CustomControls.CustomButtons;
using DevComponents.WpfEditors;
namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucEcon.xaml
    /// </summary>
    public partial class ucEcon : UserControl
    {
        /// <summary>
        /// Shared helper used to find the active device and to fill the double editors.
        /// </summary>
        cCommon cmn = new cCommon();
        /// <summary>
        /// Both are set only by initialize; they stay null until it runs.
        /// </summary>
        public cQ1Device device;
        public cEcon econ;
        public string ID = "Econ";
        public string DisplayName = "Economizer";
        #region//Constructors/Destructors
        public ucEcon()
        {
            InitializeComponent();
        }
        #endregion
        #region //Events
        /// <summary>
        /// Initializes only on the first load (device still null) and only when the parent is a
        /// selected DockWindow; otherwise loading does nothing.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                DockWindow _Parent = this.Parent as DockWindow;
                if (_Parent != null)
                {
                    if (_Parent.IsSelected == true)
                    {
                        // Queued at background priority, so the work runs after this handler
                        // returns rather than inside it.
                        this.Dispatcher.BeginInvoke(new Action(() => initialize()), DispatcherPriority.Background);
                    }
                }
            }
        }
        #endregion

        #region //Methods
        public void initialize()
        {
            device = cmn.GetActiveQ1Device(this);
            // econ is built before the null check below, so it is created even when no device was
            // found.
            econ = new cEcon(ref device);

            try 
            { 
                // A null device makes this line throw, and the catch shows the error text; the
                // return below then skips the GUI update.
                lblDeviceName.Content = "Device: " + device.Name + "   Channel: " + device.Channel;
            }
            catch (Exception)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
            }

            if (device == null)
            {
                return;
            }
            // The config button is hidden for every program type except the air handler.
            if (device.WhatProgramType != FB_NAMES.AIR_HANDLER)
            {
                openEconConfig.Visibility = Visibility.Collapsed;
            }
            updateGUI();
        }

        public void updateGUI()
        {
            btnSave.IsEnabled = true;
            // Passing false reads econ's assignment strings without first refreshing the
            // selectors.
            RefreshIO(false);
            RefreshVariable();
        }
        private void RefreshVariable()
        {
            // Called before any property is read, so the fields below show what this call loaded.
            econ.GetAllVariables();
            txtOADamperPos.Text = Convert.ToString(econ.OADamper) + UNIT_SYMBOL.PERCENT;
            cmn.diUpdate(ref diMinOADamper, econ.MinOADamper);
            txtOATemp.Text = Convert.ToString(econ.OATemp) + UNIT_SYMBOL.TEMPERATURE;
            cmn.diUpdate(ref diOATempSetpoint, econ.OATempSetpoint);            
            txtOAHumidity.Text = Convert.ToString(econ.OAHumidity) + UNIT_SYMBOL.PERCENT;         
            txtOAEnthalpy.Text = Convert.ToString(econ.OAEnthalpy) + " " + UNIT_SYMBOL.ENERGY_PER_WEIGHT;
            cmn.diUpdate(ref diOAEnthalpySetpoint, econ.OAEnthalpySetpoint);
            txtMixedTemp.Text = Convert.ToString(econ.MATemp) + UNIT_SYMBOL.TEMPERATURE;
            chkMixedReset.IsChecked = econ.UseMixedAirReset;
            txtCO2Level.Text = econ.CO2.ToString() + UNIT_SYMBOL.PART_PER_MIL;
            // Converted to int because this editor holds an integer value.
            iiCO2Setpoint.Value = Convert.ToInt32( econ.SpaceCO2Limit);
            chkLargeCO2Deadband.IsChecked = econ.LargeDeadband;      
            diDcvOADamper.Value = econ.DcvOADamper;
            diExhFanSetpoint.Value = econ.ExFanSetpoint;

        }
                            
        /// <summary>
        /// With load true, both selectors refresh their assignments first. Any exception is
        /// swallowed, which can leave some text boxes showing older values.
        /// </summary>
        private void RefreshIO(bool load)
        {
            try
            {
                if (load == true)
                {
                    device.PublicInputSelector.RefreshAssignments();
                    device.PublicOutputSelector.RefreshAssignments();
                }
                txtDamperOuput.Text = econ.OADamperUO;
                txtMixedTempInput.Text = econ.MixedTempUI;
                txtOAEnthalpyInput.Text = econ.OAEnthalpyUI;
                txtOATempInput.Text = econ.OATempUI;
                txtOAHumInput.Text = econ.OAHumUI;
                txtCO2Input.Text = econ.SpaceCO2Ui;
            }
            catch
            {
            }
        }

        private void btnSelectOutput_Click(object sender, RoutedEventArgs e)
        {
            ucOutputSelector output = new ucOutputSelector();
            cNewWindow win = new cNewWindow();
            win.NewModalWindow(this, output, "Output Selector");
            // Reloads assignments after the selector window call returns, so changes made there
            // appear here.
            RefreshIO(true);
        }

        private void btnInputSelect_Click(object sender, RoutedEventArgs e)
        {
            ucInputSelector input = new ucInputSelector();
            cNewWindow win = new cNewWindow();
            win.NewModalWindow(this, input, "Input Selector");
            RefreshIO(true);
        }
        #endregion

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // An empty editor ends the save here, before any field is changed. All fields are
            // copied into econ first, then written to the device together.
            if (!diMinOADamper.Value.HasValue || !diOATempSetpoint.Value.HasValue || !diOAEnthalpySetpoint.Value.HasValue ||
                !iiCO2Setpoint.Value.HasValue || !diDcvOADamper.Value.HasValue || !diExhFanSetpoint.Value.HasValue) return;

            // Value.Value is read only after every editor passed the HasValue check above.
            econ.MinOADamper = diMinOADamper.Value.Value;
            econ.OATempSetpoint = diOATempSetpoint.Value.Value;
            econ.OAEnthalpySetpoint = diOAEnthalpySetpoint.Value.Value;
            econ.UseMixedAirReset = chkMixedReset.IsChecked.Value;
            econ.LargeDeadband = chkLargeCO2Deadband.IsChecked.Value;
            econ.SpaceCO2Limit = iiCO2Setpoint.Value.Value;
            econ.DcvOADamper = diDcvOADamper.Value.Value;
            econ.ExFanSetpoint = diExhFanSetpoint.Value.Value;
            // One call writes every value set above.
            econ.SetAllVariables();

        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Rereads all values and assignment strings, replacing any unsaved edits.
            updateGUI();
        }

        private void openEconConfig_Click(object sender, RoutedEventArgs e)
        {
        }

    }
}
