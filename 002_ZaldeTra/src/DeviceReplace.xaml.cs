using System;
using System.Windows;
using Echelon.LNS.Interop;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Controls;
using System.IO;
using System.IO.Compression;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for DeviceReplace.xaml
    /// </summary>
    public partial class DeviceReplace : Window
    {

        LcaSystem activeSystem = null;
        LcaObjectServer LCA;

        LcaAppDevice dev;
        short eventTag;
        bool eventStillOpen = false;

        LonAppDevice lonAppDevice;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Opens a service-pin session with LNS; the tag it returns must be passed back to
            // EndServicePinEvent, which happens either on the first service pin or on window
            // close, whichever comes first.
            eventTag = activeSystem.BeginServicePinEvent();
            eventStillOpen = true;

            try { txtNeuronId.Text = dev.NeuronId; } catch (Exception ex) { MessageBox.Show("Error1: " + ex.ToString()); }
            txtApbFilePath.Text = dev.AppImagePath;
        }

        public DeviceReplace()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the system, object server, device and list entry the window works on; call it
        /// before the window is shown.
        /// </summary>
        public void initializeApp(ref LcaSystem activeSystem, ref LcaObjectServer LCA, ref LcaAppDevice dev, ref LonAppDevice lonAppDevice)
        {
            this.activeSystem = activeSystem;
            this.LCA = LCA;
            this.LCA.OnSystemServicePin += LCA_OnSystemServicePin;
            this.dev = dev;
            this.lonAppDevice = lonAppDevice;
        }

        //What to do when a service pin messgage is available on the network
        public void LCA_OnSystemServicePin(int NetworkHandle, int SystemHandle, short EventTag, string NeuronId, string ProgramId, string Location, int ChannelHandle, short AuxClassId, int ObjectHandle)
        {
            try
            {
                txtNeuronId.Text = NeuronId;
                txtProgramId.Text = ProgramId;

                // Characters 5 and 6 of the program ID are compared with "C3"; a program ID
                // shorter than 6 characters throws here and is reported as Error10, so the status
                // text and APB path are not updated.
                if (ProgramId.Substring(4, 2) == "C3")
                {
                    txtStatus.Text = "This is an DradaDor device";
                }
                txtApbFilePath.Text = dev.AppImagePath;
            }
            catch (Exception xcp) { MessageBox.Show("Error10: " + xcp.ToString()); }

            try
            {
                // Only the first service pin received is handled as a session end; the flag stops
                // EndServicePinEvent from being called a second time with the same tag here or in
                // Window_Closing.
                if (eventStillOpen == true)
                {
                    activeSystem.EndServicePinEvent(eventTag);
                    eventStillOpen = false;
                }
            }
            catch (Exception xcp) { MessageBox.Show("Error20: " + xcp.ToString()); }
        }

        private void btnCommission_Click(object sender, RoutedEventArgs e)
        {
            tbProgressReplace.Visibility = System.Windows.Visibility.Visible;
            //Added to allow the UI to update properly
            Dispatcher.BeginInvoke(new Action(() => ReplaceDevice()), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void ReplaceDevice()
        {
            int errorCount = 0;

            try
            {
                dev.NeuronId = txtNeuronId.Text;
                // An all-zero Neuron ID is skipped without any message, so the device is left
                // unreplaced and HasBeenCommissioned is left unchanged.
                if (dev.NeuronId != "000000000000")
                {
                    try
                    {
                        // Replace and the config-property download are grouped into one
                        // transaction, so a failure in either leaves the transaction open until
                        // the cancel further down.
                        activeSystem.StartTransaction();
                        dev.ReplaceEx(1);
                        dev.DownloadConfigProperties(5);
                        activeSystem.CommitTransaction();
                        // Set only after the commit succeeds; 4 is the state the
                        // LonAppDevice.State setter maps to "Configured On-line".
                        dev.State = 4;  // Configured online

                        lonAppDevice.HasBeenCommissioned = true;

                        Close();
                    }
                    catch (Exception xcp)
                    {
                        errorCount += 1;
                        lonAppDevice.HasBeenCommissioned = false;
                        MessageBox.Show("Error30: " + xcp.ToString());
                    }
                }
            }
            catch (Exception xcp)
            {
                errorCount += 1;
                lonAppDevice.HasBeenCommissioned = false;
                MessageBox.Show("Error40: " + xcp.ToString());
            }

            // After any failure the still-open transaction is cancelled, so changes
            // made before the failing step are discarded; errors from this cancel are ignored.
            try { if (errorCount > 0) activeSystem.CancelTransaction(); }
            catch (Exception ex1) { }

            tbProgressReplace.Visibility = System.Windows.Visibility.Hidden;


        }

        private void btnApbFilePath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Configure open file dialog box 
                Microsoft.Win32.OpenFileDialog OpenFileDlg = new Microsoft.Win32.OpenFileDialog();
                OpenFileDlg.DefaultExt = ".APB"; // Default file extension 
                OpenFileDlg.Filter = "APB File (.APB)|*.APB"; // Filter files by extension 
                OpenFileDlg.InitialDirectory = @"C:\LonWorks\import\Quark";

                // Show open file dialog box 
                Nullable<bool> result = OpenFileDlg.ShowDialog();
                // Process open file dialog box results 
                if (result == true)
                {
                    // Open document 
                    string filename = OpenFileDlg.FileName;
                    txtApbFilePath.Text = filename;

                    string fileShortName = OpenFileDlg.SafeFileName;
                    // The short name is computed but not used; a name without a dot gives -1 here,
                    // and Substring throws, which is reported as Error50.
                    fileShortName = fileShortName.Substring(0, fileShortName.LastIndexOf("."));

                }
            }
            catch (Exception xcp) { MessageBox.Show("Error50: " + xcp.ToString()); }
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            tbProgress.Visibility = System.Windows.Visibility.Visible;
            // Load and Replace are hidden until LoadDevice ends, which keeps a second operation
            // from being queued while this one runs.
            btnLoad.Visibility = System.Windows.Visibility.Collapsed;
            btnComission.Visibility = System.Windows.Visibility.Collapsed;
            //Added to allow the UI to update properly
            Dispatcher.BeginInvoke(new Action(() => LoadDevice()), System.Windows.Threading.DispatcherPriority.Background);
        }

        public void LoadDevice()
        {
            int errorCount = 0;

            try
            {
                dev.NeuronId = txtNeuronId.Text;
            }
            catch (Exception xcp) { MessageBox.Show("Error60: " + xcp.ToString()); errorCount += 1; }

            try
            {
                if (errorCount == 0)
                {
                    if (txtApbFilePath.Text == "") { MessageBox.Show("Select APB to load first"); errorCount += 1; }

                    if (errorCount == 0)
                    {
                        dev.AppImagePath = txtApbFilePath.Text;


                    }

                }

            }
            catch (Exception xcp) { MessageBox.Show("Error80: " + xcp.ToString()); errorCount += 1; }

            try
            {
                if (errorCount == 0)
                {
                    dev.Load();
                    // With the checkbox set, the success message is skipped because ReplaceDevice
                    // follows and reports its own result.
                    if (chkCommissionAfterLoad.IsChecked == false)
                    {
                        MessageBox.Show("Device loaded successfully");
                    }
                }
            }
            catch (Exception xcp) { MessageBox.Show("Error100: " + xcp.ToString()); errorCount += 1; }

            // Replace runs only when no earlier step failed; the
            // buttons come back only after the replace has finished.
            if (chkCommissionAfterLoad.IsChecked == true && errorCount == 0)
            {
                ReplaceDevice();
            }
            tbProgress.Visibility = System.Windows.Visibility.Collapsed;
            btnLoad.Visibility = System.Windows.Visibility.Visible;
            btnComission.Visibility = System.Windows.Visibility.Visible;
        }

        // In LonMaker, there is no event for when a tab is closed ... so use the window closed event as a "hail mary' to try to
        // put the event handler where it needs to be 
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            LCA.OnSystemServicePin -= LCA_OnSystemServicePin;
            try
            {
                if (eventStillOpen == true)
                {
                    activeSystem.EndServicePinEvent(eventTag);
                    eventStillOpen = false;
                }
            }
            catch (Exception xcp) { MessageBox.Show("Error110: " + xcp.ToString()); }
        }


    }
}
