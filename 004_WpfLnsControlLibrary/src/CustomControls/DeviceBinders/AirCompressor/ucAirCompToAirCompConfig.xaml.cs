/*
 * Links air compressor devices on the network so that each one exchanges its "nvoCompInfo" output
 * and "nviCompInfo" input with the others, and shows each linked compressor's latest status. Two
 * grids back it: Zones holds the compressors the active widget updater already manages, and
 * UbZones holds compressors found on the network that have no compinfo binding. A timer and a
 * background worker read every bound compressor's output every eight seconds. Add, remove and
 * search stop that polling, disable the control and run their network work on the UI thread at
 * ContextIdle priority; DoneRunningLong then turns polling back on.
 */
using com.DradaDor.Lon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucAirCompToAirCompConfig.xaml
    /// </summary>
    public partial class ucAirCompToAirCompConfig : UserControl
    {
        /// <summary>
        /// Runs one status pass over every bound compressor per run; the IsBusy check in the timer
        /// handler keeps passes from overlapping.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, and its default AutoReset
        /// keeps it ticking every 8000 ms while Enabled, so the handler can fire again before a
        /// slow pass has ended.
        /// </summary>
        private System.Timers.Timer bwTimer = new System.Timers.Timer(8000); // 8 seconds

        /// <summary>
        /// The compressors bound to each other, sorted by name when built; it stays null if the
        /// active updater is not exactly an AirCompressorWidgetV2Updater.
        /// </summary>
        private BoundZones Zones;
        /// <summary>
        /// The device the hosting widget is showing; its LnsStringCommon carries every network
        /// query and binding call in this control.
        /// </summary>
        private WELVOBEX.cQ1Device device;
        /// <summary>
        /// Compressors found with no compinfo binding; GetThePotentialChildren replaces it on each
        /// search, and GetItemIndex returns indexes into its unsorted order.
        /// </summary>
        private UnBoundZones UbZones = new UnBoundZones();

        public ucAirCompToAirCompConfig()
        {
            InitializeComponent();


            // Wiring is done once here; Loaded starts the first pass and each completed pass that
            // was not cancelled turns the timer back on.
            bw.DoWork += bw_DoWork;
            bw.RunWorkerCompleted += bw_RunWorkerCompleted;

            bwTimer.Elapsed += bwTimer_Elapsed;
            // The timer starts off so that nothing polls before Loaded has set device and Zones.
            bwTimer.Enabled = false;


        }

        #region Background Updates

        private void bwTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A tick that comes while a pass is still running is dropped rather than queued.
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// This asks for cancellation and turns the timer off. A pass that is running stops before
        /// its next compressor. Because the pass then reports Cancelled, RunWorkerCompleted leaves
        /// the timer as it is.
        /// </summary>
        private void StopUpdates()
        {
            bwTimer.Enabled = false;
            bw.CancelAsync();
        }

        private void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A pass that ends without cancellation turns the timer back on, which covers the
            // first pass that Loaded starts by a direct call; a cancelled pass leaves the timer as
            // StopUpdates set it.
            if (!e.Cancelled)
            {
                bwTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Runs on a worker thread and writes each compressor's decoded "nvoCompInfo" value into
        /// its row; any exception ends the pass silently in the catch, so a null Zones or a failed
        /// read only skips the remaining rows.
        /// </summary>
        private void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            (sender as System.ComponentModel.BackgroundWorker).WorkerSupportsCancellation = true;
            try
            {
                // ToList iterates a copy, so rows added or removed on the UI thread during a pass
                // do not break this enumeration.
                foreach (BoundZoneInformation item in Zones.ToList<BoundZoneInformation>())
                {
                    // Once cancellation is pending the loop does not break; it runs on through the
                    // remaining items, reads nothing more and only sets e.Cancel.
                    if (!(sender as System.ComponentModel.BackgroundWorker).CancellationPending)
                    {
                        // The variable index is looked up by name from the active device on every
                        // compressor, then read from the compressor's own device handle and the
                        // channel it is on.
                        string retVal = device.LnsStringCommon.GetVariableValueByIndex((short)device.LnsStringCommon.GetNetworkVariable("nvoCompInfo").VariableIndex,
                            item.CompressorDevice.DeviceHandle, item.CompressorDevice.ChannelHandleDeviceIsOn);

                        // The setter raises PropertyChanged from this worker thread, which
                        // refreshes the row's status and name columns.
                        item.VariableValue = new WELVOBEX.UNVTAirCompInfo(retVal);
                    }
                    else
                    {
                        // Setting Cancel makes the completed event report Cancelled, which keeps
                        // the timer off.
                        e.Cancel = true;
                    }

                }

            } catch { }
        }
        #endregion


        /// <summary>
        /// Runs when the control is shown: it hooks the window's Closing event, gets the active
        /// updater and device from the host, builds Zones from the compressors the updater manages,
        /// and starts the first status pass.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Hooking the window's Closing lets polling stop when the whole window closes, not
            // just when this control unloads.
            Window.GetWindow(this).Closing += ucChildZoneConfig_Closing;

            object updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);
            device = new WELVOBEX.cCommon().GetActiveQ1Device(this);

            // The check matches the exact type only, so a subclass of AirCompressorWidgetV2Updater
            // would leave Zones null.
            if (updater.GetType() == typeof(AirCompressorWidgetV2Updater))
            {
                Zones = new BoundZones((updater as AirCompressorWidgetV2Updater).ManagedCompressors);
            }

            // Zones is an ObservableCollection, so later Add, Remove and Clear calls show up in
            // this grid without resetting DataContext.
            dgBoundZones.DataContext = Zones;

            // Calling the tick handler directly runs the first pass at once instead of eight
            // seconds later.
            bwTimer_Elapsed(null, null);


        }

        private void Remove_Button_Click(object sender, RoutedEventArgs e)
        {
            // The row index is read before the busy state disables the control, while the clicked
            // button is still in its row.
            int rowIndex = GetItemIndex(sender);
            StopUpdates();
            RunLong("Removing the compressor, this may take a moment.");

            // ContextIdle lets the dispatcher draw the busy message and the disabled state before
            // RemoveAZone blocks the UI thread with network calls.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                RemoveAZone(rowIndex);
            }), DispatcherPriority.ContextIdle);

        }

        /// <summary>
        /// Binds the unbound compressor on the clicked row to every bound compressor, using the
        /// same busy pattern as Remove.
        /// </summary>
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = GetItemIndex(sender);

            StopUpdates();
            RunLong("Adding the compressor, this may take a moment.");
            Dispatcher.BeginInvoke(new Action(() =>
            {
               AddAZone( rowIndex);
            }), DispatcherPriority.ContextIdle);



        }

        /// <summary>
        /// Searches the network for unbound compressors; this does not call StopUpdates itself,
        /// because RunLong does it.
        /// </summary>
        private void Get_Zones_Button_Click(object sender, RoutedEventArgs e)
        {
            RunLong("Finding all the devices that fit the bill. This could take a bit.");
            // Deferred at ContextIdle so the busy message is shown before the search blocks the UI
            // thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                GetThePotentialChildren();
            }), DispatcherPriority.ContextIdle);
        }


        #region housekeeping
        /// <summary>
        /// Stops polling when the host window closes; a pass already running still checks for
        /// cancellation before its next compressor.
        /// </summary>
        private void ucChildZoneConfig_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            StopUpdates();
            bwTimer.Enabled = false;

            object updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);

        }
        #endregion

        #region housekeeping functions
        /// <summary>
        /// Walks up the visual tree from the clicked button to its DataGridRow, then finds that
        /// row's item in Zones or UbZones by device name. The name lookup is needed because the
        /// unbound grid shows a sorted copy: with UbZones holding C, A, B in discovery order, the
        /// grid shows A, B, C, and clicking B returns 2. Returns -1 when no row or no name matches.
        /// </summary>
        private int GetItemIndex(object sender)
        {
            // Each step moves to the visual parent until a DataGridRow is found or the tree root
            // gives null.
            for (Visual v = sender as Visual; v != null; v = VisualTreeHelper.GetParent(v) as Visual)
            {
                if (v is DataGridRow)
                {
                    var item = (v as DataGridRow).Item;

                    // Any row item that is not a BoundZoneInformation is treated as an
                    // UnBoundZoneInformation.
                    if (item.GetType() == typeof(BoundZoneInformation))
                    {
                        BoundZoneInformation foundBoundZone = item as BoundZoneInformation;

                        //go through the list to find the index
                        for (int i = 0; i < Zones.Count; i++)
                        {
                            BoundZoneInformation info = Zones[i] as BoundZoneInformation;
                            // The first name match wins, so two compressors with the same name
                            // would always resolve to the earlier one.
                            if (foundBoundZone.CompressorDevice.DeviceName == info.CompressorDevice.DeviceName)
                            {
                                return i;
                            }
                        }
                    }
                    else
                    {
                        UnBoundZoneInformation foundUnBoundZone = item as UnBoundZoneInformation;

                        //go through the list to find the index
                        for (int i = 0; i < UbZones.Count; i++)
                        {
                            UnBoundZoneInformation info = UbZones[i] as UnBoundZoneInformation;
                            if (foundUnBoundZone.DeviceName == info.DeviceName)
                            {
                                return i;
                            }
                        }
                    }
                }
            }
            // The caller decides what -1 means: RemoveAZone skips it, while in AddAZone ElementAt
            // throws and the outer catch shows its message.
            return -1;
        }
        #endregion

        #region does the dirty
        /// <summary>
        /// Binds the chosen unbound compressor both ways to each bound compressor, and on success
        /// moves it from the unbound list to Zones and to the updater's managed list. Every failure
        /// ends in a message box, and DoneRunningLong runs at the end whether or not the bind
        /// worked.
        /// </summary>
        private void AddAZone(int itemIndex)
        {

            try
            {
                // ElementAt throws for -1 or a stale index, and the outer catch turns that into
                // the message that the compressor could not be added.
                UnBoundZoneInformation UnBoundInfo = UbZones.ElementAt(itemIndex);

                //create the device from the values that we foud
                cLnsDevice UnBoundLnsDevice = new cLnsDevice(UnBoundInfo.DeviceName, UnBoundInfo.DeviceHandle, UnBoundInfo.ChannelHandle);


                if (UnBoundLnsDevice != null)
                {
                    //we need to find the device's input and output network variables. 
                    UnBoundLnsDevice.LoadVariables(ref device.LnsStringCommon, false);

                    cLnsVariable UnBoundDeviceInput = null;
                    cLnsVariable UnBoundDeviceOutput = null;

                    //let's go find that input and output
                    foreach (cLnsVariable var in UnBoundLnsDevice.Variables)
                    {
                        // Both variables are needed: the output feeds the other compressors and
                        // the input receives from them; the loop stops once both are found.
                        if (var.ProgrammaticName == "nvoCompInfo")
                        {
                            UnBoundDeviceOutput = var;
                        }
                        else if (var.ProgrammaticName == "nviCompInfo")
                        {
                            UnBoundDeviceInput = var;
                        }

                        // this should save us some trouble... 
                        if (UnBoundDeviceOutput != null && UnBoundDeviceInput != null)
                        {
                            break;
                        }
                    }

                    //Ok, Time to make sure we found the right stuff. 
                    if (UnBoundDeviceOutput != null && UnBoundDeviceInput != null)
                    {

                        try
                        {
                            //lets create a binding 
                            ObservableCollection<cLnsBinding> bindingList = new ObservableCollection<cLnsBinding>();
                            // For each bound compressor that has both variables, two bindings are
                            // queued: its output to the new input, and the new output to its
                            // input. With three bound compressors this gives six bindings.
                            // Compressors missing either variable are skipped without a message.
                            foreach (var zone in Zones.ToList<BoundZoneInformation>())
                            {

                                //ok so we need the input and outputs of that zone..,
                                cLnsVariable BoundDeviceInput = null;
                                cLnsVariable BoundDeviceOutput = null;

                                // Variables are loaded again for each bound compressor before its
                                // lookup, since the rows built from the updater may not have them
                                // yet.
                                zone.CompressorDevice.LoadVariables(ref device.LnsStringCommon, false);

                                //let's go find that input and output
                                foreach (cLnsVariable var in zone.CompressorDevice.Variables)
                                {

                                    if (var.ProgrammaticName == "nvoCompInfo")
                                    {
                                        BoundDeviceOutput = var;
                                    }
                                    else if (var.ProgrammaticName == "nviCompInfo")
                                    {
                                        BoundDeviceInput = var;
                                    }

                                    // this should save us some trouble... 
                                    if (BoundDeviceOutput != null && BoundDeviceInput != null)
                                    {
                                        break;
                                    }
                                }

                                //we found them. 
                                if (BoundDeviceOutput != null && BoundDeviceInput != null)
                                {
                                    // add to the binding list
                                    bindingList.Add(new cLnsBinding(BoundDeviceOutput,UnBoundDeviceInput, device.LnsStringCommon));
                                    bindingList.Add(new cLnsBinding(UnBoundDeviceOutput, BoundDeviceInput, device.LnsStringCommon));
                                }
                            }

                            // BindPending is asked for the "qUnacknowledged" template, so the
                            // templates are created first when that name is not among the existing
                            // ones.
                            bool UnacknowledgedTemplateExists = false;
                            foreach (string transportName in device.LnsStringCommon.GetConnectionTemplateNames().ToList<string>())
                            {
                                if(transportName == "qUnacknowledged")
                                {
                                    UnacknowledgedTemplateExists = true;
                                    break;
                                }
                            }
                            
                            if (!UnacknowledgedTemplateExists)
                            {
                                device.LnsStringCommon.MakeConnectionTemplates();
                            }

                            // The whole list is submitted in one call, and the list that comes
                            // back is used for the result check.
                            bindingList = device.LnsStringCommon.BindPending(bindingList, "qUnacknowledged");

                            // Only the first binding's Error text is checked; an empty list is
                            // taken as success, and so is a first error whose text contains
                            // "#4030".
                            if (bindingList.Count > 0 && !bindingList[0].Error.ToLower().Contains("#4030"))
                            {
                                MessageBox.Show("The binding for this zone failed, please try again");
                            }
                            else
                            {

                                //success, move the zone over. 
                                UbZones.RemoveAt(itemIndex);
                                // The grid gets a new sorted sequence because the earlier one was
                                // built from the old contents and does not send change
                                // notifications.
                                dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);

                                object updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);

                                // If the updater is not exactly this type, the bindings remain on
                                // the network but neither Zones nor the updater lists the
                                // compressor.
                                if (updater.GetType() == typeof(AirCompressorWidgetV2Updater))
                                {
                                    // The new row goes at the end of Zones, after the name-sorted
                                    // rows, so the bound grid is no longer fully in name order.
                                    Zones.Add(new BoundZoneInformation() { CompressorDevice = UnBoundLnsDevice });

                                    (updater as AirCompressorWidgetV2Updater).AddManagedCompressorDevice(UnBoundLnsDevice);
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
                        MessageBox.Show("I can add this compressor, but I can't find the variable information. Please try again.");
                    }

                }
                else
                {
                    MessageBox.Show("I can add this compressor, but I can't find the device information. Please try again.");
                }
            }
            catch { MessageBox.Show("I was not able to add this compressor, please try again"); }



            DoneRunningLong();
        }

        /// <summary>
        /// Rebuilds UbZones from every air compressor on every channel that is neither the active
        /// device nor in any compinfo binding, as a source or as a target.
        /// </summary>
        private void GetThePotentialChildren()
        {
            try
            {
                // A new collection replaces the old one, so a search drops rows from earlier
                // searches.
                UbZones = new UnBoundZones();


                //because this is attached, harwdare handles and device handles are not the same. 
                //we need to use that strange Anomaly of references. 
                ObservableCollection<cLnsVariable> ExistingBindings = device.LnsStringCommon.GetAllBindings();

                //remove all the bindings that aren't For Compinfo variables
                foreach (cLnsVariable variable in ExistingBindings.ToList<cLnsVariable>())
                {
                    // The match ignores case, so it keeps both "nvoCompInfo" and "nviCompInfo"
                    // bindings; targets are loaded only for these kept ones.
                    if (variable.ProgrammaticName.ToLower().Contains("compinfo"))
                    {

                        //If I want human readable, I need to load up the target variables
                        variable.LoadTargets(ref device.LnsStringCommon);

                    }
                    else
                    {
                        // Removing from ExistingBindings is allowed here because the loop runs
                        // over a ToList copy.
                        ExistingBindings.Remove(variable);
                    }
                }

                //go through all the air comp devices on every channel
                string[] channels = device.LnsStringCommon.GetChannels().Split(new char[] { '^' });
                // Channel names and each channel's device names come as '^'-separated strings.
                for (int i = 0; i < channels.Length; i++)
                {
                    string[] devices = device.LnsStringCommon.GetDevices(channels[i]).Split(new char[] { '^' });

                    for (int j = 0; j < devices.Length; j++)
                    {
                        //Device needs to be an Air comp FB
                        if (device.LnsStringCommon.GetDeviceProgramId(channels[i], devices[j]).Contains(FB_NAMES.AIR_COMP.ProgramId))
                        {
                            // The active device starts as bound, so it is never offered as a
                            // compressor to add to itself.
                            bool isBound = (device.Channel == channels[i] && device.Name == devices[j]);


                            //check against the connections!
                            foreach (cLnsVariable bindingInfo in ExistingBindings)
                            {
                                // A device counts as bound if it is the source of a kept binding
                                // or the target of one; the first match ends the search.
                                if (bindingInfo.ChannelName == channels[i] && bindingInfo.DeviceName == devices[j])
                                {
                                    //it is already in the list. 
                                    isBound = true;
                                    break;
                                }
                                else
                                {
                                    // Targets are compared by channel and device name, the same as
                                    // the sources.
                                    foreach (cLnsTargetVariable target in bindingInfo.TargetVariables)
                                    {
                                        if (target.ChannelName == channels[i] && target.DeviceName == devices[j])
                                        {
                                            isBound = true;
                                            break;
                                        }
                                    }
                                }

                                if (isBound)
                                {
                                    break;
                                }
                            }


                            // Only unbound devices cost the two extra lookups that turn names into
                            // channel and device handles.
                            if (!isBound)
                            {
                                //there is a device or several that fit. 
                                int chHandle = device.LnsStringCommon.GetChannelHandleFromName(channels[i]);
                                int devHandle = device.LnsStringCommon.GetDeviceHandle(chHandle, devices[j]);
                                UbZones.Add(new UnBoundZoneInformation()
                                {
                                    DeviceName = devices[j],
                                    DeviceHandle = devHandle,
                                    ChannelName = channels[i],
                                    ChannelHandle = chHandle
                                });
                            }


                        }
                    }
                }

                // The grid shows a name-sorted copy, while GetItemIndex and AddAZone use the
                // unsorted indexes of UbZones.
                dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);

            }
            catch
            {
                MessageBox.Show("I was unable to get a list of devices right now, try again.");
            }

            DoneRunningLong();
        }

        /// <summary>
        /// Disconnects the bound compressor at itemIndex from all its compinfo partners, then takes
        /// it out of Zones and the updater's list. A removal that returns a non-empty string shows
        /// a message for that device, and the remaining connections are still tried.
        /// </summary>
        private void RemoveAZone(int itemIndex)
        {

            try
            {
                // An index of -1 from GetItemIndex skips all network work, and DoneRunningLong
                // still runs.
                if (itemIndex > -1)
                {
                    // The index refers to Zones as it stood when the button was clicked.
                    cLnsDevice compFromHub = Zones.ElementAt<BoundZoneInformation>(itemIndex).CompressorDevice;

                    compFromHub.LoadVariables(ref device.LnsStringCommon, false);
                    cLnsVariable targetVariable = null;
                    cLnsVariable hubVariable = null;
                    // Only the two compinfo variables load their extra data: the output loads its
                    // targets, and the input loads its hubs, the variables that feed it.
                    foreach (cLnsVariable var in compFromHub.Variables)
                    {

                        if (var.ProgrammaticName == "nvoCompInfo")
                        {
                            targetVariable = var;
                            targetVariable.LoadTargets(ref device.LnsStringCommon);
                        }
                        else if (var.ProgrammaticName == "nviCompInfo")
                        {
                            hubVariable = var;
                            hubVariable.LoadHubs(ref device.LnsStringCommon);
                        }

                        if (targetVariable != null && hubVariable != null)
                        {
                            break;
                        }

                    }


                    if (targetVariable != null && hubVariable != null)
                    {
                        //remove from targets
                        foreach (cLnsTargetVariable var in targetVariable.TargetVariables.ToList<cLnsTargetVariable>())
                        {
                            // Each target connection of the output is removed; a non-empty return
                            // string counts as a failure.
                            if (var.RemoveMeFromConnections() != "")
                            {
                                MessageBox.Show(var.DeviceName + " was not able to be removed.");
                            }
                        }

                        //remove from hubs
                        foreach (cLnsVariable variable in hubVariable.HubVariables.ToList<cLnsVariable>())
                        {
                            // Each feeding variable loads its targets again, and only the ports
                            // that sit on this compressor's device handle are removed, so links to
                            // other compressors are kept.
                            variable.LoadTargets(ref device.LnsStringCommon);
                            foreach (cLnsTargetVariable targetPort in variable.TargetVariables.ToList<cLnsTargetVariable>())
                            {
                                // The && short-circuit means RemoveMeFromConnections runs only on
                                // a port whose device handle matches this compressor.
                                if (targetPort.DeviceHandleVariableIsOn == compFromHub.DeviceHandle && targetPort.RemoveMeFromConnections() != "")
                                {
                                    MessageBox.Show(targetPort.DeviceName + " was not able to be removed.");
                                }
                            }

                        }


                        //NOW REMOVE THE DEVICE FROM THE LIST
                        object updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);

                        // Network connections are already removed at this point; if the updater
                        // type does not match, the lists stay as they were.
                        if (updater.GetType() == typeof(AirCompressorWidgetV2Updater))
                        {
                            // Removing the active device itself resets both lists to hold only
                            // that device, so the widget's own compressor is always listed.
                            if (compFromHub.DeviceHandle == device.LnsDevice.DeviceHandle)
                            {
                                //were doing the orig. 
                                Zones.Clear();
                                (updater as AirCompressorWidgetV2Updater).ManagedCompressors.Clear();

                                // The reset keeps Zones and the updater's managed list holding the
                                // same single device.
                                Zones.Add(new BoundZoneInformation() { CompressorDevice = device.LnsDevice });
                                (updater as AirCompressorWidgetV2Updater).AddManagedCompressorDevice(device.LnsDevice);
                            }
                            else
                            {
                                //just remove it. 
                                Zones.Remove(Zones.ElementAt(itemIndex));
                                (updater as AirCompressorWidgetV2Updater).ManagedCompressors.Remove(compFromHub);
                            }
                        }

                    }
                    else
                    {
                        MessageBox.Show("I was unable to find the right variables to detach this compressor. Try using the generic binding tool.");
                    }







                }
            }
            catch
            {
                MessageBox.Show("The removal process failed.");
            }
            DoneRunningLong();
        }

        /// <summary>
        /// Shows a busy message and disables the whole control, which also disables every row
        /// button, so no second action can start until DoneRunningLong runs.
        /// </summary>
        private void RunLong(string message)
        {
            runningDisplay.Text = message;

            runningDisplay.Visibility = Visibility.Visible;
            // Setting IsEnabled on the UserControl disables all its child elements.
            IsEnabled = false;
            // Stopping polling here keeps status reads from running against the network while an
            // add, remove or search is in progress.
            StopUpdates();


        }

        /// <summary>
        /// Ends the busy state that RunLong began; each of the three actions calls it once after
        /// its own try and catch, so it runs even when the action fails.
        /// </summary>
        private void DoneRunningLong()
        {
            // Hidden keeps the message's layout space, so the grids do not shift when it appears
            // or goes.
            runningDisplay.Visibility = Visibility.Hidden;
            IsEnabled = true;

            // This restarts the status refresh right away. If a cancelled pass is still running,
            // IsBusy skips the call, and refreshing waits until the next timer tick.
            bwTimer.Enabled = true;
            bwTimer_Elapsed(null, null);
        }
        #endregion

        /// <summary>
        /// A named collection type for the unbound rows, with no members of its own.
        /// </summary>
        private class UnBoundZones : ObservableCollection<UnBoundZoneInformation>
        {

        }

        /// <summary>
        /// One row of the unbound grid, holding the names and handles AddAZone needs to build the
        /// device. Its auto-properties raise no PropertyChanged, so editing a row after it is shown
        /// does not update the grid.
        /// </summary>
        private class UnBoundZoneInformation : System.ComponentModel.INotifyPropertyChanged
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

            public string DeviceName { get; set; }
            public int DeviceHandle { get; set; }
            public string ChannelName { get; set; }
            public int ChannelHandle { get; set; }

            public object sourceVariable = null;
        }

        private class BoundZones : ObservableCollection<BoundZoneInformation>
        {
            /// <summary>
            /// Builds the bound rows from the updater's compressors in name order, one row per
            /// device.
            /// </summary>
            public BoundZones(ObservableCollection<cLnsDevice> compressors)
            {
               

                

                // Zones is sorted only here, so rows added later by AddAZone go at the end.
                foreach (cLnsDevice device in compressors.OrderBy(compressor => compressor.DeviceName))
                {
                    this.Add(new BoundZoneInformation() { CompressorDevice = device });
                }
            }
        }

        /// <summary>
        /// One row of the bound grid, wrapping a managed device and the last status read from it.
        /// </summary>
        private class BoundZoneInformation : System.ComponentModel.INotifyPropertyChanged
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
            /// A public field, so replacing it raises no change notification; the grid sees it only
            /// through VariableValue.
            /// </summary>
            public cLnsDevice CompressorDevice;

            public string DeviceName
            {
                // Derived from the device on each read, so it throws if CompressorDevice is null.
                get { return CompressorDevice.DeviceName; }
            }

            private WELVOBEX.UNVTAirCompInfo _Val;
            /// <summary>
            /// Written by the background pass, and each write refreshes the status columns.
            /// </summary>
            public WELVOBEX.UNVTAirCompInfo VariableValue
            {
                get { return _Val; }
                set
                {
                    this._Val = value;
                    this.OnPropertyChange("VariableValue");
                    // DeviceName is raised as well, so the name column refreshes on every status
                    // read, because CompressorDevice raises no notifications of its own.
                    this.OnPropertyChange("DeviceName");
                }
            }
        }
    }
}
