/*
 * Humidity settings panel for the active Q1 device. Once the hosting dock window is selected,
 * initialize finds the device, wraps it in a cHum and fills the form from it. updateGUI reads
 * every variable and I/O assignment name into the controls, and Save writes the edited limits,
 * flags and reheat setpoint back in one SetAllVariables call. The input and output buttons open
 * modal selector windows and then reload the assignments.
 */
namespace WpfLnsControlLibrary
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DevComponents.WpfDock;
    using WELVOBEX;
    using AlraRel;

    public partial class ucHum : System.Windows.Controls.UserControl
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        #region Main
        public ucHum()
        {
            cmnLns = new com.DradaDor.Lon.cCommon();
            this.InitializeComponent();
        }

        /// <summary>
        /// Initialization is deferred until the control sits in a selected DockWindow. Once device
        /// is set, later Loaded events do nothing, so the panel is filled only once.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                DockWindow dw = this.Parent as DockWindow;
                if (dw != null && dw.IsSelected)
                {
                    // Queued at Background priority so the load event and layout finish before the
                    // device lookup runs.
                    this.Dispatcher.BeginInvoke(new Action(() => initialize()), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        /// <summary>
        /// The order of calls matters: the device must be known before cHum is built, and both
        /// before any refresh reads from hum.
        /// </summary>
        public void initialize()
        {
            device = new cCommon().GetActiveQ1Device(this);
            hum = new cHum(ref device);

            try
            {
                // If no device is found, reading device.Name throws, and the catch shows an error
                // label instead.
                lblDeviceName.Content = "Device: " + device.Name + "   Channel: " + device.Channel;
            }
            catch (Exception)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
            }

            // With no device the form stays unfilled, and Save keeps whatever disabled state the
            // markup gave it.
            if (device == null)
            {
                return;
            }
            this.updateGUI();
        }

        public void updateGUI()
        {
            btnSave.IsEnabled = true;
            this.RefreshVariable();
            // Passing false only redraws the assignment names; the selectors' assignments are not
            // reloaded here.
            this.RefreshIO(false);
        }
        #endregion

        #region Properties
        public string ID = "Hum";
        public string DisplayName = "Humidity";
        public int id = -1;

        public cQ1Device device;
        public cHum hum;

        cCommon cmn = new cCommon();
        #endregion

        #region Functions
        /// <summary>
        /// GetAllVariables runs first so that every property read below reflects the device's
        /// current values.
        /// </summary>
        void RefreshVariable()
        {
            this.hum.GetAllVariables();
            this.txtHumidityLoad.Text = this.hum.HumidityLoad.ToString() + UNIT_SYMBOL.PERCENT;
            this.txtSpaceHumidity.Text = this.hum.SpaceRH.ToString() + UNIT_SYMBOL.PERCENT;
            this.rsRhSetpoints.LowerValue = this.hum.SpaceHumLowLimit;
            this.rsRhSetpoints.UpperValue = this.hum.SpaceHumHighLimit;

            this.chbUseCoolForDeHumid.IsChecked = this.hum.UseCoolingForDehumid;
            this.chbUseHeatForReheat.IsChecked = this.hum.UseHeatForReheat;
            this.chbUseLargeDeadband.IsChecked = this.hum.LargeDeadband;
            
            this.txtReheat.Text = this.hum.ReHeat.ToString() + UNIT_SYMBOL.PERCENT;

            // reheatsetpoint
            cmn.diUpdate(ref this.diReheatSetpoint, this.hum.ReheatSetpoint);            
        }

        void RefreshIO(bool load)
        {
            try
            {
                // Set only after a selector window has closed, when assignments may have changed
                // and must be reloaded before the names are read.
                if (load)
                {
                    this.device.PublicInputSelector.RefreshAssignments();
                    this.device.PublicOutputSelector.RefreshAssignments();
                }

                this.txtSpaceRHInput.Text = this.hum.SpaceHumidityUi;

                this.txtHumidOn_Off.Text = this.hum.HumidifierStartStopUO;
                this.txtHumid_Mod.Text = this.hum.HumidifierModUo;

                this.txtDeHumidOn_Off.Text = this.hum.DeHumidifierStartStopUO;
                this.txtDehumid_Mod.Text = this.hum.DeHumidifierModUo;

                this.txtReheatOutput.Text = this.hum.ReheatUo;
            }
            catch
            {
            }
        }
        #endregion

        #region Click Events
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.updateGUI();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Save is skipped entirely when the reheat setpoint box is empty, so no field is
            // written partially.
            if (!this.diReheatSetpoint.Value.HasValue) return;

            // The range slider's lower and upper thumbs map to the low and high space humidity
            // limits.
            this.hum.SpaceHumLowLimit = this.rsRhSetpoints.LowerValue;
            this.hum.SpaceHumHighLimit = this.rsRhSetpoints.UpperValue;

            this.hum.UseCoolingForDehumid = this.chbUseCoolForDeHumid.IsChecked.Value;
            this.hum.UseHeatForReheat = this.chbUseHeatForReheat.IsChecked.Value;
            this.hum.LargeDeadband = this.chbUseLargeDeadband.IsChecked.Value;

            this.hum.ReheatSetpoint = (double)this.diReheatSetpoint.Value;

            // All assigned properties are pushed to the device together here; setting them above
            // only changes the cHum object.
            this.hum.SetAllVariables();
        }

        private void btnInputs_Click(object sender, RoutedEventArgs e)
        {
            ucInputSelector userControl = new ucInputSelector();
            cNewWindow nw = new cNewWindow();
            nw.NewModalWindow(this, userControl, "Input Selector");
            // NewModalWindow is used as a blocking call, so this reload runs after the user has
            // closed the selector.
            this.RefreshIO(true);
        }

        private void btnSelectOutput_Click(object sender, RoutedEventArgs e)
        {
            ucOutputSelector userControl = new ucOutputSelector();
            cNewWindow nw = new cNewWindow();
            nw.NewModalWindow(this, userControl, "Output Selector");
            this.RefreshIO(true);
        }
        #endregion
    }
}
