/*
 * Holds a device list entry type and a window that loads an application image into a LonWorks
 * device and commissions it through the LNS object server. initializeApp must be called before the
 * window is shown, because Window_Loaded at once uses the stored system and device to open a
 * service-pin event and fill the text boxes. A service-pin message then fills in the Neuron ID and
 * program ID and ends that event; Window_Closing ends it instead if no message came. Load and
 * commission work is queued on the dispatcher, and loading can hand straight on to commissioning,
 * which runs in a transaction that is cancelled after a failure.
 */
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
    /// Row for a device list; only State raises PropertyChanged, so changes to the other
    /// auto-properties are not pushed to bound controls.
    /// </summary>
    public class LonAppDevice : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;




        public string Name { get; set; }
        public string ProgramId { get; set; }
        public string NeuronId { get; set; }
        public string Subsystem { get; set; }
        public string Channel { get; set; }
        public bool HasBeenCommissioned { get; set; }

        /// <summary>
        /// Holds the display text, not the code; it stays empty until State is first set to a
        /// listed code.
        /// </summary>
        string state = "";
        public string State
        {
            get { return state; }
            set
            {
                // Codes are matched as strings; e.g. "4" becomes "Configured On-line", while an
                // unlisted code such as "5" leaves the previous text in place but still raises the
                // notification below.
                if (value == "2")
                { state = "Unconfigured"; }
                else if (value == "3")
                { state = "NoApplication Uncnfgured"; }
                else if (value == "4")
                { state = "Configured On-line"; }
                else if (value == "6")
                { state = "Configured Off-line"; }
                else if (value == "12")
                { state = "Soft Off-line"; }
                else if (value == "140")
                { state = "Configured Bypass"; }

                // Checking for subscribers first avoids a NullReferenceException when nothing is
                // attached.
                if (PropertyChanged != null)
                { PropertyChanged(this, new PropertyChangedEventArgs("State")); }
            }
        }



    }

    /// <summary>
    /// Interaction logic for DeviceCommission.xaml
    /// </summary>
    public partial class DeviceCommission : Window
    {

        /// <summary>
        /// Set by initializeApp; Window_Loaded and the service-pin handler dereference it, so it
        /// must be assigned before the window loads.
        /// </summary>
        LcaSystem activeSystem = null;
        LcaObjectServer LCA;

        LcaAppDevice dev;
        /// <summary>
        /// Tag returned by BeginServicePinEvent, needed to end that same event later.
        /// </summary>
        short eventTag;
        /// <summary>
        /// True while the service-pin event is open; whichever of the handler or Window_Closing
        /// ends the event clears it, so the other path skips ending it again.
        /// </summary>
        bool eventStillOpen = false;

        // Configuration data that may be changed
        DeviceCommissioningViewModel ViewModel = new DeviceCommissioningViewModel();

        /// <summary>
        /// Entry shared with the caller; Commission sets HasBeenCommissioned on it to report the
        /// outcome.
        /// </summary>
        LonAppDevice lonAppDevice;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadDevice shows and hides its progress display through IsProgressVisible on this
            // view model.
            this.DataContext = ViewModel;
            // Turn off the progress (spinner) bar - just in case !
            ViewModel.IsProgressVisible = System.Windows.Visibility.Collapsed;

            // Opens the wait for service-pin messages as soon as the window appears; the returned
            // tag is kept for ending it.
            eventTag = activeSystem.BeginServicePinEvent();
            eventStillOpen = true;

            // Only this read is guarded, reporting a failure as Error1; the image path below is
            // read without a catch.
            try { txtNeuronId.Text = dev.NeuronId; } catch (Exception ex) { MessageBox.Show("Error1: " + ex.ToString()); }
            txtApbFilePath.Text = dev.AppImagePath;
        }

        public DeviceCommission()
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
            // The handler is attached here, before the window loads; Window_Closing removes it.
            this.LCA.OnSystemServicePin += LCA_OnSystemServicePin;
            this.dev = dev;
            this.lonAppDevice = lonAppDevice;
        }

        //What to do when a service pin messgage is available on the network
        public void LCA_OnSystemServicePin(int NetworkHandle, int SystemHandle, short EventTag, string NeuronId, string ProgramId, string Location, int ChannelHandle, short AuxClassId, int ObjectHandle)
        {
            // Any exception while filling the boxes, including the Substring below on a program ID
            // shorter than six characters, is shown as Error10 and does not prevent ending the
            // event.
            try
            {
                txtNeuronId.Text = NeuronId;
                txtProgramId.Text = ProgramId;

                // Compares the two characters at index 4 and 5; e.g. for "9000C30A" they are "C3".
                if (ProgramId.Substring(4, 2) == "C3")
                {
                    txtStatus.Text = "This is an DradaDor device";
                }
                txtApbFilePath.Text = dev.AppImagePath;
            }
            catch (Exception xcp) { MessageBox.Show("Error10: " + xcp.ToString()); }

            try
            {
                // The flag means only the first service-pin message ends the event.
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
            // Background priority runs below rendering, so the progress element is drawn before
            // the blocking Commission call starts.
            tbProgressCommission.Visibility = System.Windows.Visibility.Visible;
            //Added to allow the UI to update properly
            Dispatcher.BeginInvoke(new Action(() => Commission()), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Copies the Neuron ID from the text box into the device, then downloads configuration
        /// properties and commissions inside one transaction; success marks the entry and closes
        /// the window, and any failure clears the mark and cancels the open transaction. When the
        /// ID is twelve zeros nothing is sent, no error is counted and the window stays open.
        /// </summary>
        private void Commission()
        {
            int errorCount = 0;

            try
            {
                dev.NeuronId = txtNeuronId.Text;
                if (dev.NeuronId != "000000000000")
                {
                    try
                    {
                        // Both steps must succeed before CommitTransaction; if either throws, the
                        // commit is skipped and the transaction stays open for the cancel below.
                        activeSystem.StartTransaction();
                        dev.DownloadConfigProperties(5);
                        dev.Commission();
                        activeSystem.CommitTransaction();
                        dev.State = 4;  // Configured online

                        lonAppDevice.HasBeenCommissioned = true;

                        // Closing raises Window_Closing, which removes the handler and ends any
                        // open service-pin event; the code after this call still runs afterwards.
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

            // A transaction left open by a failure is cancelled, so partial changes are
            // discarded; any exception from this cancel is reported.
            try { if (errorCount > 0) activeSystem.CancelTransaction(); }
            catch (Exception ex1) { MessageBox.Show("Error45: " + ex1.ToString()); }

            tbProgressCommission.Visibility = System.Windows.Visibility.Collapsed;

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
                    fileShortName = fileShortName.Substring(0, fileShortName.LastIndexOf("."));

                }
            }
            catch (Exception xcp) { MessageBox.Show("Error50: " + xcp.ToString()); }
        }

        /// <summary>
        /// Hides both action buttons so another load or commission cannot be started while the
        /// queued LoadDevice runs.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.IsProgressVisible = System.Windows.Visibility.Visible;
            btnLoad.Visibility = System.Windows.Visibility.Collapsed;
            btnComission.Visibility = System.Windows.Visibility.Collapsed;
            //Added to allow the UI to update properly
            Dispatcher.BeginInvoke(new Action(() => LoadDevice()), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Runs three gated steps, each skipped once errorCount is non-zero: copy the Neuron ID,
        /// copy the image path, then download configuration properties and load. E.g. an empty path
        /// shows a prompt, sets errorCount to 1, skips the load and commissioning, and just
        /// restores the buttons.
        /// </summary>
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
                    dev.DownloadConfigProperties(0);
                    dev.Load();
                    // IsChecked is bool?, so a null state matches neither this test nor the one
                    // below: no success message and no commissioning.
                    if (chkCommissionAfterLoad.IsChecked == false)
                    {
                        MessageBox.Show("Device loaded successfully");
                    }
                }
            }
            catch (Exception xcp) { MessageBox.Show("Error100: " + xcp.ToString()); errorCount += 1; }


            // The spinner and buttons are restored before any commissioning below runs.
            ViewModel.IsProgressVisible = System.Windows.Visibility.Collapsed;
            btnLoad.Visibility = System.Windows.Visibility.Visible;
            btnComission.Visibility = System.Windows.Visibility.Visible;

            // Commission runs only if the load succeeded.
            if (chkCommissionAfterLoad.IsChecked == true && errorCount == 0)
            {
                Commission();               
            }
        }

        // In LonMaker, there is no event for when a tab is closed ... so use the window closed event as a "hail mary' to try to
        // put the event handler where it needs to be 
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Detaching first stops the object server from calling into this closed window, even
            // if ending the event then fails.
            LCA.OnSystemServicePin -= LCA_OnSystemServicePin;
            try
            {
                // Ends the event only if no service-pin message already did; failures are reported
                // as Error110 and do not stop the close.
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
