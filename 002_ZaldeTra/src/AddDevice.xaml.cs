/*
 * Lets a user add a device to a network held by the LNS library. On load it opens the network and
 * its first system, fills the channel, subsystem and device-template lists, and creates a default
 * subsystem or builds templates from XIF/APB/XFB files when none are listed. Selection handlers
 * turn the chosen names back into channel, subsystem and template objects kept in fields, and the
 * add button combines them into a new application device. The caller must hand over the network
 * through initializeApp before the window loads, because GetChannels opens it. Other buttons add,
 * remove, resync or re-import templates and add subsystems, then refresh the lists.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Interop;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using System.Windows.Threading;
using Echelon.LNS.Interop;
using AlraRel;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for AddDevice.xaml
    /// </summary>
    public partial class AddDevice : Window
    {
        /// <summary>
        /// Logging helper; every ws call here passes true and appName along with the message.
        /// </summary>
        alraRel util = new alraRel();
        LcaNetwork currentNetwork;
        LcaSystem activeSystem;
        LcaChannels channels;
        LcaChannel currentChannel;
        LcaDeviceTemplate currentTemplate;
        LcaSubsystems subsystemCollection;
        LcaSubsystem currentSubsystem;
        /// <summary>
        /// Holds the device most recently created by btnAddDevice_Click.
        /// </summary>
        LcaAppDevice currentDevice;


        /// <summary>
        /// Tag passed to each log call so messages can be told apart by application.
        /// </summary>
        public string appName="";
        /// <summary>
        /// DoWork is wired to InitAndMakeTemplates in the constructor, but loading calls that
        /// method directly through the dispatcher instead.
        /// </summary>
        public BackgroundWorker bwInitAndMakeTemplates = new BackgroundWorker();

       public AddDevice()
        {
            InitializeComponent();
             bwInitAndMakeTemplates.DoWork += InitAndMakeTemplates;
        }

      
        /// <summary>
        /// Must run before the window is shown, since GetChannels reads currentNetwork. Returns an
        /// empty string on success, otherwise the exception text.
        /// </summary>
        public string initializeApp(ref LcaNetwork net)
        {
            try
            {
                this.currentNetwork = net;
                return "";
            }
            catch (System.Exception err)
            {
                return err.ToString();
            }
        }
        /// <summary>
        /// Shows the progress text and hides the channel list, then queues MakeTemplates at
        /// Background priority so the window can render before the slower network work starts.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbProgressMakeTemplates.Visibility = System.Windows.Visibility.Visible;
            lstChannels.Visibility = System.Windows.Visibility.Hidden;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { MakeTemplates(); }));
        }

        /// <summary>
        /// Runs on the UI thread with placeholder sender and event arguments, which
        /// InitAndMakeTemplates ignores; it has to run there because it fills list controls.
        /// </summary>
        private void MakeTemplates()
        {
            InitAndMakeTemplates(new Object(), new DoWorkEventArgs(new Object()));
            tbProgressMakeTemplates.Visibility = System.Windows.Visibility.Hidden;
            lstChannels.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Rebuilds the subsystem list from activeSystem, so GetChannels must have set that field
        /// first. The collection is read with indexes 1 through Count.
        /// </summary>
        void LoadSubsystems()
              {
                  try
                  {
                      lstSubsystems.Items.Clear();
                      subsystemCollection = (LcaSubsystems)activeSystem.Subsystems;
                      for (int i = 1; i <= subsystemCollection.Count; i++)
                      {
                          LcaSubsystem s = subsystemCollection[i];
                          lstSubsystems.Items.Add(s._Name);
                      }
                  }
                  catch (System.Exception err)
                  {
                      util.ws("Error_InitializeService20: " + err.ToString(), true, this.appName);
                  }

                  // These two entries are dropped even if the loop above failed partway, so they
                  // are never offered as a target subsystem.
                  if (lstSubsystems.Items.Contains("ALL"))
                      lstSubsystems.Items.Remove("ALL");
                  if (lstSubsystems.Items.Contains("Discovered"))
                      lstSubsystems.Items.Remove("Discovered");

                  // Selecting the only entry raises lstSubsystems_SelectionChanged, which sets
                  // currentSubsystem without any user click.
                  if (lstSubsystems.Items.Count == 1)
                      lstSubsystems.SelectedIndex = 0;
              }

        /// <summary>
        /// when all operations complete, make the controls visible again 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bwRefreshConnections_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            tbProgressMakeTemplates.Visibility = System.Windows.Visibility.Hidden;
            lstChannels.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// run on a background worker to initialize network connections
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitAndMakeTemplates(object sender, DoWorkEventArgs e)
        {
            // The order matters: GetChannels opens the network and sets activeSystem, which both
            // LoadSubsystems and GetTemplates read.
            GetChannels();
                       
            LoadSubsystems();

            // An empty list can also mean only the filtered ALL or Discovered entries exist; in
            // either case a default subsystem is added and the list is reloaded so it can be
            // auto-selected.
            if (lstSubsystems.Items.Count < 1)
            {
                try
                {
                    subsystemCollection.Add("Subsystem_1");
                }
                catch (System.Exception err)
                {
                    MessageBox.Show(err.ToString());
                }
                 LoadSubsystems();
            }

            GetTemplates();
           

            // The count excludes the network-interface template that GetTemplates skips, so a
            // system holding only that template still triggers template generation from the import
            // files.
            if (lstDeviceTemplates.Items.Count < 1)
            {
                MakeDeviceTemplates();
                GetTemplates();
            }
        }



        private void lstChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The channel is looked up by the displayed name, so the list text must match the
                // channel's name exactly.
                currentChannel = (LcaChannel)channels[lstChannels.SelectedItem];
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.ToString());
            }
        }

        private void lstDeviceTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                LcaTemplateLibrary tempLib = (LcaTemplateLibrary)activeSystem.TemplateLibrary;
                LcaDeviceTemplates dTemplates = (LcaDeviceTemplates)tempLib.DeviceTemplates;
                if (dTemplates.Count > 0)
                {
                    try
                    {
                        // If the name lookup fails, the first listed template is used instead. An
                        // empty template collection leaves currentTemplate unchanged, and any
                        // other failure is ignored.
                        currentTemplate = (LcaDeviceTemplate)dTemplates[lstDeviceTemplates.SelectedItem];
                    }
                    catch (System.Exception)
                    {
                        currentTemplate = (LcaDeviceTemplate)dTemplates[lstDeviceTemplates.Items[0]];
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void GetChannels()
        {
            lstChannels.Items.Clear();
            lstDeviceTemplates.Items.Clear();

            try
            {
                // Each step below has its own handler, so a failure is logged and the following
                // steps still run against whatever fields were set.
                if (!currentNetwork.IsOpen)
                    currentNetwork.Open();
                util.ws("Network is now open", true, this.appName);
            }
            catch (System.Exception err)
            {
                util.ws("Error_InitializeService6: " + err.ToString(), true, this.appName);
            }
            //get the systems object for current network opended above
            LcaSystems systems;

            try
            {
                systems = (LcaSystems)currentNetwork.Systems;
                // The first system of the network becomes activeSystem, which every template,
                // subsystem and subnet access in this window goes through.
                activeSystem = (LcaSystem)systems[1];
            }
            catch (System.Exception err)
            {
                util.ws("Error_InitializeService7: " + err.ToString(), true, this.appName);
            }
            try
            {
                // The flag is set before activeSystem.Open below, which runs next.
                activeSystem.LaunchLcaServerFlag = true;
            }
            catch (System.Exception err) { util.ws("Error_InitializeService8: " + err.ToString(), true, this.appName); }
            try
            {
                activeSystem.Open();
                util.ws("Successfully conected to LNS database", true, this.appName);
            }
            catch (System.Exception err)
            {
                util.ws("Error_InitializeService9: " + err.ToString(), true, this.appName);
                util.ws("Error occured while attaching to Lon Database.", true, this.appName);
                util.ws("Exit LonSupport application, correct the problem and try again.", true, this.appName);
                util.ws("Possible causes are: Lon interface already in use by another network, corrupt database, etc.", true, this.appName);
            }

                try
                {
                    channels = (LcaChannels)currentNetwork.Channels;

                    // Channels are filled using indexes 1 through Count; any failure here leaves
                    // the list partly filled with no message.
                    for (int i = 1; i <= channels.Count; i++)
                    {
                        LcaChannel c = (LcaChannel)channels[i];
                        lstChannels.Items.Add(c._Name);
                    }
                }
                catch (System.Exception)
                {

                }
            

            // With exactly one channel it is selected automatically, which raises
            // lstChannels_SelectionChanged and sets currentChannel.
            if (lstChannels.Items.Count == 1)
                lstChannels.SelectedIndex = 0;

        }

        private void GetTemplates()
        {
            try
            {
                lstDeviceTemplates.Items.Clear();
            }
            catch (System.Exception) { }

            try
            {
                LcaTemplateLibrary tempLib = (LcaTemplateLibrary)activeSystem.TemplateLibrary;
                LcaDeviceTemplates dTemplates = (LcaDeviceTemplates)tempLib.DeviceTemplates;

                try
                {
                    for (int i = 1; i <= dTemplates.Count; i++)
                    {
                        LcaDeviceTemplate d = (LcaDeviceTemplate)dTemplates[i];
                        // The template with this name is left out of the list, so it cannot be
                        // chosen for a new device or removed here.
                        if (d._Name != "LNS Network Interface")
                            lstDeviceTemplates.Items.Add(d._Name);
                    }
                }
                catch (System.Exception err)
                {
                    MessageBox.Show(err.ToString());
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.ToString());
            }
        }

        private void MakeDeviceTemplates()
        {
            String errtxt = "";
            // Template generation reads only the top level of this fixed directory; if it is
            // missing the user is told and nothing is built.
            DirectoryInfo di = new DirectoryInfo("C:\\LonWorks\\import\\Quark");
            if (di.Exists == false)
            {
                MessageBox.Show("C:\\LonWorks\\import\\Quark directory is missing. We were expecting to find the APB and XIF files for Q1 in there");
                return;
            }
            FileInfo[] fiFileInfo = di.GetFiles("*.xif", SearchOption.TopDirectoryOnly);

            foreach (System.IO.FileInfo fi in fiFileInfo)
            {
                try
                {
                    // For each XIF, scans every APB in the directory to find the highest numeric
                    // version whose name shares the XIF's base name.
                    FileInfo[] apbFiles = di.GetFiles("*.apb", SearchOption.TopDirectoryOnly);
                    int highestApbVersion = 0;

                    foreach (System.IO.FileInfo apb in apbFiles)
                    {
                        try
                        {
                            // Keeps the text before the first "_V": for "Ctrl_V12345.xif", IndexOf
                            // gives 4 and Length - (Length - 4) = 4, so the base name is "Ctrl". A
                            // name without "_V" makes Substring throw, which ends the scan.
                            string name = fi.Name.Substring(0, fi.Name.Length - (fi.Name.Length - fi.Name.IndexOf("_V")));

                            if (apb.Name.StartsWith(name + "_V"))
                            {
                                // TrimEnd strips any trailing characters found in the extension,
                                // so "Ctrl_V12345.apb" becomes "Ctrl_V12345" and the text after
                                // "_V" parses to 12345.
                                string nm = apb.Name.TrimEnd(apb.Extension.ToCharArray());
                                int val = 0;
                                try
                                {
                                    val = System.Convert.ToInt32(nm.Substring(nm.IndexOf("_V") + 2));
                                    if (val > highestApbVersion)
                                        highestApbVersion = val;
                                }
                                catch (System.Exception)
                                {
                                    MessageBox.Show("Device files located in 'C:\\LonWorks\\import\\Quark' directory\nmust end with '_Vxxyyy' text in file's name where xx is version's year \nand yyy is the version's day of year.\n The offending file name is: '" + apb.Name + "'\nDevice template generation will be skipped for this set of XIF/APB/XFB files\nYou may rename the offending files, make sure you rename all files associated with the particular APB", "Possible solution!!!");
                                    // The break ends the APB scan for this XIF; the file name
                                    // below is still built from the highest version found so far,
                                    // which starts at 0.
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            break;
                        }

                    }

                    // Rebuilds the APB path from the base name and highest version, so "Ctrl" with
                    // 12345 gives "Ctrl_V12345.APB". When the XIF name has no "_V", this line
                    // throws and the error surfaces as Error1h.
                    FileInfo apbFileName = new System.IO.FileInfo("C:\\LonWorks\\import\\Quark\\" + fi.Name.Substring(0, fi.Name.Length - (fi.Name.Length - fi.Name.IndexOf("_V"))) + "_V" + highestApbVersion.ToString() + ".APB");
                    // The XFB must share the XIF's full name, so "Ctrl_V12345.xif" needs
                    // "Ctrl_V12345.xfb"; a template is made only when both this file and the APB
                    // exist.
                    FileInfo specFileName = new System.IO.FileInfo("C:\\LonWorks\\import\\Quark\\" + fi.Name.TrimEnd(fi.Extension.ToCharArray()) + ".xfb");

                    if (apbFileName.Exists && specFileName.Exists)
                    {
                        //try to create a device template with the LON Standard APB = (Model Number)
                        // if the template already exists, use it

                        string tmp = fi.Name.TrimEnd(fi.Extension.ToCharArray());
                        // The template name is the text before the last "_V", so "Ctrl_V12345"
                        // gives "Ctrl". A result shorter than three characters, such as "AB" from
                        // "AB_V1", falls back to the whole name.
                        string name = tmp.Substring(0, tmp.LastIndexOf("_V"));
                        if (name.Length < 3)
                            name = tmp;

                        errtxt = "";
                        try
                        {
                            LcaTemplateLibrary tempLib = (LcaTemplateLibrary)activeSystem.TemplateLibrary;
                            LcaDeviceTemplates dTemplates = (LcaDeviceTemplates)tempLib.DeviceTemplates;
                            LcaDeviceTemplate newTemplate = null;

                            try
                            {
                                // A failure here leaves newTemplate null and records its message
                                // in errtxt, which the branches below use to decide what to do
                                // next.
                                newTemplate = (LcaDeviceTemplate)dTemplates.Add(name, 1);
                            }
                            catch (System.Exception err1b)
                            {
                                errtxt = err1b.Message;
                                MessageBox.Show("Error1b: " + err1b.ToString());
                            }
                            try
                            {
                                // Error text containing "LNS, #3" leads to importing the XIF into
                                // the template of the same name; any other error text removes the
                                // template by that name.
                                if (errtxt.Length > 0)
                                {
                                    if (errtxt.Contains("LNS, #3"))
                                    {
                                        //template already exists - insert the XIF into the template using the Import function
                                        newTemplate = (LcaDeviceTemplate)dTemplates[name];
                                        newTemplate.Import(fi.FullName);
                                        MessageBox.Show("A DeviceTemplate with this name already exists, imported the xif into the template");
                                    }
                                    else
                                    {
                                        try
                                        {
                                            dTemplates.Remove(name);
                                        }
                                        catch (Exception err1c)
                                        {
                                            MessageBox.Show("Error1c: " + err1c.ToString());
                                        }
                                    }
                                }
                                else if (errtxt == "")
                                {
                                    //no errors creating the template - insert the XIF into the template using the Import function
                                    try
                                    {
                                        newTemplate.Import(fi.FullName);
                                    }
                                    catch (Exception err1d)
                                    {
                                        MessageBox.Show("Error1d: " + err1d.ToString());
                                    }
                                }
                            }
                            catch (System.Exception err1e)
                            {
                                errtxt = errtxt + " " + err1e.Message;
                                MessageBox.Show("Error1e: " + err1e.ToString());
                            }



                            // Any error text other than the "LNS, #3" case, including text
                            // appended by the handler above, leads to a removal of the template by
                            // this name.
                            if (errtxt.Contains("LNS, #3") == false && errtxt.Length > 0)
                            {
                                try
                                {
                                    dTemplates.Remove(name);
                                }
                                catch (Exception err1f)
                                {
                                    MessageBox.Show("Error1f: " + err1f.ToString());
                                }
                            }

                        }
                        catch (System.Exception err1g)
                        {
                            MessageBox.Show("Error1g: " + err1g.ToString());
                        }
                    }

                }
                catch (Exception err1h)
                {
                    MessageBox.Show("Error1h: " + err1h.ToString());
                }
            }
        }

        private void btnAddDevice_Click(object sender, RoutedEventArgs e)
        {
            // The button turns blue while the work runs and gets its saved brush back at the end;
            // the returns below skip that restore.
            Brush saveBrush = btnAddDevice.Background;
            btnAddDevice.Background = Brushes.Blue;

            int error = 0;
            // An empty device name only counts as an error: no message is shown and the device is
            // simply not added.
            if (txtDeviceName.Text == "")
                error++;
            if (lstDeviceTemplates.SelectedItems.Count < 1)
            {
                MessageBox.Show("Select DeviceTemplate");
                return;
            }
            if (lstChannels.SelectedItems.Count < 1)
            {
                MessageBox.Show("Select Channel");
                return;
            }
            if (lstSubsystems.SelectedItems.Count < 1)
            {
                MessageBox.Show("Select Subsystem");
                return;
            }
            string deviceName = txtDeviceName.Text;
            // currentSubsystem, currentTemplate and currentChannel come from the selection
            // handlers, so they reflect the last selection made in each list.
            LcaAppDevices ad = (LcaAppDevices)currentSubsystem.AppDevices;

            if (error == 0)
            {
                try
                {
                    LcaSubnet subnet = activeSystem.Subnets[1];
                     // Any failure while adding, downloading or resyncing is shown in a message
                     // box, and the success message is skipped.
                     currentDevice = AddNewDevice(ad, deviceName, currentTemplate, currentChannel);

                    MessageBox.Show("Device added successfully");
                }
                catch (System.Exception err)
                {
                    MessageBox.Show(err.ToString());
                }
            }

            btnAddDevice.Background = saveBrush;
        }

        /// <summary>
        /// Adds a device of the template on the channel to the subsystem's devices, then downloads
        /// its configuration and resyncs it to the template. Shared with AddQ1Device.
        /// </summary>
        internal static LcaAppDevice AddNewDevice(LcaAppDevices ad, string deviceName, LcaDeviceTemplate template, LcaChannel channel)
        {
            LcaAppDevice newDevice = (LcaAppDevice)ad.Add(deviceName, template, channel, null);
            newDevice.DownloadConfigProperties(3);
            // The template resync runs after the configuration download, and a failure in either
            // step reaches the caller.
            newDevice.ResyncToTemplate(5);
            // The caller stores the returned device; nothing else in this window holds a reference
            // to it.
            return newDevice;
        }

        private void lstSubsystems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard skips the lookup when the list is empty, for example after LoadSubsystems
            // clears it.
            if (lstSubsystems.Items.Count > 0)
            {
                try
                {
                    currentSubsystem = (LcaSubsystem)subsystemCollection[lstSubsystems.SelectedItem];
                }
                catch (System.Exception err)
                {
                    MessageBox.Show(err.ToString());
                }
            }
        }

        private void btnAddDeviceTemplate_Click(object sender, RoutedEventArgs e)
        {
            Brush saveBrush = btnAddDeviceTemplate.Background;
            btnAddDeviceTemplate.Background = Brushes.Blue;

            try
            {
                AddDeviceTemplate adt = new AddDeviceTemplate();
                // The dialog gets activeSystem by reference, and the template list is reread once
                // it closes, whether or not it succeeded.
                adt.initializeApp(ref activeSystem);
                adt.ShowDialog();
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.ToString());
            }
            GetTemplates();
            btnAddDeviceTemplate.Background = saveBrush;
        }

        private void btnRemoveDeviceTemplate_Click(object sender, RoutedEventArgs e)
        {
            // The message does not stop the handler; with nothing selected the loop below simply
            // does nothing.
            if (lstDeviceTemplates.SelectedItems.Count < 1) { MessageBox.Show("Select a DeviceTemplate first");}

            Brush saveBrush = btnRemoveDeviceTemplate.Background;
            btnRemoveDeviceTemplate.Background = Brushes.Blue;

            // Each selected name is removed on its own, so one failure does not stop the others.
            // The list is refreshed only after the loop, so SelectedItems stays unchanged while it
            // is being iterated.
            foreach (string obj in lstDeviceTemplates.SelectedItems)
            {
                try
                {
                    LcaTemplateLibrary tl = (LcaTemplateLibrary)activeSystem.TemplateLibrary;
                    LcaDeviceTemplates devTemps = (LcaDeviceTemplates)tl.DeviceTemplates;
                    devTemps.Remove(obj);
                    MessageBox.Show("Successfully removed DeviceTemplate: " + obj);
                }
                catch (System.Exception err)
                {
                    MessageBox.Show(err.ToString());
                }

            }
            GetTemplates();
            btnRemoveDeviceTemplate.Background = saveBrush;
        }

        private void btnResynchToResources_Click(object sender, RoutedEventArgs e)
        {
            if (lstDeviceTemplates.SelectedItems.Count < 1) { MessageBox.Show("Select a DeviceTemplate first"); }

            Brush saveBrush = btnResynchToResources.Background;
            btnResynchToResources.Background = Brushes.Blue;

            foreach (string obj in lstDeviceTemplates.SelectedItems)
            {
                try
                {
                    LcaTemplateLibrary tl = (LcaTemplateLibrary)activeSystem.TemplateLibrary;
                    LcaDeviceTemplates devTemps = (LcaDeviceTemplates)tl.DeviceTemplates;
                    LcaDeviceTemplate template = (LcaDeviceTemplate)devTemps[obj];
                    // Each selected template is resynced separately and errors are reported per
                    // template. The list is not reloaded afterwards.
                    template.ResyncToResources(0);
                }
                catch (System.Exception err)
                {
                    MessageBox.Show(err.ToString());
                }
            }
            btnResynchToResources.Background = saveBrush;
        }

        private void btnUpdateXif_Click(object sender, RoutedEventArgs e)
        {
            if (lstDeviceTemplates.SelectedItems.Count < 1) { MessageBox.Show("Select a DeviceTemplate first"); }

            foreach (string obj in lstDeviceTemplates.SelectedItems)
            {
                Brush saveBrush = btnUpdateXif.Background;
                bool errorFlag = false;
                string name="";
                LcaTemplateLibrary tl = (LcaTemplateLibrary)activeSystem.TemplateLibrary;
                LcaDeviceTemplates devTemps = (LcaDeviceTemplates)tl.DeviceTemplates;
                try
                {
                    btnUpdateXif.Background = Brushes.Blue;

                    LcaDeviceTemplate dt = (LcaDeviceTemplate)devTemps[obj];
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.DefaultExt = ".xif";
                    // The filter pattern starts with the template name, so the dialog offers only
                    // XIF files whose names begin with it.
                    dlg.Filter = "XIF File (.xif)|" + obj + "*.xif";
                    dlg.InitialDirectory = "C:\\LonWorks\\import\\Quark";
                    Nullable<bool> result = dlg.ShowDialog();

                    if (result == true)
                    {
                        // Open document
                        name = dlg.FileName;
                    }
                    // A cancelled dialog leaves name empty, so no import is attempted for that
                    // template.
                    if (name != "")
                        dt.Import(name);
                }
                catch (System.Exception err1)
                {
                    // Import errors whose text contains "LNS, #51" get a message pointing to the
                    // add-template button; all others show the full exception text.
                    if (err1.ToString().Contains("LNS, #51"))
                    {
                        errorFlag = true;
                        MessageBox.Show("Error LNS# 51. This template can not be updated with the selected XIF, Click on the 'Add Template' button instead to create a new template instead.");
                    }
                    else
                    {
                        MessageBox.Show(err1.ToString());
                    }
                }

                btnUpdateXif.Background = saveBrush;
            }
        }

        private void btnAddSubsystem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AddSubsystem sub = new AddSubsystem();
                // The dialog receives the subsystem collection by reference, and the list is
                // reloaded after it closes so new subsystems appear.
                sub.initializeApp(ref subsystemCollection);
                sub.ShowDialog();
                LoadSubsystems();   
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.ToString());
            }
        }
    }

   
}
