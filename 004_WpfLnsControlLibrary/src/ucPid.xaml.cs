using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WELVOBEX;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucPid.xaml
    /// </summary>
    public partial class ucPid : UserControl
    {
        public cQ1Device device;

        private cPid pid;
        public int id = -1;
        private cCommon cmn = new cCommon();
        /// <summary>
        /// ApplicationIdle priority means ticks run on the UI thread only once pending input and
        /// rendering are done, so a slow device read can still stall the panel.
        /// </summary>
        private DispatcherTimer updateTmr = new DispatcherTimer(DispatcherPriority.ApplicationIdle);

        /// <summary>
        /// Constructor
        /// </summary>
        public ucPid()
        {
            InitializeComponent();

            // The grid stays disabled until updateGUI runs. updateGUI treats a disabled btnSave as
            // the sign that the grid has not been enabled yet.
            cmn.DisableUserControl(ref gdMainGrid);
        }

        /// <summary>
        /// Sets all the parameters and swaps the UI if an OEM device
        /// </summary>
        public void Initialize(ref cQ1Device q1Device, int pidId, bool loadUp)
        {
            id = pidId;
            device = q1Device;
            pid = new cPid(ref device, id);

            // Auto refresh timer
            updateTmr.Interval = TimeSpan.FromSeconds(5);
            // Each call to Initialize adds one more Tick handler to the same timer.
            updateTmr.Tick += delegate { updateVars(); };  // add timer tick function

            // set the device name and channel
            try
            {
                lblDeviceName.Content = "Device: " + device.Name + "   Channel: " + device.Channel;
            }
            catch (Exception)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
            }

            // set the IO combo boxes to the right values
            cmbOutput.GoodDO = device.ActiveDos;
            cmbOutput.GoodAO = device.ActiveAos;
            cmbPvAssgn.GoodUI = device.ActiveUis;
            cmbSetAssgn.GoodUI = device.ActiveUis;

            // swap the UI if its an OEM device
            if (pid.IsOemFormat)
            {
                // nciPidProcVar, nciPidSetpoint, nviPidEnable, .nvoPidOut
                gdMainGrid.RowDefinitions[ 4].MaxHeight = 0;            // procVar
                // Rows 4, 7 and 10 must match Grid.Row of the process value, setpoint and enable
                // controls in the XAML. MaxHeight 0 hides an Auto row without removing its
                // controls, so reordering the XAML rows means changing these indices.
                gdMainGrid.RowDefinitions[ 7].MaxHeight = 0;            // setpoint
                gdMainGrid.RowDefinitions[10].MaxHeight = 0;            // enable

                // hide the snvt changer
                btnChangeOutType.Visibility = Visibility.Collapsed;
                btnChangeType.Visibility = Visibility.Collapsed;
                btnChangeSetpointType.Visibility = Visibility.Collapsed;
                btnChangeOutHrtBt.Visibility = Visibility.Collapsed;
            }

            // only load up the vars when we are selected on the dock
            if (loadUp)
            {
                // With loadUp false the grid stays disabled and nothing is read until updateGUI is
                // called.
                updateGUI();
            }
        }

        /// <summary>
        /// Only update the variables if it has us monitoring 
        /// changes to pv or setpoint based off comp state
        /// 
        /// Runs on its own timer
        /// </summary>
        private void updateVars()
        {
            // Any read error is swallowed so the timer keeps ticking, and the next tick tries
            // again five seconds later.
            try
            {
                // update the variables
                if (pid.ProcessID != 0)
                {
                    // The process value and setpoint are polled only when their assignment is not
                    // 0. This is the inverse of ioBox_ChangedSelection, where 0 enables the manual
                    // send button.
                    cmn.diUpdate(ref diProcVal, pid._procVar);
                }
                if (pid.SetpointID != 0)
                {
                    cmn.diUpdate(ref diSetVal, pid._setpoint);
                }
                txtoutput.Text = pid._output.ToString();
            }
            catch
            {
            }
        }

        public void updateGUI()
        {
            if (!btnSave.IsEnabled)
            {
                // The grid is enabled before the combo box values are set, so the
                // btnSave.IsEnabled check in ioBox_ChangedSelection passes if those setters raise
                // ChangedSelection.
                cmn.EnableUserControl(ref gdMainGrid);
            }

            RefreshVariable();
        }

        /// <summary>
        /// Gets all the pid variables from Q1
        /// </summary>
        private void RefreshVariable()
        {
            // Properties are filled by this call and must be read only after it returns.
            pid.GetAllVariables();

            cmn.diUpdate(ref diProcVal, pid.procVar);
            cmn.diUpdate(ref diFailProcVal, pid.procVarFailover);
            cmn.diUpdate(ref diSetVal, pid.setpoint);
            cmn.diUpdate(ref diFailSetpoint, pid.setpointFailover);     
            hoaEnable.Value = pid.enable;
            hoaEnableFailover.Value = pid.enableFailover;
            txtoutput.Text = pid.output.ToString();

            // Runs last, so the assignment combo boxes are set after the live values.
            RefreshPid();
        }

        /// <summary>
        /// Loads the pid params, sliders, and assignments
        /// </summary>
        private void RefreshPid()
        {
            pid.GetPidParameters();

            cmn.diUpdate(ref diKpPid, pid.PGain);
            cmn.diUpdate(ref diKiPid, pid.IGain);
            cmn.diUpdate(ref diKdPid, pid.DGain);
            cmn.diUpdate(ref diDtPid, pid.PidTime);
            rsValue.UpperValue = pid.MaxValue;
            rsValue.LowerValue = pid.MinValue;
            cmbOutput.Value = pid.OutputID;
            cmbPvAssgn.Value = pid.ProcessID;
            cmbSetAssgn.Value = pid.SetpointID;
        }

        /// <summary>
        /// Refreshes the datasheet from Q1
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            updateGUI();
        }

        /// <summary>
        /// Downloads all variables from the interface to Q1
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!diProcVal.Value.HasValue || !diFailProcVal.Value.HasValue || !diSetVal.Value.HasValue ||
                !diFailSetpoint.Value.HasValue || !diKpPid.Value.HasValue || !diKiPid.Value.HasValue ||
                !diKdPid.Value.HasValue || !diDtPid.Value.HasValue) return;

            // set the class variables
            pid.procVar = diProcVal.Value.Value;
            // An empty field ends the save above, before any value is changed or either write
            // call runs.
            pid.procVarFailover = diFailProcVal.Value.Value;
            pid.setpoint = diSetVal.Value.Value;
            pid.setpointFailover = diFailSetpoint.Value.Value;
            pid.enable = hoaEnable.Value;
            pid.enableFailover = hoaEnableFailover.Value;

            pid.PGain = diKpPid.Value.Value;
            pid.IGain = diKiPid.Value.Value;
            pid.DGain = diKdPid.Value.Value;
            pid.PidTime = diDtPid.Value.Value;
            pid.MaxValue = rsValue.UpperValue;
            pid.MinValue = rsValue.LowerValue;
            pid.OutputID = cmbOutput.Value;
            pid.ProcessID = cmbPvAssgn.Value;
            pid.SetpointID = cmbSetAssgn.Value;

            // save the setpoints
            pid.SetAllVariables();
            pid.UpdatePidParameters();
        }

        /// <summary>
        /// Open the snvt changer for the output of the pid
        /// </summary>
        private void btnChangeOutType_Click(object sender, RoutedEventArgs e)
        {
            ucSnvtChanger window = new ucSnvtChanger();
            // The network variable name is the prefix plus the loop id, for example id 3 gives
            // "nvoPidOut_3".
            window.Initialize(ref device, "nvoPidOut_" + id.ToString());

            // launch the window
            cNewWindow cwin = new cNewWindow();
            // NewModalWindow is expected to block, so updateGUI re-reads values only after the
            // type changer has closed.
            cwin.NewModalWindow(this, window, "Network Variable Type Changer");

            // refresh the var
            updateGUI();
        }

        /// <summary>
        /// Open the snvt changer for the input type of the pid
        /// </summary>
        private void btnChangeType_Click(object sender, RoutedEventArgs e)
        {
            ucSnvtChanger window = new ucSnvtChanger();
            // The process value and the setpoint are passed together, so one type change applies
            // to both inputs.
            window.Initialize(ref device, "nviPidProcVar_" + id.ToString(), "nviPidSetpoint_" + id.ToString());

            // launch the window
            cNewWindow cwin = new cNewWindow();
            // updateGUI re-reads values after the changer window closes.
            cwin.NewModalWindow(this, window, "Network Variable Type Changer");

            // refresh the var
            updateGUI();
        }

        private void btnChangeSetpointType_Click(object sender, RoutedEventArgs e)
        {
            ucSnvtChanger window = new ucSnvtChanger();
            window.Initialize(ref device, "nviPidSetpoint_" + id.ToString());

            // launch the window
            cNewWindow cwin = new cNewWindow();
            // updateGUI re-reads values after the changer window closes.
            cwin.NewModalWindow(this, window, "Network Variable Type Changer");

            // refresh the var
            updateGUI();
        }

        /// <summary>
        /// Open the heartbeat window
        /// </summary>
        private void btnChangePvHrtbt_Click(object sender, RoutedEventArgs e)
        {
            cNewWindow cwin = new cNewWindow();
            cwin.NewModalWindow(this, 
                new HeartbeatControls.ucNetworkInputHeartbeat(ref device, "nviPidProcVar_" + id.ToString()), 
                "Network Heartbeat");
        }

        private void btnChangeSetHrtbt_Click(object sender, RoutedEventArgs e)
        {
            cNewWindow cwin = new cNewWindow();
            cwin.NewModalWindow(this,
                new HeartbeatControls.ucNetworkInputHeartbeat(ref device, ("nviPidSetpoint_" + id.ToString())),
                "Network Heartbeat");
        }

        /// <summary>
        /// Open the heartbeat window
        /// </summary>
        private void btnChangeEnHrtbt_Click(object sender, RoutedEventArgs e)
        {
            cNewWindow cwin = new cNewWindow();
            cwin.NewModalWindow(this,
                new HeartbeatControls.ucNetworkInputHeartbeat(ref device, "nviPidEnable_" + id.ToString()),
                "Network Heartbeat");
        }

        /// <summary>
        /// Open the heartbeat window
        /// </summary>
        private void btnChangeOutHrtBt_Click(object sender, RoutedEventArgs e)
        {
            cNewWindow cwin = new cNewWindow();
            
            cwin.NewModalWindow(this,
                new HeartbeatControls.ucNetworkOutputHeartbeat_Throttle(ref device, ("nvoPidOut_" + id.ToString())),
                "Network Heartbeat");
        }

        /// <summary>
        /// Send button only on pid class 3 database
        /// </summary>
        private void btnSetpoint_Click(object sender, RoutedEventArgs e)
        {
            // Writes only the setpoint straight to the device, without going through Save.
            if (diSetVal.Value.HasValue) pid._setpoint = diSetVal.Value.Value;
        }

        /// <summary>
        /// Send Button enable writeback
        /// </summary>
        private void btnSendEnable_Click(object sender, RoutedEventArgs e)
        {
            // Writes only the enable value straight to the device.
            pid._enable = hoaEnable.Value;
        }

        private void btnSendProcVar_Click(object sender, RoutedEventArgs e)
        {
            // Writes only the process value straight to the device.
            if (diProcVal.Value.HasValue) pid._procVar = diProcVal.Value.Value;
        }

        /// <summary>
        /// Turns on the auto refresh timer
        /// </summary>
        private void chkAutoRefresh_Checked(object sender, RoutedEventArgs e)
        {
            // The XAML wires both Checked and Unchecked to this handler, so the check box state
            // decides between start and stop.
            if ( (bool)chkAutoRefresh.IsChecked )
            {
                updateTmr.Start();
            }
            else
            {
                updateTmr.Stop();
            }
        }

        private void ioBox_ChangedSelection(object sender, RoutedEventArgs e)
        {
            var item = sender as CustomControls.ucIoCombobox;

            // Ignores selection changes until the grid has been enabled by updateGUI.
            if (false == btnSave.IsEnabled) return;

            // set the send buttons accordingly
            switch(item.Name)
            {
                case "cmbPvAssgn":
                    // Manual send is allowed only when the assignment value is 0.
                    btnSendProcVar.IsEnabled = (item.Value == 0) ? true : false;
                    break; 

                case "cmbSetAssgn":
                    btnSetpoint.IsEnabled = (item.Value == 0) ? true : false;
                    break;
            }
        }
    }
}
