/*
 * A WPF user control for browsing a network model and editing it through a shared cStringCommon
 * hook. Channels, devices and variables appear in a tree, and each level loads lazily the first
 * time a node is expanded or selected. Almost every handler passes the LonHook created in
 * UserControl_Loaded by ref into the model, so Loaded must run before anything else. Four
 * BackgroundWorkers take variable monitoring and connection refresh off the UI thread, and a
 * DispatcherTimer chains the monitoring passes. Binding is a selection sequence: pick a hub, check
 * compatible targets into a pending list, then commit with Bind. Other tabs manage devices,
 * channels, routers and filter strings saved in application settings.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.ComponentModel;
using com.DradaDor.Lon;
using System.Collections.ObjectModel;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for ucBrowserBinder.xaml
    /// </summary>
    public partial class ucBrowserBinder : UserControl
    {
        /// <summary>
        /// Static, and replaced by a new model on every Loaded. The tree, the Device-tab combos,
        /// the filters and the binding code all walk its Channels, and each Channels entry holds
        /// only the devices and variables loaded so far.
        /// </summary>
        public static cLnsNetwork inetNetwork; 
        /// <summary>
        /// Null until UserControl_Loaded wraps MainWindow.currentNetwork in it. Nearly every model
        /// call below receives it by ref so the model can read or write the network through it.
        /// </summary>
        private cStringCommon LonHook;
        /// <summary>
        /// Static. Only LoadDeviceDetails sets it. The Device tab buttons (online, offline, reset,
        /// wink, copy, paste) act on whichever device it last held.
        /// </summary>
        public static cLnsDevice currentDevice;
        /// <summary>
        /// UserControl_Loaded replaces both collections with the ones held in application settings.
        /// The save and F2 handlers change these collections and then save the settings again.
        /// </summary>
        public StringCollection filterVariables = new StringCollection();
        public StringCollection filterDevices = new StringCollection();
        /// <summary>
        /// Gives a four-second gap between monitoring passes. Each tick stops the timer, and only
        /// an uncancelled pass restarts it in bw_RunWorkerCompleted, so the next pass is scheduled
        /// after the previous one ends.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer tmrMonitor;
        /// <summary>
        /// Maps the channel type names shown on the Channels tab to the integer that AddChannel
        /// receives. tabChannels_Loaded fills it.
        /// </summary>
        public Dictionary<string, int> TransceiverId = new Dictionary<string, int>();
  
        #region BW
        /// <summary>
        /// bwRefreshVariables drives monitoring, bwExpandTree backs the Expand button, and the two
        /// connection workers back the Connections and Connect views. UserControl_Loaded attaches
        /// their DoWork and completion handlers once, behind handlersRegistered.
        /// </summary>
        public BackgroundWorker bwRefreshVariables = new BackgroundWorker();
        public BackgroundWorker bwExpandTree = new BackgroundWorker();
        public BackgroundWorker bwRefreshConnections = new BackgroundWorker();
        public BackgroundWorker bwRefreshConnections2 = new BackgroundWorker();
        #endregion

        /// <summary>
        /// hubVariable is the source picked in the current binding session and targetVariable is
        /// the last target checked. Each pending cLnsBinding is built from this pair.
        /// </summary>
        cLnsVariable hubVariable;
        cLnsVariable targetVariable;
        cLnsVariable currentVariable;
        /// <summary>
        /// Holds the last item picked in lstLmObjects. dgLmProps shows its ConfigProps.
        /// </summary>
        cLnsLonMarkObject selectedLmObject;
        /// <summary>
        /// Loaded can fire more than once for the same control. This flag stops the worker handlers
        /// and the class handlers from being attached again, which would make each DoWork and each
        /// Checked handler run twice.
        /// </summary>
        private bool handlersRegistered;

        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);

        /// <summary>
        /// Callers must not assign null, because Direction is read at once. The override button and
        /// text box are shown for a NetworkInput variable and collapsed for any other direction, so
        /// the Default tab offers a value write only for inputs.
        /// </summary>
        public cLnsVariable CurrentVariable
        {
            get { return currentVariable; }
            set
            {
                currentVariable = value;
                if (currentVariable.Direction == LnsNvDirection.NetworkInput)
                {
                    this.btnOverrideVariable.Visibility = Visibility.Visible;
                    this.txtOverrideValue_DefaultTab.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnOverrideVariable.Visibility = Visibility.Collapsed;
                    this.txtOverrideValue_DefaultTab.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Only builds the XAML tree. The model, LonHook, the timer and the worker handlers are set
        /// up later in UserControl_Loaded.
        /// </summary>
        public ucBrowserBinder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the control is loaded. It rebuilds the model from
        /// MainWindow.currentNetwork, so a second Loaded throws away every device and variable
        /// loaded lazily before it. It then binds the tree and the Device-tab combos, builds the
        /// monitor timer, registers handlers once, fills the info label and restores the saved
        /// filters.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            #region Instantiate
            // LonHook wraps the main window's network reference. q1GenerateInetNetwork then
            // returns the model whose Channels become the tree root and the channel combo's
            // source.
            LonHook = new cStringCommon(ref MainWindow.currentNetwork, true);
            inetNetwork = LonHook.q1GenerateInetNetwork();
            treeView1.ItemsSource = inetNetwork.Channels;
            cboSelectChannel_DeviceTab.ItemsSource = inetNetwork.Channels;
            cboSelectDeviceTemplate_DeviceTab.ItemsSource = inetNetwork.DeviceTemplates;
            
            // A fresh timer is built on every Loaded but not started here. Only
            // bw_RunWorkerCompleted starts it, after a monitoring pass.
            tmrMonitor = new DispatcherTimer();
            tmrMonitor.Interval = new TimeSpan(0, 0, 4);

            tmrMonitor.Tick += new EventHandler(tmrMonitor_Tick);

            if (!handlersRegistered)
            {
                handlersRegistered = true;
                bwRefreshVariables.DoWork += RefreshVariables;
                bwExpandTree.DoWork += ExpandTree;
                bwRefreshConnections.DoWork += new DoWorkEventHandler(RefreshConnections);
                bwRefreshConnections2.DoWork += new DoWorkEventHandler(RefreshConnections2);

                bwRefreshVariables.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                bwExpandTree.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwExpandTree_RunWorkerCompleted);
                bwRefreshConnections.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwRefreshConnections_RunWorkerCompleted);
                bwRefreshConnections2.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwRefreshConnections2_RunWorkerCompleted);

                // Class handlers fire for the Checked event of every cCheckBoxHubVariable and
                // cCheckBoxTargetVariable instance, not only those inside this control. They are
                // registered once because each extra registration adds another call for the same
                // class.
                EventManager.RegisterClassHandler(typeof(cCheckBoxHubVariable), ToggleButton.CheckedEvent, new RoutedEventHandler(chkVarHubSelected_Checked));
                EventManager.RegisterClassHandler(typeof(cCheckBoxTargetVariable), ToggleButton.CheckedEvent, new RoutedEventHandler(chkVarTargetSelected_Checked));
            }
            #endregion

            // Credit counts here come from the model at load time. treeView1_SelectedItemChanged
            // later overwrites this label with the string returned by LonHook.GetCreditInfo.
            lblInfo.Content = "Network: " + inetNetwork.NetworkName + "  |  Interface: " + inetNetwork.NetInterfaceName + "  |  SecurityLevel: " +
                inetNetwork.SecurityLevel + "  |  " + inetNetwork.creditInfoUsedCredits + " of " + inetNetwork.creditInfoLicensedCredits + " Credits";


            // A null setting, as before any filter has been saved, is replaced with an empty
            // collection. This gives the combo a source and gives the save handlers a collection
            // to add to.
            filterVariables = ZaldeTra.Properties.Settings.Default.FilterVariable;
            if (filterVariables == null) { filterVariables = new StringCollection(); }

            cboFilterVariables.ItemsSource = filterVariables;

            filterDevices = ZaldeTra.Properties.Settings.Default.FilterDevice;
            if (filterDevices == null) { filterDevices = new StringCollection(); }

            cboFilterDevices.ItemsSource = filterDevices;
        }

        private void LoadUpDevices()
        {
            MainWindow.lonHook.GetChannels();
        }

        #region TreeView Events
        /// <summary>
        /// Receives Expanded bubbling up from any TreeViewItem in the tree. The node kind is taken
        /// from the header's ToString as the text after the last dot, so this depends on the model
        /// classes printing their full type name. For example, "Some.Namespace.cLnsDevice" gives
        /// "cLnsDevice", and any other text matches no branch.
        /// </summary>
        private void treeView1_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem ti = (TreeViewItem)e.OriginalSource;
            string cn = string.Empty;
            char[] charSeparators = new char[] { '.' };

            string[] str = ti.Header.ToString().Split(charSeparators);

            string aType = str[str.Length - 1];
            if (aType == "cLnsChannel")
            {
                cLnsChannel cn_ext = (cLnsChannel)ti.Header;
                // A channel loads its devices only while its list is empty. After that, only
                // btnRefreshDevices_Click reloads them.
                if (cn_ext.Devices.Count == 0)
                {
                    cn_ext.Devices.Clear();
                    cn_ext.LoadDevices(ref LonHook);
                }
            }
            else if (aType == "cLnsDevice")
            {
                richTextBoxVariableDetail.Document = new FlowDocument(); // blank it out first. if its a device we dont need to show the details of the variable value

                this.dgCPs.ItemsSource = null; 

                  cLnsDevice cLnsDev = (cLnsDevice)ti.Header;

                  this.lblLmPropDetails.Content = "LonMark Objects of device: " + cLnsDev.DeviceName;
                  ti.IsSelected = true; // selecting this way will fire this event again!

                  // LonMark objects are fetched only when the device has none yet.
                  // treeView1_SelectedItemChanged, by contrast, fetches them on every selection.
                  if (cLnsDev.LonMarkObjects.Count < 1)
                  {
                      cLnsDev.LoadLonMarkObjects(ref LonHook);
                  }

                  this.lstLmObjects.ItemsSource = cLnsDev.LonMarkObjects;

                 LonHook.SetUNVT_RegIO(cLnsDev.DeviceHandle,cLnsDev.ChannelHandleDeviceIsOn);
                string x = cLnsDev.DeviceName;


                // Variables load lazily, and the preload checkbox decides whether their values are
                // read along with them. A list holding exactly one variable named "-1" is cleared
                // and loaded again, the same as an empty list.
                if (cLnsDev.Variables.Count == 0)
                {
                    cLnsDev.Variables.Clear();
                    cLnsDev.LoadVariables(ref LonHook, (this.chkPreLoadVariableValues.IsChecked == true));

                }

                if (cLnsDev.Variables.Count == 1)
                {
                    if (cLnsDev.Variables[0].VariableName == "-1")
                    {
                        
                        cLnsDev.Variables.Clear();
                        cLnsDev.LoadVariables(ref LonHook, (this.chkPreLoadVariableValues.IsChecked == true));
                    }

                }

                // Besides drawing the device pane, this makes the device currentDevice for the
                // Device tab buttons.
                LoadDeviceDetails(cLnsDev);
            }
            else if (aType == "cLnsVariable")
            {
                this.lstLmObjects.ItemsSource = null; // clear the lmObjects
                this.dgLmProps.ItemsSource = null;
                this.lblLmPropDetails.Content = "LonMark Objects of device: --";

                // Only what the open tab shows is reloaded: config properties on Properties, and
                // hub and target details plus the connection type on Connect or Disconnect.
                cLnsVariable myVar = (cLnsVariable)ti.Header;
                CurrentVariable = myVar;

                if (this.tabProperties.IsSelected)
                {
                    myVar.ConfigProps.Clear();
                    myVar.LoadConfigProps(ref LonHook);
                    this.dgCPs.ItemsSource = CurrentVariable.ConfigProps;
                }
                else if (this.tabConnect.IsSelected || this.tabDisConnect.IsSelected) // reload the binding details for this var
                {
                    this.FillInBindingDetails(myVar);
                    LoadCurrentBindingType();
                }
                 
                // Values are read from the network only when preloading is on and the Properties
                // or Default tab is open. Expanding a variable on any other tab leaves its value
                // as last read.
                if ((this.tabProperties.IsSelected == true || this.tabDefault.IsSelected == true) && this.chkPreLoadVariableValues.IsChecked == true)
                {
                    myVar.LoadVariableValues(ref LonHook);
                }

            }
            else if (aType == "cLnsConfigProp")
            {
               cLnsConfigProp cvp = (cLnsConfigProp)ti.Header;
               
 
            }
            
        }

        /// <summary>
        /// LoadDeviceTemplates fills the ref string, which is not read here. The returned
        /// collection replaces inetNetwork.DeviceTemplates, so any combo bound to the old
        /// collection must be rebound.
        /// </summary>
        private void LoadDeviceTemplates()
        {
            string dum = "";
            inetNetwork.DeviceTemplates = LonHook.LoadDeviceTemplates(ref dum);
        }
        #endregion

        #region Filtering
        /// <summary>
        /// Clears and reloads the variable's hub and target lists from the network, then renders
        /// them into rtxtConnectionDetails. Only the first hub entry is printed. Every target gets
        /// its own block, opened by a dashed line, and everything sits in one paragraph separated
        /// by \r\n.
        /// </summary>
        private void FillInBindingDetails(cLnsVariable myVar)
        {
            myVar.HubVariables.Clear();
            myVar.TargetVariables.Clear();

            myVar.LoadHubs(ref LonHook);
            myVar.LoadTargets(ref LonHook);
            
             {
                 FlowDocument flwDoc = new FlowDocument();

                 Paragraph pr1 = new Paragraph();

                 // With no hubs and no targets the document holds one empty paragraph, which still
                 // replaces and clears the earlier details.
                 if (myVar.HubVariables.Count > 0)
                 {
                     
                     pr1.Inlines.Add(new Bold(new Run("Hub VariableType: ")));
                     pr1.Inlines.Add(new Run(myVar.HubVariables[0].TypeName + "\r\n"));
                     
                     pr1.Inlines.Add(new Bold(new Run("Hub ProgrammaticName: ")));
                     pr1.Inlines.Add(new Run(myVar.HubVariables[0].ProgrammaticName + "\r\n"));

                     pr1.Inlines.Add(new Bold(new Run("Direction: ")));
                     // Any direction other than NetworkInput is printed as NetworkOutput.
                     string aVal = myVar.HubVariables[0].Direction == LnsNvDirection.NetworkInput ? "NetworkInput" : "NetworkOutput";
                     pr1.Inlines.Add(new Run(aVal + "\r\n"));

                     pr1.Inlines.Add(new Bold(new Run("Connection Type: ")));
                     pr1.Inlines.Add(new Run(myVar.HubVariables[0].ConnectionTypeName + "\r\n"));
    

                 }

                // Each target block lists name, programmatic name, type, device, channel,
                // direction, index and length, in that order.
                if (myVar.TargetVariables.Count > 0)
                 {
                     foreach (cLnsTargetVariable myTgt in myVar.TargetVariables)
                     {

                         pr1.Inlines.Add(new Run("--------------------------------------------------------\r\n"));
                         pr1.Inlines.Add(new Bold(new Run("Target Name: ")));
                         pr1.Inlines.Add(new Run(myTgt.TargetVariableName +"\r\n"));

                         pr1.Inlines.Add(new Bold(new Run("Target ProgrammaticName: ")));
                         pr1.Inlines.Add(new Run(myTgt.ProgrammaticName + "\r\n"));

                         pr1.Inlines.Add(new Bold(new Run("Target Type: ")));
                         pr1.Inlines.Add(new Run(myTgt.TypeName + "\r\n"));

                         pr1.Inlines.Add(new Bold(new Run("Target DeviceName: ")));
                         pr1.Inlines.Add(new Run(myTgt.DeviceName +"\r\n"));

                         pr1.Inlines.Add(new Bold(new Run("Target ChannelName: ")));
                         pr1.Inlines.Add(new Run(myTgt.ChannelName +"\r\n"));
                         
                         pr1.Inlines.Add(new Bold(new Run("Target Direction: ")));
                         string xx = myTgt.Direction == LnsNvDirection.NetworkInput ? "NetworkInput" : "NetworkOutput";
                         pr1.Inlines.Add(new Run(xx +"\r\n"));

                         pr1.Inlines.Add(new Bold(new Run("Target Index: ")));
                         pr1.Inlines.Add(new Run(myTgt.VariableIndex +"\r\n"));

                         pr1.Inlines.Add(new Bold(new Run("Target Variable Length: ")));
                         pr1.Inlines.Add(new Run(myTgt.Lenght+ "\r\n"));

                     }
                 }

                 flwDoc.Blocks.Add(pr1);
                 this.rtxtConnectionDetails.Document = flwDoc;
             }
            
        }

      

        /// <summary>
        /// Applies the combo's current text as the device filter.
        /// </summary>
        private void btnFilterDevices_Click(object sender, RoutedEventArgs e)
        {
            FilterDevices();
        }

        /// <summary>
        /// Empty text yields no terms, so FilterDevices makes every loaded device visible again.
        /// </summary>
        private void btnFilterDevicesReset_Click(object sender, RoutedEventArgs e)
        {
            cboFilterDevices.Text = "";
            FilterDevices();
        }

        /// <summary>
        /// Sets IsDeviceVisible on every loaded device in every channel. The combo text is split on
        /// commas and semicolons, and a device is visible when its name contains any term, ignoring
        /// case. For example, "ahu; VAV" shows "AHU-1" and "vav_3" and hides "Boiler". Text with no
        /// terms shows every device.
        /// </summary>
        private void FilterDevices()
        {
            try
            {
                foreach (cLnsChannel myCh in inetNetwork.Channels)
                {
                    foreach (cLnsDevice myDev in myCh.Devices)
                    {

                        char[] characters = new char[] { ',', ';' };

                        string[] tstArray = this.cboFilterDevices.Text.Split(characters, StringSplitOptions.RemoveEmptyEntries);
                        bool isVisible = false;

                        if (tstArray.Length == 0)
                        {
                            isVisible = true;
                        }
                        else
                        {

                            for (int i = 0; i < tstArray.Length; i++)
                            {
                                // Terms typed over several lines can carry carriage returns. Each
                                // term loses spaces first, then carriage returns, from both ends.
                                tstArray[i] = tstArray[i].TrimEnd(' ');
                                tstArray[i] = tstArray[i].TrimStart(' ');
                                tstArray[i] = tstArray[i].TrimEnd('\r');
                                tstArray[i] = tstArray[i].TrimStart('\r');

                            }

                            foreach (string myStr in tstArray)
                            {
                                // Both sides are lowered with ToLower, so the match is a
                                // case-insensitive substring test, and the first matching term
                                // ends the search for this device.
                                if (myDev.DeviceName.ToLower().Contains(myStr.ToLower())) { isVisible = true; break; }
                            }
                        }

                        myDev.IsDeviceVisible = isVisible;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception is shown as text instead of propagating, and devices handled
                // before it keep their new visibility.
                MessageBox.Show("Error: " + ex);
            }
        }

        /// <summary>
        /// Applies the FilterDevices rule to variable names: split on commas and semicolons, trim
        /// spaces only, substring match ignoring case. It covers every loaded variable of every
        /// loaded device, whether or not the device is currently visible. A blank filter shows
        /// every variable.
        /// </summary>
        private void FilterVariables(string temp)
        {
            try
            {

                foreach (cLnsChannel myCh in inetNetwork.Channels)
                {
                    foreach (cLnsDevice myDev in myCh.Devices)
                    {
                        foreach (cLnsVariable myVar in myDev.Variables)
                        {
                           
                                char[] characters = new char[] { ',', ';' };

                                // Outer spaces are trimmed from the whole filter before splitting,
                                // so a text of only spaces yields no terms and shows everything.
                                temp = temp.TrimEnd(' ');
                                temp = temp.TrimStart(' ');
                                string[] tstArray = temp.Split(characters, StringSplitOptions.RemoveEmptyEntries);
                                bool isVisible = false;

                                if (tstArray.Length == 0)
                                {
                                    isVisible = true;
                                }
                                else
                                {

                                    for (int i = 0; i < tstArray.Length; i++)
                                    {
                                        tstArray[i] = tstArray[i].TrimEnd(' ');
                                        tstArray[i] = tstArray[i].TrimStart(' ');
                                    }

                                    foreach (string myStr in tstArray)
                                    {
                                        if (myVar.VariableName.ToLower().Contains(myStr.ToLower())) { isVisible = true; break; }
                                    }
                                }

                                // The flag is written for every variable, so terms that match
                                // nothing hide every loaded variable.
                                myVar.IsVariableVisible = isVisible;
                            
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex);
            }
        }

        /// <summary>
        /// Filters with the text as typed. Saving to the filter list is a separate button.
        /// </summary>
        private void btnFilterVars_Click(object sender, RoutedEventArgs e)
        {
            FilterVariables(this.cboFilterVariables.Text.ToString());
        }

        /// <summary>
        /// Clearing the text before reapplying makes every loaded variable visible.
        /// </summary>
        private void btnFilterVarsReset_Click(object sender, RoutedEventArgs e)
        {
            cboFilterVariables.Text = "";
            FilterVariables(this.cboFilterVariables.Text.ToString());
        }
        #endregion

        #region BW Refresh Variables
        /// <summary>
        /// Stops the timer so it fires once per pass. bw_RunWorkerCompleted restarts it. If the
        /// Default tab is no longer open or monitoring was turned off, the box is cleared and no
        /// further pass is scheduled.
        /// </summary>
        private void tmrMonitor_Tick(object sender, EventArgs e)
        {
            tmrMonitor.Stop();
            if (tabDefault.IsSelected && this.chkMonitor.IsChecked == true) // and monitor is checked
            {
                bwRefreshVariables.RunWorkerAsync();
            }
            else
            {
                // If the box was checked, clearing it raises chkMonitor_Unchecked, which requests
                // cancellation from the worker.
                this.chkMonitor.IsChecked = false;
            }
             
        }

        /// <summary>
        /// Copies an enumerable into a typed list through Dispatcher.Invoke. The enumeration
        /// therefore runs on the UI thread that owns the bound collections, and the worker iterates
        /// its own list. Cast&lt;T&gt; throws InvalidCastException if an item is not a T.
        /// </summary>
        private List<T> SnapshotOnUiThread<T>(System.Collections.IEnumerable source)
        {
            return Dispatcher.Invoke(() => source.Cast<T>().ToList());
        }

        /// <summary>
        /// Runs on the worker thread. treeView1.Items and the UI-bound collections are copied on
        /// the UI thread before each level is enumerated, so devices or variables added or removed
        /// during a scan do not break the enumeration.
        /// </summary>
        private void RefreshVariables(object sender, DoWorkEventArgs e)
        {
             foreach (cLnsChannel myCh in SnapshotOnUiThread<cLnsChannel>(treeView1.Items))
            
             {
                 foreach (cLnsDevice myDev in SnapshotOnUiThread<cLnsDevice>(myCh.Devices))
                 {
                     // Devices and variables hidden by the filters are skipped, so the filters
                     // also narrow what monitoring reads from the network.
                     if (myDev.IsDeviceVisible)
                     {
                         foreach (cLnsVariable myVar in SnapshotOnUiThread<cLnsVariable>(myDev.Variables))
                         {
                             // Cancellation is checked before each variable. After CancelAsync the
                             // pass stops at the next variable and is marked cancelled, which
                             // keeps bw_RunWorkerCompleted from restarting the timer.
                             if (!(sender as BackgroundWorker).CancellationPending)
                             {
                                 if (myVar.IsVariableVisible)
                                 {
                                     try
                                     {
                                         // A failed read of one variable is swallowed, so the rest
                                         // of the pass continues.
                                         myVar.LoadVariableValues(ref LonHook);

                                         System.Threading.Thread.Sleep(5); // 5ms sleep, otherwise it doesnt show the connected variables status properly
                                     }
                                     catch (Exception)
                                     {
                                     }
                                 }
                             }
                             else
                             {
                                 e.Cancel = true;               
                                 return;

                             }
                         }
                     }
                 }
             }
        }

        /// <summary>
        /// Runs on the UI thread. Only an uncancelled pass restarts the timer, so unchecking
        /// monitor ends the cycle. An exception escaping DoWork outside the per-variable try does
        /// not count as cancelled and also restarts it.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                this.tmrMonitor.Start();
            }
        }

        /// <summary>
        /// Shows the tree again and expands each channel item and its whole subtree. This needs
        /// each root item's TreeViewItem container to exist, because ContainerFromItem returns null
        /// for an item without a generated container.
        /// </summary>
        private void bwExpandTree_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                lblExpanding.Visibility = Visibility.Collapsed;
                treeView1.Visibility = Visibility.Visible;

                #region New code
                for (int i = 0; i < treeView1.Items.Count; i++)
                {
                    DependencyObject dpdObj = treeView1.ItemContainerGenerator.ContainerFromItem(treeView1.Items[i]); 
                    (dpdObj as TreeViewItem).IsExpanded = true; (dpdObj as TreeViewItem).ExpandSubtree(); }

                btnExpand.Visibility = Visibility.Collapsed;
                #endregion
            }
            bwExpandTree.CancelAsync();
        }

        /// <summary>
        /// Runs on the UI thread after RefreshConnections. It rebuilds inetNetwork.Bindings from
        /// the network: each hub's targets are reloaded, each target is copied into a new
        /// cLnsVariable, and each hub and copy pair becomes a cLnsBinding. The grid appears and the
        /// loading label hides only when ConnectionHubs is non-null. Otherwise the grid stays
        /// unbound and the loading label stays shown.
        /// </summary>
        private void bwRefreshConnections_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.dgBindingsAll.ItemsSource = null;
            inetNetwork.Bindings.Clear();
            inetNetwork.GetAllBindings(ref LonHook);
           
            if (inetNetwork.ConnectionHubs != null)
            {
                
                foreach (cLnsVariable hubVar in inetNetwork.ConnectionHubs)
                {
                    hubVar.LoadTargets(ref LonHook);

                    foreach (cLnsTargetVariable targetVar in hubVar.TargetVariables)
                    {
                        // The binding is built from a fresh cLnsVariable copied from the target's
                        // fields. DeviceName and ChannelName are set after construction because
                        // the constructor does not take them.
                        cLnsVariable cv = new cLnsVariable(targetVar.TargetVariableName, targetVar.ProgrammaticName, targetVar.VariableIndex, targetVar.DeviceHandleVariableIsOn,
                            targetVar.ChannelHandleDeviceIsOn, targetVar.Direction, targetVar.TypeName, targetVar.Lenght);

                        cv.DeviceName = targetVar.DeviceName;
                        cv.ChannelName = targetVar.ChannelName;

                        cLnsBinding myC2 = new cLnsBinding(hubVar, cv, LonHook);

                        inetNetwork.Bindings.Add(myC2);
                    }
                }
                this.dgBindingsAll.ItemsSource = inetNetwork.Bindings;
                this.dgBindingsAll.Visibility = System.Windows.Visibility.Visible;
                lblLoadConnections.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Only swaps the visibility back. RefreshConnections2 has already updated the model in
        /// DoWork.
        /// </summary>
        private void bwRefreshConnections2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            this.rtxtConnectionDetails.Visibility = Visibility.Visible;
            this.lblLoadingConnections2.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Runs on the worker thread. It nulls ConnectionHubs, clears IsBound on every loaded
        /// variable, then re-reads all bindings into inetNetwork.Bindings. The completion handler
        /// clears and rebuilds the same list again on the UI thread before binding it to the grid.
        /// </summary>
        private void RefreshConnections(object sender, DoWorkEventArgs e)
        {
            inetNetwork.ConnectionHubs = null;
          

            #region Reset IsBound
                foreach (cLnsChannel myCh in inetNetwork.Channels)
                {
                    foreach (cLnsDevice myDev in myCh.Devices)
                    {
                        foreach (cLnsVariable myVar in myDev.Variables)
                        {
                            myVar.IsBound = false;

                        }
                    }
                }
                #endregion
            

            #region Re-read
            // A failure while reading is swallowed. ConnectionHubs may then still be null, and the
            // check below skips building bindings.
            try
            {
                 inetNetwork.Bindings.Clear();
                 inetNetwork.GetAllBindings(ref LonHook);
            }
            catch (Exception)
            {
            }
            #endregion

            if (inetNetwork.ConnectionHubs != null)
            {

                foreach (cLnsVariable hubVar in inetNetwork.ConnectionHubs)
                {
                    hubVar.LoadTargets(ref LonHook);

                    foreach (cLnsTargetVariable targetVar in hubVar.TargetVariables)
                    {
                        cLnsVariable cv = new cLnsVariable(targetVar.TargetVariableName, targetVar.ProgrammaticName, targetVar.VariableIndex, targetVar.DeviceHandleVariableIsOn,
                           targetVar.ChannelHandleDeviceIsOn, targetVar.Direction, targetVar.TypeName, targetVar.Lenght);

                        cv.DeviceName = targetVar.DeviceName;
                        cv.ChannelName = targetVar.ChannelName;

                        cLnsBinding myC2 = new cLnsBinding(hubVar, cv, LonHook);

                        inetNetwork.Bindings.Add(myC2);
                    }
                }
            }

        }

        /// <summary>
        /// Uses the same reset as RefreshConnections, with two differences. IsBound is cleared only
        /// on devices holding more than one variable. The re-read goes through GetAllBindings2, and
        /// no cLnsBinding entries are built here.
        /// </summary>
        private void RefreshConnections2(object sender, DoWorkEventArgs e)
        {
            inetNetwork.ConnectionHubs = null;

            #region ResetIsBound

            foreach (cLnsChannel myCh in inetNetwork.Channels)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    if (myDev.Variables.Count > 1)
                    {
                        foreach (cLnsVariable myVar in myDev.Variables)
                        {
                            myVar.IsBound = false;
                        }
                    }
                }
            }
            #endregion
            inetNetwork.GetAllBindings2(ref LonHook);
        }

        private void ExpandTree(object sender, DoWorkEventArgs e)
        {
            foreach (cLnsChannel myCh in inetNetwork.Channels)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    if (!(sender as BackgroundWorker).CancellationPending)
                    {
                        if (myDev.Variables.Count == 1)
                        {
                            if (myDev.Variables[0].VariableName == "-1")
                            {
                            }

                        }
                    }

                }
            }
        }
        #endregion

        private void dgDetailView_KeyDown(object sender, KeyEventArgs e)
        {

        }

        #region Variable Tab
        #region chkVarHubSelected_Checked
        /// <summary>
        /// Second step of a binding session, raised by the class handler whenever a hub checkbox is
        /// checked. Hub checkboxes are hidden and target checkboxes shown, the checked variable
        /// becomes hubVariable, and each loaded variable is then marked bindable or not against it.
        /// </summary>
        private void chkVarHubSelected_Checked(object sender, RoutedEventArgs e)
        {
            SetVariableHubCheckBoxVisibility(Visibility.Hidden);

            SetVariableTargetCheckBoxVisibility(Visibility.Visible);
           
            // Finds the variable whose IsVarHubSelected is set and clears the flag. If several are
            // set, the last one found becomes the hub.
            foreach (cLnsChannel myCh in this.treeView1.Items)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    foreach (cLnsVariable myVar in myDev.Variables)
                    {
                        if (myVar.IsVarHubSelected)
                        {
                            this.hubVariable = myVar;
                            myVar.IsVarHubSelected = false;
                        }
                    }
                }
            }

            int varsPossibleToConnectTo = 0;

            foreach (cLnsChannel myCh in inetNetwork.Channels)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    foreach (cLnsVariable myVar in myDev.Variables)
                    {
                        if (this.hubVariable != null)
                        {
                            // Candidates need the opposite direction plus equal TypeName and
                            // Lenght. For example, a NetworkOutput hub of type X and length 2
                            // accepts a NetworkInput of type X and length 2, but not another
                            // output or an input of length 4. The hub itself has the same
                            // direction, so it never qualifies.
                            if (myVar.Direction != hubVariable.Direction && myVar.TypeName == hubVariable.TypeName && myVar.Lenght == hubVariable.Lenght)
                            {
                                varsPossibleToConnectTo++;
                                myVar.IsOkForBinding = true;
                                myVar.IsChkSelectTargetVisibility = Visibility.Visible; // all opposite direction vars and same type become available for selection
                            }
                            else
                            {
                                myVar.IsOkForBinding = false;
                                myVar.IsChkSelectTargetVisibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
            }

            // With no candidate, the variable filter is reapplied and all selection checkboxes are
            // cleared, which ends the session. Otherwise the pending-bindings grid and the Bind
            // button appear.
            if (varsPossibleToConnectTo == 0)
            {
                FilterVariables(this.cboFilterVariables.Text.ToString());
                this.ClearBindingHubAndTargetCheckBoxes();
                MessageBox.Show("No variables found that the selected hub can be bound to. Cancel this connection and open more devices or select different hub.");
            }
            else
            {
                this.dgBindings.Visibility = Visibility.Visible;
                this.btnBind.Visibility = Visibility.Visible;
            }
        }
        #endregion

        /// <summary>
        /// Third step, raised for every target checkbox check. The checked target becomes
        /// targetVariable, its flag is cleared and its checkbox hidden, and a pending binding from
        /// hubVariable to it is queued. Nothing is queued while no hub is set.
        /// </summary>
        private void chkVarTargetSelected_Checked(object sender, RoutedEventArgs e)
        {

            foreach (cLnsChannel myCh in this.treeView1.Items)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    foreach (cLnsVariable myVar in myDev.Variables)
                    {
                        if (myVar.IsVarTargetSelected)
                        {
                            this.targetVariable = myVar;
                            myVar.IsVarTargetSelected = false;
                            myVar.IsChkSelectTargetVisibility = Visibility.Hidden; // to prevent target being the target of more than 1 connection
                        }
                    }
                }
            }

            if (hubVariable != null && targetVariable != null)
            {
                cLnsBinding myC = new cLnsBinding(hubVariable, targetVariable, LonHook);

                inetNetwork.BindingsPending.Add(myC);
            }
             // Resetting ItemsSource to null before reassigning it makes the grid rebuild its rows
             // from the collection.
             this.dgBindings.ItemsSource = null;
           this.dgBindings.ItemsSource = inetNetwork.BindingsPending;
        }
        #endregion

        /// <summary>
        /// Commits inetNetwork.BindingsPending with the chosen connection template, then ends the
        /// session. It clears the selection checkboxes, resets IsBound and IsOkForBinding on every
        /// loaded variable, and rebuilds inetNetwork.Bindings from the network on the UI thread for
        /// dgBindingsAll.
        /// </summary>
        private void btnBind_Click(object sender, RoutedEventArgs e)
        {

            string aTemplate = "";
            try
            {
                 // When no template is selected, SelectedItem is null and ToString throws. The
                 // catch turns that into a prompt, and no binding is attempted.
                 aTemplate = this.cboConnectionTemplateName.SelectedItem.ToString();

            }

            catch (Exception ex)
            {
                MessageBox.Show("Select connection template first");
                return;

            }

            try
            {
                // A failed bind shows the error and returns, leaving the pending list, the
                // selections and the flags as they were.
                inetNetwork.BindPending(ref LonHook, aTemplate);
                this.dgBindings.ItemsSource = inetNetwork.BindingsPending;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.ToString());
                return;
            }
            
            // Close the pending bindings tab 

            #region Ini
            try
            {
                this.ClearBindingHubAndTargetCheckBoxes();
                // ConnectionHubs is nulled here and read again after GetAllBindings below.
                inetNetwork.ConnectionHubs = null;

                #region Reset Bind flags
                foreach (cLnsChannel myCh in inetNetwork.Channels)
                {
                    foreach (cLnsDevice myDev in myCh.Devices)
                    {
                        foreach (cLnsVariable myVar in myDev.Variables)
                        {
                            myVar.IsBound = false;
                            myVar.IsOkForBinding = false;

                        }
                    }
                }
                #endregion
            }
            catch (Exception)
            {
            }
            #region Add binders
            try
            {
                inetNetwork.Bindings.Clear();
                inetNetwork.GetAllBindings(ref LonHook);

                // Any exception in this block, including one from a null ConnectionHubs, is
                // swallowed by the catch below. The grid then shows whatever Bindings already
                // holds.
                foreach (cLnsVariable hubVar in inetNetwork.ConnectionHubs)
                {
                    hubVar.LoadTargets(ref LonHook);

                    foreach (cLnsTargetVariable targetVar in hubVar.TargetVariables)
                    {
                        cLnsVariable cv = new cLnsVariable(targetVar.TargetVariableName, targetVar.ProgrammaticName, targetVar.VariableIndex, targetVar.DeviceHandleVariableIsOn,
                            targetVar.ChannelHandleDeviceIsOn, targetVar.Direction, targetVar.TypeName, targetVar.Lenght);

                        cv.DeviceName = targetVar.DeviceName;
                        cv.ChannelName = targetVar.ChannelName;

                        cLnsBinding myC2 = new cLnsBinding(hubVar, cv, LonHook);

                        inetNetwork.Bindings.Add(myC2);
                    }
                }
            }
            catch (Exception)
            {
            }
            
            // Resetting ItemsSource to null first makes the grid rebuild its rows from the
            // refilled collection.
            dgBindingsAll.ItemsSource = null;
            dgBindingsAll.ItemsSource = inetNetwork.Bindings;


            #endregion
            #endregion

        }

        /// <summary>
        /// Walks treeView1.Items, which reflects inetNetwork.Channels because Loaded set that as
        /// the tree's ItemsSource. Like the three helpers below, it touches only variables already
        /// loaded.
        /// </summary>
        private void SetVariableHubCheckBoxVisibility(Visibility visibility)
        {
            foreach (cLnsChannel myCh in this.treeView1.Items)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    foreach (cLnsVariable myVar in myDev.Variables)
                    {
                        myVar.IsChkSelectHubVisibility = visibility;
                    }
                }
            }
        }

        /// <summary>
        /// Sets or clears the hub choice on every loaded variable.
        /// </summary>
        private void SetVariableHubSelected(bool selected)
        {
            foreach (cLnsChannel myCh in this.treeView1.Items)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    foreach (cLnsVariable myVar in myDev.Variables)
                    {
                        myVar.IsVarHubSelected = selected;
                    }
                }
            }
        }

        /// <summary>
        /// Sets or clears the target choice on every loaded variable.
        /// </summary>
        private void SetVariableTargetSelected(bool selected)
        {
            foreach (cLnsChannel myCh in this.treeView1.Items)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    foreach (cLnsVariable myVar in myDev.Variables)
                    {
                        myVar.IsVarTargetSelected = selected;
                    }
                }
            }
        }

        /// <summary>
        /// Shows, hides or collapses the target checkbox on every loaded variable.
        /// </summary>
        private void SetVariableTargetCheckBoxVisibility(Visibility visibility)
        {
            foreach (cLnsChannel myCh in this.treeView1.Items)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    foreach (cLnsVariable myVar in myDev.Variables)
                    {
                        myVar.IsChkSelectTargetVisibility = visibility;
                    }
                }
            }
        }

        /// <summary>
        /// Cancels a half-made selection on screen by clearing both selection flags and collapsing
        /// both checkboxes on every loaded variable. hubVariable and the pending bindings are left
        /// alone. Does nothing while inetNetwork is null, as before the first Loaded.
        /// </summary>
        public void ClearBindingHubAndTargetCheckBoxes()
        {
            if (inetNetwork != null)
            {
                foreach (cLnsChannel myCh in inetNetwork.Channels)
                {
                    foreach (cLnsDevice myDev in myCh.Devices)
                    {
                        foreach (cLnsVariable myVar in myDev.Variables)
                        {
                            myVar.IsVarHubSelected = false;
                            myVar.IsVarTargetSelected = false;
                            myVar.IsChkSelectHubVisibility = Visibility.Collapsed;
                            myVar.IsChkSelectTargetVisibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }



        #region Other

        /// <summary>
        /// Adds a child node, headed with the clicked menu item's header, under the selected tree
        /// item. The cast requires treeView1.SelectedItem to be a TreeViewItem.
        /// </summary>
        private void OptionClick(object sender, RoutedEventArgs e)
        {

            TreeViewItem item = new TreeViewItem();
            TreeViewItem x = new TreeViewItem();
            MenuItem mnu = sender as MenuItem;
            

            item.Header = mnu.Header;
           
           ((TreeViewItem)treeView1.SelectedItem).Items.Add(item);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Main selection handler. Like treeView1_Expanded, it dispatches on the text after the
        /// last dot of NewValue.ToString. A device selection also reloads its LonMark objects each
        /// time, and a variable selection also fills the two detail panes and the override box.
        /// Every non-null selection ends by refreshing the credit label.
        /// </summary>
        private void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            string cn = string.Empty;
            char[] charSeparators = new char[] { '.' };
                     
            // NewValue is null when the selection is cleared, for example when the tree source
            // changes. There is nothing to show then.
            if (e.NewValue == null) { return; }
            string[] str = e.NewValue.ToString().Split(charSeparators);

            string aType = str[str.Length - 1];

            if (aType == "cLnsChannel")
            {
                cLnsChannel cn_ext = (cLnsChannel)e.NewValue;
                cn = cn_ext.ChannelName;
                if (cn_ext.Devices.Count == 0)
                {
                    cn_ext.Devices.Clear();
                    cn_ext.LoadDevices(ref LonHook);
                }
            }
            else if (aType == "cLnsDevice")
            {
                #region Device Tab on Left
                richTextBoxVariableDetail.Document = new FlowDocument();
                 cLnsDevice cLnsDev = (cLnsDevice)e.NewValue;

                this.tabControl1.SelectedItem = "Device";
               
                this.dgCPs.ItemsSource = null; // clear the config props too
              

                this.lblLmPropDetails.Content = "LonMark Objects of device: " + cLnsDev.DeviceName;

                #region lmObj
                cLnsDev.LoadLonMarkObjects(ref LonHook);

                this.lstLmObjects.ItemsSource = cLnsDev.LonMarkObjects;

                 LonHook.SetUNVT_RegIO(cLnsDev.DeviceHandle, cLnsDev.ChannelHandleDeviceIsOn);
                #endregion
                
                string x = cLnsDev.DeviceName;


                // Applies the same lazy load and "-1" reload rule as treeView1_Expanded.
                if (cLnsDev.Variables.Count == 0)
                {
                    cLnsDev.Variables.Clear();
                    cLnsDev.LoadVariables(ref LonHook, (this.chkPreLoadVariableValues.IsChecked == true));

                }

                if (cLnsDev.Variables.Count == 1)
                {
                    if (cLnsDev.Variables[0].VariableName == "-1")
                    {
                        cLnsDev.Variables.Clear();
                        cLnsDev.LoadVariables(ref LonHook, (this.chkPreLoadVariableValues.IsChecked == true));
                    }

                }

                LoadDeviceDetails(cLnsDev);
                #endregion
            }
            else if (aType == "cLnsVariable")
            {
                this.lstLmObjects.ItemsSource = null; // clear the lmObjects
                this.dgLmProps.ItemsSource = null;
                this.lblLmPropDetails.Content = "LonMark Objects of device: --";

                cLnsVariable myVar = (cLnsVariable)e.NewValue;
                CurrentVariable = myVar;

                if (this.tabProperties.IsSelected)
                {
                    myVar.ConfigProps.Clear();
                    myVar.LoadConfigProps(ref LonHook);
                    this.dgCPs.ItemsSource = CurrentVariable.ConfigProps;
                }
                else if (this.tabConnect.IsSelected || this.tabDisConnect.IsSelected) // reload the binding details for this var
                {
                    this.FillInBindingDetails(myVar);
                    LoadCurrentBindingType();
                } 


                if ((this.tabProperties.IsSelected == true || this.tabDefault.IsSelected == true) && this.chkPreLoadVariableValues.IsChecked == true)
                {
                   myVar.LoadVariableValues(ref LonHook);
                }

                #region varDetails show
                // Two panes are filled from the same variable. richTextBoxVariableDetail gets a
                // short summary inside a try, and txtVariableDetails gets the full list with type,
                // direction, index, binding state, target count and length.
                try
                {
                    FlowDocument flwDoc = new FlowDocument();

                    Paragraph pr1 = new Paragraph();

                    pr1.Inlines.Add(new Bold(new Run("Variable Value: ")));
                    pr1.Inlines.Add(new Run(myVar.VariableValue + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Variable Name: ")));
                    pr1.Inlines.Add(new Run(myVar.VariableName + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("ProgrammaticName: ")));
                    pr1.Inlines.Add(new Run(myVar.ProgrammaticName + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Device Name: ")));
                    pr1.Inlines.Add(new Run(myVar.DeviceName + "\r\n"));


                    pr1.Inlines.Add(new Bold(new Run("Channel: ")));
                    pr1.Inlines.Add(new Run(myVar.ChannelName + "\r\n"));


                    flwDoc.Blocks.Add(pr1);
                    richTextBoxVariableDetail.Document = flwDoc;
                }
                catch (Exception)
                {

                }
                #endregion

                #region OverrideTab

               // Pre-fills the override box with the current value, so Enter or the override
               // button writes that value back unless it is edited first.
               this.txtOverrideValue_DefaultTab.Text = myVar.VariableValue;
                #endregion

                #region Variable Details RTB
               
                    FlowDocument varDetails1 = new FlowDocument();

                    Paragraph p0 = new Paragraph();

                    p0.Inlines.Add(new Bold(new Run("VariableValue: ")));
                    p0.Inlines.Add(new Run(myVar.VariableValue + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("VariableName: ")));
                    p0.Inlines.Add(new Run(myVar.VariableName + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("ProgrammaticName: ")));
                    p0.Inlines.Add(new Run(myVar.ProgrammaticName + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("Type: ")));
                    p0.Inlines.Add(new Run(myVar.TypeName + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("DeviceName: ")));
                    p0.Inlines.Add(new Run(myVar.DeviceName + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("ChannelName: ")));
                    p0.Inlines.Add(new Run(myVar.ChannelName + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("Direction: ")));
                    string aVal = myVar.Direction == LnsNvDirection.NetworkInput ? "NetworkInput" : "NetworkOutput";
                    p0.Inlines.Add(new Run(aVal + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("Index: ")));
                    p0.Inlines.Add(new Run(myVar.VariableIndex + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("IsConnected: ")));
                    // IsConnected prints IsBound as set by the last connection refresh.
                    // BindingCount counts only the targets already loaded on this object by an
                    // earlier LoadTargets call.
                    p0.Inlines.Add(new Run(myVar.IsBound + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("BindingCount: ")));
                    p0.Inlines.Add(new Run(myVar.TargetVariables.Count + "\r\n"));

                    p0.Inlines.Add(new Bold(new Run("Variable Length: ")));
                    p0.Inlines.Add(new Run(myVar.Lenght + "\r\n"));

                    varDetails1.Blocks.Add(p0);

                    txtVariableDetails.Document = varDetails1;

                    #endregion
            }
            else if (aType == "cLnsConfigProp")
            {
                cLnsConfigProp myCp = (cLnsConfigProp)e.NewValue;
            
               }

            // The credit string from GetCreditInfo replaces the load-time label. If the call
            // throws, the old label stays.
            try
            {
                string m = LonHook.GetCreditInfo();

                lblInfo.Content = "Network: " + inetNetwork.NetworkName + "  |  Interface: " + inetNetwork.NetInterfaceName + " | " + m + " Credits Used";
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Filtered Views
        /// <summary>
        /// Renames the online and offline buttons after the device and renders its fields into
        /// rtxtDeviceDetails. Several lines come from live reads through LonHook: state,
        /// description, alias counts, attachment, commission, configuration and node id. If any
        /// read or template lookup throws, the new document is dropped and the previous one stays.
        /// A null device changes nothing.
        /// </summary>
        private void LoadDeviceDetails(cLnsDevice dev)
        {
            if (dev != null)
            {
                // The Device tab buttons act on the selected device even when a summary read
                // below fails.
                currentDevice = dev;
                btnPutOnline.Content = "Put " + dev.DeviceName + " Online";
                btnPutOffline.Content = "Put " + dev.DeviceName + " Offline";

                try
                {
                    FlowDocument flwDoc = new FlowDocument();

                    Paragraph pr1 = new Paragraph();

                    pr1.Inlines.Add(new Bold(new Run("Device Name: ")));
                    pr1.Inlines.Add(new Run(dev.DeviceName + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Template: ")));
                    pr1.Inlines.Add(new Run(dev.DeviceTemplate.DeviceTemplateName + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Xif Path: ")));
                    pr1.Inlines.Add(new Run(dev.DeviceTemplate.XifPath + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("NeuronID: ")));
                    pr1.Inlines.Add(new Run(dev.NeuronID + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("State: ")));
                    pr1.Inlines.Add(new Run(dev.GetDeviceState(ref LonHook) + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Description: ")));
                    pr1.Inlines.Add(new Run(dev.GetDeviceDescription(ref LonHook) + "\r\n"));


                    pr1.Inlines.Add(new Bold(new Run("Variable Count: ")));
                    pr1.Inlines.Add(new Run(dev.Variables.Count +"\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Alias Capacity: ")));
                    pr1.Inlines.Add(new Run(dev.GetAliasCapacity(ref LonHook) + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Alias Use Count: ")));
                    pr1.Inlines.Add(new Run(dev.GetAliasUseCount(ref LonHook) + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Attachment Status: ")));
                    pr1.Inlines.Add(new Run(dev.GetAttachmentStatus(ref LonHook) + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Commission Status: ")));
                    pr1.Inlines.Add(new Run(dev.GetCommissionStatus(ref LonHook) + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Configuration State: ")));
                    pr1.Inlines.Add(new Run(dev.GetConfigurationState(ref LonHook) + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Subnet ID: ")));
                    pr1.Inlines.Add(new Run(dev.SubnetID + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Node ID: ")));
                    pr1.Inlines.Add(new Run(dev.GetNodeId(ref LonHook) + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Device Handle: ")));
                    pr1.Inlines.Add(new Run(dev.DeviceHandle + "\r\n"));

                    pr1.Inlines.Add(new Bold(new Run("Channel Handle: ")));
                    pr1.Inlines.Add(new Run(dev.ChannelHandleDeviceIsOn + "\r\n"));


                 

                    flwDoc.Blocks.Add(pr1);
                    rtxtDeviceDetails.Document = flwDoc;
                   
                }
                catch (Exception)
                {
                    
                }
            }
        }
        #endregion


        /// <summary>
        /// Reloads the devices of every channel. FilterDevices runs after each channel, so the
        /// current device filter covers the newly loaded lists.
        /// </summary>
        private void btnRefreshDevices_Click(object sender, RoutedEventArgs e)
        {

            foreach(cLnsChannel ch in inetNetwork.Channels)
            {
                ch.LoadDevices(ref LonHook);
                FilterDevices();
            }
        }

        /// <summary>
        /// Reloads variables, without values, only for devices passing the device filter. The
        /// variable filter is then reapplied after each channel.
        /// </summary>
        private void btnRefreshVariables_Click(object sender, RoutedEventArgs e)
        {
            foreach (cLnsChannel myCh in inetNetwork.Channels)
            {
                foreach (cLnsDevice myDev in myCh.Devices)
                {
                    if (myDev.IsDeviceVisible)
                    {
                        myDev.LoadVariables(ref LonHook, false);
                    }
                }
                FilterVariables(this.cboFilterVariables.Text.ToString());
            }
        }

        #region Connections
        private void dgBindingsAll_MouseDown(object sender, MouseButtonEventArgs e)
        {
            string x = this.dgBindingsAll.SelectedValuePath;
        }
        #endregion

        private void chkRemoveBinding_Checked(object senser, RoutedEventArgs e)
        {
        }

        #region Tab Switching Events
        /// <summary>
        /// Starts monitoring only from the Default tab and only when no pass is running. In any
        /// other case the box is unchecked again at once. WorkerSupportsCancellation is enabled
        /// before the run so that CancelAsync in chkMonitor_Unchecked is allowed.
        /// </summary>
        private void chkMonitor_Checked(object sender, RoutedEventArgs e)
        {
            this.ClearBindingHubAndTargetCheckBoxes();

            if (tabDefault.IsSelected && chkMonitor.IsChecked == true  && !bwRefreshVariables.IsBusy) // and monitor is checked
            {
                bwRefreshVariables.WorkerSupportsCancellation = true;
                bwRefreshVariables.RunWorkerAsync();
            }
            else
            {
                this.chkMonitor.IsChecked = false;
            }
        }


        /// <summary>
        /// CancelAsync only requests a stop. The running pass notices it before its next variable.
        /// </summary>
        private void chkMonitor_Unchecked(object sender, RoutedEventArgs e)
        {
            if (chkMonitor.IsChecked == false)
            {
                bwRefreshVariables.CancelAsync();
            }
        }

        /// <summary>
        /// Clicking the Properties or Default tab abandons any binding selection in progress.
        /// </summary>
        private void tabProperties_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.ClearBindingHubAndTargetCheckBoxes();
        }

        private void tabDefault_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.ClearBindingHubAndTargetCheckBoxes();
        }
        #endregion

        /// <summary>
        /// Ignored while a refresh is running, since RunWorkerAsync on a busy worker throws. The
        /// grid stays hidden behind the loading label until the completion handler binds it.
        /// </summary>
        private void btnRefreshConnections_Click(object sender, RoutedEventArgs e)
        {
            if (this.bwRefreshConnections.IsBusy) { return; }
            this.dgBindingsAll.Visibility = System.Windows.Visibility.Collapsed;
            this.lblLoadConnections.Visibility = Visibility.Visible;
            this.ClearBindingHubAndTargetCheckBoxes();
            this.bwRefreshConnections.RunWorkerAsync();
        }

        /// <summary>
        /// Connection templates are built on the UI thread before the worker starts. The details
        /// pane stays hidden until bwRefreshConnections2_RunWorkerCompleted.
        /// </summary>
        private void btnRefreshConnections2_Click(object sender, RoutedEventArgs e)
        {
            if (this.bwRefreshConnections2.IsBusy) { return; }
            LonHook.MakeConnectionTemplates();
            this.rtxtConnectionDetails.Visibility = Visibility.Hidden;
            this.lblLoadingConnections2.Visibility = Visibility.Visible;
            this.ClearBindingHubAndTargetCheckBoxes();
            this.bwRefreshConnections2.RunWorkerAsync();
        }

        private void btnDeleteConnection_Click(object sender, RoutedEventArgs e)
        {

            // Walks up from the clicked Delete button to its row. Setting the row's cLnsBinding
            // RemoveFromConnections to true removes the connection from the network.
            for (Visual v = sender as Visual; v != null; v = VisualTreeHelper.GetParent(v) as Visual)
            {
                // Only the nearest DataGridRow ancestor is used. If its item is not a cLnsBinding,
                // the cast yields null, the exception is swallowed and nothing changes.
                if (v is DataGridRow)
                {
                    try
                    {
                        (((DataGridRow)v).Item as cLnsBinding).RemoveFromConnections = true;
                       

                    }
                    catch (Exception)
                    {

                    }
                    break;
                }
            }
           
        }



        /// <summary>
        /// Writes the text box value to the current variable, then reads its values again so the
        /// display shows what was read back.
        /// </summary>
        private void btnOverrideVariable_Click(object sender, RoutedEventArgs e)
        {
            if (LonHook != null && CurrentVariable != null)
            {
                if (this.txtOverrideValue_DefaultTab.Text != null && CurrentVariable != null)
                {
                    CurrentVariable.VariableValueWriteToDevice(this.txtOverrideValue_DefaultTab.Text);
                }
                CurrentVariable.LoadVariableValues(ref LonHook);
            }
        }

        private void tabConnect_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// First step of a binding session. It builds connection templates, clears every hub and
        /// target choice and hubVariable, shows only hub checkboxes, and loads template names into
        /// the combo. "qUnacknowledged" is preselected when the list contains it.
        /// </summary>
        private void btnStartConnectionProcess_Click(object sender, RoutedEventArgs e)
        {
            LonHook.MakeConnectionTemplates();
            SetVariableHubSelected(false);
            SetVariableTargetSelected(false);
            this.hubVariable = null;
            SetVariableHubCheckBoxVisibility(Visibility.Visible);
            SetVariableTargetCheckBoxVisibility(Visibility.Hidden);

            LoadConnectionTemplateNames(cboConnectionTemplateName);

            foreach (string myStr in this.cboConnectionTemplateName.Items)
            {
                if (myStr.ToString() == "qUnacknowledged")
                {
                    this.cboConnectionTemplateName.SelectedItem = myStr;
                    break;
                }
            }
        }

        /// <summary>
        /// Fills a combo only while it is empty, so template names are read once per combo. Errors
        /// are swallowed and the combo stays as it was.
        /// </summary>
        private void LoadConnectionTemplateNames(ComboBox comboBox)
        {
            try
            {
                if (comboBox.Items.Count < 1)
                {

                    ObservableCollection<string> templateNames = new ObservableCollection<string>();

                    templateNames = MainWindow.lonHook.GetConnectionTemplateNames();

                    comboBox.ItemsSource = templateNames;

                    
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Abandons the binding session. It clears the choices, hubVariable and the pending
        /// bindings, and resets IsBound and IsOkForBinding on every loaded variable. dgBindings
        /// must have at least one column, because Columns[0] is resized here.
        /// </summary>
        private void btnCancelConnections_Click(object sender, RoutedEventArgs e)
        {
            SetVariableHubSelected(false);
            SetVariableTargetSelected(false);
            this.hubVariable = null;
            SetVariableHubCheckBoxVisibility(Visibility.Hidden);
            SetVariableTargetCheckBoxVisibility(Visibility.Hidden);

            inetNetwork.BindingsPending.Clear();
            dgBindings.Columns[0].Width = 50;

            #region Ini
            try
            {
                this.ClearBindingHubAndTargetCheckBoxes();
                inetNetwork.ConnectionHubs= null;

                #region Reset Bind flags
                foreach (cLnsChannel myCh in inetNetwork.Channels)
                {
                    foreach (cLnsDevice myDev in myCh.Devices)
                    {
                        foreach (cLnsVariable myVar in myDev.Variables)
                        {
                            myVar.IsBound = false;
                            myVar.IsOkForBinding = false;

                        }
                    }
                }
                #endregion
            }
            catch (Exception)
            {
            }
            #endregion
        }

        #region Misc
        /// <summary>
        /// Hides the tree behind lblExpanding and runs bwExpandTree. The completion handler shows
        /// the tree again and expands it.
        /// </summary>
        private void btnExpand_Click(object sender, RoutedEventArgs e)
        {
            lblExpanding.Visibility = Visibility.Visible;
            treeView1.Visibility = Visibility.Collapsed;
            bwExpandTree.WorkerSupportsCancellation = true;
            bwExpandTree.RunWorkerAsync();
        }

        #region Commission Device

        private void CommissionDevice_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// canvas1 follows the control's Width minus 10 but only when the result exceeds
        /// canvas1.MinWidth. For example, Width 800 with MinWidth 600 gives 790, while Width 500
        /// leaves canvas1 unchanged.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double w = this.Width - 10;
            if (w > canvas1.MinWidth) { canvas1.Width= w; }
        }
     
        #endregion

        /// <summary>
        /// Expands every channel and its subtree at once on the UI thread. Like the worker
        /// completion, it needs each root container to exist.
        /// </summary>
        private void btnExpandTree_Click(object sender, RoutedEventArgs e)
        {
            #region New code
            for (int i = 0; i < treeView1.Items.Count; i++)
            {
                DependencyObject dpdObj = treeView1.ItemContainerGenerator.ContainerFromItem(treeView1.Items[i]);
                (dpdObj as TreeViewItem).IsExpanded = true; (dpdObj as TreeViewItem).ExpandSubtree();
            }

            #endregion
        }

        private void cboChangeConnectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Fills cboChangeConnectionType once, then selects the entry equal to the first hub's
        /// connection type, which is fetched again for each candidate. With no hubs,
        /// HubVariables[0] throws inside the try for every entry, nothing is selected, and the
        /// combo and its label are hidden.
        /// </summary>
        private void LoadCurrentBindingType()
        {
            LoadConnectionTemplateNames(cboChangeConnectionType);

            foreach (string myStr in this.cboChangeConnectionType.Items)
            {

                try
                {
                    CurrentVariable.HubVariables[0].GetConnectionTypeName(ref LonHook);

                    if (myStr.ToString() == this.CurrentVariable.HubVariables[0].ConnectionTypeName)
                    {

                        this.cboChangeConnectionType.SelectedItem = myStr;
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }

            if (this.CurrentVariable.HubVariables.Count > 0)
            {
                cboChangeConnectionType.Visibility = Visibility.Visible;
                lblChangeThisConnType.Visibility = Visibility.Visible;
            }
            else
            {
                cboChangeConnectionType.Visibility = Visibility.Hidden;
                lblChangeThisConnType.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Applies the chosen template to the current variable's connection, then reloads the combo
        /// selection from the network.
        /// </summary>
        private void btnChangeThisConnectionType_Click(object sender, RoutedEventArgs e)
        {
            if (cboChangeConnectionType.SelectedItem != null)
            {
                LonHook.SetConnectionTemplate(CurrentVariable, cboChangeConnectionType.SelectedItem.ToString());
                LoadCurrentBindingType();
            }
        }

        private void btnCommission_DeviceTab_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The ref string is filled by LoadSubsystems and not read here.
        /// </summary>
        private void LoadSubsystems()
        {
            string aStr = "";
            inetNetwork.Subsystems= LonHook.LoadSubsystems(ref aStr);
        }

        /// <summary>
        /// Re-reads device templates and subsystems each time the Device tab loads. Both combos are
        /// rebound because the loaders replace the model's collections.
        /// </summary>
        private void tabDevice_Loaded(object sender, RoutedEventArgs e)
        {
            LoadDeviceTemplates();
            this.cboSelectDeviceTemplate_DeviceTab.ItemsSource = inetNetwork.DeviceTemplates;

            LoadSubsystems();
            this.cboSelectSubsystem_DeviceTab.ItemsSource = inetNetwork.Subsystems;
        }

        /// <summary>
        /// Checks in order: a non-empty name without ' or , characters, then a channel, a template
        /// and a subsystem. The first failure shows its message. The device starts with handle -1
        /// and is replaced by what AddDevice returns. It joins the tree only when its channel
        /// handle is not -1, under every channel with that handle.
        /// </summary>
        private void btnAddDevice_DeviceTab_Click(object sender, RoutedEventArgs e)
        {
            if (txtNewDeviceName_DeviceTab.Text.Length > 0 && !txtNewDeviceName_DeviceTab.Text.Contains("'") && !txtNewDeviceName_DeviceTab.Text.Contains(","))
            {
            if (this.cboSelectChannel_DeviceTab.SelectedItem != null)
            {
                if (this.cboSelectDeviceTemplate_DeviceTab.SelectedItem != null)
                {
                    if (this.cboSelectSubsystem_DeviceTab.SelectedItem != null)
                    {

                        string aDevName = this.txtNewDeviceName_DeviceTab.Text.Trim();
                        cLnsChannel aCh = (cLnsChannel)this.cboSelectChannel_DeviceTab.SelectedItem;
                        cLnsDevice newDev = new cLnsDevice(aDevName, -1, aCh.ChannelHandle);
                        newDev.DeviceSubsystem = (cLnsSubsystem)this.cboSelectSubsystem_DeviceTab.SelectedItem;
                        newDev.DeviceTemplate = (cLnsDeviceTemplate)this.cboSelectDeviceTemplate_DeviceTab.SelectedItem;

                        newDev = LonHook.AddDevice(newDev);


                        if (newDev.ChannelHandleDeviceIsOn != -1)
                        {
                            foreach (cLnsChannel myCh in inetNetwork.Channels.Where(myCh => myCh.ChannelHandle == newDev.ChannelHandleDeviceIsOn))
                            {
                                myCh.Devices.Add(newDev);
                            }
                        }
                    }
                    else { MessageBox.Show("Select a Subsystem first"); return; }
                }
                else { MessageBox.Show("Select a TEMPLATE first"); return; }
            }
            else { MessageBox.Show("Select a CHANNEL first"); return; }
            }
            else { MessageBox.Show("Enter legitimate Device Name, no spaces, no special characters"); }
        }

        /// <summary>
        /// Adds the trimmed text unless it is empty or already present by exact, case-sensitive
        /// match. Settings are saved either way, and the combo is rebound so the list shows the
        /// change. For example, " fan " saves "fan", and saving "Fan" afterwards adds a second
        /// entry.
        /// </summary>
        private void btnSaveFilterVariables_Click(object sender, RoutedEventArgs e)
        {
            string newFilter = this.cboFilterVariables.Text.ToString();
            newFilter = newFilter.TrimEnd(' ');
            newFilter = newFilter.TrimStart(' ');
            bool flg = false;
            foreach (string myStr in filterVariables)
            {
                if (myStr == newFilter) { flg = true; }
            }
            if (newFilter != null && newFilter != "" && flg == false)
            {filterVariables.Add(newFilter);}


            ZaldeTra.Properties.Settings.Default.FilterVariable = filterVariables;
            ZaldeTra.Properties.Settings.Default.Save();

            cboFilterVariables.ItemsSource = null;
            cboFilterVariables.ItemsSource = filterVariables;
        }


        /// <summary>
        /// Enter applies the typed variable filter. F2 removes the entry equal to the current text
        /// and saves; if no entry matches, the list is unchanged.
        /// </summary>
        private void cboFilterVariables_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FilterVariables(this.cboFilterVariables.Text.ToString());
            }

            if (e.Key == Key.F2)
            {
                string foo = cboFilterVariables.Text;
                filterVariables.Remove(foo);
                ZaldeTra.Properties.Settings.Default.FilterVariable = filterVariables;
                ZaldeTra.Properties.Settings.Default.Save();

                cboFilterVariables.ItemsSource = null;
                cboFilterVariables.ItemsSource =filterVariables;
            }
        }

        /// <summary>
        /// Same rule as the variable filter save, for device filters.
        /// </summary>
        private void btnSaveFilterDevices_Click(object sender, RoutedEventArgs e)
        {
            string newFilter = this.cboFilterDevices.Text.ToString();
            newFilter = newFilter.TrimEnd(' ');
            newFilter = newFilter.TrimStart(' ');
            bool flg = false;
            foreach (string myStr in filterDevices)
            {
                if (myStr == newFilter) { flg = true; }
            }

            if (newFilter != null && newFilter != "" && flg == false)
            {
                filterDevices.Add(newFilter);
            }

            ZaldeTra.Properties.Settings.Default.FilterDevice = filterDevices;
            ZaldeTra.Properties.Settings.Default.Save();

            cboFilterDevices.ItemsSource = null;
            cboFilterDevices.ItemsSource = filterDevices;
        }

        /// <summary>
        /// Enter applies the typed device filter. F2 removes the entry equal to the current text
        /// and saves the list.
        /// </summary>
        private void cboFilterDevices_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FilterDevices();
            }

            if (e.Key == Key.F2)
            {
                string foo = cboFilterDevices.Text;
                filterDevices.Remove(foo);
                ZaldeTra.Properties.Settings.Default.FilterDevice = filterDevices;
                ZaldeTra.Properties.Settings.Default.Save();

                cboFilterDevices.ItemsSource = null;
                cboFilterDevices.ItemsSource = filterDevices;
            }
        }

        private void tabLmObjects_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void dgLmProps_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Takes the first newly selected LonMark object and loads its config properties into
        /// dgLmProps. When the list is cleared, AddedItems is empty, the index throws inside the
        /// try, and the grid is bound to the previously selected object's properties.
        /// </summary>
        private void lstLmObjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                selectedLmObject = (cLnsLonMarkObject)e.AddedItems[0];
                selectedLmObject.LoadConfigProps(ref LonHook);
            }
            catch (Exception) { }
            dgLmProps.ItemsSource = selectedLmObject.ConfigProps;
            dgLmProps.CanUserResizeColumns = true;
            dgLmProps.CanUserSortColumns = true;

        }

        /// <summary>
        /// Enter does what the override button does: write the text, then read the variable back.
        /// </summary>
        private void txtOverrideValue_DefaultTab_KeyDown(object sender, KeyEventArgs e)
        {
            if (LonHook != null && CurrentVariable != null && e.Key == Key.Return)
            {
                if (this.txtOverrideValue_DefaultTab.Text != null && CurrentVariable != null)
                {
                    CurrentVariable.VariableValueWriteToDevice(this.txtOverrideValue_DefaultTab.Text);
                }
                CurrentVariable.LoadVariableValues(ref LonHook);
            }
        }

        /// <summary>
        /// The details pane is redrawn afterwards so its State line is read again.
        /// LoadDeviceDetails ignores a null device.
        /// </summary>
        private void btnPutOnline_Click(object sender, RoutedEventArgs e)
        {
            if (currentDevice != null)
            {
                currentDevice.PutOnline(ref LonHook);
           }

            this.LoadDeviceDetails(currentDevice);
        }

        private void btnPutOffline_Click(object sender, RoutedEventArgs e)
        {
            if (currentDevice != null)
            {
                currentDevice.PutOffline(ref LonHook);
            }

            this.LoadDeviceDetails(currentDevice);
        }

        private void btnRefreshDeviceInfo_Device_Click(object sender, RoutedEventArgs e)
        {
            this.LoadDeviceDetails(currentDevice);
        }

        /// <summary>
        /// This and the wink, copy and paste actions below do nothing until a device has been
        /// selected.
        /// </summary>
        private void btnReset_Device_Click(object sender, RoutedEventArgs e)
        {
            if (currentDevice != null)
            {
                currentDevice.Reset(ref LonHook);
            }
        }

        private void btnWink_Device_Click(object sender, RoutedEventArgs e)
        {
            if (currentDevice != null)
            {
                currentDevice.Wink(ref LonHook);
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (currentDevice != null)
            {
                currentDevice.DeviceCopyToTemplate(ref LonHook);
            }
        }

        private void btnPaste_Click(object sender, RoutedEventArgs e)
        {
            if (currentDevice != null)
            {
                currentDevice.DevicePasteFromTemplate(ref LonHook);
            }
        }

        /// <summary>
        /// Indexer assignments overwrite existing keys, so loading the tab again does not throw on
        /// duplicates. The first type is preselected, and the channel list is read again each time.
        /// </summary>
        private void tabChannels_Loaded(object sender, RoutedEventArgs e)
        {
            this.TransceiverId["TP_FT_10"] = 4;
            this.TransceiverId["TP_XF_1250"] = 3;
            this.TransceiverId["IP_10L"] = 25;
            this.TransceiverId["IP_10W"] = 26;
            lstChannelTypes_Channels.ItemsSource = TransceiverId.Keys;
            lstChannelTypes_Channels.SelectedIndex = 0;
            lstChannels_Channels.ItemsSource = LonHook.GetChannels("");
        }

        /// <summary>
        /// The starting 4 is overwritten by the lookup of the selected type name, so a type must be
        /// selected; tabChannels_Loaded selects the first one. Names need at least two characters,
        /// and the channel list is reloaded after a successful add.
        /// </summary>
        private void btnAddChannel_channels_Click(object sender, RoutedEventArgs e)
        {
            int transceiverId = 4;// tpft10
            string channelName = txtChannelName_Channels.Text;

            transceiverId = TransceiverId[lstChannelTypes_Channels.SelectedValue.ToString()];
            
            if (channelName.Length > 1)
            {
                try
                {
                    LonHook.AddChannel(channelName, transceiverId);

                        lstChannels_Channels.ItemsSource = LonHook.GetChannels("");

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error: " + ex.ToString());
                }
            }
            else { MessageBox.Show("Type in Channel Name"); }
        }

        private void tabRouters_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeRoutersPage();
        }

        /// <summary>
        /// Both channel lists share one source and both start on the first entry, so
        /// btnAddRouter_Routers_Click refuses until one side is moved. Subsystems arrive as one
        /// '^'-separated string, and "ALL" and "Discovered" are left out of both lists; "A^ALL^B"
        /// gives A and B.
        /// </summary>
        private void InitializeRoutersPage()
        {
            lstChannelNearSide_Routers.ItemsSource = LonHook.GetChannels("");
            lstChannelFarSide_Routers.ItemsSource = lstChannelNearSide_Routers.ItemsSource;
            lstChannelFarSide_Routers.SelectedIndex = 0;
            lstChannelNearSide_Routers.SelectedIndex = 0;
            // from enum, but will be a choice of repeater, bridge and router
            lstRouterType_Routers.Items.Clear();
            lstRouterType_Routers.Items.Add("ConfiguredRouter_0"); // in the form of enums
            lstRouterType_Routers.Items.Add("LearningRouter_1");
            lstRouterType_Routers.Items.Add("Repeater_2");
            lstRouterType_Routers.Items.Add("Bridge_3");
            lstRouterType_Routers.Items.Add("PermanentRepeater_4");
            lstRouterType_Routers.Items.Add("PermanentBridge_5");

            lstRouterType_Routers.SelectedIndex = 0;

            string subsystems = LonHook.GetSubsystems();
            lstSubsystem_Routers.Items.Clear();
            lstSubSystems2_Routers.Items.Clear();

            string[] array = subsystems.Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in array)
            {
                if (item != "ALL" & item != "Discovered")
                {
                    this.lstSubsystem_Routers.Items.Add(item);
                    this.lstSubSystems2_Routers.Items.Add(item);
                }
            }

            if (lstSubsystem_Routers.Items.Count > 0)
            {
                lstSubsystem_Routers.SelectedIndex = 0;
            }

            if (lstSubSystems2_Routers.Items.Count > 0)
            {
                lstSubSystems2_Routers.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Near and far sides are compared by index, and since both lists show the same channels,
        /// equal indexes mean the same channel. After adding, the router list is reloaded for the
        /// subsystem chosen in the second list, which can differ from the subsystem the router was
        /// added to.
        /// </summary>
        private void btnAddRouter_Routers_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtRouterName_Routers.Text != "")
            {
                if (this.lstChannelNearSide_Routers.SelectedIndex != this.lstChannelFarSide_Routers.SelectedIndex)
                {
                    try
                    {

                        if (this.lstChannelNearSide_Routers.SelectedItem == null)
                        {
                            MessageBox.Show("Select Near Side Channel");
                            return;
                        }

                        if (this.lstChannelFarSide_Routers.SelectedItem == null)
                        {
                            MessageBox.Show("Select Far Side Channel");
                            return;
                        }

                        if (this.lstRouterType_Routers.SelectedItem == null)
                        {
                            MessageBox.Show("Select Router Type");
                            return;
                        }

                        if (this.lstSubsystem_Routers.SelectedItem == null)
                        {
                            MessageBox.Show("Select SubSystem");
                            return;
                        }

                        string ncs = this.lstChannelNearSide_Routers.SelectedItem.ToString();
                        string fcs = this.lstChannelFarSide_Routers.SelectedItem.ToString();

                        LonHook.AddRouter(this.txtRouterName_Routers.Text, ncs, fcs, this.lstRouterType_Routers.SelectedItem.ToString(), this.lstSubsystem_Routers.SelectedItem.ToString());

                        // now reload route combo box
                        this.lstRouters2_Routers.ItemsSource = null;
                        this.lstRouters2_Routers.ItemsSource = LonHook.GetRouters(this.lstSubSystems2_Routers.SelectedItem.ToString());
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error: " + ex.ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Choose far side channel that is different from the near side channel");
                    return;
                }
            }
            else { MessageBox.Show("Enter router's name first"); }
        }

        /// <summary>
        /// Loads the routers of the newly chosen subsystem into the router list.
        /// </summary>
        private void lstSubSystems2_Routers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lstSubSystems2_Routers.SelectedItem != null)
            {
                this.lstRouters2_Routers.ItemsSource = LonHook.GetRouters(this.lstSubSystems2_Routers.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// The router list is reloaded before the result is reported. A result of "0" counts as
        /// success, and any other string is shown as returned.
        /// </summary>
        private void btnRemoveRouter_Routers_Click(object sender, RoutedEventArgs e)
        {
            string selRoute = "";

            if (lstRouters2_Routers.SelectedItem == null)
            {
                MessageBox.Show("Select the router to remove from the list box first");
            }
            else
            {
                selRoute = lstRouters2_Routers.SelectedItem.ToString();
            }

            if (selRoute != "")
            {
                string msg = "";
                msg = LonHook.RouterRemove(lstSubSystems2_Routers.SelectedItem.ToString(), selRoute);

                this.lstRouters2_Routers.ItemsSource = null;
                this.lstRouters2_Routers.ItemsSource = LonHook.GetRouters(this.lstSubSystems2_Routers.SelectedItem.ToString());
                if (msg == "0")
                {
                    MessageBox.Show("Successfully removed the router");
                }
                else
                {
                    MessageBox.Show(msg);
                }

            }
        }

        /// <summary>
        /// Needs both a router and a subsystem selected. It then opens the RouterCommission dialog
        /// modally for them.
        /// </summary>
        private void btnCommissionRouter_Routers_Click(object sender, RoutedEventArgs e)
        {
            if (lstRouters2_Routers.SelectedItem == null || lstSubSystems2_Routers.SelectedItem == null)
            {
                MessageBox.Show("Select a device first"); return;
            }

            try
            {
                RouterCommission w = new RouterCommission();
                w.initializeApp(lstRouters2_Routers.SelectedItem.ToString(), lstSubSystems2_Routers.SelectedItem.ToString());
                w.ShowDialog();
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
        }

        /// <summary>
        /// A result of "0" counts as success, and any other string is shown as returned. No router
        /// list reload follows.
        /// </summary>
        private void btnDeCommissionRouter_Routers_Click(object sender, RoutedEventArgs e)
        {

            string selRoute = "";
            if (lstRouters2_Routers.SelectedItem == null || lstSubSystems2_Routers.SelectedItem == null)
            {
                MessageBox.Show("Select the router to remove from the list box first");
            }
            else
            {
                selRoute = lstRouters2_Routers.SelectedItem.ToString();
            }

            if (selRoute != "")
            {
                string msg = "";
                msg = LonHook.RouterDeCommission(lstSubSystems2_Routers.SelectedItem.ToString(), selRoute);

                if (msg == "0")
                {
                    MessageBox.Show("Successfully DeCommissioned the router");
                }
                else
                {
                    MessageBox.Show(msg);
                }

            }

        }

        /// <summary>
        /// Same reporting rule as the remove and decommission handlers: "0" means success, and
        /// anything else is shown as returned.
        /// </summary>
        private void btnResetRouter_Routers_Click(object sender, RoutedEventArgs e)
        {
            string selRoute = "";

            if (lstRouters2_Routers.SelectedItem == null || lstSubSystems2_Routers.SelectedItem == null)
            {
                MessageBox.Show("Select a router first");
            }
            else
            {
                selRoute = lstRouters2_Routers.SelectedItem.ToString();
            }

            if (selRoute != "")
            {
                string msg = "";
                msg = LonHook.RouterReset(lstSubSystems2_Routers.SelectedItem.ToString(), selRoute);

                if (msg == "0")
                {
                    MessageBox.Show("Router reset was succesfull");
                }

                else
                {
                    MessageBox.Show(msg);
                }
            }
        }

        /// <summary>
        /// A non-empty result is shown as a message. The channel list is reloaded whether or not
        /// the removal went through.
        /// </summary>
        private void btnRemoveChannel_channels_Click(object sender, RoutedEventArgs e)
        {
            if (lstChannels_Channels.SelectedItem == null) { MessageBox.Show("Select a Channel"); return; }

            string chName = lstChannels_Channels.SelectedItem.ToString();

            if (chName.Length > 1)
            {
                string msg = LonHook.ChannelRemove(chName);

                if (msg != ""){
                    MessageBox.Show(msg);
                  }
            }
            
            lstChannels_Channels.ItemsSource = LonHook.GetChannels("");

        }

        /// <summary>
        /// Fetches details for the selected router into rtxtRouterDetails. When the selection is
        /// cleared, SelectedItem is null, the exception is swallowed, and the old document stays.
        /// </summary>
        private void lstRouters2_Routers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            try
            {
                FlowDocument flwDoc = new FlowDocument();
                flwDoc = LonHook.GetRouterDetails(lstRouters2_Routers.SelectedItem.ToString());
                this.rtxtRouterDetails.Document = flwDoc;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Rebuilds the Routers tab lists and resets each selection to the first entry.
        /// </summary>
        private void btnRefreshChannels_Click(object sender, RoutedEventArgs e)
        {
            InitializeRoutersPage();
        }

        /// <summary>
        /// Re-fetches the same router details on double-click.
        /// </summary>
        private void lstRouters2_Routers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FlowDocument flwDoc = new FlowDocument();
                flwDoc = LonHook.GetRouterDetails(lstRouters2_Routers.SelectedItem.ToString());
                this.rtxtRouterDetails.Document = flwDoc;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs on mouse-down over the Connect tab, so every click there starts a refresh. A
        /// click while a refresh is still running is ignored.
        /// </summary>
        private void tabConnect_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Performs the same steps as btnRefreshConnections2_Click.
            if (this.bwRefreshConnections2.IsBusy) { return; }
            LonHook.MakeConnectionTemplates();
            this.rtxtConnectionDetails.Visibility = Visibility.Hidden;
            this.lblLoadingConnections2.Visibility = Visibility.Visible;
            this.ClearBindingHubAndTargetCheckBoxes();
            this.bwRefreshConnections2.RunWorkerAsync();
        }
    }
}
