/*
 * Lets a user manage which branch air compressor devices report to one station of a master air
 * compressor widget. It lists the bound branches with their polled branch info and offers unbound
 * branches for binding. On load it takes the station's updater and the active Q1 device, builds
 * the bound list from the updater's managed branches, resolves the index of the nvoBranchInfo
 * variable and starts polling. A timer fires every eight seconds and starts a background worker
 * that reads each bound branch's nvoBranchInfo value into its row. The add, remove and search
 * buttons stop polling, show a busy message and queue their network work on the dispatcher at idle
 * priority, and each of those routines ends in DoneRunningLong, which re-enables the control and
 * restarts polling.
 */
using com.DradaDor.Lon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using WELVOBEX;
namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.AirCompressor
{
    public partial class ucAirCompMasterToBranchConfig : UserControl
    {
        ////Our personal classes
        #region personal classes
        class UnBoundZones : ObservableCollection<UnBoundZoneInformation>
        {
            public UnBoundZones()
            {
            }
        }

        //The info about the unbound system zones as well as their datacontext
        class UnBoundZoneInformation : INotifyPropertyChanged
        {
            //A value to store our datacontext (bad I know)
            public object sourceVariable;

            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChange(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            //Our guts, I put these last in the class so I could store our datacontext object
            public string DeviceName { get; set; }
            public int DeviceHandle { get; set; }
            public string ChannelName { get; set; }
            public int ChannelHandle { get; set; }
        }

        //Bound, We have to wait to sort upon load
        class BoundZones : ObservableCollection<BoundZoneInformation>
        {
            /// <summary>
            /// Wraps each managed compressor device in a row entry. VariableIndex is left at -1
            /// here and is filled in by the caller from RmInfoIndx.
            /// </summary>
            public BoundZones(ObservableCollection<cLnsDevice> compressors)
            {
                foreach (cLnsDevice ldc in compressors)
                {
                    this.Add(new BoundZoneInformation() { Device = ldc });
                }

                this.OrderBy(x => x.Device.DeviceName);
            }
        }

        //The info about the bound system zones as well as their datacontext
        class BoundZoneInformation : INotifyPropertyChanged
        {
            /// <summary>
            /// The bound branch device. DeviceName and the polling worker both read from it, so it
            /// must be set before the entry is displayed or polled.
            /// </summary>
            public cLnsDevice Device;

            private UNVTAirCompInfo _Val;

            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChange(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            /// <summary>
            /// Index of nvoBranchInfo on this device, which bw_DoWork uses to read the value. It
            /// stays -1 until it is assigned from RmInfoIndx.
            /// </summary>
            public short VariableIndex = -1;
            //Our guts, I put these last in the class so I could store our datacontext object
            public string DeviceName
            {
                get { return Device.DeviceName; }
            }

            /// <summary>
            /// Set from the worker thread on each poll. Raising DeviceName as well as VariableValue
            /// makes the grid refresh both columns of the row.
            /// </summary>
            public UNVTAirCompInfo VariableValue
            {
                get
                {
                    return _Val;
                }
                set
                {
                    _Val = value;
                    OnPropertyChange("VariableValue");
                    OnPropertyChange("DeviceName");
                }
            }
        }
        #endregion
        /// <summary>
        /// Runs one polling pass over Zones each time it starts. It is started only through
        /// bwTimer_Elapsed.
        /// </summary>
        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Fires every 8000 ms on a thread pool thread while enabled. It stays off until the first
        /// pass completes or DoneRunningLong turns it on.
        /// </summary>
        System.Timers.Timer bwTimer = new System.Timers.Timer(8000);
        private BoundZones Zones;
        /// <summary>
        /// Cached index of the nvoBranchInfo variable. A value of -1 means it has not been found
        /// yet; see RmInfoIndx.
        /// </summary>
        short _RmInfoIndx = -1;
        /// <summary>
        /// Devices offered for binding. GetThePotentialChildren replaces the whole list and the
        /// grid shows it sorted by name, while GetItemIndex and AddAZone index this unsorted list.
        /// </summary>
        UnBoundZones UbZones = new UnBoundZones();
        /// <summary>
        /// Name of the connection template that MakeBindingTemplate checks for and that BindPending
        /// uses for new bindings.
        /// </summary>
        string bindingTypeName = "qUnacknowledged";
        /// <summary>
        /// Set in UserControl_Loaded. Every network call here goes through its LnsStringCommon, so
        /// nothing may run before Loaded.
        /// </summary>
        private WELVOBEX.cQ1Device device;

        /// <summary>
        /// Selects the station in the master updater's AirStationList. It must be set before the
        /// control loads.
        /// </summary>
        public int StationIndex;

        //This background worker will poll the values
        private void bwTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A start is skipped while a pass is still running, so passes never overlap. The calls
            // from Loaded and DoneRunningLong pass null arguments, which are not used.
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
            }
        }
        private AirCompressorStationWidgetV2Updater updater;
        /// <summary>
        /// Disables the timer and asks a running pass to stop. The pass checks CancellationPending
        /// once per zone, so one read may still finish.
        /// </summary>
        private void StopUpdates() { bwTimer.Enabled = false; bw.CancelAsync(); }//This will stop them from happening

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled pass leaves the timer off, so polling stays stopped until
            // DoneRunningLong re-enables it. A completed pass turns the timer back on.
            if (!e.Cancelled)
            {
                bwTimer.Enabled = true;
            }
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            ((BackgroundWorker)sender).WorkerSupportsCancellation = true;
            // Any exception ends the pass silently. The pass then counts as completed rather than
            // cancelled, so the timer is re-enabled for the next try.
            try
            {
                // Iterates a snapshot of Zones, so additions or removals on the UI thread do not
                // disturb the loop. Each read uses the zone's VariableIndex, device handle and
                // channel handle, and the returned string is parsed into a UNVTAirCompInfo.
                foreach (BoundZoneInformation info in Zones.ToList<BoundZoneInformation>())
                {
                    if (!((BackgroundWorker)sender).CancellationPending)
                    {
                        string test = device.LnsStringCommon.GetVariableValueByIndex(info.VariableIndex, info.Device.DeviceHandle, info.Device.ChannelHandleDeviceIsOn);
                        info.VariableValue = new UNVTAirCompInfo(test);
                    }
                    else
                    {
                        // Once cancellation is requested, the remaining zones are skipped and the
                        // pass reports Cancelled, which keeps the timer off.
                        e.Cancel = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Finds the nvoBranchInfo index on first use by loading each bound device's variables in
        /// turn until one has it, then caches the index and assigns it to that device's entry. The
        /// same index is then handed to every other zone. If Zones is empty or no device has the
        /// variable, it stays -1 and the search repeats on the next access.
        /// </summary>
        private short RmInfoIndx
        {
            get
            {
                if (_RmInfoIndx < 0)
                {
                    foreach (BoundZoneInformation info in Zones.ToList<BoundZoneInformation>())
                    {
                        info.Device.LoadVariables(ref device.LnsStringCommon, false);
                        foreach (cLnsVariable var in info.Device.Variables.ToList<cLnsVariable>())
                        {
                            // Found it! . . . the index of the cLnsVariable  named "nvoBranchInfo"

                            if (var.ProgrammaticName == "nvoBranchInfo")
                            {
                                info.VariableIndex = _RmInfoIndx = (short)var.VariableIndex;

                                return _RmInfoIndx;
                            }
                        }
                    }
                }
                return _RmInfoIndx;
            }
        }

        #region Init

        /// <summary>
        /// The timer starts disabled, so polling begins only when the control loads.
        /// </summary>
        public ucAirCompMasterToBranchConfig()
        {
            //Main init
            InitializeComponent();

            //setup the bw and timer
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bwTimer.Elapsed += new System.Timers.ElapsedEventHandler(bwTimer_Elapsed);
            bwTimer.Enabled = false;
        }

        /// <summary>
        /// Hooks the window's Closing event to stop polling, picks the station updater by
        /// StationIndex and builds Zones from its managed branches. The first access to RmInfoIndx
        /// in the loop does the variable search, and later iterations reuse the cached index.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Find the parent window, add an "on close" event
            Window.GetWindow(this).Closing += new System.ComponentModel.CancelEventHandler(ucChildZoneConfig_Closing);

            updater = (new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as AirCompressorMasterWidgetV2Updater).AirStationList[StationIndex];
            //Set our varibables
            device = new WELVOBEX.cCommon().GetActiveQ1Device(this);

            //Go get the list of already bound zones
            this.Zones = new BoundZones(updater.ManagedBranches);
            foreach (ucAirCompMasterToBranchConfig.BoundZoneInformation info in Zones.ToList<ucAirCompMasterToBranchConfig.BoundZoneInformation>())
            {
                info.VariableIndex = RmInfoIndx;
            }
            //Set the grids datacontext
            dgBoundZones.DataContext = Zones;


            //Start the update timer
            bwTimer_Elapsed(null, null);
        }
        #endregion

        #region "Button Events"
        /// <summary>
        /// The row index is read before the control is disabled. The removal is queued at
        /// ContextIdle so the busy message can render before the blocking network work runs on the
        /// UI thread.
        /// </summary>
        private void Remove_Button_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = GetItemIndex(sender);
            StopUpdates();
            RunLong("Removing the compressor, this may take a moment.");

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                RemoveAZone(rowIndex);
            }), DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Follows the same pattern as removal: capture the row, stop polling, show the busy
        /// message, then bind at idle priority.
        /// </summary>
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = GetItemIndex(sender);
            StopUpdates();
            RunLong("Adding the compressor, this may take a moment.");

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                AddAZone(rowIndex);
            }), DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Rebuilds the unbound list. It captures no row because it works on the whole network.
        /// </summary>
        private void Get_Zones_Button_Click(object sender, RoutedEventArgs e)
        {
            RunLong("Finding all the devices that fit the bill. This could take a bit.");

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                GetThePotentialChildren();

            }), DispatcherPriority.ContextIdle);
        }
        #endregion
        /// <summary>
        /// Stops polling when the hosting window starts closing.
        /// </summary>
        void ucChildZoneConfig_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            StopUpdates();
            bwTimer.Enabled = false;
        }

        //Will get the clicked item index 
        private int GetItemIndex(Object sender)
        {
            // Walks up the visual tree from the clicked button to its DataGridRow, then finds the
            // row's item by device name in Zones or UbZones. Matching by name rather than by
            // position keeps the index right even though the unbound grid shows a sorted view. The
            // first entry with that name wins, and -1 is returned if no row is found.
            Visual target = sender as Visual;

            while (target != null)
            {
                if (target is DataGridRow)
                {

                    var item = ((DataGridRow)target).Item;
                    // Any item that is not a BoundZoneInformation is treated as an unbound row.
                    if(item.GetType() == typeof(BoundZoneInformation))
                    {
                        BoundZoneInformation bzi = item as BoundZoneInformation;
                        for (int i = 0; i < Zones.Count; i++)
                        {
                            BoundZoneInformation z = Zones[i];
                            if (bzi.Device.DeviceName == z.Device.DeviceName)
                            {
                                return i;
                            }
                        }
                    }
                    else
                    {
                        UnBoundZoneInformation ubzi = item as UnBoundZoneInformation;
                        for (int i = 0; i < UbZones.Count; i++)
                        {
                            UnBoundZoneInformation z = UbZones[i];
                            if (ubzi.DeviceName == z.DeviceName)
                            {
                                return i;
                            }
                        }
                    }
                }

                target = VisualTreeHelper.GetParent(target) as Visual;
            }
            return -1;
        }

        private void AddAZone(int itemIndex)
        {
            // Binds the chosen unbound device to the station's branch hub variable on the UI
            // thread. It ends with DoneRunningLong, including after the limit check and after any
            // caught exception. An index of -1 makes ElementAt throw, which lands in the catch.
            try
            {
                //Don't let them add more children if we are already full
                if (Zones.Count >= 5)
                {
                    // At most five branches may be bound. For example, with five rows already
                    // bound the add is refused and nothing changes.
                    MessageBox.Show("Maximum amount of zones are already bound.");
                    DoneRunningLong();
                    return;
                }

                #region "bind"
                UnBoundZoneInformation child = UbZones.ElementAt(itemIndex);
                cLnsDevice ldc = new cLnsDevice(child.DeviceName, child.DeviceHandle, child.ChannelHandle);
                ObservableCollection<cLnsBinding> bindings = new ObservableCollection<cLnsBinding>();

                if (ldc != null)
                {
                    // The single binding runs from the hub variable on this Q1 device, named by
                    // the updater, to the new device's nvoBranchInfo output.
                    bindings.Add(new cLnsBinding(device.LnsStringCommon.GetNetworkVariable(updater.BranchHubVariableName), GetNetworkVariable(ldc, "nvoBranchInfo"), device.LnsStringCommon));

                    if (MakeBindingTemplate(bindingTypeName))
                    {
                        // BindPending returns the binding list with error text for each binding,
                        // and only the first entry is checked.
                        bindings = device.LnsStringCommon.BindPending(bindings, bindingTypeName);

                        // An empty result, or a first error that contains #4030, counts as
                        // success. Any other first error is reported as a failure and both lists
                        // are left unchanged.
                        if (bindings.Count > 0 && !bindings[0].Error.ToLower().Contains("#4030"))
                        {
                            MessageBox.Show("The binding for this zone failed, please try again");
                        }
                        else
                        {
                            // Removes the entry from UbZones at the index GetItemIndex returned,
                            // then rebinds the grid to a fresh sorted view so it shows the
                            // removal.
                            UbZones.RemoveAt(itemIndex);
                            dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);
                            Zones.Add(new BoundZoneInformation() { Device = ldc });
                            // The new entry gets the cached nvoBranchInfo index so the next poll
                            // reads it, and the updater is told so the station tracks the branch
                            // too.
                            Zones[Zones.Count - 1].VariableIndex = RmInfoIndx;
                            updater.AddManagedBranchDevice(ldc);
                        }
                    }
                    else
                    {
                        MessageBox.Show("I was not able to make the binding type, so I can't auto bind. Please try again.");
                    }
                }
                else
                {
                    MessageBox.Show("I can add this compressor, but I can't find the device information. Please try again.");
                }
                #endregion
            }
            #region "Catch"
            catch
            {
                MessageBox.Show("I was not able to add this compressor, please try again");
            }
            #endregion
            DoneRunningLong();
        }

        /// <summary>
        /// Returns true if a connection template with this name exists. If it does not, the
        /// templates are created once and the names are checked again, and false means the name is
        /// still missing after creation.
        /// </summary>
        bool MakeBindingTemplate(string name)
        {
            foreach (string s in device.LnsStringCommon.GetConnectionTemplateNames().ToList<string>())
            {
                if (s == name)
                {
                    return true;
                }
            }
            //if we are here, we didn't find it, so make the templates
            device.LnsStringCommon.MakeConnectionTemplates();

            //Now look for it again
            foreach (string s in device.LnsStringCommon.GetConnectionTemplateNames().ToList<string>())
            {
                if (s == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the device's variables only when none are loaded yet, then returns the first one
        /// with the exact programmatic name, or null if none matches.
        /// </summary>
        cLnsVariable GetNetworkVariable(cLnsDevice dev, string varName)
        {
            if (dev.Variables.Count < 1)
            {
                dev.LoadVariables(ref device.LnsStringCommon, false);
            }
            foreach (cLnsVariable v in dev.Variables)
            {
                if (v.ProgrammaticName == varName)
                {
                    return v;
                }
            }
            return null;
        }

        private void GetThePotentialChildren()
        {
            // Rebuilds UbZones from scratch by scanning every channel and device for branch
            // compressors that no branchinfo binding already uses. On an exception a message is
            // shown and the grid keeps its previous view. DoneRunningLong runs either way.
            try
            {
                //Make sure the variables are cleaned out
                UbZones = new UnBoundZones();

                //make sure we have the bindings
                ObservableCollection<cLnsVariable> bindings = device.LnsStringCommon.GetAllBindings();
                // Iterates a copy so bindings without branchinfo in the name can be removed from
                // the original, and the kept ones get their targets loaded for the check below.
                // The name test is case-insensitive, so nvoBranchInfo matches.
                foreach (cLnsVariable var in bindings.ToList<cLnsVariable>())
                {
                    if (var.ProgrammaticName.ToLower().Contains("branchinfo"))
                    {
                        var.LoadTargets(ref device.LnsStringCommon);
                    }
                    else
                    {
                        bindings.Remove(var);
                    }
                }
                //Get all our channels
                string[] channels = device.LnsStringCommon.GetChannels().Split('^');
                    //Loop through them all to look for our guys
                    for (int j = 0; j < channels.Length; j++)
                {
                    //Get all the devices in this channel
                    string[] devices = device.LnsStringCommon.GetDevices(channels[j]).Split('^');
                    //Loop through our guys
                    for (int i = 0; i < devices.Length; i++)
                    {
                        //See if we have our cool software information
                        if (device.LnsStringCommon.GetDeviceProgramId(channels[j], devices[i]).Contains(FB_NAMES.AIR_COMP_BRANCH.ProgramId))
                        {
                            //We have a system zone, check to see if this zone is used already
                            bool removeZone = device.Channel == channels[j] && device.Name == devices[i];
                            // A branch device is excluded when it is this Q1 device itself, the
                            // source of a kept binding or one of its targets. The inner break only
                            // leaves the target loop, so removeZone is checked again to leave the
                            // binding loop.
                            foreach (cLnsVariable var in bindings)
                            {
                                if (var.ChannelName == channels[j] && var.DeviceName == devices[i])
                                {
                                    removeZone = true;
                                    break;
                                }
                                foreach (cLnsTargetVariable targ in var.TargetVariables)
                                {
                                    if (targ.ChannelName == channels[j] && targ.DeviceName == devices[i])
                                    {
                                        removeZone = true;
                                        break;
                                    }
                                }
                                if(removeZone)
                                {
                                    break;
                                }
                            }
                            //We get here if it is already used, so we should not add it.  We will add it only when it is unused
                            if (!removeZone)
                            {
                                // Handles are looked up only for devices that are kept.
                                int channelHandle = device.LnsStringCommon.GetChannelHandleFromName(channels[j]);
                                int deviceHandle = device.LnsStringCommon.GetDeviceHandle(channelHandle, devices[i]);
                                UbZones.Add(new UnBoundZoneInformation() { DeviceName = devices[i], DeviceHandle = deviceHandle, ChannelName = channels[j], ChannelHandle = channelHandle });
                            }
                        }
                    }
                }

                // The grid gets a sorted view, while UbZones keeps discovery order.
                dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);
            }
            #region "Catch"
            catch
            {
                MessageBox.Show("I was unable to get a list of devices right now, try again.");
            }
            #endregion
            DoneRunningLong();

        }
        private void RemoveAZone(int itemIndex)
        {
            // Unbinds a device by removing every target of its nvoBranchInfo, then, on each hub
            // that feeds it, only the targets on this device. Each failed target removal shows a
            // message but does not stop the rest, and the zone is still dropped from Zones and
            // from the updater afterwards. An index of -1 does nothing except end the busy state.
            try
            {
                if (itemIndex > -1)
                {
                    cLnsDevice ldc = Zones.ElementAt(itemIndex).Device;
                        //We have a zone that could be removed, remove it
                        ldc.LoadVariables(ref device.LnsStringCommon, false);
                        string[] programmaticNames = new string[] { "nvoBranchInfo" };
                        for (int i = 0; i < programmaticNames.Length; i++)
                        {
                            cLnsVariable var = GetNetworkVariable(ldc, programmaticNames[i]);
                            var.LoadHubs(ref device.LnsStringCommon);
                            var.LoadTargets(ref device.LnsStringCommon);
                            //Get all our targets out
                            foreach (cLnsTargetVariable tarVar in var.TargetVariables.ToList<cLnsTargetVariable>())
                            {
                                // RemoveMeFromConnections returns an empty string on success, and
                                // any other text is treated as a failure for that target.
                                if (tarVar.RemoveMeFromConnections() != "")
                                {
                                    MessageBox.Show(tarVar.DeviceName + " was not able to be removed.");
                                }
                            }
                            foreach (cLnsVariable v in var.HubVariables.ToList<cLnsVariable>())
                            {

                                v.LoadTargets(ref device.LnsStringCommon);
                                foreach (cLnsTargetVariable tarVar2 in v.TargetVariables.ToList<cLnsTargetVariable>())
                                {
                                    // The handle check limits removal to connections into this
                                    // device, leaving the hub's other targets in place.
                                    // RemoveMeFromConnections is called only when the handle
                                    // matches.
                                    if (tarVar2.DeviceHandleVariableIsOn == ldc.DeviceHandle && tarVar2.RemoveMeFromConnections() != "")
                                    {
                                        MessageBox.Show(tarVar2.DeviceName + " was not able to be removed.");
                                    }
                                }
                            }
                        }

                        // Dropping the entry removes its row from the grid, since the grid's data
                        // context is this ObservableCollection.
                        Zones.Remove(Zones.ElementAt(itemIndex));
                        updater.RemoveManagedBranchDevice(ldc);
                }
            }
            #region "Catch"
            catch
            {
                MessageBox.Show("The removal process failed.");
            }
            #endregion

            DoneRunningLong();
        }

        /// <summary>
        /// Shows the busy message and disables the whole control so no other button can start work
        /// until DoneRunningLong runs.
        /// </summary>
        private void RunLong(string message)
        {
            runningDisplay.Text = message;
            runningDisplay.Visibility = System.Windows.Visibility.Visible;
            this.IsEnabled = false;
            StopUpdates();
        }

        private void DoneRunningLong()
        {
            // Re-enables the control and the timer, and starts a poll pass at once.
            runningDisplay.Visibility = System.Windows.Visibility.Hidden;
            this.IsEnabled = true;
            bwTimer.Enabled = true;
            // The direct call polls at once instead of waiting for the first 8000 ms tick. It is
            // skipped if a pass is still running.
            bwTimer_Elapsed(null, null);
        }
    }
}
