/*
 * Lets a user upgrade, load and commission one LNS application device from a template and an image
 * file. initializeApp must run before the window is shown: it keeps the system, object server,
 * device and list entry, and it subscribes to service pin events. On load the window opens a
 * service pin event and queues the template step. That step lists the library's device templates
 * and, when there are none, imports .xif files from a fixed folder first. A service pin fills in
 * the Neuron and program IDs and ends the event. Upgrade, LoadDevice and Commission run through
 * the dispatcher, copy the Neuron ID box into the device, and Upgrade can chain into the other
 * two.
 */
using Echelon.LNS.Interop;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for the DeviceUpgrade window
    /// </summary>
    public partial class DeviceUpgrade : Window
    {
        /// <summary>
        /// The fields hold the objects passed to initializeApp, and every handler below
        /// dereferences them, so initializeApp has to run before the window loads.
        /// </summary>
        LcaSystem activeSystem;
        LcaObjectServer LCA;
        LcaAppDevice dev;
        /// <summary>
        /// eventTag is the tag BeginServicePinEvent returns. eventStillOpen records that
        /// EndServicePinEvent is still owed, so the event is ended once, either by the first
        /// service pin or on closing.
        /// </summary>
        short eventTag;
        bool eventStillOpen = false;
        LonAppDevice lonAppDevice;
        /// <summary>
        /// Only the list selection handler sets this; Upgrade passes it to dev.Upgrade as it
        /// stands, which is null until a template has been selected.
        /// </summary>
        LcaDeviceTemplate currentTemplate;
        public BackgroundWorker bwInitAndMakeTemplates = new BackgroundWorker();

        public DeviceUpgrade()
        {
            InitializeComponent();
            // InitAndMakeTemplates never reads its sender or event arguments, so Window_Loaded can
            // call it directly with null arguments.
            bwInitAndMakeTemplates.DoWork += new DoWorkEventHandler(InitAndMakeTemplates);
        }

        /// <summary>
        /// Keeps the system, object server, device and list entry the window works on; call it
        /// before the window is shown.
        /// </summary>
        public void initializeApp(ref LcaSystem activeSystem, ref LcaObjectServer LCA, ref LcaAppDevice dev, ref LonAppDevice lonAppDevice)
        {
            this.activeSystem = activeSystem;
            this.LCA = LCA;
            // The handler stays attached until Window_Closing removes it. It does not compare
            // event tags, so any service pin the server reports in that time updates the window.
            this.LCA.OnSystemServicePin += LCA_OnSystemServicePin;
            this.dev = dev;
            this.lonAppDevice = lonAppDevice;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The tag is kept for EndServicePinEvent, and the flag set next lets either the
            // service pin handler or Window_Closing end the event.
            eventTag = activeSystem.BeginServicePinEvent();
            eventStillOpen = true;

            try
            {
                // Upgrade, LoadDevice and Commission copy this box back into dev.NeuronId. Editing
                // the box, or a service pin that rewrites it, therefore changes which device they
                // act on.
                txtNeuronId.Text = dev.NeuronId;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error1: " + ex.ToString());
            }

            // LoadDevice assigns the path shown here to dev.AppImagePath before it loads.
            txtApbFilePath.Text = dev.AppImagePath;

            try
            {
                // Queued so the "Loading" box shows first; the import fills the list on the UI thread.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { InitAndMakeTemplates(this, null); bwRefreshConnections_RunWorkerCompleted(this, null); }));
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void bwRefreshConnections_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Window_Loaded calls this directly with null arguments right after the template list
            // has been filled.
            tbProgressMakeTemplates.Visibility = System.Windows.Visibility.Hidden;
        }

        private void InitAndMakeTemplates(object sender, DoWorkEventArgs e)

        {
            // The list ends up empty either when the library is empty or when it holds only the
            // network interface template.
            GetTemplates();

            // Templates are imported from the folder only when the library held none apart from
            // the network interface entry, then the list is read again. GetTemplates reports its
            // own errors in message boxes.
            if (lstDeviceTemplates.Items.Count < 1)
            {
                // New templates are added to the library, and GetTemplates then clears and
                // rebuilds the list so they appear.
                MakeDeviceTemplates();
                GetTemplates();
            }
        }

        /// <summary>
        /// Clears the list and adds the name of each library template except the network interface
        /// entry. The collection is read by index from 1 to Count.
        /// </summary>
        void GetTemplates()
        {
            try
            {
                // If clearing fails, that is ignored and the names are still added.
                lstDeviceTemplates.Items.Clear();
            }
            catch (Exception)
            {

            }
            try
            {

                // These objects are read through dynamic, so _Name and the indexer bind at run
                // time, and a failed binding ends up in one of the two catches.
                dynamic TemplateLibrary = activeSystem.TemplateLibrary;
                dynamic DeviceTemplates = TemplateLibrary.DeviceTemplates;

                try
                {
                    for (int j = 1; j <= DeviceTemplates.Count; j++)
                    {
                        dynamic DeviceTemplate = DeviceTemplates[j];
                        // The comparison is exact and case-sensitive, so any other spelling of
                        // that name is listed.
                        if (DeviceTemplate._Name != "LNS Network Interface")
                        {
                            lstDeviceTemplates.Items.Add(DeviceTemplate._Name);
                        }
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            catch(Exception ex)
            {

                MessageBox.Show(ex.ToString());

            }
        }

        /// <summary>
        /// For each .xif in the import folder, finds the highest-numbered matching .apb and the
        /// .xif's own .xfb. Only when both exist does it create a template named after the .xif and
        /// import the .xif into it. Each failure is shown in a box, and the loop goes on to the
        /// next .xif.
        /// </summary>
        void MakeDeviceTemplates()
        {
            // Err holds the message of a failed Add. It is reset for each .xif and decides below
            // whether an existing template is reused or the new one is removed.
            string Err = "";
            //Get the xifs we need
            DirectoryInfo Q1APBDirectory = new DirectoryInfo(@"C:\LonWorks\import\Quark");

            if (Q1APBDirectory.Exists)
            {
                // Only the top folder is searched; with no .xif files nothing is created and no
                // message is shown.
                FileInfo[] xifList = Q1APBDirectory.GetFiles("*.xif", SearchOption.TopDirectoryOnly);
                foreach (FileInfo xifFile in xifList)
                {
                    Err = "";
                    try
                    {
                        // highestVer stays 0 when no .apb matches, and the path built below then
                        // ends in _V0.APB.
                        FileInfo[] apbList = Q1APBDirectory.GetFiles("*.apb", SearchOption.TopDirectoryOnly);
                        int highestVer = 0;
                        foreach (FileInfo apbFile in apbList)
                        {
                            try
                            {
                                // The base name is the xif name cut just before its first "_V", so
                                // only .apb files starting with that base and "_V" count. A name without
                                // "_V" makes IndexOf return -1 and Substring throw, which the
                                // outer catch reports and then skips this xif.
                                if (apbFile.Name.StartsWith(xifFile.Name.Substring(0, xifFile.Name.Length - (xifFile.Name.Length - xifFile.Name.IndexOf("_V"))) + "_V"))
                                {
                                    // TrimEnd strips trailing characters that occur in the
                                    // extension, and the digits after the first _V are parsed.
                                    // Example: Dev_V12.apb gives Dev_V12 and version 12.
                                    string strVer = apbFile.Name.TrimEnd(apbFile.Extension.ToCharArray());
                                    int Ver = System.Convert.ToInt32(strVer.Substring(strVer.IndexOf("_V") + 2));
                                    if (Ver > highestVer)
                                    {
                                        highestVer = Ver;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                // The break stops the scan for this .xif at the first name that
                                // throws, keeping the highest version found before it.
                                break;
                            }
                        }
                        // Example: for Dev_V3.xif, with Dev_V5.apb and Dev_V12.apb present, this
                        // builds Dev_V12.APB. Windows matches file names without regard to case,
                        // so the upper-case extension still finds a .apb file.
                        FileInfo apbDL = new FileInfo(@"C:\LonWorks\import\Quark\" + xifFile.Name.Substring(0, xifFile.Name.Length - (xifFile.Name.Length - xifFile.Name.IndexOf("_V"))) + @"_V" + highestVer + ".APB");
                        // The .xfb is looked up under the .xif's full base name, so Dev_V3.xif
                        // needs Dev_V3.xfb.
                        FileInfo xfbDL = new FileInfo(@"C:\LonWorks\import\Quark\" + xifFile.Name.TrimEnd(xifFile.Extension.ToCharArray()) +@".xfb");

                        // The non-short-circuit & evaluates both Exists checks. A .xif that lacks
                        // either file is skipped with no message.
                        if (apbDL.Exists&xfbDL.Exists)
                        {
                            // ModelId is the template name in Add and in the indexer lookups
                            // below.
                            string ModelId = xifFile.Name.TrimEnd(xifFile.Extension.ToCharArray());
                            try
                            {
                                LcaTemplateLibrary templateLibrary = activeSystem.TemplateLibrary;
                                LcaDeviceTemplates deviceTemplates = templateLibrary.DeviceTemplates;
                                LcaDeviceTemplate dt = null;
                                try
                                {
                                    // The message box below treats an error containing LNS, #3 as
                                    // a template of that name already existing, so the message is
                                    // kept in Err to tell that case apart.
                                    dt = deviceTemplates.Add(ModelId, 1);
                                }
                                catch (Exception ex)
                                {
                                    Err = ex.Message;
                                    MessageBox.Show(ex.ToString());

                                }

                                try
                                {
                                    // There are three outcomes. An LNS, #3 error imports the .xif
                                    // into the existing template. Any other Add error removes the
                                    // template by name. No error imports into the new template.
                                    if (Err.Length > 0)
                                    {
                                        if (Err.Contains("LNS, #3"))
                                        {
                                            dt = deviceTemplates[ModelId];
                                            dt.Import(xifFile.FullName);
                                            MessageBox.Show("A DeviceTemplate with this name already exists, imported the xif into the template");
                                        }
                                        else
                                        {
                                            try
                                            {
                                                deviceTemplates.Remove(ModelId);
                                            }
                                            catch (Exception ex)
                                            {
                                                MessageBox.Show(ex.ToString());

                                            }
                                        }
                                    }
                                    else if (Err == "")
                                    {
                                        try
                                        {
                                            dt.Import(xifFile.FullName);
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show(ex.ToString());
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Reached when the reuse path fails. Err still contains the
                                    // LNS, #3 text, so the removal step below skips it.
                                    Err = Err + " " + ex.Message;
                                    MessageBox.Show(ex.ToString());

                                }


                                // Err is non-empty here without the LNS, #3 text only when Add
                                // failed with another error, the same case that already called
                                // Remove above. A failed import into a new template leaves Err
                                // empty, so that template is kept.
                                if (!Err.Contains("LNS, #3"))
                                {
                                    if (Err.Length > 0)
                                    {
                                        try
                                        {
                                            deviceTemplates.Remove(ModelId);
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show(ex.ToString());

                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error: " + ex.ToString());
                    }
                }
            }
            else
            {
                // Nothing is imported here, and the second GetTemplates then leaves the list
                // empty.
                MessageBox.Show(@"C:\LonWorks\import\Quark directory is missing. We were expecting to find the APB and XIF files for Q1 in there");
            }
        }
        /// <summary>
        /// Shows the sender's Neuron and program IDs and ends the open service pin event. When
        /// characters five and six of the program ID are C3, a status line is set. A program ID
        /// shorter than six characters throws; the first catch reports it, and the second try still
        /// ends the event.
        /// </summary>
        public void LCA_OnSystemServicePin(System.Int32 NetworkHandle, System.Int32 SystemHandle, System.Int16 EventTag, System.String NeuronId, System.String ProgramId, System.String Location, System.Int32 ChannelHandle, System.Int16 AuxClassId, System.Int32 ObjectHandle)
        {
            try
            {
                txtNeuronId.Text = NeuronId;
                txtProgramId.Text = ProgramId;
                if (ProgramId.Substring(4, 2) == "C3")
                {
                    txtStatus.Text = "This is an DradaDor device";
                }
                // Only the displayed path is refreshed. dev.NeuronId changes only when an action
                // copies the box into it.
                txtApbFilePath.Text = dev.AppImagePath;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error10: " + ex.ToString());
            }

            try
            {
                // The flag limits EndServicePinEvent to one call, even if more service pins arrive
                // or the window closes later.
                if (eventStillOpen)
                {
                    activeSystem.EndServicePinEvent(eventTag);
                    eventStillOpen = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error20: " + ex.ToString());
            }
        }

        /// <summary>
        /// Queues Upgrade at background priority, so the click returns and the indicator can be
        /// drawn before the LNS calls run. The hides after BeginInvoke run at once, before the
        /// queued action; Upgrade, LoadDevice and Commission make their own indicators visible
        /// again when they start.
        /// </summary>
        private void btnUpgrade_Click(object sender, RoutedEventArgs e)
        {
            tbProgressUpgrade.Visibility = System.Windows.Visibility.Visible;
            //Work Around to ensure that progress bar doesn't get hidden behind the threaded information.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Upgrade reports its own LNS errors in message boxes; this catch gets only
                    // what it rethrows.
                    Upgrade();
                    tbProgressMakeTemplates.Visibility = System.Windows.Visibility.Hidden;
                    tbProgressLoad.Visibility = System.Windows.Visibility.Hidden;
                    tbProgressUpgrade.Visibility = System.Windows.Visibility.Hidden;
                    tbProgressCommission.Visibility = System.Windows.Visibility.Hidden;
                }
                catch (Exception ex)
                {
                    tbProgressMakeTemplates.Visibility = System.Windows.Visibility.Hidden;
                    tbProgressLoad.Visibility = System.Windows.Visibility.Hidden;
                    tbProgressUpgrade.Visibility = System.Windows.Visibility.Hidden;
                    tbProgressCommission.Visibility = System.Windows.Visibility.Hidden;
                    MessageBox.Show("Error: " + ex.ToString());
                }
            }
           ), System.Windows.Threading.DispatcherPriority.Background);
            tbProgressMakeTemplates.Visibility = System.Windows.Visibility.Hidden;
            tbProgressLoad.Visibility = System.Windows.Visibility.Hidden;
            tbProgressUpgrade.Visibility = System.Windows.Visibility.Hidden;
            tbProgressCommission.Visibility = System.Windows.Visibility.Hidden;

        }

        /// <summary>
        /// Copies the Neuron ID box into the device and upgrades it to currentTemplate inside a
        /// transaction, committing on a zero Result and cancelling otherwise. With the all-zero ID
        /// nothing is attempted, and upgradeStatus stays null. After a successful upgrade the two
        /// checkboxes decide whether to load and then commission.
        /// </summary>
        private void Upgrade()
        {
            int errorCount = 0;
            tbProgressUpgrade.Visibility = System.Windows.Visibility.Visible;
            LcaUpgradeStatus upgradeStatus = null;
            try
            {
                dev.NeuronId = txtNeuronId.Text;
                // The comparison reads the property back from the device after the assignment.
                if (dev.NeuronId != "000000000000")
                {
                    try
                    {
                        activeSystem.StartTransaction();

                        // The Result of the returned status decides commit or cancel, and it also
                        // gates loading and commissioning below.
                        upgradeStatus = dev.Upgrade(currentTemplate, 0);


                        if (upgradeStatus.Result == 0)
                        {
                            activeSystem.CommitTransaction();

                        }
                        else
                        {
                            activeSystem.CancelTransaction();
                        }

                    }
                    catch (Exception ex)
                    {
                        errorCount++;
                        // Any upgrade exception, including one from StartTransaction, marks the
                        // list entry as not commissioned.
                        lonAppDevice.HasBeenCommissioned = false;
                        MessageBox.Show("Error30: " + ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                errorCount++;
                lonAppDevice.HasBeenCommissioned = false;
                MessageBox.Show("Error40: " + ex.ToString());
            }
            try
            {
                // After an exception the transaction may still be open, so it is cancelled.
                // The empty catch covers the case where no transaction is open.
                if (errorCount > 0)
                {
                    activeSystem.CancelTransaction();
                }
            }
            catch
            {
            }
            try
            {
                // Loading runs before commissioning, and a failed load skips commissioning. A
                // successful Commission closes the window.
                if (upgradeStatus != null && upgradeStatus.Result == 0)
                {
                    // loadErrors stays 0 when loading is not requested, so commissioning can still
                    // run on its own.
                    int loadErrors = 0;
                    if (chkLoadAfterUpgrade.IsChecked == true)
                    {
                        loadErrors = LoadDevice();
                    }
                    if (chkCommissionAfterUpgrade.IsChecked == true && loadErrors == 0)
                    {
                        Commission();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up the selected name among the library's templates and keeps the result as
        /// currentTemplate. If that lookup throws, the first listed name is tried. If that also
        /// fails, or the library is empty, currentTemplate keeps its previous value.
        /// </summary>
        private void lstDeviceTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                try
                {
                    LcaTemplateLibrary templateLibrary = activeSystem.TemplateLibrary;
                    LcaDeviceTemplates deviceTemplates = templateLibrary.DeviceTemplates;
                    if (deviceTemplates.Count > 0)
                    {
                        try
                        {
                            currentTemplate = deviceTemplates[lstDeviceTemplates.SelectedItem];
                        }
                        catch (Exception)
                        {
                            currentTemplate = deviceTemplates[lstDeviceTemplates.Items[0]];
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lets the user pick an .APB file, starting in the import folder, and puts its full path
        /// in the box LoadDevice reads. Cancelling leaves the box unchanged.
        /// </summary>
        private void btnApbFilePath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Create OpenFileDialog 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                // Set filter for file extension and default file extension 
                dlg.DefaultExt = ".APB";
                dlg.Filter = "APB File (.APB)|*.APB";
                dlg.InitialDirectory = @"C:\LonWorks\import\Quark";

                // Display OpenFileDialog by calling ShowDialog method 
                Nullable<bool> result = dlg.ShowDialog();

                // Get the selected file name and display in a TextBox 
                if (result == true)
                {
                    // Open document 
                    string filename = dlg.FileName;
                    txtApbFilePath.Text = filename;
                    string deviceName = dlg.SafeFileName.Substring(0, dlg.SafeFileName.LastIndexOf("."));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error50: " + ex.ToString());
            }
        }

        /// <summary>
        /// Shows the load indicator, hides the Load button and queues LoadDevice at background
        /// priority. LoadDevice makes both visible again when it finishes.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            tbProgressLoad.Visibility = System.Windows.Visibility.Visible;
            btnLoad.Visibility = System.Windows.Visibility.Hidden;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadDevice();


            }
            ), System.Windows.Threading.DispatcherPriority.Background);



        }

        /// <summary>
        /// Runs three guarded steps, each only if the steps before it raised no error. It copies
        /// the Neuron ID box into the device, requires a non-empty image path and sets it on the
        /// device, then calls Load. It returns the error count, which is at most 1, and Upgrade
        /// skips commissioning when it is not 0.
        /// </summary>
        public int LoadDevice()
        {
            int errorCount = 0;
            try
            {
                dev.NeuronId = txtNeuronId.Text;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error60: " + ex.ToString());
                errorCount++;
            }

            try
            {
                if (errorCount == 0)
                {
                    if (txtApbFilePath.Text == "")
                    {
                        MessageBox.Show("Select APB to load first");
                        errorCount++;
                    }
                    if (errorCount == 0)
                    {
                        dev.AppImagePath = txtApbFilePath.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error80: " + ex.ToString());
                errorCount++;
            }


            try
            {
                if (errorCount == 0)
                {
                    dev.Load();
                    // No success box appears while the load-after-upgrade box is ticked, whether
                    // the load came from Upgrade or from the Load button.
                    if (chkLoadAfterUpgrade.IsChecked == false)
                        MessageBox.Show("Device loaded successfully");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error100: " + ex.ToString());
                errorCount++;
            }


            // These lines run on every path, so the indicator and the Load button come back even
            // after an error.
            tbProgressLoad.Visibility = System.Windows.Visibility.Hidden;
            btnLoad.Visibility = System.Windows.Visibility.Visible;
            return errorCount;
        }

        /// <summary>
        /// Queues Commission at background priority. The hide after BeginInvoke runs first, and the
        /// queued action shows the indicator again while Commission works.
        /// </summary>
        private void btnCommission_Click(object sender, RoutedEventArgs e)
        {
            tbProgressCommission.Visibility = System.Windows.Visibility.Visible;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    tbProgressCommission.Visibility = System.Windows.Visibility.Visible;
                    Commission();
                    tbProgressCommission.Visibility = System.Windows.Visibility.Hidden;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error101: " + ex.ToString());
                }
            }
            ), System.Windows.Threading.DispatcherPriority.Background);
            tbProgressCommission.Visibility = System.Windows.Visibility.Hidden;

        }
        /// <summary>
        /// Copies the Neuron ID box into the device and, unless it is the all-zero ID, downloads
        /// configuration properties, commissions the device and commits, all in one transaction. On
        /// success it sets the device State, marks the list entry commissioned and closes the
        /// window.
        /// </summary>
        private void Commission()
        {
            int errorCount = 0;
            tbProgressCommission.Visibility = System.Windows.Visibility.Visible;
            try
            {
                dev.NeuronId = txtNeuronId.Text;
                if (dev.NeuronId != "000000000000")
                {
                    try
                    {
                        activeSystem.StartTransaction();
                        dev.DownloadConfigProperties(5);
                        dev.Commission();
                        activeSystem.CommitTransaction();
                        // State and the list flag are set only after the commit, so a failure in
                        // DownloadConfigProperties, Commission or the commit leaves the entry
                        // marked not commissioned.
                        dev.State = 4;
                        lonAppDevice.HasBeenCommissioned = true;
                        // Close raises Window_Closing, which unsubscribes and ends any open
                        // service pin event. The rest of Commission still runs afterwards and
                        // hides the indicator.
                        Close();
                    }
                    catch (Exception ex)
                    {
                        errorCount++;
                        lonAppDevice.HasBeenCommissioned = false;
                        MessageBox.Show("Error30: " + ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                errorCount++;
                lonAppDevice.HasBeenCommissioned = false;
                MessageBox.Show("Error40: " + ex.ToString());
            }
            try
            {
                // This mirrors Upgrade. An exception after StartTransaction leaves the transaction
                // open, so it is cancelled here; the empty catch covers no open transaction.
                if (errorCount > 0)
                {
                    activeSystem.CancelTransaction();
                }
            }
            catch
            {
            }

            tbProgressCommission.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Unsubscribes first so no later service pin reaches this window, then ends the service
        /// pin event if no service pin has ended it yet.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            LCA.OnSystemServicePin -= LCA_OnSystemServicePin;
            try
            {
                if (eventStillOpen)
                {
                    activeSystem.EndServicePinEvent(eventTag);
                    eventStillOpen = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error110: " + ex.ToString());
            }
        }
    }
}
