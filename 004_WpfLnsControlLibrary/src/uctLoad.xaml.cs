using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WELVOBEX;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for uctLoad.xaml
    /// </summary>
    public partial class ucTLoad : UserControl
    {
        public string ID = "TLoad";
        public string DisplayName = "Terminal Load";
        public int id = -1;
        public cQ1Device device;
        public cTerminalLoad tload;
        private cCommon cmn = new cCommon();

        /// <summary>
        /// Constructor
        /// </summary>
        public ucTLoad()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This was the only way to get the first panel to come up on start
        /// even from a minized state
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // only load if not set
            if (null == device)
            {
                // cast my parent
                var dw = this.Parent as DockWindow;

                if (dw != null)
                {
                    // if it is selected then load
                    if (dw.IsSelected == true)
                    {
                        // Initialize is deferred at Background priority so it runs after loading
                        // and layout have finished. It runs only on first load, and only when the
                        // parent DockWindow is the selected tab.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            initialize();
                        }), DispatcherPriority.Background);
                    }
                }
            }            
        }
        
        /// <summary>
        /// needs to be called when the device is first loaded
        /// </summary>
        public void initialize()
        {
            // The device is looked up from this control's position in the visual tree, and tload
            // must be built after it.
            device = new cCommon().GetActiveQ1Device(this);
            lblPgain.Content = "PGain %per 1" + UNIT_SYMBOL.TEMPERATURE;
            lblIgain.Content = "IGain %per 1" + UNIT_SYMBOL.TEMPERATURE;
            lblDgain.Content = "DGain %per 1" + UNIT_SYMBOL.TEMPERATURE;
            tload = new cTerminalLoad(ref device);

            // set the device name and channel
            try
            {
                lblDeviceName.Content = "Device: " + device.Name + ", Channel: " + device.Channel;
            }
            catch (Exception)
            {
                // A null device makes the string concatenation throw, and this message is shown
                // instead.
                lblDeviceName.Content = "ERROR: Device is NULL";
            }

            updateGUI();
        }

        public void updateGUI()
        {
            try
            {
                // Save is enabled before any read. Each Refresh step has its own catch, so one
                // failed read does not stop the others.
                btnSave.IsEnabled = true;
                RefreshSetpoints();
                // Passing false only shows the current assignment names and does not ask the
                // device to re-read them.
                RefreshIO(false);
                RefreshVariable();
                RefreshPid();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Updates the GUI with the variables from the Q1
        /// </summary>
        private void RefreshVariable()
        {
            try
            {
                tload.GetAllVariables();

                txtLoad.Text = tload.nvoTerminalLoad.ToString() + UNIT_SYMBOL.PERCENT;
                txtSpaceTemp.Text = tload.nvoSpaceTemp.ToString() + UNIT_SYMBOL.TEMPERATURE;
                cmn.diUpdate(ref iiFailOver, tload.FailOverValue);
                cmn.diUpdate(ref iiChangeOver, tload.ChangeOverDelay);
                ucMma.Value = tload.MultiSpaceTempType;                
            }
            catch
            {

            }
        }

        /// <summary>
        /// Refresh the setpoints on the slider bars
        /// </summary>
        private void RefreshSetpoints()
        {
            try
            {
                // Upper slider values are the cooling setpoints and lower values are the heating
                // setpoints, for all three occupancy modes.
                tload.GetSetPnts();

                rsOccSetSpan.UpperValue = tload.OccCool;
                rsOccSetSpan.LowerValue = tload.OccHeat;
                rsStdSetSpan.UpperValue = tload.StandbyCool;
                rsStdSetSpan.LowerValue = tload.StandbyHeat;
                rsUnOccSetSpan.UpperValue = tload.UnOccCool;
                rsUnOccSetSpan.LowerValue = tload.UnOccHeat;
            }
            catch (Exception ex)
            {
                btnSave.IsEnabled = false;
                MessageBox.Show("Unable to read the setpoints from the device: " + ex.Message);
            }
        }

        /// <summary>
        /// refresh the PID params from the Q1
        /// </summary>
        private void RefreshPid()
        {
            try
            {
                tload.GetPidParameters();

                rsLoadSpan.LowerValue = tload.MinOut;
                rsLoadSpan.UpperValue = tload.MaxOut;
                cmn.diUpdate(ref iiKpPid, tload.PGain);
                cmn.diUpdate(ref iiKiPid, tload.IGain);
                cmn.diUpdate(ref iiKdPid, tload.DGain);
                cmn.diUpdate(ref iiDtPid, tload.PidTime);
            }
            catch
            {
            }
        }

        /// <summary>
        /// refresh the input and output assignments
        /// </summary>
        private void RefreshIO(bool load)
        {
            try
            {
                if (load)
                {
                    // The device re-reads its assignments only after the input selector may have
                    // changed them.
                    device.PublicInputSelector.RefreshAssignments();
                }

                txtSpaceTempInput.Text = tload.SpaceTempUI;
                txtSetInput.Text = tload.SpaceSetpointUI;
                txtSetOffInput.Text = tload.SpaceSetpointOffsetUI;
            }
            catch
            {
            }
        }

        /// <summary>
        /// refresh button updates the input output and setpoints
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                updateGUI();
            }
            catch
            {
            }
        }

        /// <summary>
        /// save setpoints
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty input throws on Value.Value and the catch reports it. Writes that already ran
            // stay applied, and later ones are skipped.
            try
            {
                tload.StandbyCool = rsStdSetSpan.UpperValue;
                tload.StandbyHeat = rsStdSetSpan.LowerValue;
                tload.UnOccCool = rsUnOccSetSpan.UpperValue;
                tload.UnOccHeat = rsUnOccSetSpan.LowerValue;

                // call save setpoint
                btnSetpoint_Click(null, null);

                tload.MinOut = rsLoadSpan.LowerValue;
                tload.MaxOut = rsLoadSpan.UpperValue;

                tload.PGain = iiKpPid.Value.Value;
                tload.IGain = iiKiPid.Value.Value;
                tload.DGain = iiKdPid.Value.Value;
                tload.PidTime = iiDtPid.Value.Value;
                // Gains and output limits are sent together in this one call.
                tload.UpdatePidParameters();

                tload.ChangeOverDelay = iiChangeOver.Value.Value;
                tload.FailOverValue = iiFailOver.Value.Value;

                tload.MultiSpaceTempType = ucMma.Value;
                // Sends the changeover delay, failover value and min/max/avg type set above.
                tload.SetAllVariables();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Save did not complete; some values may not have been written: " + ex.Message);
            }     
        }

        /// <summary>
        /// iobox editor button click
        /// </summary>
        private void btnInputSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ucInputSelector window = new ucInputSelector();

                // launch the window
                cNewWindow cwin = new cNewWindow();
                // All three "..." buttons share this handler and open the same selector.
                // Assignments are reloaded after the modal window closes.
                cwin.NewModalWindow(this, window, "Input Selector");

                // refresh the input assignments
                RefreshIO(true);
            }
            catch
            {
            }            
        }

        /// <summary>
        /// saves the setpoints
        /// </summary>
        private void btnSetpoint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                tload.OccCool = rsOccSetSpan.UpperValue;
                tload.OccHeat = rsOccSetSpan.LowerValue;
                // The download button sends the full setpoint set, including the standby and
                // unoccupied values currently held by tload.
                tload.UpdateSetPnts();
            }
            catch
            {
            }   
        }
    }
}
