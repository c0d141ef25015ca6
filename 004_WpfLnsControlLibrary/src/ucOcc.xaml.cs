/*
 * Edits the occupancy settings of the active Q1 device: fallback mode, override push timings, the
 * override type on VAV programs, the window contact input and optimum start limits and capacities.
 * On load, if no device is set yet and the host DockWindow is selected, initialize is queued at
 * Background priority; it fetches the active device, creates the cOcc helper and calls updateGUI.
 * updateGUI reads values from the device through occ into the inputs, and btnSave_Click writes the
 * inputs back through occ. Other buttons open the input selector and the heartbeat editor for
 * nviOccCmd in modal windows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;
using WpfLnsControlLibrary.HeartbeatControls;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucOcc.xaml
    /// </summary>
    public partial class ucOcc : UserControl
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        public string ID = "Occ";
        public string DisplayName = "Occupancy";
        /// <summary>
        /// Stays null until initialize finds an active device; UserControl_Loaded uses null to tell
        /// whether initialization is still pending.
        /// </summary>
        public cQ1Device device;
        public cOcc occ;
        cCommon cmn = new cCommon();
       
        public ucOcc()
        {
            cmnLns = new com.DradaDor.Lon.cCommon();
            InitializeComponent();
        }

        #region Main
        /// <summary>
        /// Does nothing once a device is set, or when the parent is not a selected DockWindow.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                var host = (this.Parent as DevComponents.WpfDock.DockWindow);

                if (host != null)
                {
                    if (host.IsSelected)
                    {
                        // Background priority makes initialize run after the pending
                        // higher-priority dispatcher work, such as layout and rendering, has
                        // completed.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            initialize();
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }

        public void initialize()
        {
            device = new cCommon().GetActiveQ1Device(this);
            // Returns before occ is created, so updateGUI is not reached.
            if (device == null) { lblDeviceName.Content = "ERROR: Device is NULL"; return; }
            occ = new cOcc(ref device);
            try
            { lblDeviceName.Content = "Device: " + device.Name + ", Channel: " + device.Channel; }
            catch (Exception)
            { lblDeviceName.Content = "ERROR: Device is NULL"; }
            // The override type control is shown only for VAV programs; btnSave_Click likewise
            // writes OccOverideType only for VAV.
            if (device.WhatProgramType != FB_NAMES.VAV)
            {
                occType.Visibility = Visibility.Hidden;
            }     
            updateGUI();
        }
        #endregion
        #region Buttons
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            updateGUI();
        }

        
        #endregion

        #region Update

        public void updateGUI()
        {
            btnSave.IsEnabled = true;    
            RefreshVariable();
            // false shows WindowUI without reloading input assignments; the input selector path
            // passes true.
            RefreshIO(false);
            RefreshOptimumStart();
        }

        private void RefreshVariable()
        {
            // Must run first so the properties read below hold the device's current values.
            occ.GetAllVariables();                                                      
            txtOcc.Text = occ.EffectiveOcc;

            // Combo index mapping: text containing "OC_UNOCC" gives 1, otherwise "OC_ST" gives 2,
            // anything else gives 0.
            if (occ.FailOverOcc.Contains("OC_UNOCC")) { cbFailover.SelectedIndex = 1; }     //Set the Fallback Mode
            else if (occ.FailOverOcc.Contains("OC_ST")) { cbFailover.SelectedIndex = 2; }
            else { cbFailover.SelectedIndex = 0; }

            cmn.iiUpdate(ref iiPerPush, (short)occ.PerButtonTime);                         //Get the timing
            cmn.iiUpdate(ref iiTotalTime, (short)occ.TotalButtonTime);

            occType.Value = occ.OccOverideType;
        }
        
        private void RefreshOptimumStart() //Gets the latest variable values from the device to the class and updates the GUI based on these values
        {
            occ.GetOptimumStart();            
            chbUseOpCool.IsChecked = occ.UseCool;          
            chbUseOpHeat.IsChecked = occ.UseHeat;
            cmn.iiUpdate(ref iiMaxTimeLimitCool, (short)occ.MaxTimeCool);
            cmn.iiUpdate(ref iiMaxTimeLimitHeat, (short)occ.MaxTimeHeat);
            cmn.diUpdate(ref diCoolCap, occ.CoolCap);
            cmn.diUpdate(ref diHeatCap, occ.HeatCap);
         }

        /// <summary>
        /// Any exception from reloading assignments or reading WindowUI is swallowed, leaving
        /// txtContact unchanged.
        /// </summary>
        private void RefreshIO(bool load)
        {
            try
            {
                if (load) { device.PublicInputSelector.RefreshAssignments(); }
                txtContact.Text = occ.WindowUI;
            }
            catch
            {
                
            }
        }
        #endregion
        #region Save
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written unless all six numeric inputs hold a value.
            if (!iiPerPush.Value.HasValue || !iiTotalTime.Value.HasValue || !iiMaxTimeLimitCool.Value.HasValue ||
                !iiMaxTimeLimitHeat.Value.HasValue || !diCoolCap.Value.HasValue || !diHeatCap.Value.HasValue) return;

            try
            { occ.FailOverOcc = (cbFailover.SelectedItem as ComboBoxItem).DataContext.ToString(); }
            catch
            { }
            
            occ.PerButtonTime = iiPerPush.Value.Value;
            occ.TotalButtonTime = iiTotalTime.Value.Value;

            occ.UseCool = chbUseOpCool.IsChecked.Value;
            occ.UseHeat = chbUseOpHeat.IsChecked.Value;

            occ.MaxTimeCool = iiMaxTimeLimitCool.Value.Value;
            occ.MaxTimeHeat = iiMaxTimeLimitHeat.Value.Value;

            occ.CoolCap = diCoolCap.Value.Value;
            occ.HeatCap = diHeatCap.Value.Value;

            occ.UpdateOptimumStart();
            occ.SetAllVariables();
            // Written after SetAllVariables and only for VAV programs, matching the visibility
            // rule set in initialize.
            if (device.WhatProgramType == FB_NAMES.VAV) { occ.OccOverideType = (double)occType.Value; }
        }
        #endregion
        #region Modal Window
        private void btnDischTempSelect_Click(object sender, RoutedEventArgs e)
        {
            ucInputSelector ctrl = new ucInputSelector();
            new cNewWindow().NewModalWindow(this, ctrl, "Input Selector");
            // Runs after NewModalWindow returns, reloading input assignments so txtContact
            // reflects changes made in the selector.
            RefreshIO(true);
        }
        #endregion

        #region Heartbeat

        private void btnChangeHrtBt_Click(object sender, RoutedEventArgs e)
        {
            // The editor gets the device and the network variable name nviOccCmd.
            ucNetworkInputHeartbeat ctrl = new ucNetworkInputHeartbeat(ref device, "nviOccCmd");
            new cNewWindow().NewModalWindow(this, ctrl);
        }

        #endregion

    }
}
