/*
 * Shows the zone devices bound to the active unit in a grid and lets the user bind or unbind them.
 * On load it gets the active widget updater and device, builds the bound-zone rows from the
 * updater's hub and target variables, and refreshes their values on a background worker driven by
 * a 10-second timer. Each button stops the refresh, shows a busy message and disables the control,
 * then queues the network work on the dispatcher. Every queued job ends by enabling the control
 * and restarting the refresh. The unbound list is filled on demand by scanning every channel for
 * devices with matching program IDs that appear in no zone binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.AHU
{
    /// <summary>
    /// Interaction logic for ucChildZoneConfig.xaml
    /// </summary>
    public partial class ucChildZoneConfig : UserControl
    {
        /// <summary>
        /// Runs the value refresh in bw_DoWork; bwTimer_Elapsed checks IsBusy first, so runs never
        /// overlap.
        /// </summary>
        System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// Fires every 10000 ms (10 s) on a thread-pool thread. It is created disabled and is
        /// enabled by bw_RunWorkerCompleted after an uncancelled run, and by DoneRunningLong.
        /// </summary>
        System.Timers.Timer bwTimer = new System.Timers.Timer(10000);
        //PotentialChild Variables
        UnBoundZones UbZones = new UnBoundZones();
        /// <summary>
        /// Stays null until UserControl_Loaded finds an AhuWidgetV2Updater, and is rebuilt after
        /// each successful add.
        /// </summary>
        BoundZones Zones;

        public ucChildZoneConfig()
        {
            InitializeComponent();
            bw.DoWork += bw_DoWork;
            bw.RunWorkerCompleted += bw_RunWorkerCompleted;
            bwTimer.Elapsed += bwTimer_Elapsed;
            bwTimer.Enabled = false;
        }

        #region Classes
        /// <summary>
        /// The active device, set in UserControl_Loaded. Every network call in this control goes
        /// through its LnsStringCommon, so each handler relies on Loaded having run.
        /// </summary>
        WELVOBEX.cQ1Device device;
        class UnBoundZones : ObservableCollection<UnBoundZoneInformation>
        {
        }

        /// <summary>
        /// Row data for a device that has a matching program ID but appears in no zone binding. Its
        /// properties are set once, at creation, and raise no change events.
        /// </summary>
        class UnBoundZoneInformation:System.ComponentModel.INotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChange(string propertyName)
            {
                System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;

                if(handler != null)
                {
                    handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }

            public string DeviceName { get; set; }
            public int DeviceHandle { get; set; }
            public string ChannelName { get; set; }
            public int ChannelHandle { get; set; }

            public object sourceVariable;
        }

        class BoundZones : ObservableCollection<BoundZoneInformation>
        {
            /// <summary>
            /// Builds the bound-zone rows with all hub variables first and then all target
            /// variables, each in the order of its source collection.
            /// </summary>
            public BoundZones(ObservableCollection<com.DradaDor.Lon.cLnsTargetVariable> targets, ObservableCollection<com.DradaDor.Lon.cLnsVariable> hubs)
            {
                //HUBS!!!!
                foreach(com.DradaDor.Lon.cLnsVariable hubVar in hubs)
                {
                    this.Add(new BoundZoneInformation(hubVar));
                }
                foreach (com.DradaDor.Lon.cLnsTargetVariable targetVar in targets)
                {
                    this.Add(new BoundZoneInformation(targetVar));
                }
                this.OrderBy(BoundZoneInformation => BoundZoneInformation.DeviceName);
            }
        }

        /// <summary>
        /// Row data for one bound zone variable. It wraps either a cLnsVariable (hub) or a
        /// cLnsTargetVariable (target) and exposes the parsed zone values as display strings.
        /// </summary>
        class BoundZoneInformation : System.ComponentModel.INotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChange(string propertyName)
            {
                System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;

                if (handler != null)
                {
                    handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }

            /// <summary>
            /// Parsed form of the latest raw value. It is replaced on every VariableValue set and
            /// is already filled by the constructor.
            /// </summary>
            WELVOBEX.cZoneInfo sourceValue;
            public object sourceVariable;

            /// <summary>
            /// var is expected to be a cLnsVariable or a cLnsTargetVariable. The fixed default
            /// string is parsed at once, so every getter has a value to read before the first
            /// refresh.
            /// </summary>
            public BoundZoneInformation(object var)
            {
                this.sourceVariable = var;
                this.VariableValue = "32767 20000 0 32767 20000 0 0 20000 0 32767 OC_NUL 0 0 0 0 0";
            }

            /// <summary>
            /// Dispatches on the exact runtime type: only a cLnsVariable takes the first branch,
            /// and anything else is cast to cLnsTargetVariable.
            /// </summary>
            public string DeviceName
            {
                get
                {
                    if(sourceVariable.GetType() == typeof(com.DradaDor.Lon.cLnsVariable))
                    {
                        return (sourceVariable as com.DradaDor.Lon.cLnsVariable).DeviceName;
                    }
                    else
                    {
                        return (sourceVariable as com.DradaDor.Lon.cLnsTargetVariable).DeviceName;
                    }
                }
            }

            /// <summary>
            /// Write-only. Each assignment parses the raw string with the AIRSIDE gain format, then
            /// raises PropertyChanged for all eight display properties so the bound grid cells read
            /// them again. bw_DoWork pushes new values to the grid by setting this property from
            /// the worker thread.
            /// </summary>
            public string VariableValue
            {
                set
                {
                    sourceValue = new WELVOBEX.cZoneInfo(value, WELVOBEX.cZoneInfo.GAIN_FORMAT_TYPE.AIRSIDE);
                    this.OnPropertyChange("Cooling");
                    this.OnPropertyChange("Heating");
                    this.OnPropertyChange("Damper");
                    this.OnPropertyChange("CO2");
                    this.OnPropertyChange("Dehum");
                    this.OnPropertyChange("Occ");
                    this.OnPropertyChange("Flow");
                    this.OnPropertyChange("FlowSetpoint");
                }
            }
            /// <summary>
            /// The listed value 163.835 falls back to the NULL_VAR text; any other value is shown
            /// followed by the percent symbol. For example, 45.5 gives "45.5" plus PERCENT.
            /// </summary>
            public string Cooling
            {
                get
                {
                    if (sourceValue.CoolRequired != 163.835)
                        return (sourceValue.CoolRequired).ToString() + UNIT_SYMBOL.PERCENT;
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                }
            }
            public string Heating
            {
                get
                {
                    if (sourceValue.HeatRequired != 163.835)
                        return (sourceValue.HeatRequired).ToString() + UNIT_SYMBOL.PERCENT;
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                }
            }
            /// <summary>
            /// Follows the same pattern as Cooling, but the fallback value is 138862 and the unit
            /// is AIR_FLOW; FlowSetpoint matches this.
            /// </summary>
            public string Flow
            {
                get
                {
                    if (sourceValue.Flow != 138862d)
                        return (sourceValue.Flow).ToString() + UNIT_SYMBOL.AIR_FLOW;
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                }
            }
            public string FlowSetpoint
            {
                get
                {
                    if (sourceValue.FlowSetpoint != 138862d)
                        return (sourceValue.FlowSetpoint).ToString() + UNIT_SYMBOL.AIR_FLOW;
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                }
            }
            public string Damper
            {
                get
                {
                    if (sourceValue.DamperPos != 163.835)
                        return (sourceValue.DamperPos).ToString() + UNIT_SYMBOL.PERCENT;
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                }
            }
            /// <summary>
            /// The fallback value here is 32767 and the unit is PART_PER_MIL.
            /// </summary>
            public string CO2
            {
                get
                {
                    if (sourceValue.CO2 != 32767d)
                        return (sourceValue.CO2).ToString() + UNIT_SYMBOL.PART_PER_MIL;
                    return ERROR_DISPLAY.NULL_VAR.ToString();
                }
            }
            /// <summary>
            /// Unlike the numeric properties, Dehum and Occ have no fallback and show the parsed
            /// value as it is.
            /// </summary>
            public string Dehum
            {
                get
                {
                    return (sourceValue.DeHumidCall).ToString();

                }
            }
            public string Occ
            {
                get
                {
                    return sourceValue.Occupancy;
                }
            }
        }


        #endregion
        #region BackGround

        /// <summary>
        /// UserControl_Loaded and DoneRunningLong also call this directly with null arguments, so a
        /// refresh starts at once instead of at the next tick. Skipping while IsBusy keeps runs
        /// from overlapping.
        /// </summary>
        private void bwTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Disables the timer and asks a running worker to stop. The worker checks the flag between
        /// rows, so a row that is already being read finishes first.
        /// </summary>
        private void StopUpdates()
        {
            bwTimer.Enabled = false;
            bw.CancelAsync();
        }

        /// <summary>
        /// Restarts the timer only after a run that was not cancelled. A run cut short by
        /// StopUpdates therefore leaves the refresh off until DoneRunningLong turns it back on.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                bwTimer.Enabled = true;
            }

        }
        /// <summary>
        /// Hooked to the host window's Closing event in UserControl_Loaded. It stops the refresh,
        /// then asks the updater to refresh BoundZoneCount and ZoneCount so the widget reflects
        /// adds and removes made here.
        /// </summary>
        private void ucChildZoneConfig_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.StopUpdates();
            this.bwTimer.Enabled = false;
            object updater = (new WELVOBEX.cCommon()).GetActiveWidgetUpdater(this);

            if (updater.GetType() == typeof(AhuWidgetV2Updater))
            {
                (updater as AhuWidgetV2Updater).UpdateProperties(new string[] { "BoundZoneCount", "ZoneCount" });
            }
        }

        /// <summary>
        /// Runs on a worker thread and loops over a snapshot of Zones. Hub rows reload through
        /// LoadVariableValues and take the variable's VariableValue. Target rows read the raw value
        /// by channel, device and programmatic name. Once cancellation is pending, every remaining
        /// row is skipped and the run is marked cancelled.
        /// </summary>
        private void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            (sender as System.ComponentModel.BackgroundWorker).WorkerSupportsCancellation = true;
            foreach (BoundZoneInformation variable in Zones.ToList())
            {
                if (!(sender as System.ComponentModel.BackgroundWorker).CancellationPending)
                {
                    if (variable.sourceVariable.GetType() == typeof(com.DradaDor.Lon.cLnsVariable))
                    {
                        (variable.sourceVariable as com.DradaDor.Lon.cLnsVariable).LoadVariableValues(ref this.device.LnsStringCommon);
                        variable.VariableValue = (variable.sourceVariable as com.DradaDor.Lon.cLnsVariable).VariableValue;
                    }
                    else
                    {
                        string results = device.LnsStringCommon.GetVariableValue((variable.sourceVariable as com.DradaDor.Lon.cLnsTargetVariable).ChannelName,
                            (variable.sourceVariable as com.DradaDor.Lon.cLnsTargetVariable).DeviceName,
                            (variable.sourceVariable as com.DradaDor.Lon.cLnsTargetVariable).ProgrammaticName);
                        variable.VariableValue = results;
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }
        #endregion
        #region Control functions
        /// <summary>
        /// Order matters: the device and updater are fetched before Zones is built, and the first
        /// refresh starts last so bw_DoWork finds Zones and device set. The updater check compares
        /// the exact type, so a subclass of AhuWidgetV2Updater would leave Zones null.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Window.GetWindow(this).Closing += ucChildZoneConfig_Closing;

            object updater = (new WELVOBEX.cCommon()).GetActiveWidgetUpdater(this);
            this.device = (new WELVOBEX.cCommon()).GetActiveQ1Device(this);

            if (updater.GetType() == typeof(AhuWidgetV2Updater))
            {
                Zones = new BoundZones((updater as AhuWidgetV2Updater).TargetZones, (updater as AhuWidgetV2Updater).HubZones);
            }
            dgBoundZones.DataContext = Zones;
            this.bwTimer_Elapsed(null, null);
        }
        private void Remove_Button_Click(object sender, RoutedEventArgs e)
        {
            int itemIndex = GetItemIndex(sender);
            this.StopUpdates();
            this.RunLong("Removing the child zone, this may take a moment.");
            // ContextIdle is below render priority, so the busy message and disabled state set by
            // RunLong are drawn before RemoveAZone blocks the UI thread. The row index is taken
            // before any collection changes.
            this.Dispatcher.BeginInvoke(new Action(() => { this.RemoveAZone(itemIndex); }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            int itemIndex = GetItemIndex(sender);
            this.StopUpdates();
            this.RunLong("Adding the child zone, this may take a moment.");
            // Queued at ContextIdle for the same reason as the remove job, so the message shows
            // before AddAZone runs.
            this.Dispatcher.BeginInvoke(new Action(() => { this.AddAZone(itemIndex); }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
        private void Get_Zones_Button_Click(object sender, RoutedEventArgs e)
        {
            this.RunLong("Finding all the devices that fit the bill. This could take a bit.");
            // RunLong stops the refresh itself, so the scan runs without the timer starting new
            // refreshes.
            this.Dispatcher.BeginInvoke(new Action(() => { this.GetThePotentialChildren(); }), System.Windows.Threading.DispatcherPriority.ContextIdle);


        }
        #endregion
        #region Helper functions
        /// <summary>
        /// Walks up the visual tree from the clicked button to its DataGridRow, then finds the
        /// row's item by DeviceName in Zones or UbZones. Matching by name gives the index in the
        /// underlying collection even though the unbound grid shows a sorted view. When names
        /// repeat, the first match wins. Returns -1 if no row or no match is found.
        /// </summary>
        private int GetItemIndex(object sender)
        {
            for (System.Windows.Media.Visual v = sender as System.Windows.Media.Visual; v != null; v = VisualTreeHelper.GetParent(v) as System.Windows.Media.Visual)
            {
                if (v is System.Windows.Controls.DataGridRow)
                {
                    object item = (v as DataGridRow).Item;
                    if (item.GetType() == typeof(BoundZoneInformation))
                    {
                        BoundZoneInformation newItem = (item as BoundZoneInformation);

                        for (int i = 0; i < Zones.Count; i++)
                        {
                            BoundZoneInformation imported = Zones[i];
                            if (newItem.DeviceName == imported.DeviceName)
                            {
                                return i;
                            }
                        }
                    }
                    else
                    {
                        // Any row item that is not a BoundZoneInformation is treated as an unbound
                        // row.
                        UnBoundZoneInformation newItem = (item as UnBoundZoneInformation);

                        for (int i = 0; i < UbZones.Count; i++)
                        {
                            UnBoundZoneInformation imported = UbZones[i];
                            if (newItem.DeviceName == imported.DeviceName)
                            {
                                return i;
                            }
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Binds the chosen unbound device to this device with two bindings. One pairs the hub's
        /// nviZoneInfo with the child's nvoZoneInfo; the other pairs the hub's nvoUnitInfo with the
        /// child's nviUnitInfo. Any exception ends in a message box, and DoneRunningLong runs on
        /// every path.
        /// </summary>
        private void AddAZone(int itemIndex)
        {
            try
            {
                com.DradaDor.Lon.cLnsVariable hub = this.device.LnsStringCommon.GetNetworkVariable("nviZoneInfo");
                com.DradaDor.Lon.cLnsVariable hubUnitInfo = this.device.LnsStringCommon.GetNetworkVariable("nvoUnitInfo");

                // itemIndex comes from GetItemIndex over UbZones; an index of -1 throws here and
                // ends in the outer catch.
                UnBoundZoneInformation deviceToAdd = UbZones.ElementAt(itemIndex);
                com.DradaDor.Lon.cLnsDevice toBeAttached = new com.DradaDor.Lon.cLnsDevice(deviceToAdd.DeviceName, deviceToAdd.DeviceHandle, deviceToAdd.ChannelHandle);
                if (toBeAttached != null)
                {
                    toBeAttached.LoadVariables(ref this.device.LnsStringCommon, false);
                    com.DradaDor.Lon.cLnsVariable child = null;
                    com.DradaDor.Lon.cLnsVariable childUnitInfo = null;
                    // Stops scanning once both variables are found. If either one is missing, the
                    // zone is not bound.
                    foreach (com.DradaDor.Lon.cLnsVariable temp in toBeAttached.Variables)
                    {
                        if (temp.ProgrammaticName == "nvoZoneInfo")
                        {
                            child = temp;
                        }
                        else if (temp.ProgrammaticName == "nviUnitInfo")
                        {
                            childUnitInfo = temp;
                        }

                        if (child != null && childUnitInfo != null)
                        {
                            break;
                        }
                    }
                    if (child != null && childUnitInfo != null)
                    {
                        try
                        {
                            com.DradaDor.Lon.cLnsBinding Binding = new com.DradaDor.Lon.cLnsBinding(hub, child, this.device.LnsStringCommon);
                            com.DradaDor.Lon.cLnsBinding binding2 = new com.DradaDor.Lon.cLnsBinding(hubUnitInfo, childUnitInfo, this.device.LnsStringCommon);
                            System.Collections.ObjectModel.ObservableCollection<com.DradaDor.Lon.cLnsBinding> bindings = new System.Collections.ObjectModel.ObservableCollection<com.DradaDor.Lon.cLnsBinding>();
                            bindings.Add(Binding);
                            bindings.Add(binding2);
                            bool found = false;
                            // Makes sure the qUnacknowledged connection template exists before
                            // BindPending uses it, and creates the templates when the name is
                            // missing.
                            foreach (string name in this.device.LnsStringCommon.GetConnectionTemplateNames().ToList())
                            {
                                if (name == "qUnacknowledged")
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                this.device.LnsStringCommon.MakeConnectionTemplates();
                            }
                            bindings = this.device.LnsStringCommon.BindPending(bindings, "qUnacknowledged");
                            // Counts as success when BindPending returns no entries, or when the
                            // first entry's error text contains "#4030". Any other first error
                            // counts as failure, and only the first entry is checked.
                            if (bindings.Count > 0 && !bindings[0].Error.ToLower().Contains("#4030"))
                            {
                                MessageBox.Show("The binding for this zone failed, please try again");
                            }
                            else
                            {
                                // On success the device leaves the unbound list, the grid gets a
                                // fresh sorted view, and Zones is rebuilt from the updater so the
                                // new target appears.
                                UbZones.RemoveAt(itemIndex);
                                dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);

                                object updater = (new WELVOBEX.cCommon()).GetActiveWidgetUpdater(this);
                                if (updater.GetType() == typeof(AhuWidgetV2Updater))
                                {
                                    (updater as AhuWidgetV2Updater).UpdateProperties(new string[] { "BoundZoneCount", "ZoneCount" });
                                    Zones = new BoundZones((updater as AhuWidgetV2Updater).TargetZones, (updater as AhuWidgetV2Updater).HubZones);
                                    dgBoundZones.DataContext = Zones;
                                }
                            }
                        }
                        catch
                        {
                            MessageBox.Show("The binding failed. Please try again.");
                        }
                    }
                    else
                    {
                        MessageBox.Show("I can add this zone, because I can't find the variable information. Please try again.");
                    }
                }
                else
                {
                    MessageBox.Show("I can add this zone, because I can't find the device information. Please try again.");
                }
            }
            catch
            {
                MessageBox.Show("I was not able to add this zone, please try again");
            }
            this.DoneRunningLong();
        }
        /// <summary>
        /// Rebuilds the unbound list from scratch. First it keeps only bindings whose programmatic
        /// name contains unitinfo or zoneinfo, loading their targets. It loops over a ToList copy
        /// so that the others can be removed from bindings inside the loop. It then checks every
        /// device on every channel and adds any device whose program ID contains the VAV,
        /// MULTI_ZONE or MULTI_ZONE_Q2 ID, unless that device already appears as a hub or target of
        /// a kept binding.
        /// </summary>
        private void GetThePotentialChildren()
        {
            try
            {
                this.UbZones = new UnBoundZones();
                System.Collections.ObjectModel.ObservableCollection<com.DradaDor.Lon.cLnsVariable> bindings = this.device.LnsStringCommon.GetAllBindings();

                foreach (com.DradaDor.Lon.cLnsVariable var in bindings.ToList())
                {
                    if (var.ProgrammaticName.ToLower().Contains("unitinfo") || var.ProgrammaticName.ToLower().Contains("zoneinfo"))
                    {
                        var.LoadTargets(ref this.device.LnsStringCommon);
                    }
                    else
                    {
                        bindings.Remove(var);
                    }

                }

                // Channel and device lists come back as single strings separated by '^'; for
                // example, "A^B" gives two names.
                string[] channels = this.device.LnsStringCommon.GetChannels().Split('^');

                for (int i = 0; i < channels.Length; i++)
                {
                    string[] devices = this.device.LnsStringCommon.GetDevices(channels[i]).Split('^');
                    for (int j = 0; j < devices.Length; j++)
                    {
                        if (this.device.LnsStringCommon.GetDeviceProgramId(channels[i], devices[j]).Contains(FB_NAMES.VAV.ProgramId) ||
                            this.device.LnsStringCommon.GetDeviceProgramId(channels[i], devices[j]).Contains(FB_NAMES.MULTI_ZONE.ProgramId) ||
                            this.device.LnsStringCommon.GetDeviceProgramId(channels[i], devices[j]).Contains(FB_NAMES.MULTI_ZONE_Q2.ProgramId))
                        {
                            bool found = false;
                            // found is set on a match against the hub's own channel and device or
                            // against any of its targets. The inner break leaves only the target
                            // loop, so the check below breaks the outer loop.
                            foreach (com.DradaDor.Lon.cLnsVariable var in bindings)
                            {
                                if (var.ChannelName == channels[i] && var.DeviceName == devices[j])
                                {
                                    found = true;
                                    break;
                                }
                                else
                                {
                                    foreach (com.DradaDor.Lon.cLnsTargetVariable targetvar in var.TargetVariables)
                                    {
                                        if (targetvar.ChannelName == channels[i] && targetvar.DeviceName == devices[j])
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                if (found)
                                {
                                    break;
                                }
                            }
                            if (!found)
                            {
                                // Resolves the handles here so that AddAZone can build the
                                // cLnsDevice from them directly.
                                int ch = this.device.LnsStringCommon.GetChannelHandleFromName(channels[i]);
                                int dev = this.device.LnsStringCommon.GetDeviceHandle(ch, devices[j]);

                                this.UbZones.Add(new UnBoundZoneInformation() { DeviceName = devices[j], DeviceHandle = dev, ChannelName = channels[i], ChannelHandle = ch });
                            }
                        }
                    }
                }
                // The grid's DataContext gets a sorted view, while UbZones keeps the scan order
                // that GetItemIndex and AddAZone index into.
                this.dgUnBoundZones.DataContext = this.UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);
            }
            catch
            {
                MessageBox.Show("I can't get the list of devices right now, try again.");
            }
            this.DoneRunningLong();
        }

        /// <summary>
        /// Removes a target zone's bindings: the zone's own target plus the first target of the
        /// hub's nvoUnitInfo that sits on the same device handle. Hub rows cannot be removed here,
        /// and an index of -1 does nothing but restore the control.
        /// </summary>
        private void RemoveAZone(int itemIndex)
        {
            try
            {
                if (itemIndex > -1)
                {

                    List<com.DradaDor.Lon.cLnsTargetVariable> TargetsToBeRemoved = new List<com.DradaDor.Lon.cLnsTargetVariable>();
                    object deviceToRemove = Zones.ElementAt(itemIndex);

                    com.DradaDor.Lon.cLnsVariable hubUnitInfo = this.device.LnsStringCommon.GetNetworkVariable("nvoUnitInfo");

                    if ((deviceToRemove as BoundZoneInformation).sourceVariable.GetType() == typeof(com.DradaDor.Lon.cLnsTargetVariable))
                    {
                        com.DradaDor.Lon.cLnsTargetVariable toBeRemoved = ((deviceToRemove as BoundZoneInformation).sourceVariable as com.DradaDor.Lon.cLnsTargetVariable);
                        TargetsToBeRemoved.Add(toBeRemoved);

                        hubUnitInfo.LoadTargets(ref this.device.LnsStringCommon);

                        foreach (com.DradaDor.Lon.cLnsTargetVariable target in hubUnitInfo.TargetVariables)
                        {
                            if (target.DeviceHandleVariableIsOn == toBeRemoved.DeviceHandleVariableIsOn)
                            {
                                TargetsToBeRemoved.Add(target);
                                break;
                            }
                        }

                        foreach (com.DradaDor.Lon.cLnsTargetVariable target in TargetsToBeRemoved)
                        {
                            // A non-empty string from RemoveMeFromConnections means failure. The
                            // method then returns early, so DoneRunningLong is called here because
                            // the call at the end would be skipped.
                            if (target.RemoveMeFromConnections() != "")
                            {
                                MessageBox.Show("The zone binding was not removed");
                                this.DoneRunningLong();
                                return;
                            }
                        }
                        // The row is removed only after every connection removal has returned an
                        // empty string.
                        Zones.RemoveAt(itemIndex);
                        dgBoundZones.DataContext = Zones;
                    }
                    else
                    {
                        MessageBox.Show("This is a hub variable. You can only remove target variables. Try removing from the generic binding tool in the launcher.");
                    }
                }

            }
            catch
            {
                MessageBox.Show("The removal process failed.");
            }
            this.DoneRunningLong();
        }

        /// <summary>
        /// Disables the whole control so no other button can start more work, and stops the refresh
        /// so no new refresh starts during the job.
        /// </summary>
        private void RunLong(string message)
        {
            this.runningDisplay.Text = message;
            this.runningDisplay.Visibility = System.Windows.Visibility.Visible;
            this.IsEnabled = false;
            this.StopUpdates();
        }
        /// <summary>
        /// Undoes what RunLong set and starts an immediate refresh; it is called at the end of
        /// every queued job.
        /// </summary>
        private void DoneRunningLong()
        {
            this.runningDisplay.Visibility = System.Windows.Visibility.Hidden;
            this.IsEnabled = true;
            this.bwTimer.Enabled = true;
            this.bwTimer_Elapsed(null, null);
        }
        #endregion
    }
}
