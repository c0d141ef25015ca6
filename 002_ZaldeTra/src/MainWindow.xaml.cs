/*
 * Runs the main window of a LonWorks network-management tool: once a startup dialog has opened a
 * network, it lists that network's channels and application devices and lets the user commission,
 * decommission, reset, replace, upgrade, remove, put online, back up and restore them.
 * Window_Loaded checks the installed LonMark types and shows NetworkOpen. It then reads channel
 * names through the string helper lonHook and reads devices from the LCA channel collections into
 * the static LonAppDevices list, which the grid shows through a sorted, filtered collection view.
 * Selecting a row maps its Channel and Device cells back to an index in that list
 * (currentLonDeviceIndex), and most single-device actions look up the LCA device again by channel
 * name and device name. The LCA objects are held in public static fields and passed by ref to the
 * dialogs. Saved channels, the last device, the grid index, the quick-start flag and the window
 * size are stored in user settings and reused on the next run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using AlraRel;

using Echelon.LNS.Interop;
using com.DradaDor.Lon;

using System.Xml.Linq;
using System.IO;

using WpfLnsControlLibrary;
using WpfLnsControlLibrary.CustomControls.CustomWindows;

using ZaldeTra.Properties;
using System.Timers;
using System.Windows.Interop;
using System.Windows.Threading;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Helper object from the AlraRel library; this file only creates it.
        /// </summary>
        public AlraRel.alraRel util = new AlraRel.alraRel();
        /// <summary>
        /// Name handed to the AddDevice dialog before it is shown.
        /// </summary>
        public string appName = "ZaldeTra";

        /// <summary>
        /// Shared user-settings instance; every Save call in this window writes all of its values
        /// at once.
        /// </summary>
        private Settings sett = Settings.Default;

        /// <summary>
        /// The LCA object server, created once per process; it is closed last in OnClosing, after
        /// the system and the network.
        /// </summary>
        public static LcaObjectServer LCA = new LcaObjectServer();
        /// <summary>
        /// The open network; GetChannels builds lonHook from it and the window title shows its
        /// name, so it must be set before Window_Loaded reaches those steps.
        /// </summary>
        public static LcaNetwork currentNetwork;
        public static LcaNetworkInterface niSelected;
        public LcaChannel currentChannel;
        public static LcaSystem activeSystem;
        public LcaNetworks networksCollection;
        private LcaChannels channels;

        /// <summary>
        /// String-based helper created in GetChannels. Decommission, put-online, device state,
        /// backup and restore all go through it, so those actions need GetChannels to have run
        /// first.
        /// </summary>
        public static cStringCommon lonHook = null;

        /// <summary>
        /// Read right after the NetworkOpen dialog closes; this window only reads these two flags
        /// and never sets them.
        /// </summary>
        public static bool foundInterfaceAndTheNetwork = false;
        public static bool initializedOK = false;
        /// <summary>
        /// Flat list of every application device on every channel except the network interface.
        /// Grid rows and currentLonDeviceIndex both refer to positions in this list, not positions
        /// in the sorted grid.
        /// </summary>
        public static List<LonAppDevice> LonAppDevices = new List<LonAppDevice>();
        /// <summary>
        /// Index into LonAppDevices for the selected device, or -1 when nothing is selected; only
        /// FindCurrentLonDeviceIndex sets it.
        /// </summary>
        private int currentLonDeviceIndex = -1;

        public ICollectionView cvLonAppDevices = null;
        /// <summary>
        /// Keeps the startup sequence in Window_Loaded to a single run even if the Loaded event
        /// fires again.
        /// </summary>
        private bool LoadedFirstTime = false;
        /// <summary>
        /// True while GetChannels fills the channel list, so lstChannels_SelectionChanged does not
        /// overwrite the saved selection with partial picks.
        /// </summary>
        private bool fillingChannels = false;

      /// <summary>
      /// Set to true by GetDevices when a commissioned device matching one of its program-ID checks
      /// is found; nothing in this file resets it. mnuBrowse_Click uses it to decide whether the
      /// browser may open.
      /// </summary>
      public  bool foundDradaDorDevice = false;

        public MainWindow()
        {
            InitializeComponent();
        }

         /// <summary>
         /// Closes the system, then the network, then the object server. Each close has its own try
         /// so that a failure, such as a null field when no network was opened, does not skip the
         /// closes after it.
         /// </summary>
         protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {


            try
            {
                activeSystem.Close();
            }
            catch (Exception ex)
            { }
            try
            {
                currentNetwork.Close();
            }
            catch (Exception ex)
            { }
            try
            {
                LCA.Close();
            }
            catch { }
        }

        /// <summary>
        /// Fills lstChannels with the channel names returned by lonHook as one '^'-separated
        /// string, then reselects the channels saved in settings. It also rebuilds lonHook and the
        /// channels collection from currentNetwork.
        /// </summary>
        private void GetChannels()
        {
            fillingChannels = true;
            lstChannels.Items.Clear();

            try
            {
                // A new helper is made on every call, so lonHook always belongs to the current
                // network.
                lonHook = new cStringCommon(ref currentNetwork, true);

              channels = currentNetwork.Channels;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.ToString());
            }

            string[] ch;
            try
            {
                // If lonHook could not be created, this call throws. The catch clears the guard
                // flag and leaves the list empty.
                ch = lonHook.GetChannels().Split('^');
            }
            catch
            {
                fillingChannels = false;
                return; }

            foreach (string s in ch)
            {
                lstChannels.Items.Add(s);
            }

            // RememberChannel holds names joined by '^'. For example, "Ch1^Ch2" selects both
            // channels; an empty setting splits to a single "" entry, which the check below skips.
            string[] savedSelectedChannels = sett.RememberChannel.Split('^');
            foreach (string saved in savedSelectedChannels)
            {
                if (saved != "")
                { lstChannels.SelectedItems.Add( saved); }
            }
            fillingChannels = false;
        }

        /// <summary>
        /// Collection-view filter for the device grid. It keeps a device when its Name contains the
        /// filter text, ignoring case; an empty filter keeps every device, because every string
        /// contains "".
        /// </summary>
        public bool TextFilter(object o)
        {
            LonAppDevice appD = o as LonAppDevice;
            if (appD == null) { return false; }

            if (appD.Name.ToLower().Contains(txtFilter.Text.ToLower()))
            { return true; }
            else { return false; }
        }


        /// <summary>
        /// Rebuilds the grid columns and the whole LonAppDevices list from the LCA channels, then
        /// restores the last selection. The column order Channel, Device, Commissioned, State
        /// matters: dgDevices_SelectionChanged reads channel and device from cells 0 and 1.
        /// </summary>
        private void GetDevices()
        {
            DataGridTextColumn chColumn = new DataGridTextColumn();
            DataGridTextColumn nameColumn = new DataGridTextColumn();
            DataGridCheckBoxColumn hasBeenCommissionedColumn = new System.Windows.Controls.DataGridCheckBoxColumn();
            DataGridTextColumn stateColumn = new DataGridTextColumn();
         

            chColumn.Header = "Channel";
            chColumn.Binding = new System.Windows.Data.Binding("Channel");
            nameColumn.Header = "Device";

            nameColumn.Binding = new System.Windows.Data.Binding("Name");
            hasBeenCommissionedColumn.Header = "Commissioned";
            hasBeenCommissionedColumn.Binding = new System.Windows.Data.Binding("HasBeenCommissioned");
            hasBeenCommissionedColumn.IsReadOnly = true;
            stateColumn.Header = "State";
            stateColumn.Binding = new System.Windows.Data.Binding("State");

            // The columns are cleared first so that repeated refreshes do not add duplicate
            // columns.
            dgDevices.Columns.Clear();
            dgDevices.Columns.Add(chColumn);
            dgDevices.Columns.Add(nameColumn);
            dgDevices.Columns.Add(hasBeenCommissionedColumn);
            dgDevices.Columns.Add(stateColumn);
            dgDevices.CanUserSortColumns = true;
            dgDevices.CanUserReorderColumns = false;
            dgDevices.SelectionUnit = System.Windows.Controls.DataGridSelectionUnit.FullRow;
            dgDevices.SelectionMode = System.Windows.Controls.DataGridSelectionMode.Extended;

            LonAppDevices.Clear();
            
            bool foundNetworkInterface = false;

            LonAppDevices.Clear();

            LcaChannel currentChannel = null;
            LcaAppDevice currentDevice = null;                       

            // LCA collections are indexed from 1, so both loops run from 1 to Count inclusive.
            for (int i = 1; i <= channels.Count; i++)
            {   
                currentChannel = channels[i];

                for (int j = 1; j <= currentChannel.AppDevices.Count; j++)
                {
                    currentDevice = currentChannel.AppDevices[j];

                    LonAppDevice thisDev = new LonAppDevice();                   
                    thisDev.Name = currentDevice._Name; 
                    thisDev.Channel = currentChannel._Name;                    
                    thisDev.ProgramId = currentDevice.ProgramId;
                    thisDev.HasBeenCommissioned = currentDevice.HasBeenCommissioned;
                    
                    // Once a matching device has been found, these checks are skipped for the rest
                    // of this pass and for later refreshes.
                    if (!foundDradaDorDevice)
                    {

                      // Substring(2, 4) throws when ProgramId is shorter than six characters. The
                      // empty catch then skips the device for this check only.
                      try {
                          if (!thisDev.Name.Contains("Interface"))
                          {
                              //Check if it is a commissioned DradaDor device, used later to allow browsing
                              
                              //SNA_IPT_SI_V12 - Q-Controller 12
                              if (thisDev.ProgramId.Substring(2, 4) == "00C3") 
                              {
                                  if (thisDev.HasBeenCommissioned)
                                  {
                                      foundDradaDorDevice = true;
                                  }
                              }

                              //SNA_IPT_4XIFO_0100 Q-4XIFO 12

                              if (thisDev.ProgramId.Substring(2, 4) == "4C2C")
                              {
                                  if (thisDev.HasBeenCommissioned)
                                  {
                                      foundDradaDorDevice = true;
                                  }
                              }
                          
                          }
                      }
                      catch (Exception ex) { }
                    }

                    if (thisDev.Name == "LNS Network Interface")
                    {
                        foundNetworkInterface = true;
                    }

                    // When a device named "AppDevice_1" appears before any "LNS Network Interface"
                    // and the "ALL" subsystem has exactly one device, the LCA device is renamed.
                    // The thisDev copy keeps the old name, so it is still listed as "AppDevice_1"
                    // until the next refresh.
                    if (thisDev.Name == "AppDevice_1" && !foundNetworkInterface)                   
                    {
                        //SOMEBODY DELETED THE LNS NETWORK INTERFACE - repair this                        
                        LcaSubsystem sub1= activeSystem.Subsystems["ALL"];                                               
                        
                        LcaAppDevices _subDevs = sub1.AppDevices;
                        if (_subDevs.Count == 1)
                        {
                            currentDevice._Name = "LNS Network Interface";                                                       
                        }
                    }

                    // The network interface is never listed, so the grid shows only application
                    // devices.
                    if (thisDev.Name != "LNS Network Interface")
                    { LonAppDevices.Add(thisDev); }                    
                }
            }


            // Setting SelectedIndex next raises SelectionChanged, which can already pick a device
            // before the saved channel and name are matched below.
            ResynchGridWithLonAppDevicesList();

            //### ADDED 10/12/2015 AUTOMATICALLY RE_SELECT ROW/DEVICE #### //
            dgDevices.SelectedIndex = sett.RememberDeviceGridIndex;
            //#### END OF ADDED PART #### //

            #region Get the last selected device within the grid

            try
            {
                if (sett.RememberDevice.Length > 0)
                {
                    // RememberDevice is "channel^name", for example "Ch1^Valve". A value without
                    // '^' makes [1] throw, and the outer catch ignores it, leaving whatever the
                    // index restore selected.
                    FindCurrentLonDeviceIndex(sett.RememberDevice.Split('^')[0], sett.RememberDevice.Split('^')[1]);
                }
                else
                {
                    if (dgDevices.Items.Count > 0)
                    {
                        try
                        {
                            // With no saved device, the grid selection is cleared, and the device
                            // buttons are disabled so that no action runs without a selection.
                            dgDevices.SelectedIndex = -1;
                        }
                        catch { }
                       
                    }

                    DisableDeviceButtons();
                }

            }
            catch (Exception ex)
            {

            }
            #endregion
        }

        /// <summary>
        /// Points the grid at the default view of LonAppDevices, sorted by Name. A List does not
        /// report its own changes, so callers run this method after they change the list.
        /// </summary>
        private void ResynchGridWithLonAppDevicesList()
        {
            // WPF returns the same default view for the same list, so sort descriptions are
            // cleared before the Name sort is added, to avoid stacking duplicates.
            cvLonAppDevices = CollectionViewSource.GetDefaultView(LonAppDevices);
            try
            {
                if (cvLonAppDevices != null)
                {
                    cvLonAppDevices.SortDescriptions.Clear();
                    cvLonAppDevices.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }

            }
            catch (Exception ex) { }
            dgDevices.ItemsSource = cvLonAppDevices;

            // Assigning Filter also makes the view re-evaluate every item against TextFilter.
            cvLonAppDevices.Filter = new Predicate<object>(TextFilter);
        }

       

        /// <summary>
        /// Channels are read again first, because GetDevices walks the channels collection that
        /// GetChannels rebuilds.
        /// </summary>
        private void btnRefreshDevices_Click(object sender, RoutedEventArgs e)
        {
            GetChannels();
            RefreshDevices();
        }

        private void RefreshDevices()
        {
            GetDevices();
        }

        /// <summary>
        /// Looks up the selected device in LCA by its channel name and device name, remembers it in
        /// settings, and opens the ucGuiMain window for it without blocking. Any exception is
        /// ignored, and the settings are saved either way.
        /// </summary>
        private void btnLaunchPlugin_Click(object sender, RoutedEventArgs e)
        {
            if (currentLonDeviceIndex < 0)
            {
                MessageBox.Show("Choose a device first");
            }
            try

            {
                LcaAppDevice device = null;
                currentChannel = (LcaChannel)channels[LonAppDevices[currentLonDeviceIndex].Channel];
                sett.RememberDevice = LonAppDevices[currentLonDeviceIndex].Channel + "^"+ LonAppDevices[currentLonDeviceIndex].Name;
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;
                device = (LcaAppDevice)devsInChannel[LonAppDevices[currentLonDeviceIndex].Name];
                ucGuiMain ucApp = new ucGuiMain();

                ucApp.initializeApp( device);

                ucApp.Show();
            }
            catch (Exception ex)
            {
            }
            sett.Save();
        }       
        

        /// <summary>
        /// Startup sequence, run once. It shows the version, checks the LonMark types, opens the
        /// network through the modal NetworkOpen dialog, loads channels and devices, then restores
        /// the window size and sets the title.
        /// </summary>
        private void Window_Loaded(object sender, EventArgs e)
        {
            if (!LoadedFirstTime)
            {
                txtVersion.Text = "v: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                // TestTypes may start the types installer and close this window when the required
                // types are missing.
                TestTypes();

                LoadedFirstTime = true;
                lstChannels.Items.Clear();

                bool quickOpen = false;
                if (sett.EnableQuickStart)
                {
                    quickOpen = true;
                    chkEnableQuickStart.IsChecked = true;
                }
                else
                {
                    quickOpen = false;
                    chkEnableQuickStart.IsChecked = false;
                }

                try
                {
                    NetworkOpen no = new NetworkOpen();
                    // The saved quick-start flag is passed to the dialog. The flags checked next
                    // are read only after ShowDialog returns.
                    no.initializeApp(quickOpen);
                    no.ShowDialog();

                    if (!foundInterfaceAndTheNetwork)
                    {
                        MessageBox.Show("Network or Interface is missing or not initialized, exiting");
                        // Close does not end this method. The flag checks below keep loading from
                        // going on once the network or the initialization has failed.
                        Close();
                    }
                }
                catch (Exception ex)
                { }

                if (!initializedOK)
                {
                    MessageBox.Show("Network Manager did not initialize properly, exiting");
                    this.Close();
                }
                

                if (foundInterfaceAndTheNetwork && initializedOK)
                {
                    try
                    {
                        
                        GetChannels();
                        GetDevices();
                    }
                    catch (Exception ex) { }
                }

                if (initializedOK)
                {

                    // Setting the size raises Window_SizeChanged, which saves these same values
                    // again.
                    this.Width = sett.WindowWidth;
                    this.Height = sett.WindowHeight;

                    this.Title = "NetworkManager net: " + currentNetwork._Name;
                }

            }
        }

        /// <summary>
        /// Asks for the type of the fixed network variable "nvoHwData_1", field "HwInput[0]", on
        /// the given device; the result is not kept.
        /// </summary>
        private void GetVarType(ILcaAppDevice device)
        {
            cCommon commonHooks = new cCommon();
            string SNVT = "nvoHwData_1";
            string field = "HwInput[0]";
            commonHooks.GetNetworkVariableType(ref device, SNVT, field);
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
        }

       
        
        /// <summary>
        /// Loads channels first if the list is empty, so that lonHook and channels exist. It then
        /// runs the modal AddDevice dialog and rebuilds the device list afterwards.
        /// </summary>
        private void btnNewDevice_Click(object sender, RoutedEventArgs e)
        {
            if (lstChannels.Items.Count < 1)
            {
                this.GetChannels();
            }

            try
            {
                AddDevice ad = new AddDevice();
                ad.initializeApp( ref currentNetwork);
                ad.appName = this.appName;
                ad.ShowDialog();
                GetDevices();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Opens the modal commissioning dialog for the selected device. It then refreshes the
        /// devices, and the saved device name reselects the same device even if its index has
        /// changed.
        /// </summary>
        private void btnCommission_Click(object sender, RoutedEventArgs e)
        {
            if (currentLonDeviceIndex < 0)
            {
                MessageBox.Show("Select a device first");
                return;
            }

            LcaAppDevice device = null;

            try
            {
                currentChannel = (LcaChannel)channels[LonAppDevices[currentLonDeviceIndex].Channel];
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;
                device = (LcaAppDevice)devsInChannel[LonAppDevices[currentLonDeviceIndex].Name];

                DeviceCommission dc = new DeviceCommission();
                LonAppDevice appD = LonAppDevices[currentLonDeviceIndex];
                dc.initializeApp(ref activeSystem, ref LCA, ref device, ref appD);
                dc.ShowDialog();

                RefreshDevices();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString()); 
            }
        }

        /// <summary>
        /// Decommissions the selected device through lonHook, which returns a message. A message
        /// starting with "Successfully" marks the cached device as not commissioned; any other
        /// result, including the empty one left when the call throws, marks it as commissioned.
        /// </summary>
        private void btnDeCommission_Click(object sender, RoutedEventArgs e)
        {
            string result = "";
            try
            {
                if (currentLonDeviceIndex < 0)
                {
                    MessageBox.Show("Select a device first");
                    return;
                }
                result = lonHook.Device_DeCommission(LonAppDevices[currentLonDeviceIndex].Channel, LonAppDevices[currentLonDeviceIndex].Name);

            }
            catch (Exception ex)
            { MessageBox.Show(ex.ToString()); }

            if (result.StartsWith("Successfully"))
            {
                LonAppDevices[currentLonDeviceIndex].HasBeenCommissioned = false;
                MessageBox.Show(result);
            }
            else
            {
                LonAppDevices[currentLonDeviceIndex].HasBeenCommissioned = true;

                MessageBox.Show(result);
            }
                // The refresh reloads HasBeenCommissioned from LCA, replacing the value set just
                // above.
                RefreshDevices();
            
        }

        /// <summary>
        /// Removes the selected device from every subsystem that holds it, by name. It then drops
        /// the device from LonAppDevices and reloads the list.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (currentLonDeviceIndex < 0)
                {
                    MessageBox.Show("Select a device first");
                    return;
                }

                LcaAppDevice device = null;

                currentChannel = (LcaChannel)channels[LonAppDevices[currentLonDeviceIndex].Channel];
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;
                device = (LcaAppDevice)devsInChannel[LonAppDevices[currentLonDeviceIndex].Name];

                LcaSubsystems subSystems = (LcaSubsystems)device.Subsystems;

                // Subsystems are indexed from 1 like the other LCA collections; the device is
                // removed from each one by name.
                for (int i = 1; i <= subSystems.Count; i++)
                {
                    LcaSubsystem currentSub = (LcaSubsystem)subSystems[i];
                    LcaAppDevices appsInSub = (LcaAppDevices)currentSub.AppDevices;
                    appsInSub.Remove(device._Name);
                }
                // After RemoveAt, currentLonDeviceIndex points at whichever device moved into that
                // slot, until RefreshDevices sets the selection again.
                LonAppDevices.RemoveAt(currentLonDeviceIndex);
                ResynchGridWithLonAppDevicesList();
                MessageBox.Show("Device removed successfully");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.ToString()); }

            RefreshDevices();
        }

        /// <summary>
        /// Turns the button blue while the request runs and restores the original brush afterwards.
        /// The helper returns "" on success and a message otherwise.
        /// </summary>
        private void btnPutOnline_Click(object sender, RoutedEventArgs e)
        {
            Brush defaultBrush = btnPutOnline.Background;
            btnPutOnline.Background = Brushes.Blue;

            try
            {
                if (currentLonDeviceIndex < 0)
                {
                    MessageBox.Show("Select a device first");
                    return;
                }

                string res = lonHook.SetDeviceStateOnline(LonAppDevices[currentLonDeviceIndex].Channel, LonAppDevices[currentLonDeviceIndex].Name);
                if(res != "")
                {
                    MessageBox.Show(res);
                }
                else
                {
                    MessageBox.Show("Device put on-line successfully");
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.ToString());
            }

            btnPutOnline.Background = defaultBrush;
        }
        
       
       

        /// <summary>
        /// With a single row, setting the index to -1 and then to 0 makes SelectionChanged fire
        /// even if that row was already selected, so the device state is read again.
        /// </summary>
        private void dgDevices_MouseEnter(object sender, MouseEventArgs e)
        {
            if (dgDevices.Items.Count == 1)
            {
                dgDevices.SelectedIndex = -1;
                dgDevices.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Finds which device a newly selected row shows. It reads the Channel and Device cell
        /// texts from the row's visual tree and matches them against LonAppDevices. The row
        /// container can be null for rows that are not shown, and then nothing is selected.
        /// </summary>
        private void dgDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            string strChannel = "";
            string strDevice = "";

            DataGridCell cell = null;

            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                DataGridRow row = (DataGridRow)dg.ItemContainerGenerator.ContainerFromItem(e.AddedItems[0]);
                if (row != null)
                {
                    System.Windows.Controls.Primitives.DataGridCellsPresenter presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(row);
                    cell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
                    if (cell != null)
                    {
                        // A text column in display mode shows its value in a TextBlock, which is
                        // why this cast works.
                        strChannel = ((TextBlock)cell.Content).Text;
                    }
                    cell = presenter.ItemContainerGenerator.ContainerFromIndex(1) as DataGridCell;
                    if (cell != null)
                    {
                        strDevice = ((TextBlock)cell.Content).Text;
                    }
                    
                    try
                    {
                        FindCurrentLonDeviceIndex(strChannel, strDevice);
                    }
                    catch (Exception ex) { }
                }
            }
        }

        /// <summary>
        /// Turns off the buttons that act on the selected device.
        /// </summary>
        private void DisableDeviceButtons()
        {
            btnCommission.IsEnabled = false;
            btnDeCommission.IsEnabled = false;
            btnCopy.IsEnabled = false;
            btnPaste.IsEnabled = false;
            btnReset.IsEnabled = false;
            btnPutOnline.IsEnabled = false;
            btnReplace.IsEnabled = false;
            btnUpgrade.IsEnabled = false;
            btnRemove.IsEnabled = false;
            btnLaunchPlugin.IsEnabled = false;
        }

        /// <summary>
        /// Searches LonAppDevices for the first entry whose channel and name both match. On a match
        /// it reads the live device state, saves the selection and grid index to settings, and
        /// enables the device buttons.
        /// </summary>
        private void FindCurrentLonDeviceIndex(string strChannel, string strDevice)
        {

            // The selection is reset first, so it stays -1 with the action buttons disabled when
            // nothing matches or the list is empty; a matching pass selects the device and returns.
            currentLonDeviceIndex = -1;
            this.Title = "NetworkManager - Ch: NO CHANNEL Dev: NO DEVICE Index: -1";
            DisableDeviceButtons();
            for (int i = 0; i < LonAppDevices.Count; i++)
            {
                if (LonAppDevices[i].Channel == strChannel && LonAppDevices[i].Name == strDevice)
                {
                    currentLonDeviceIndex = i;
                    LonAppDevices[i].State = lonHook.GetDeviceState(LonAppDevices[i].Channel, LonAppDevices[i].Name); 

                    //### ADDED 10/12/2015 - REMEMBER DEVICE GRID INDEX ####//
                    sett.RememberDeviceGridIndex = dgDevices.SelectedIndex;
                    dgDevices.Focus();
                    //#### END OF ADDED PART #### //
                    
                    sett.RememberDevice = LonAppDevices[i].Channel +"^"+ LonAppDevices[i].Name;

                    sett.Save();


                   
                    this.Title = "NetworkManager - Ch: " + strChannel + " Dev: " + strDevice + " Index: " + currentLonDeviceIndex;

                    btnCommission.IsEnabled = true;
                    btnDeCommission.IsEnabled = true;
                    btnCopy.IsEnabled = true;
                    btnPaste.IsEnabled = true;
                    // btnNewDevice is enabled here but is not in DisableDeviceButtons, so it stays
                    // enabled once any device has been selected.
                    btnNewDevice.IsEnabled = true;
                    btnReset.IsEnabled = true;
                    btnPutOnline.IsEnabled = true;
                    btnReplace.IsEnabled = true;
                    btnUpgrade.IsEnabled = true;
                    btnRemove.IsEnabled = true;
                    btnLaunchPlugin.IsEnabled = true;

                    
                    return;
                }

            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T,
        /// checking each child before its descendants; it returns null when there is none.
        /// </summary>
        private static T GetVisualChild<T>(Visual parent) where T : Visual
        {

            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;

        }

        /// <summary>
        /// Assigning the same predicate again makes the view re-run the filter with the new text.
        /// </summary>
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            cvLonAppDevices.Filter = new Predicate<object>(TextFilter);
        }
        /// <summary>
        /// Stores the selected channel names joined by '^', for example "Ch1^Ch2"; GetChannels
        /// splits them back. Changes made while GetChannels fills the list are ignored.
        /// </summary>
        private void lstChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (fillingChannels) { return; }
            sett.RememberChannel = string.Join("^", System.Linq.Enumerable.Cast<object>(lstChannels.SelectedItems));
            sett.Save();
        }

        private void dgDevices_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Same flow as btnCommission_Click, reached from the menu.
        /// </summary>
        private void mnuCommission_Click(object sender, RoutedEventArgs e)
        {
            if (currentLonDeviceIndex < 0)
            {
                MessageBox.Show("Select a device first");
                return;
            }

            LcaAppDevice device = null;
           
            try
            {
                currentChannel = (LcaChannel)channels[LonAppDevices[currentLonDeviceIndex].Channel];
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;
                device = (LcaAppDevice)devsInChannel[LonAppDevices[currentLonDeviceIndex].Name];

                DeviceCommission dc = new DeviceCommission();
                LonAppDevice appD = LonAppDevices[currentLonDeviceIndex];
                dc.initializeApp(ref activeSystem, ref LCA, ref device, ref appD);
                dc.ShowDialog();

                RefreshDevices();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Adds a Q1 device to the first selected channel through a modal dialog, then reloads the
        /// devices. With no channel selected, SelectedItem is null and the error is shown.
        /// </summary>
        private void AddQ1Device_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                currentChannel = (LcaChannel)channels[lstChannels.SelectedItem.ToString()];
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;

                AddQ1Device addQ1Device = new AddQ1Device();

                addQ1Device.initializeApp(ref activeSystem, ref currentChannel);
                addQ1Device.ShowDialog();

                RefreshDevices();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Opens the modal DeviceReplace dialog for the selected device, then reloads the devices.
        /// </summary>
        private void btnReplace_Click(object sender, RoutedEventArgs e)
        {
            if (currentLonDeviceIndex < 0)
            {
                MessageBox.Show("Select a device first");
                return;
            }

            LcaAppDevice device = null;

            try
            {
                currentChannel = (LcaChannel)channels[LonAppDevices[currentLonDeviceIndex].Channel];
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;
                device = (LcaAppDevice)devsInChannel[LonAppDevices[currentLonDeviceIndex].Name];

                DeviceReplace dc = new DeviceReplace();
                LonAppDevice appD = LonAppDevices[currentLonDeviceIndex];
                dc.initializeApp(ref activeSystem, ref LCA, ref device, ref appD);
                dc.ShowDialog();

                RefreshDevices();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Sends a reset to the selected device through LCA, with the button turned blue during the
        /// call.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            Brush defaultBrush = btnReset.Background;
            btnReset.Background = Brushes.Blue;

            if (currentLonDeviceIndex < 0)
            {
                MessageBox.Show("Select a device first");
                return;
            }

            LcaAppDevice device = null;

            try
            {
                currentChannel = (LcaChannel)channels[LonAppDevices[currentLonDeviceIndex].Channel];
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;
                device = (LcaAppDevice)devsInChannel[LonAppDevices[currentLonDeviceIndex].Name];

                device.Reset();
              
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString()); 
            }
            
            btnReset.Background = defaultBrush;

           
        }

       

        /// <summary>
        /// Saves the quick-start choice; Window_Loaded passes it to NetworkOpen on the next start.
        /// </summary>
        private void chkEnableQuickStart_Click(object sender, RoutedEventArgs e){
            if (chkEnableQuickStart.IsChecked == true)
            {
                sett.EnableQuickStart = true;
                sett.Save();
            }
            else
            {
                sett.EnableQuickStart = false;
                sett.Save();
            }
        }

        /// <summary>
        /// Same flow as btnReplace_Click, reached from the menu.
        /// </summary>
        private void mnuDeviceReplace_Click(object sender, RoutedEventArgs e)
        {
            if (currentLonDeviceIndex < 0)
            {
                MessageBox.Show("Select a device first");
                return;
            }

            LcaAppDevice device = null;

            try
            {
                currentChannel = (LcaChannel)channels[LonAppDevices[currentLonDeviceIndex].Channel];
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;
                device = (LcaAppDevice)devsInChannel[LonAppDevices[currentLonDeviceIndex].Name];

                DeviceReplace dc = new DeviceReplace();

                LonAppDevice appD = LonAppDevices[currentLonDeviceIndex];
                dc.initializeApp(ref activeSystem, ref LCA, ref device, ref appD);
                dc.ShowDialog();

                RefreshDevices();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Saves the size on every change, including each step of a drag-resize.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            sett.WindowWidth = this.Width;
            sett.WindowHeight = this.Height;
            sett.Save();
        }

        /// <summary>
        /// The browser opens only after GetDevices has seen a commissioned device that matched its
        /// program-ID checks; btnBrowse_Click opens it without this check.
        /// </summary>
        private void mnuBrowse_Click(object sender, RoutedEventArgs e)
        {
            if (foundDradaDorDevice)
            {
                Browser br = new Browser();
                br.Show();
            }
            else
            {
                MessageBox.Show("Oops, there are no commissioned devices, commission a device first");
            }
            
        }

        private void mnuAddQ1Device_Click(object sender, RoutedEventArgs e)
        {
            AddQ1Device_Click(sender, e);
        }

        /// <summary>
        /// Writes one backup file per selected row. The save dialog only supplies the folder: for
        /// example, "C:\Backups\name.qBkp" gives "C:\Backups", and each file is named
        /// automatically.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            int selN = dgDevices.SelectedItems.Count;

            if (selN <= 0)
            {
                MessageBox.Show("Select a device(devices) first");
                return;
            }

            string directory = "c:\\lonworks\\apps\\ellalix";

            Microsoft.Win32.SaveFileDialog openFileDialog = new Microsoft.Win32.SaveFileDialog();
            openFileDialog.AddExtension = true;
            openFileDialog.FileName = "name.qBkp";
            openFileDialog.DefaultExt = "qBkp";
            openFileDialog.Filter = "Q-controller Backup (*.qBkp)|*.qBkp";
            if ((bool)openFileDialog.ShowDialog())
            {
                directory = openFileDialog.FileName;
                directory = directory.Substring(0, directory.LastIndexOf("\\"));
            }
            else
            {
                return;
            }
            CustomProgressWindow cpw = null;
           

            // SelectedItems holds the LonAppDevice objects from the view, so each row carries its
            // own channel and name.
            for (int i = 0; i < selN; i++)
            {
                try
                {
                    LonAppDevice appD = (LonAppDevice)dgDevices.SelectedItems[i];
                    LcaAppDevice device = null;

                    currentChannel = (LcaChannel)channels[appD.Channel];

                    LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;

                    device = devsInChannel.get__Item(appD.Name);

                    XElement xDeviceProperties = null;

                    try
                    {
                        // The name is channel.device_Backup_ plus the local
                        // year-month-day_hour-minute-second, without zero padding, so month 3 is
                        // written as "3".
                        string x = currentChannel._Name + "." + device._Name + "_Backup_" + DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + "_" + DateTime.Now.Hour + "-" + DateTime.Now.Minute + "-" + DateTime.Now.Second;

                        if (x != null)
                        {
                            cpw = new CustomProgressWindow().Show("Gathering Values");

                            // All device properties are collected into XML through lonHook and
                            // then written as the file's text.
                            xDeviceProperties = cDevicePropertiesHandler.GetAllDeviceProperties(lonHook, x, currentChannel.Handle, device.Handle);

                            File.WriteAllText(directory + "\\" + x + ".qBkp", xDeviceProperties.ToString());
                            cpw.Close(); 
                        }
                    }
                    catch (Exception ex) {
                        if (cpw != null)
                        {
                            cpw.Close();
                        }                    
                        MessageBox.Show("Error: " + ex.ToString());
                    }
                }
                catch (Exception ex)
                { MessageBox.Show("Error: " + ex.ToString()); }
            }
        }

        /// <summary>
        /// Restores one backup file to every selected device after a confirmation. BUTTON1 is the
        /// first button, "Yes". Each device is checked against the backup's program ID, and the
        /// chosen exclusion list decides whether input network variables are written.
        /// </summary>
        private void btnPaste_Click(object sender, RoutedEventArgs e)
        {
            #region MyRegion

            int selN = dgDevices.SelectedItems.Count;

            if (selN <= 0)
            {
                MessageBox.Show("Select a device(devices) first");
                return;
            }

            CustomMessageBox cmb = new CustomMessageBox(null, System.Windows.TextAlignment.Center);

            CustomMessageBoxResult res = cmb.Show("If restore a backup, your entire device will be wiped and reset to the settings contained in the backup. Do you still want to do this?", new string[]{"Yes","No"}, "Upload Template");

            if (res == CustomMessageBoxResult.BUTTON1)
            {
            }
            else
            {
                return;
            }

            Microsoft.Win32.OpenFileDialog openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
            openFileDialog1.DefaultExt = "xml";
            openFileDialog1.Filter = "Q-controller backup (*.qBkp)|*.qBkp";


            CustomProgressWindow cpw = null;

            bool writeInput =false;
            // If the file dialog is cancelled, backupXElement stays null. The input-variable
            // question is still asked, and the loop then stops at its first device.
            bool reisSet = ((bool)openFileDialog1.ShowDialog());

            XElement backupXElement=null;
            if (reisSet)
            {
                backupXElement = XElement.Load(openFileDialog1.OpenFile());
            }
            
            #endregion

                CustomMessageBox cmbNvi = new CustomMessageBox(null, System.Windows.TextAlignment.Center);

                if (cmbNvi.Show("Do you want to write network variable input values?", new string[]{"Yes","No"}, "Upload Backup") == CustomMessageBoxResult.BUTTON1)
                {
                    writeInput = true;
                }
                else
                {
                    writeInput = false;
                }

            for (int i = 0; i < selN; i++)
            {
                try
                {
                    LonAppDevice appD=(LonAppDevice) dgDevices.SelectedItems[i];
                    
                    // Channel and device handles come from lonHook by name, and then the LCA
                    // objects are fetched by handle.
                    int chNum = lonHook.GetChannelHandleFromName(appD.Channel);
                    int devNum = lonHook.GetDeviceHandle(chNum, appD.Name);

                    LcaChannel channel = (LcaChannel)channels.ItemByHandle(chNum);
                    LcaAppDevices devsInChannel = (LcaAppDevices)channel.AppDevices;
                    WELVOBEX.cQ1Device dev= new WELVOBEX.cQ1Device(devsInChannel.ItemByHandle(devNum));
                    dev.MakeQ1Device();
                    //verify it is the correct devtype
                    if (reisSet)
                    {
                        
                        // The backup's Device element must carry the same ProgramId as the target;
                        // otherwise the exception skips this device, and the loop goes on with the
                        // next one.
                        if (backupXElement.Element("Device").Attribute("ProgramId").Value != dev.ProgramID)
                        {
                            throw new Exception("I cannot load device: " + appD.Name + ", the backup is based on a different type of device. Program IDs dont match.");
                        }
                    }
                    else{break;}
                    // The default exclusion list leaves out input network variables; answering
                    // "Yes" above switches to the list that writes them.
                    List<string> exclus=cDevicePropertiesHandler.FullDeviceExclusionsWithoutNvi;
                    if (writeInput)
                    {
                        exclus = cDevicePropertiesHandler.FullDeviceExclusionsWithNvi;
                    }
                    cpw = new CustomProgressWindow().Show("Restoring backup, please wait");
                    cDevicePropertiesHandler.SetAllDeviceProperties(lonHook, backupXElement, exclus, devNum,chNum);
                    cpw.Close();
                    // The ELLALIX_DEV_PROPERTIES extension is set to an empty string after each device
                    // has been restored.
                    lonHook.SetExtension("ELLALIX_DEV_PROPERTIES", string.Empty);
                }
                catch (Exception ex)
                {
                    // Per-device errors close any open progress window and raise an alarm window
                    // with the message, then the loop moves on.
                    if (cpw != null) { cpw.Close(); }
                    CustomAlarmWindow caw = new CustomAlarmWindow(ex.Message);
                }
            }
        }

        private void btnTestTYPES_Click(object sender, RoutedEventArgs e)
        {
            TestTypes();
        }
        /// <summary>
        /// Adds a user types folder to the LonWorks type catalog and refreshes it. It then checks
        /// STANDARD.TYP in the install folder from the registry for data version 14 or later, and
        /// may start the bundled types installer and close the window.
        /// </summary>
        private void TestTypes()
        {
            try
            {
                //Attempt to include our types which include all 
                LCADRF32Lib.LdrfCatalog ldrf = new LCADRF32Lib.LdrfCatalog();
                int hCat;
                ldrf.OpenCatalog(@"C:\LonWorks\Types\", 0x00, out hCat);
                ldrf.CatalogAddDir(hCat, @"c:\LonWorks\Types\User\Veltrona");
                ldrf.CatalogRefresh(hCat);
                ldrf.CloseCatalog(hCat);
            }
            catch (Exception ex)
            {
            }


            String installDir = (String)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\LonWorks", "LonWorks Path", null);

            if (new FileInfo(installDir + @"\types\STANDARD.TYP").Exists)
            {
                string existingTypes = File.ReadAllText(installDir + @"\types\STANDARD.TYP");

                // Points just past "data version" and the character after it. For example, in
                // "Data version 14.00" the two characters read are "14", which parses to 14 and
                // returns early.
                int verIndex = existingTypes.ToLower().IndexOf("data version") + "data version".Length + 1;

                double d;

                if (double.TryParse(existingTypes.Substring(verIndex, 2), out d) && d >= 14.0d)
                {
                    return;
                }

                // This exact-text check runs only when the parse failed or gave a value below 14.
                if (!existingTypes.Contains("Data version 14"))
                {

                    MessageBox.Show("You MUST install LonMark types version 14 prior to using the plugin. I will now close the plugin and evoke the installer.");
                    string thisDLL = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    // The length expression reduces to LastIndexOf("\"). For example,
                    // "C:\App\Z.exe" gives "C:\App\LonMarkResourceFiles1400.exe".
                    FileInfo typesFile = new FileInfo(thisDLL.Substring(0, thisDLL.Length - (thisDLL.Length - thisDLL.LastIndexOf(@"\"))) + @"\LonMarkResourceFiles1400.exe");

                    if (typesFile.Exists)
                    {
                        try
                        {
                            Process.Start(typesFile.FullName);
                        }
                        catch { }

                        try
                        {
                            this.Close();
                        }
                        catch { }
                    }
                }
            }
            else
            {
                MessageBox.Show("You MUST install LonMark types version 14 prior to using the plugin.");
            }

        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            Browser br = new Browser();
            br.Show();
            
        }

        /// <summary>
        /// Opens the modal DeviceUpgrade dialog for the selected device, then reloads the devices.
        /// </summary>
        private void btnUpgrade_Click(object sender, RoutedEventArgs e)
        {
            if (currentLonDeviceIndex < 0)
            {
                MessageBox.Show("Select a device first");
                return;
            }

            LcaAppDevice device = null;

            try
            {
                currentChannel = (LcaChannel)channels[LonAppDevices[currentLonDeviceIndex].Channel];
                LcaAppDevices devsInChannel = (LcaAppDevices)currentChannel.AppDevices;
                device = (LcaAppDevice)devsInChannel[LonAppDevices[currentLonDeviceIndex].Name];

                DeviceUpgrade du = new DeviceUpgrade();
                LonAppDevice appD = LonAppDevices[currentLonDeviceIndex];
                du.initializeApp(ref activeSystem, ref LCA, ref device, ref appD);
                du.ShowDialog();

                RefreshDevices();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
