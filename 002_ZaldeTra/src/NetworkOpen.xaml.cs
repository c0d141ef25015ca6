/*
 * Lets the user pick an LNS network and a network interface, opens them through the shared object
 * model held in MainWindow, and manages networks: create, import, remove, delete, back up to zip
 * and restore from zip. Window_Loaded calls openLns to fill the two combo boxes and preselect the
 * saved choices, then InitializeNetwork opens the selected network, its first system and the
 * chosen interface. In quick-start mode this runs at load and the window closes itself on success.
 * Results pass back through MainWindow's static fields (currentNetwork, niSelected, activeSystem,
 * foundInterfaceAndTheNetwork, initializedOK), and the last chosen network and interface persist
 * in the application Settings. initializeApp must run before the window loads, because
 * Window_Loaded reads the quick-start flag it sets.
 */
using Echelon.LNS.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using AlraRel;
using WpfLnsControlLibrary;
using ZaldeTra.Properties;
using System.ServiceProcess;
using System.Threading;
using System.Diagnostics;

namespace ZaldeTra
{
    public partial class NetworkOpen : Window
    {
        /// <summary>
        /// Networks collection as last read by openLns, ImportNetwork or btnRemoveNetwork_Click;
        /// each reread comes from MainWindow.LCA.Networks.
        /// </summary>
        private LcaNetworks networksCollection;

        private alraRel util = new alraRel();
        public string appName = "ZaldeTra";

        /// <summary>
        /// sett is the same Settings.Default instance the rest of the app sees, and each change
        /// made here is followed by Save so the choice persists.
        /// </summary>
        Settings sett = Settings.Default;

        /// <summary>
        /// Set by openLns when the saved interface or network is matched, or when nothing was saved
        /// and the list has at least one entry. openLns never sets them back to false, so a later
        /// call keeps earlier true values.
        /// </summary>
        bool foundInterface = false;
        bool foundNetwork = false;

        /// <summary>
        /// Quick-start flag from initializeApp. It decides whether Window_Loaded initializes and
        /// closes on its own, and whether btnLoad_Click goes on past openLns.
        /// </summary>
        bool boolQuickStart;

        /// <summary>
        /// Error tally for openLns only; it is reset at the start of each call. InitializeNetwork
        /// and btnBackup_Click keep their own local counts of the same name.
        /// </summary>
        private int errorCount;

        public NetworkOpen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the quick-start flag and returns an empty string. Call it before the window
        /// is shown, since Window_Loaded reads boolQuickStart.
        /// </summary>
        public string initializeApp(bool chkRememberChannel)
        {
            boolQuickStart = chkRememberChannel;
            return ("");
        }

        private void cboNetworks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void cboNetInterfaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when nothing is selected (for example after the list is
            // cleared), so ToString throws and the catch path runs instead of saving.
            try
            {
                sett.LastInterface = cboNetInterfaces.SelectedItem.ToString();
                sett.Save();
            }
            catch (Exception )
            {
                sett.LastNetwork = "";
                sett.Save();
            }
        }

        private void btnNewNetwork_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the AddNetwork window closes, so the list rebuild below sees
            // any network it added.
            try
            {
                new AddNetwork().ShowDialog();
                cboNetworks.Items.Clear();
                LcaNetworks networksCol = MainWindow.LCA.Networks;

                int CountOfNetworks = networksCol.Count;

                // The loop runs 1..Count, the one-based indexing used for every LNS collection in
                // this class; index 0 is never read.
                for (int i = 1; i <= CountOfNetworks; i++)
                {
                    LcaNetwork network = networksCol[i];
                    cboNetworks.Items.Add(network._Name);
                }
                SortComboBoxOfTextItems(ref cboNetworks);
            }
            catch (Exception Output)
            {
                System.Windows.MessageBox.Show(Output.ToString());
            }
        }


        /// <summary>
        /// Connects to the object server and fills both combo boxes, then restores the saved
        /// selections. Each step sits in its own try, so a failure is counted in errorCount and the
        /// next step still runs. MainWindow.foundInterfaceAndTheNetwork ends true only when both
        /// saved choices were matched (or nothing was saved) and no step failed. The combo boxes
        /// are appended to here, not cleared.
        /// </summary>
        private void openLns()
        {
            errorCount = 0;

            try
            {
                // RemoteFlag, the customer info and SingleUserMode are set before Open below.
                // Their failures are tallied but don't stop Open from being tried.
                MainWindow.LCA.RemoteFlag = false;
            }
            catch (Exception Output)
            {
                util.ws("Error_InitializeService1: " + Output.ToString(),true, appName);
                errorCount++;
            }

            try
            {
                MainWindow.LCA.SetCustomerInfo("YOUR-CUSTOMER-ID", "YOUR-CUSTOMER-KEY");
            }
            catch (Exception Output)
            {
                util.ws("Error_InitializeService2: " + Output.ToString(), true, appName);
                errorCount++;
            }
            try
            {
                MainWindow.LCA.SingleUserMode = false;
            }
            catch (Exception Output)
            {
                util.ws("Error_InitializeService3: " + Output.ToString(), true, appName);
                errorCount++;
            }
            try
            {
                MainWindow.LCA.Open();
                util.ws("lca is now open.", true, appName);
            }
            catch (Exception Output)
            {
                util.ws("Error opening LNS: " + Output.ToString(), true, appName);
                errorCount++;
            }

            try
            {
                networksCollection = MainWindow.LCA.Networks;

                int CountOfNetworks = networksCollection.Count;

                for (int i = 1; i <= CountOfNetworks; i++)
                {
                    LcaNetwork network = networksCollection[i];

                    cboNetworks.Items.Add(network._Name);
                }
                // Network names are sorted case-insensitively; the interface list keeps collection
                // order.
                SortComboBoxOfTextItems(ref cboNetworks);

            }
            catch (Exception Output)
            {
                util.ws("Error fetching networks: " + Output.ToString(), true, appName);
                errorCount++;
            }

            try
            {
                LcaNetworkInterfaces netInterfacesCollection = null;
                netInterfacesCollection = MainWindow.LCA.NetworkInterfaces;

                int CountOfNetInterfaces = netInterfacesCollection.Count;

                for (int i = 1; i <= CountOfNetInterfaces; i++)
                {
                    LcaNetworkInterface NetInterface = netInterfacesCollection[i];
                    cboNetInterfaces.Items.Add(NetInterface._Name);
                }

            }
            catch (Exception Output)
            {
                util.ws("Error fetching network interfaces: " + Output.ToString(), true, appName);
                errorCount++;
            }


            try
            {
                // Example: with LastInterface "LON1" and items LON1, LON2, index 0 is selected and
                // the flag is set. With LastInterface empty, any item sets the flag but nothing is
                // selected. With no items the loop doesn't run and the flag keeps its prior value.
                for (int i = 0; i < cboNetInterfaces.Items.Count; i++)
                {
                    if (sett.LastInterface != "")
                    {
                        if (cboNetInterfaces.Items[i].ToString() == sett.LastInterface)
                        {
                            cboNetInterfaces.SelectedIndex = i;
                            foundInterface = true;
                        }
                    }
                    else
                    {
                        foundInterface = true; 
                    }
                }
            }
            catch (Exception)
            {
                errorCount++;
            }

            try
            {
                // Same matching rule for networks, checked against sett.LastNetwork, which
                // cboNetworks_LostMouseCapture saves.
                for (int i = 0; i < cboNetworks.Items.Count; i++)
                {
                    if (sett.LastNetwork != "")
                    {
                        if (cboNetworks.Items[i].ToString() == sett.LastNetwork)
                        {
                            cboNetworks.SelectedIndex = i;
                            foundNetwork = true;
                        }
                    }
                    else
                    {
                        foundNetwork = true;
                    }
                }
            }
            catch (Exception)
            {
                errorCount++;
            }

            // Combined result read by Window_Loaded, btnInitializeNetwork_Click and btnLoad_Click.
            // A single counted error from any earlier step makes it false even if both names
            // matched.
            if (foundInterface == true && foundNetwork == true && errorCount == 0)
            {
                MainWindow.foundInterfaceAndTheNetwork = true;
            }
            else
            {
                MainWindow.foundInterfaceAndTheNetwork = false;
            }

        }

        /// <summary>
        /// Opens the chosen network on the chosen interface and returns how many steps failed,
        /// where 0 means success. It returns 1 at once when either combo box has no selection.
        /// Otherwise it runs its steps in order (network by name, interface by name, network Open,
        /// first system, server flag, device interface, system Open, channel check, management
        /// mode, title), most in their own try, counting failures and going on. Later steps can
        /// therefore fail because an earlier one did.
        /// </summary>
        private int InitializeNetwork()
        {
            int errorCount = 0;

            // A list with exactly one entry is selected automatically, so a single network or
            // interface needs no click.
            if (cboNetInterfaces.Items.Count == 1)
            {
                cboNetInterfaces.SelectedIndex = 0;
            }
            if (cboNetworks.Items.Count == 1)
            {
                cboNetworks.SelectedIndex = 0;
            }

            // Returning 1 lets callers treat a missing selection like any other failure.
            if (cboNetworks.SelectedItem == null)
            {
                System.Windows.MessageBox.Show("Dont forget to select a valid Network first");
                return 1;
            }
            if (cboNetInterfaces.SelectedItem == null)
            {
                System.Windows.MessageBox.Show("Dont forget to select a valid Iterface first");
                return 1;
            }


            //set metric units
            try
            {
                // Reads the first format locale. Per the checks below, 1 stores isMeteric false
                // and 0 stores true; any other value leaves the stored flag unchanged, though Save
                // still runs.
                var units = MainWindow.LCA.FormatLocales[1].MeasurementUnits;
                if (units == 1)        // imperial
                {
                    WpfLnsControlLibrary.Properties.Settings.Default.isMeteric = false;
                }
                else if (units == 0)   // metric
                {
                    WpfLnsControlLibrary.Properties.Settings.Default.isMeteric = true;
                }
                WpfLnsControlLibrary.Properties.Settings.Default.Save();

            }
            catch (Exception)
            {
                // Rethrowing makes a failure here leave InitializeNetwork as an exception instead
                // of a count, and none of the callers in this class catch it.
                throw;
            }

            //Open Network..
            try
            {
                LcaNetworks networksCol = null;
                networksCol = MainWindow.LCA.Networks;
                // get__Item is given the selected combo item, which is the network's name string,
                // so the combo text must match a network name exactly.
                MainWindow.currentNetwork = ((LcaNetwork)(networksCol.get__Item(cboNetworks.SelectedItem)));
                util.ws("Current network  name is: " + MainWindow.currentNetwork._Name, true, appName);

            }
            catch (Exception Output)
            {
                System.Windows.MessageBox.Show(Output.ToString());
                util.ws(("Error getting network: " + cboNetworks.SelectedItem.ToString()), true, appName);
                errorCount++;
            }

            //Get Selected Network Interface
            try
            {
                LcaNetworkInterfaces netInterfacesCol = null;
                netInterfacesCol = MainWindow.LCA.NetworkInterfaces;
                // Same name lookup for the interface. niSelected is later attached to the network
                // service device and shown in the title.
                MainWindow.niSelected = ((LcaNetworkInterface)(netInterfacesCol.get__Item(cboNetInterfaces.SelectedItem)));
                util.ws("Current network interface name is: " + MainWindow.niSelected._Name, true, appName);

            }
            catch (Exception Output)
            {
                System.Windows.MessageBox.Show(Output.ToString());
                util.ws(("Error getting network interface name: " + cboNetInterfaces.SelectedItem.ToString()), true, appName);
                errorCount++;
            }

            //Open Network..
            try
            {
                // Clears any remote interface before the network is opened below.
                MainWindow.LCA.ActiveRemoteNI = null;
            }
            catch (Exception Output)
            {
                util.ws("Error_InitializeService5.1: " + Output.ToString(), true, appName);
                errorCount++;
            }

            try
            {
                MainWindow.currentNetwork.Open();
                util.ws("Network is now open", true, appName);
            }
            catch (Exception Output)
            {
                System.Windows.MessageBox.Show(Output.ToString());
                util.ws("Error_InitializeService6: " + Output.ToString(), true, appName);
                errorCount++;
            }

            try
            {
                LcaSystems systems = MainWindow.currentNetwork.Systems;
                // Takes the first system of the network (one-based index). Everything after this
                // works on MainWindow.activeSystem.
                MainWindow.activeSystem = systems[1];

            }
            catch (Exception Output)
            {
                util.ws("Error_InitializeService7: " + Output.ToString(), true, appName);
                errorCount++;
            }
            try
            {
                MainWindow.activeSystem.LaunchLcaServerFlag = true;
            }
            catch (Exception Output)
            {
                util.ws("Error_InitializeService8: " + Output.ToString(), true, appName);
                errorCount++;
            }

            LcaNetworkServiceDevice NetworkServiceDevice = MainWindow.activeSystem.NetworkServiceDevice;
            try
            {
                // The device's interface is first set to null and then to the chosen one. A
                // failure of the null step is ignored and not counted.
                NetworkServiceDevice.NetworkInterface = null;
            }
            catch (Exception)
            {
                
            }
            try 
            {
                NetworkServiceDevice.NetworkInterface = MainWindow.niSelected;
            }
            catch (Exception Output)
            {
                System.Windows.MessageBox.Show("Error: " + Output);
                errorCount++;
            }
            
            try
            {
                // Opening the system comes after the device has its interface, so the assignment
                // above is in place when the database is attached.
                MainWindow.activeSystem.Open();
                util.ws(("Successfully conected to LNS database"),true, appName);
            }
            catch (Exception Output)
            {
                System.Windows.MessageBox.Show(Output.ToString());
                util.ws("Error_InitializeService9: " + Output.ToString(), true, appName);
                util.ws("Error occured while attaching to Lon Database.", true, appName);
                util.ws("Exit LonSupport application, correct the problem and try again.", true, appName);
                util.ws("Possible causes are: Lon interface already in use by another network, corrupt database, etc.", true, appName);
                errorCount++;
            }


            try
            {
                LcaChannels channelstest = MainWindow.currentNetwork.Channels;
                // If the number of channels is more than 1, then there are existing channels. Else, must have channel or nothing will work
                if (channelstest.Count != 1)
                {
                    ConnectionSetup csetup = new ConnectionSetup(boolQuickStart);
                    csetup.ShowDialog();
                }

            }
            catch (Exception Output)
            {
                System.Windows.MessageBox.Show(Output.ToString());
                errorCount++;
            }

            try
            {
                // Management mode is set only after the system has been opened above.
                MainWindow.activeSystem.MgmtMode = Echelon.LNS.Interop.SKBMgmtType.SKB_MGMT_TYPE_ON_NET;

            }
            catch (Exception Output)
            {
                util.ws("Error_InitializeService10: " + Output.ToString(), true, appName);
                errorCount++;
            }

            try
            {
                // Title failures are ignored and not counted.
                this.Title = "Net: " + MainWindow.currentNetwork._Name + "; On: " + MainWindow.niSelected._Name;
            }
            catch (Exception)
            {
                
            }
            return errorCount;
        }

        /// <summary>
        /// Continue stays hidden until an Initialize click fails. In quick-start mode the window
        /// tries the whole sequence at load and closes only when InitializeNetwork returns 0 and
        /// the flag from openLns is true; otherwise it stays open for manual selection.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            btnContinue.Visibility = Visibility.Collapsed;
            if (boolQuickStart)
            {
                btnInitializeNetwork.Content = "Initialize and Exit";
                openLns();
                if (InitializeNetwork() == 0 && MainWindow.foundInterfaceAndTheNetwork == true)
                {
                    MainWindow.initializedOK = true;
                    this.Close();
                }
            }
            else
            {
                btnInitializeNetwork.Content = "Initialize";
                openLns();
            }


            // Copies the stored checkbox setting into the control; chkUpdateLnsDriver_Click writes
            // it back.
            if (sett.chkUpdateLnsDriver == true)
            {
                chkUpdateLnsDriver.IsChecked = true;
            }
            else
            {
                chkUpdateLnsDriver.IsChecked = false; 
            }
            
        }

        private void btnInitializeNetwork_Click(object sender, RoutedEventArgs e)
        {
            // InitializeNetwork is evaluated first, so the network is opened even when openLns's
            // flag is false. The flag only decides what happens afterwards.
            if (InitializeNetwork() == 0 && MainWindow.foundInterfaceAndTheNetwork == true)
            {

                try
                {
                    if (chkUpdateLnsDriver.IsChecked == true)
                    {
                        // Set when either stored value (network name or interface name) differs
                        // from the selection and is rewritten through util.SetMainProp. Only then
                        // is the service restarted.
                        bool restartqLNSDriverService = false;

                        //update LNS Network configuration in db...
                        if (util.GetMainProp("LNSNetworkName", 1, Settings.Default.DradaDorDbConn) != cboNetworks.SelectedValue.ToString())
                        {
                            util.SetMainProp(cboNetworks.SelectedValue.ToString(), "LNSNetworkName", 1, Settings.Default.DradaDorDbConn);
                            this.Title = "Updated Network Name to LNSDriver";
                            restartqLNSDriverService = true;
                        }
                        if (util.GetMainProp("LNSNetworkInterfaceName", 1, Settings.Default.DradaDorDbConn) != cboNetInterfaces.SelectedValue.ToString())
                        {
                            util.SetMainProp(cboNetInterfaces.SelectedValue.ToString(), "LNSNetworkInterfaceName", 1, Settings.Default.DradaDorDbConn);
                            this.Title = "Update Interface Name to LNSDriver";
                            restartqLNSDriverService = true;
                        }
                        if (restartqLNSDriverService == true)
                        {
                            // Walks the installed services and compares names case-insensitively,
                            // so the controller is created only when the service exists. The
                            // service is restarted only if it is currently running.
                            foreach (var item in ServiceController.GetServices())
                            {
                                if (item.ServiceName.ToLower() == "qLNSDriverService".ToLower())
                                {
                                    ServiceController sc = new ServiceController("qLNSDriverService");
                                    if (sc.Status == ServiceControllerStatus.Running)
                                    {
                                        try
                                        {
                                            sc.Stop();
                                            // Stop returns before the service is down, so the
                                            // status is polled once a second, refreshing each
                                            // time, until it reports Stopped. Start runs only
                                            // after that.
                                            while (sc.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                                            {
                                                Thread.Sleep(1000);
                                                sc.Refresh();
                                            }
                                            try
                                            {
                                                sc.Start();
                                                System.Windows.MessageBox.Show("Successfully updated Network, Interface, and restarted qLNSDriverService ");
                                            }
                                            catch (Exception)
                                            {
                                                System.Windows.MessageBox.Show("Failed to restart qLNSDriverService, try running the plugin As Administrator");
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            System.Windows.MessageBox.Show("Failed to restart qLNSDriverService, try running the plugin As Administrator");
                                        }
                                    }
                                    // The controller is disposed whether or not the service was
                                    // running.
                                    sc.Dispose();
                                }
                            }
                        }
                    }
                        
                }
                catch (Exception)
                {
                    
                }
                
                // Reached after the driver update whether or not it succeeded, since the enclosing
                // catch swallows its errors.
                MainWindow.initializedOK = true;
                this.Close();
            }
            else
            {

                // On failure the window stays open and offers Continue, which only closes it
                // without setting initializedOK.
                btnContinue.Visibility = Visibility.Visible;
            }
            // Runs after either branch; on success the flag is true and nothing is shown.
            if (MainWindow.foundInterfaceAndTheNetwork == false)
            {
                System.Windows.MessageBox.Show("Could not find Network or Interface");
            }
        }

        /// <summary>
        /// Runs openLns again and, in quick-start mode only, repeats the auto-select and selection
        /// checks before InitializeNetwork. The window then closes when the flag is true,
        /// regardless of InitializeNetwork's return value.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            openLns();

            if (boolQuickStart == true)
            {
                if (cboNetInterfaces.Items.Count == 1)
                {
                    cboNetInterfaces.SelectedIndex = 0;
                }
                if (cboNetworks.Items.Count == 1)
                {
                    cboNetworks.SelectedIndex = 0;
                }
                if (cboNetworks.SelectedItem == null)
                {
                    System.Windows.MessageBox.Show("Dont forget to select a valid Network first");
                    return;
                }

                if (cboNetInterfaces.SelectedItem == null)
                {
                    System.Windows.MessageBox.Show("Dont forget to select a valid Iterface first");
                    return;
                }

                InitializeNetwork();
                if (boolQuickStart == true && MainWindow.foundInterfaceAndTheNetwork == true)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Opens the selected network and backs it up into a timestamped folder under the network's
        /// backup folder. It then zips that folder, deletes it and shows the zip in Explorer. A
        /// failure to create the backup folder is shown but not counted, so Backup still runs.
        /// </summary>
        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            int errorCount = 0;
            if (cboNetworks.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("Select a network to backup first");
                return;
            }

            string network = cboNetworks.SelectedItem.ToString();
            string backupfolder = @"C:\Lm\Backup\" + network;

            // TimeOfDay is the time since midnight; its rounded seconds tell apart backups of the
            // same network taken on the same day, to the second.
            TimeSpan span = DateTime.Now.TimeOfDay;

            DirectoryInfo dr = new DirectoryInfo(backupfolder);
            if (dr.Exists == false)
            {
                try
                {
                    dr.Create();
                }
                catch (Exception e1)
                {
                    System.Windows.MessageBox.Show("Error: " + e1.ToString());
                }
            }

            // Example: network Plant at 13:30:00.6 gives Plant_<year>_<month>_<day>_48601. Month
            // and day aren't zero-padded, and Math.Round's default rounds an exact .5 fraction to
            // the even neighbour.
            string tempfolderdate = cboNetworks.SelectedItem + "_" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + Math.Round(span.TotalSeconds);
            string folder = backupfolder + @"\" + tempfolderdate;
            string zipPath = backupfolder + @"\" + tempfolderdate + ".zip";

            // The return value is ignored; Backup uses whatever MainWindow.currentNetwork holds
            // afterwards, and the catch below reports a failure.
            InitializeNetwork();
            try
            {
                MainWindow.currentNetwork.Backup(folder);
                try
                {
                    // The zip is built from what Backup wrote into this folder. A missing folder
                    // is counted as an error without showing a message.
                    if (System.IO.Directory.Exists(folder))
                    {
                        System.IO.Compression.ZipFile.CreateFromDirectory(folder, zipPath);
                        // The unzipped copy is removed recursively once the archive exists,
                        // leaving only the .zip.
                        System.IO.Directory.Delete(folder, true);

                    }
                    else
                    {
                        throw new Exception("Temporary Folder was not made.");
                    }

                    
                }
                catch (Exception)
                {
                    
                    errorCount++;
                }


            }
            catch (Exception Output)
            {

                System.Windows.MessageBox.Show("Error: " + Output.ToString());
                errorCount++;
            }


            // Explorer opens with the new archive selected only when no step failed and the file
            // is really there.
            if (errorCount == 0)
            {
                try
                {
                    if (System.IO.File.Exists(zipPath))
                    {
                        Process.Start(new System.Diagnostics.ProcessStartInfo(@"explorer.exe", " /select, " + zipPath));         
                    }
                    
                }
                catch (Exception e1)
                {
                    System.Windows.MessageBox.Show("Error: " + e1.ToString());
                }
                
            }
            
        }

        /// <summary>
        /// Restores a zipped backup into a chosen database folder. The user picks the .zip
        /// (starting in the selected network's backup folder); the active system and network are
        /// then closed with failures ignored, and a destination is chosen. Cancelling the file
        /// dialog ends without closing anything.
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string filename = "";
                System.Windows.MessageBox.Show("Shut down all network software including qLnsDriver_Service before you continue, else restore will fail","ATTENTION");



                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                dlg.CheckFileExists = true;
                dlg.InitialDirectory = @"C:\Lm\Backup\" + cboNetworks.SelectedItem;
                dlg.DefaultExt = ".zip";
                dlg.Filter = "Zip archive (.zip)|*.zip";
                if (dlg.ShowDialog() == true)
                {
                    filename = dlg.FileName;
                    try
                    {
                        MainWindow.activeSystem.Close();
                    }
                    catch (Exception)
                    {
                        
                    }

                    try
                    {
                        MainWindow.currentNetwork.Close();
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        string selectedPath = "";
                        FolderBrowserDialog folderBrowserDlg = new FolderBrowserDialog();
                        folderBrowserDlg.ShowNewFolderButton = true;
                        // The folder dialog starts in the base database folder. The check below
                        // refuses that exact folder, compared case-insensitively, so the restore
                        // must go into a subfolder.
                        folderBrowserDlg.SelectedPath = @"C:\LM\Db";

                        if (folderBrowserDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            selectedPath = folderBrowserDlg.SelectedPath;
                        }

                        if (string.Equals(selectedPath, @"C:\LM\Db", StringComparison.OrdinalIgnoreCase))
                        {
                            throw new Exception("Need a sub directory for the database.");
                        }

                        // A cancelled folder dialog leaves selectedPath empty and ends in the "No
                        // destination" message.
                        if (!string.IsNullOrEmpty(selectedPath))
                        {
                            // ExtractToDirectory creates the destination again after the recursive
                            // delete, so the folder ends up holding only the archive's contents.
                            System.IO.Directory.Delete(selectedPath, true);
                            System.IO.Compression.ZipFile.ExtractToDirectory(filename, selectedPath);
                        }
                        else
                        {
                            throw new Exception("No destination provided.");
                        }
                        
                    }
                    catch (Exception ex)
                    {

                        System.Windows.MessageBox.Show("Error: " + ex.ToString());

                    }
                }
            }
            catch (Exception error)
            {
                System.Windows.MessageBox.Show(error.ToString());
            }
            return;

            
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            ImportNetwork("");
        }

        /// <summary>
        /// Registers an existing database folder as a network named after that folder. An empty
        /// argument opens a folder picker, and cancelling it returns without refreshing. The folder
        /// must contain subfolders named db and vnis, in any letter case; otherwise a message is
        /// shown and nothing changes. A folder that doesn't exist skips the add but still refreshes
        /// the list.
        /// </summary>
        public void ImportNetwork(string dbFolderPath)
        {
            bool dbFound = false;
            bool vnisFound = false;

            if (dbFolderPath == "")
            {
                FolderBrowserDialog folderBrowserDlg = new FolderBrowserDialog();
                folderBrowserDlg.ShowNewFolderButton = true;
                folderBrowserDlg.SelectedPath = @"C:\LM\Db";

                if (folderBrowserDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    dbFolderPath = folderBrowserDlg.SelectedPath;
                }

                if (dbFolderPath == "")
                {
                    return;
                }
            }

            DirectoryInfo PDBDocSpace = new DirectoryInfo(dbFolderPath);
            if (PDBDocSpace.Exists)
            {
                foreach (DirectoryInfo tempDr in PDBDocSpace.GetDirectories())
                {
                    if (tempDr.Name.ToLower() == "db")
                    {
                        dbFound = true;
                    }
                    if (tempDr.Name.ToLower() == "vnis")
                    {
                        vnisFound = true;
                    }
                }

                if (dbFound == false || vnisFound == false)
                {
                    System.Windows.MessageBox.Show("Invalid directory selected, select existing network database directory and retry, Exiting...");
                    return;
                }

            }

            if (dbFound == true)
            {
                if (vnisFound == true)
                {
                    string restoreFolderName = PDBDocSpace.Name;
                    LcaNetworks networkcol;
                    networkcol = MainWindow.LCA.Networks;

                    try
                    {
                        // Example: importing C:\LM\Db\Plant adds a network named Plant whose path
                        // is that full folder path.
                        networkcol.Add(restoreFolderName, PDBDocSpace.FullName, false);
                        System.Windows.MessageBox.Show("Successfully imported the network");
                    }
                    catch (Exception Output)
                    {
                        // An existing name is recognized by comparing the exception's whole
                        // message text, so any other wording falls through to the generic error
                        // message.
                        if (Output.Message == "An object already exists with this name. (Subsystem:  LNS, #3)")
                        {
                            System.Windows.MessageBox.Show("This network is already existing");

                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Error: " + Output.ToString());
                        }
                    }
                }
            }
            //refresh logic
            try
            {
                // The list is rebuilt from LCA.Networks after every import attempt, so it matches
                // the server's collection.
                cboNetworks.Items.Clear();
                networksCollection = MainWindow.LCA.Networks;
                int CountOfNetworks = networksCollection.Count;
                for (int i = 1; i <= CountOfNetworks; i++)
                {
                    LcaNetwork network = networksCollection[i];
                    cboNetworks.Items.Add(network._Name);
                }
                SortComboBoxOfTextItems(ref cboNetworks);
            }
            catch (Exception Output)
            {
                System.Windows.MessageBox.Show("Error: " + Output.ToString());
            }

            

        }

        /// <summary>
        /// Removes the network whose name matches the selection via RemoveEx(i, 1), then rebuilds
        /// the sorted list and returns. Inside the loop the active system and each visited network
        /// are closed, with failures ignored, before the name is compared. Networks listed before
        /// the match are therefore closed as well.
        /// </summary>
        private void btnRemoveNetwork_Click(object sender, RoutedEventArgs e)
        {

            if (cboNetworks.SelectedIndex > -1)
            {

                try
                {

                    LcaNetworks networksCol2 = MainWindow.LCA.Networks;

                    int CountOfNetworks = networksCol2.Count;
                    for (int i = 1; i <= CountOfNetworks; i++)
                    {
                        LcaNetwork network = networksCol2[i];
                        try
                        {
                            MainWindow.activeSystem.Close();

                        }
                        catch (Exception)
                        {
                            
                        }
                        try
                        {
                            network.Close();
                        }
                        catch (Exception)
                        {
                        }
                        
                        



                        if (network._Name.ToString() == cboNetworks.SelectedItem.ToString())
                        {

                            networksCol2.RemoveEx(i, 1);
                            System.Windows.MessageBox.Show("Successfully removed the network");

                            cboNetworks.Items.Clear();
                            networksCollection = MainWindow.LCA.Networks;

                            // The bound comes from networksCol2 and the items from
                            // networksCollection; both were read from MainWindow.LCA.Networks.
                            for (int z = 1; z <= networksCol2.Count; z++)
                            {
                                LcaNetwork network2 = networksCollection[z];
                                cboNetworks.Items.Add(network2._Name);
                            }
                            SortComboBoxOfTextItems(ref cboNetworks);
                            return;
                        }

                    }
                }


                catch (Exception Output)
                {
                    System.Windows.MessageBox.Show("Error: " + Output.ToString());
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Select network to remove first, exiting...");
                return;
            }


            return;
        }

        /// <summary>
        /// Deletes the matching network with Remove(i) after OK on the warning. Whether the user
        /// confirms or cancels, it returns right after the first name match. Only the active system
        /// and that one network are closed first.
        /// </summary>
        private void btnDeleteNetwork_Click(object sender, RoutedEventArgs e)
        {
            if (cboNetworks.SelectedIndex > -1)
            {
                try
                {
                    LcaNetworks networksCol2 = MainWindow.LCA.Networks;

                    int CountOfNetworks = networksCol2.Count;
                    for (int i = 1; i <= CountOfNetworks; i++)
                    {
                        LcaNetwork network = networksCol2[i];



                        if (network._Name.ToString() == cboNetworks.SelectedItem.ToString())
                        {

                            //ensure that the user is fully aware the consequences of this action
                            string message = "WARNING You are about to permanently delete the network, are you sure?";
                            string caption = "Delete Network";
                            if (System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            {
                                //let's close out the current network
                                try
                                {
                                    MainWindow.activeSystem.Close();
                                }
                                catch (Exception)
                                {

                                }
                                try
                                {
                                    network.Close();
                                }
                                catch (Exception)
                                {
                                }

                                networksCol2.Remove(i);
                                System.Windows.MessageBox.Show("Successfully removed the network");
                                cboNetworks.Items.Clear();

                                for (int z = 1; z <= networksCol2.Count; z++)
                                {
                                    network = networksCol2[z];
                                    cboNetworks.Items.Add(network._Name);
                                }
                                SortComboBoxOfTextItems(ref cboNetworks);
                            }
                            return;
                        }

                    }
                }


                catch (Exception Output)
                {
                    System.Windows.MessageBox.Show("Error: " + Output.ToString());
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Select network to remove first, exiting...");
                return;
            }
        }

        /// <summary>
        /// Saves the selected network name when the drop-down releases the mouse. A null selection
        /// throws in ToString, and the catch stores an empty string instead.
        /// </summary>
        private void cboNetworks_LostMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                sett.LastNetwork = cboNetworks.SelectedItem.ToString();
                sett.Save();
            }
            catch (Exception)
            {
                sett.LastNetwork = "";
                sett.Save();
            }
        }

        /// <summary>
        /// Closes without setting MainWindow.initializedOK.
        /// </summary>
        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void chkUpdateLnsDriver_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; anything but true, including null, is saved as false.
            if (chkUpdateLnsDriver.IsChecked == true)
            {
                sett.chkUpdateLnsDriver = true;
                sett.Save();
            }
            else
            {
                sett.chkUpdateLnsDriver = false;
                sett.Save();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }



        /// <summary>
        /// Sorts the text items by their upper-case form, so the order ignores letter case: beta,
        /// Alpha, gamma become Alpha, beta, gamma. Each item is cast to string, so a non-string
        /// item throws. The list cleared is cboNetworks while the refill goes to the parameter;
        /// every call in this class passes cboNetworks, so both are the same control.
        /// </summary>
        public void SortComboBoxOfTextItems(ref System.Windows.Controls.ComboBox itemsToBeSorted)
        {
            List<string> ItemList = new List<string>();

            // Items are copied out first because the collection is cleared before the sorted names
            // are added back.
            foreach (string i in itemsToBeSorted.Items)
            {
                ItemList.Add(i);
            }

            var sortedItems = ItemList.OrderBy(i => i.ToUpper());
            this.cboNetworks.Items.Clear();

            foreach (var j in sortedItems)
            {
                itemsToBeSorted.Items.Add(j);
            }
        }
    }
}
