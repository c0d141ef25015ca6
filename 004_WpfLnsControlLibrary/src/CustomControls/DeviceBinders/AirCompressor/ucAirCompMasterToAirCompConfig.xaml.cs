/*
 * Lets the user bind and unbind air compressors to one station of an air compressor master, and
 * shows live readings for the bound ones. On load it takes the station's updater and the active
 * device, wraps each managed compressor in a BoundZones row and starts polling. A BackgroundWorker
 * reads each bound compressor's variable and pushes the value into its row, and a timer starts the
 * next poll after a gap. The add, remove and search buttons stop polling and lock the control
 * through RunLong, then queue the slow network work on the dispatcher. Each of those paths ends in
 * DoneRunningLong, which unlocks the control and restarts polling.
 */
using com.DradaDor.Lon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WELVOBEX;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.AirCompressor
{
    public partial class ucAirCompMasterToAirCompConfig : UserControl
    {
        /// <summary>
        /// Index into the master updater's AirStationList, read in UserControl_Loaded; it must be
        /// set before the control loads and be in range of that list.
        /// </summary>
        public int StationIndex = 0;

        /// <summary>
        /// Rows for the compressors bound to this station; null until UserControl_Loaded builds it,
        /// so polling and RmInfoIndx depend on load having run first.
        /// </summary>
        BoundZones Zones;
        /// <summary>
        /// Candidate compressors found by GetThePotentialChildren; replaced on each search and
        /// shrunk by AddAZone after a successful bind.
        /// </summary>
        UnBoundZones UbZones = new UnBoundZones();

        /// <summary>
        /// Active device whose LnsStringCommon every read, bind and unbind in this class goes
        /// through.
        /// </summary>
        cQ1Device device;

        /// <summary>
        /// Updater for the selected station: its ManagedCompressors seed Zones, its hub and target
        /// variable names anchor new bindings, and it is told of each add or remove.
        /// </summary>
        AirCompressorStationWidgetV2Updater updater;
        BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// 8000 ms gap. AutoReset keeps its default, so Elapsed may fire again while a poll runs;
        /// the IsBusy check in bwTimer_Elapsed absorbs that.
        /// </summary>
        System.Timers.Timer bwTimer = new System.Timers.Timer(8000);
        // Constructor
        public ucAirCompMasterToAirCompConfig()
        {
            InitializeComponent();

            bw.DoWork += bw_DoWork;
            bw.RunWorkerCompleted += bw_RunWorkerCompleted;

            bwTimer.Elapsed += bwTimer_Elapsed;
            // Stays off until a poll completes or DoneRunningLong enables it; UserControl_Loaded
            // starts the first poll directly.
            bwTimer.Enabled = false;
        }

        void bwTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Skips the tick while a poll is still running, since RunWorkerAsync on a busy worker
            // throws. Also called with null arguments to start a poll at once.
            if (!bw.IsBusy)
                bw.RunWorkerAsync();
        }

        /// <summary>
        /// Asks the running poll to stop and turns the timer off so no new poll starts.
        /// </summary>
        void StopUpdates()
        {
            bwTimer.Enabled = false;
            bw.CancelAsync();
        }

        /// <summary>
        /// The timer is created disabled and turned on here after a poll that was not cancelled,
        /// and by DoneRunningLong, so polling is a chain of 8 second gaps after each finished poll
        /// rather than a fixed rate.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                bwTimer.Enabled = true;
            }
        }

        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            (sender as BackgroundWorker).WorkerSupportsCancellation = true;

            // An exception from any read ends the poll silently; the run then completes
            // uncancelled, so RunWorkerCompleted re-arms the timer as usual.
            try
            {
                // Enumerates a snapshot, so rows added or removed on the UI thread do not
                // invalidate this loop's enumerator.
                foreach (var zoneInformation in Zones.ToList())
                {
                    if (!(sender as BackgroundWorker).CancellationPending)
                    {
                        // Reads the value at the row's VariableIndex, addressed by the
                        // compressor's device handle and the handle of its channel, and parses the
                        // string into UNVTAirCompInfo; the setter raises the change notifications
                        // that refresh the grid.
                        string valuestr = device.LnsStringCommon.GetVariableValueByIndex(zoneInformation.VariableIndex, zoneInformation.CompressorDevice.DeviceHandle, zoneInformation.CompressorDevice.ChannelHandleDeviceIsOn);
                        zoneInformation.VariableValue = new UNVTAirCompInfo(valuestr);
                    }
                    else
                    {
                        // Once cancellation is pending, each remaining row is skipped and the run
                        // is marked cancelled, so RunWorkerCompleted leaves the timer off.
                        e.Cancel = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cached index of the nvoRmCntrlInfo variable; -1 means not found yet.
        /// </summary>
        short _RmInfoIndx = -1;
        /// <summary>
        /// On first use, loads each bound compressor's variables in turn and takes the index of the
        /// first nvoRmCntrlInfo found, storing it in that row and in the cache. Later calls return
        /// the cached value without network work. If no compressor has it, the value stays -1 and
        /// the search repeats on the next call.
        /// </summary>
        short RmInfoIndx
        {
            get
            {
                if (_RmInfoIndx < 0)
                {
                    foreach (var zoneInformation in Zones.ToList())
                    {
                        zoneInformation.CompressorDevice.LoadVariables(ref device.LnsStringCommon, false);
                        foreach (var localRMInfo in zoneInformation.CompressorDevice.Variables.ToList())
                        {
                            if (localRMInfo.ProgrammaticName == "nvoRmCntrlInfo")
                            {
                                zoneInformation.VariableIndex = _RmInfoIndx = (short)localRMInfo.VariableIndex;
                                return _RmInfoIndx;
                            }
                        }
                    }
                }
                return _RmInfoIndx;
            }
        }

        /// <summary>
        /// Connection template name passed to MakeBindingTemplate and BindPending when a compressor
        /// is added.
        /// </summary>
        string bindingTypeName = "qUnacknowledged";
        // When the loading is done
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Stops polling when the host window closes; the control must be inside a Window for
            // this to work.
            Window.GetWindow(this).Closing += ucChildZoneConfig_Closing;

            //get the active q1device
            this.updater = ((new WELVOBEX.cCommon().GetActiveWidgetUpdater(this)) as AirCompressorMasterWidgetV2Updater).AirStationList[StationIndex];
            this.device = new WELVOBEX.cCommon().GetActiveQ1Device(this);

            // Rows are built from the station's managed compressors, then each gets the cached
            // nvoRmCntrlInfo index; the first read of RmInfoIndx performs the variable lookup.
            Zones = new BoundZones(this.updater.ManagedCompressors);
            foreach (var zoneInformation in Zones.ToList())
                zoneInformation.VariableIndex = RmInfoIndx;
            dgBoundZones.DataContext = Zones;

            // Starts the first poll immediately rather than waiting for the timer.
            bwTimer_Elapsed(null, null);
        }

        private void Remove_Button_Click(object sender, RoutedEventArgs e)
        {
            // Resolved before the grid is disabled; the index stays valid only while Zones is
            // unchanged until the queued call runs.
            int rowIndex = GetItemIndex(sender);
            StopUpdates();
            RunLong("Removing the compressor, this may take a moment.");

            // ContextIdle priority lets the busy message render before RemoveAZone blocks the UI
            // thread with network calls.
            Dispatcher.BeginInvoke(
            new System.Action(() =>
            {
                RemoveAZone(rowIndex);
                return;
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = GetItemIndex(sender);
            StopUpdates();
            RunLong("Adding the compressor, this may take a moment.");

            // Same ordering as removal: the busy message paints first, then AddAZone runs on the
            // UI thread.
            Dispatcher.BeginInvoke(
            new System.Action(() =>
            {
                AddAZone(rowIndex);
                return;
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void Get_Zones_Button_Click(object sender, RoutedEventArgs e)
        {
            RunLong("Finding all the devices that fit the bill. This could take a bit.");

            // Polling was stopped by RunLong, and GetThePotentialChildren restarts it through
            // DoneRunningLong.
            Dispatcher.BeginInvoke(
            new System.Action(() =>
            {
                GetThePotentialChildren();
                return;
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void ucChildZoneConfig_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After this, only a DoneRunningLong call turns the timer back on.
            StopUpdates();
            bwTimer.Enabled = false;
        }

        #region class info
        private class UnBoundZones : ObservableCollection<UnBoundZoneInformation>
        {
            public UnBoundZones()
                : base()
            {

            }
        }

        /// <summary>
        /// One compressor not yet bound to this station, holding the names and handles AddAZone
        /// needs to build a cLnsDevice.
        /// </summary>
        private class UnBoundZoneInformation : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChange(string propertyName)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public string DeviceName { get; set; }
            public int DeviceHandle { get; set; }

            public string ChannelName { get; set; }
            public int ChannelHandle { get; set; }

            public object sourceVariable;
        }

        private class BoundZones : ObservableCollection<BoundZoneInformation>
        {
            /// <summary>
            /// Rows keep the order of the compressors collection passed in.
            /// </summary>
            public BoundZones(ObservableCollection<cLnsDevice> compressors)
                : base()
            {
                foreach (var compressor in compressors)
                {
                    this.Add(new BoundZoneInformation() { CompressorDevice = compressor});
                }
                this.OrderBy(BoundZoneInformation => BoundZoneInformation.CompressorDevice.DeviceName);
            }
        }

        /// <summary>
        /// Row for one bound compressor. VariableIndex is what bw_DoWork reads it by, and stays -1
        /// until RmInfoIndx assigns one.
        /// </summary>
        private class BoundZoneInformation : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChange(string propertyName)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public short VariableIndex = -1;
            public string DeviceName
            {
                get { return CompressorDevice.DeviceName; }
            }

            UNVTAirCompInfo _Val;
            public UNVTAirCompInfo VariableValue
            {
                get
                {
                    return this._Val;
                }
                // Raising DeviceName along with the value refreshes the name column on every poll.
                set
                {
                    this._Val = value;
                    OnPropertyChange("VariableValue");
                    OnPropertyChange("DeviceName");
                }
            }

            public cLnsDevice CompressorDevice;
        }
        #endregion class info

        #region helpers

        /// <summary>
        /// Walks up the visual tree from the clicked button to its DataGridRow, then finds that
        /// row's item in Zones or UbZones by device name and returns its position there; returns -1
        /// when no row is found. Example: a button in the row for compressor C2, with Zones holding
        /// C1 then C2, returns 1. Any item that is not a BoundZoneInformation is looked up in
        /// UbZones.
        /// </summary>
        private int GetItemIndex(object sender)
        {
            for (Visual visual = sender as Visual; visual != null; visual = VisualTreeHelper.GetParent(visual) as Visual)
            {
                if (visual is DataGridRow)
                {
                    var item = (visual as DataGridRow).Item;

                    if (item.GetType() == typeof(BoundZoneInformation))
                    {
                        BoundZoneInformation removeInformation = item as BoundZoneInformation;
                        for (int i = 0; i < Zones.Count; i++)
                        {
                            BoundZoneInformation zone = Zones[i];
                            if (removeInformation.CompressorDevice.DeviceName == zone.CompressorDevice.DeviceName)
                                return i;
                        }
                    }
                    else
                    {
                        UnBoundZoneInformation addInformation = item as UnBoundZoneInformation;
                        for (int i = 0; i < UbZones.Count; i++)
                        {
                            UnBoundZoneInformation UbZone = UbZones[i];
                            if (addInformation.DeviceName == UbZone.DeviceName)
                                return i;
                        }
                    }
                }
            }
            return -1;
        }
        private void AddAZone(int itemIndex)
        {
            try
            {
                // A station holds at most 8 compressors. This early return calls DoneRunningLong
                // itself, because the one at the end is skipped.
                if (Zones.Count >= 8)
                {
                    MessageBox.Show("Maximum amount of compressors are already bound.");
                    DoneRunningLong();
                    return;
                }

                // itemIndex points into UbZones as GetItemIndex found it; -1 throws here and ends
                // in the catch message.
                UnBoundZoneInformation UbZone = UbZones.ElementAt(itemIndex);
                cLnsDevice compDevice = new cLnsDevice(UbZone.DeviceName, UbZone.DeviceHandle, UbZone.ChannelHandle);

                var newBindings = new ObservableCollection<cLnsBinding>();

                if (compDevice != null)
                {
                    // Two bindings tie the new compressor to the station: one pairs the updater's
                    // hub variable with its nvoRmCntrlInfo, the other its nviRmCntrlInfo with the
                    // updater's target variable.
                    newBindings.Add(new cLnsBinding(device.LnsStringCommon.GetNetworkVariable(updater.CompressorHubVariableName), GetNetworkVariable(compDevice, "nvoRmCntrlInfo"), device.LnsStringCommon));
                    newBindings.Add(new cLnsBinding(GetNetworkVariable(compDevice, "nviRmCntrlInfo"), device.LnsStringCommon.GetNetworkVariable(updater.CompressorTargetVariableName), device.LnsStringCommon));

                    // Each compressor already bound gets a pair with the new one, nvoCompInfo to
                    // nviCompInfo in both directions. With 3 already bound this adds 6, for 8
                    // bindings in total.
                    foreach (var zoneInfo in Zones.ToList())
                    {
                        newBindings.Add(new cLnsBinding(GetNetworkVariable(zoneInfo.CompressorDevice, "nvoCompInfo"), GetNetworkVariable(compDevice, "nviCompInfo"), device.LnsStringCommon));
                        newBindings.Add(new cLnsBinding(GetNetworkVariable(compDevice, "nvoCompInfo"), GetNetworkVariable(zoneInfo.CompressorDevice, "nviCompInfo"), device.LnsStringCommon));
                    }

                    // The template must exist before BindPending uses it by name.
                    if (MakeBindingTemplate(bindingTypeName))
                    {
                        newBindings = device.LnsStringCommon.BindPending(newBindings, bindingTypeName);
                        // The result counts as success when it is empty or the first entry's error
                        // text contains #4030; only then is the compressor moved from the unbound
                        // list to Zones and handed to the updater.
                        if (newBindings.Count > 0 && !newBindings[0].Error.ToLower().Contains("#4030"))
                        {
                            MessageBox.Show("The binding for this zone failed, please try again");
                        }
                        else
                        {
                            UbZones.RemoveAt(itemIndex);
                            // The grid gets a sorted view while UbZones keeps its own order, which
                            // is the order GetItemIndex returns positions in.
                            dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);

                            Zones.Add(new BoundZoneInformation() { CompressorDevice = compDevice });
                            // The new row takes the cached nvoRmCntrlInfo index.
                            Zones[Zones.Count - 1].VariableIndex = RmInfoIndx;

                            updater.AddManagedCompressorDevice(compDevice);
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
            }
            catch
            {
                MessageBox.Show("I was not able to add this compressor, please try again");
            }
            DoneRunningLong();
        }

        /// <summary>
        /// Returns true when a connection template with this name exists. If it is missing, asks
        /// LnsStringCommon to create templates once and checks again, returning false if it is
        /// still absent.
        /// </summary>
        private bool MakeBindingTemplate(string name)
        {
            // Make binding type
            var templates = device.LnsStringCommon.GetConnectionTemplateNames();

            foreach (string bindingType in templates.ToList())
            {
                if (bindingType == name)
                    return true;
            }

            device.LnsStringCommon.MakeConnectionTemplates();

            templates = device.LnsStringCommon.GetConnectionTemplateNames();
            foreach (string bindingType in templates.ToList())
            {
                if (bindingType == name)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the device's variables only when none are loaded yet, then returns the first one
        /// with the matching programmatic name, or null if none matches.
        /// </summary>
        private cLnsVariable GetNetworkVariable(cLnsDevice dev, string varName)
        {
            if (dev.Variables.Count < 1)
                dev.LoadVariables(ref device.LnsStringCommon, false);
            foreach (var localNV in dev.Variables)
            {
                if (localNV.ProgrammaticName == varName)
                    return localNV;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the unbound list. Keeps each bound variable whose name contains compinfo,
        /// ignoring case, and loads its targets; then scans every device on every channel and lists
        /// those whose program id contains the air compressor's id and that are neither the source
        /// nor a target of any kept binding.
        /// </summary>
        private void GetThePotentialChildren()
        {
            try
            {
                UbZones = new UnBoundZones();

                ObservableCollection<cLnsVariable> cSource = device.LnsStringCommon.GetAllBindings();
                // Iterating a ToList snapshot allows removing entries from cSource inside the
                // loop.
                foreach(var port in cSource.ToList())
                {
                    if (port.ProgrammaticName.ToLower().Contains("compinfo"))
                        port.LoadTargets(ref device.LnsStringCommon);
                    else
                        cSource.Remove(port);
                }

                //-- loop through cSource and get the channel and device names And handles
                //-- add those to the UbZone collection

                var channels = device.LnsStringCommon.GetChannels().Split('^');
                // Channel and device lists arrive as single strings separated by ^.
                for (int ch = 0; ch < channels.Length; ch++)
                {
                    var devices = device.LnsStringCommon.GetDevices(channels[ch]).Split('^');
                    for (int dv = 0; dv < devices.Length; dv++)
                    {
                        if (device.LnsStringCommon.GetDeviceProgramId(channels[ch], devices[dv]).Contains(FB_NAMES.AIR_COMP.ProgramId))
                        {
                            // Starts true for the active device itself, so that device is never
                            // offered.
                            bool bothEndsOfDeviceAreBoundByUs = (device.Channel == channels[ch] && device.Name == devices[dv]);
                            //-- first check cSource
                            foreach (var port in cSource)
                            {
                                // A device counts as taken when it is the source of a kept binding
                                // or one of its targets; the flags break out of both loops at the
                                // first match.
                                if (port.ChannelName == channels[ch] && port.DeviceName == devices[dv])
                                {
                                    bothEndsOfDeviceAreBoundByUs = true;
                                    break;
                                }
                                else
                                {
                                    foreach (var targetVar in port.TargetVariables)
                                    {
                                        if (targetVar.ChannelName == channels[ch] && targetVar.DeviceName == devices[dv])
                                        {
                                            bothEndsOfDeviceAreBoundByUs = true;
                                            break;

                                        }
                                    }
                                    if (bothEndsOfDeviceAreBoundByUs)
                                        break;
                                }

                                if (bothEndsOfDeviceAreBoundByUs)
                                    break;
                            }
                            if (!bothEndsOfDeviceAreBoundByUs)
                            {
                                // Handles are looked up only for devices that will be listed.
                                int goodDevChanHandle = device.LnsStringCommon.GetChannelHandleFromName(channels[ch]);
                                int goodDevHandle = device.LnsStringCommon.GetDeviceHandle(goodDevChanHandle, devices[dv]);
                                UbZones.Add(new UnBoundZoneInformation() { DeviceName = devices[dv], DeviceHandle = goodDevHandle, ChannelName = channels[ch], ChannelHandle = goodDevChanHandle });
                            }
                        }
                    }
                }

                // Same sorted view as in AddAZone; UbZones itself stays unsorted.
                dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);
            }
            catch
            {
                MessageBox.Show("I was unable to get a list of devices right now, try again.");
            }
            DoneRunningLong();
        }

        /// <summary>
        /// For each of the four compressor variables, asks each of its target variables to remove
        /// itself from its connections, and for each hub feeding it does the same for that hub's
        /// targets on this compressor. A failed removal shows a message but the loop goes on. Then
        /// the row and the updater's device are dropped. A -1 index only unlocks the control.
        /// </summary>
        private void RemoveAZone(int itemIndex)
        {
            try
            {
                if (itemIndex > -1)
                {
                    var compDevice = Zones.ElementAt(itemIndex).CompressorDevice;
                    compDevice.LoadVariables(ref this.device.LnsStringCommon, false);
                    var compVariablesToUnbind = new String[4] { "nviCompInfo", "nviRmCntrlInfo", "nvoCompInfo", "nvoRmCntrlInfo" };
                    for (int i = 0; i < compVariablesToUnbind.Length; i++)
                    {
                        // GetNetworkVariable returns null for a variable the device lacks, which
                        // throws on the next line and ends in the catch.
                        cLnsVariable cLocalNV = GetNetworkVariable(compDevice, compVariablesToUnbind[i]);
                        cLocalNV.LoadHubs(ref device.LnsStringCommon);
                        cLocalNV.LoadTargets(ref device.LnsStringCommon);

                        var targets = cLocalNV.TargetVariables.ToList();
                        for (int jj = 0; jj < targets.Count; ++jj)
                        {
                            var target = targets[jj];
                            if (target.RemoveMeFromConnections() != "")
                            {
                                MessageBox.Show(target.DeviceName + " was not able to be removed.");
                            }
                        }


                        var hubs = cLocalNV.HubVariables.ToList();
                        for (int jj = 0; jj < hubs.Count; ++jj)
                        {
                            var hub = hubs[jj];
                            hub.LoadTargets(ref device.LnsStringCommon);

                            var hubTargets = hub.TargetVariables.ToList();
                            for (int tj = 0; tj < hubTargets.Count; ++tj)
                            {
                                var hubTarget = hubTargets[tj];
                                // Only hub targets on this compressor are removed, so the hub's
                                // links to other compressors stay in place.
                                if (hubTarget.DeviceHandleVariableIsOn == compDevice.DeviceHandle && hubTarget.RemoveMeFromConnections() != "")
                                {
                                    MessageBox.Show(hubTarget.DeviceName + " was not able to be removed.");
                                }
                            }
                        }
                    }

                    // The row and the updater entry are removed even if some unbinds reported
                    // failure.
                    Zones.Remove(Zones.ElementAt(itemIndex));

                    updater.RemoveManagedCompressorDevice(compDevice);

                }
            }
            catch
            {
                MessageBox.Show("The removal process failed.");
            }
            DoneRunningLong();
        }


        /// <summary>
        /// Shows the busy text and disables the whole control so no second action can start, and
        /// stops polling while the network is in use.
        /// </summary>
        private void RunLong(string message)
        {
            runningDisplay.Text = message;
            runningDisplay.Visibility = Visibility.Visible;
            IsEnabled = false;
            StopUpdates();
        }
        /// <summary>
        /// Unlocks the control and starts a poll at once. The timer is enabled as well, so a tick
        /// may arrive while that poll runs, which bwTimer_Elapsed skips.
        /// </summary>
        private void DoneRunningLong()
        {
            runningDisplay.Visibility = Visibility.Collapsed;
            IsEnabled = true;
            bwTimer.Enabled = true;
            bwTimer_Elapsed(null, null);
        }
        #endregion
    }
}
