/*
 * Shows and edits which zone devices receive one load-shedding stage output of the active device.
 * On load, the control reads the output variable "nvoShedding_L" plus StageNumber, lists its bound
 * targets in the bound grid, and refreshes their shown value whenever the device reports a
 * variable update. A search button fills a second grid with candidate devices that are not yet
 * tied to any shedding output. Add and remove buttons bind or unbind a device's "nviEnergyHoldOff"
 * input. Each long operation first locks the control and shows a message, then runs at ContextIdle
 * priority and unlocks the control when finished.
 */
using com.DradaDor.Lon;
using LnsCommon;
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.NRGManager
{
    /// <summary>
    /// Interaction logic for ucNRGManagerToDeviceBindingConfig.xaml
    /// </summary>
    public partial class ucNRGManagerToDeviceBindingConfig : UserControl
    {
        /// <summary>
        /// Rows of the bound grid, built once in UserControl_Loaded and then changed in place by
        /// AddAZone and RemoveAZone.
        /// </summary>
        private BoundZones Zones;
        /// <summary>
        /// Rows of the unbound grid; GetThePotentialChildren replaces the whole collection on each
        /// search.
        /// </summary>
        private UnBoundZones UbZones = new UnBoundZones();
        /// <summary>
        /// The active device that owns the shedding output and the LnsStringCommon connection that
        /// every network call in this class goes through.
        /// </summary>
        private cQ1Device device;
        /// <summary>
        /// Picks the shedding stage, so it must be set before Loaded fires; for example, 2 selects
        /// "nvoShedding_L2".
        /// </summary>
        public int StageNumber = 0;
        cLnsVariable hubVariable;
        /// <summary>
        /// Connection template name that MakeBindingTemplate makes sure exists and that BindPending
        /// uses for new bindings.
        /// </summary>
        string bindingTypeName = "qUnacknowledged";
        private EnergyMangerWidgetV2Updater updater;

        public ucNRGManagerToDeviceBindingConfig()
        {
            InitializeComponent();
        }


        //Load Functions and event handlers
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Closing += ucChildZoneConfig_Closing;
            updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnergyMangerWidgetV2Updater;
            device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            device.VariableUpdateComplete += device_VariableUpdateComplete;
            ObservableCollection<cLnsDevice> goGetDevices = new ObservableCollection<cLnsDevice>();
            // The hub variable is read here once and reused by every later add, remove and value
            // refresh.
            hubVariable = device.LnsStringCommon.GetNetworkVariable("nvoShedding_L" + StageNumber);
            hubVariable.LoadTargets(ref device.LnsStringCommon);
            // Each target variable becomes one bound device, keyed by the device and channel
            // handles the variable sits on.
            foreach (var targetVariable in hubVariable.TargetVariables.ToList())
            {
                goGetDevices.Add(new cLnsDevice(targetVariable.DeviceName, targetVariable.DeviceHandleVariableIsOn, targetVariable.ChannelHandleDeviceIsOn));
            }
            Zones = new BoundZones(goGetDevices);

            this.dgBoundZones.DataContext = Zones;
        }

        /// <summary>
        /// Sets every bound row to the same text: the hub variable's current value, converted by
        /// GetSNVT_switch.
        /// </summary>
        void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            foreach (var zone in Zones.ToList())
            {
                zone.VariableValue = new cLnsCommon().GetSNVT_switch(device.GetVariableValue(hubVariable.ProgrammaticName), false);
            }
        }

        //Event Handlers
        private void Remove_Button_Click(object sender, RoutedEventArgs e)
        {
            // The index has to be read now, while the sender is still in the visual tree, because
            // the work runs later.
            int rowIndex = GetItemIndex(sender);
            // Locks the control and shows the message; the queued work must end by calling
            // DoneRunningLong, and the methods it calls do this after their try/catch.
            RunLong("Removing the device, this may take a moment.");
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    RemoveAZone(rowIndex);
                }),
                    System.Windows.Threading.DispatcherPriority.ContextIdle
            );  //This allows the page to update before the lock down happens
        }
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = GetItemIndex(sender);
            RunLong("Adding the device, this may take a moment.");
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    AddAZone(rowIndex);
                }),
                    System.Windows.Threading.DispatcherPriority.ContextIdle
            );  //This allows the page to update before the lock down happens
        }
        private void Get_Zones_Button_Click(object sender, RoutedEventArgs e)
        {
            RunLong("Finding all the devices that fit the bill. This could take a bit.");
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    GetThePotentialChildren();
                }),
                    System.Windows.Threading.DispatcherPriority.ContextIdle
            );  //This allows the page to update before the lock down happens
        }
        /// <summary>
        /// Attached in UserControl_Loaded and has no body, so closing the window is never cancelled
        /// or delayed.
        /// </summary>
        void ucChildZoneConfig_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        //additional functions
        private int GetItemIndex(Object sender)
        {
            for (Visual visualNode = sender as Visual; visualNode != null; visualNode = VisualTreeHelper.GetParent(visualNode) as Visual)
            {
                if (visualNode is DataGridRow)
                {
                    //we know it contains the data we want.
                    Object selectedRows = (visualNode as DataGridRow).Item;

                    if (selectedRows.GetType() == typeof(BoundZoneInformation))
                    {
                        BoundZoneInformation current = selectedRows as BoundZoneInformation;
                        for (int i = 0; i < Zones.Count; i++)
                        {
                            if (current.Device.DeviceName == Zones[i].Device.DeviceName)
                            {
                                return i;
                            }
                        }
                    }
                    else
                    {
                        UnBoundZoneInformation current = selectedRows as UnBoundZoneInformation;
                        for (int i = 0; i < UbZones.Count; i++)
                        {
                            if (current.DeviceName == UbZones[i].DeviceName)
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
        /// Binds the hub output to the chosen device's nviEnergyHoldOff and, on success, moves the
        /// device from the unbound list to the bound list. An index of -1 makes ElementAt throw,
        /// which the catch turns into the generic failure message.
        /// </summary>
        private void AddAZone(int itemIndex)
        {
            try
            {
                UnBoundZoneInformation zone = UbZones.ElementAt(itemIndex);
                // This local shadows the device field, so the active device is reached through
                // this.device in the lines below.
                cLnsDevice device = new cLnsDevice(zone.DeviceName, zone.DeviceHandle, zone.ChannelHandle);
                ObservableCollection<cLnsBinding> bindings = new ObservableCollection<cLnsBinding>();
                if (device != null)
                {
                    bindings.Add(new cLnsBinding(hubVariable, GetNetworkVariable(device, "nviEnergyHoldOff"), this.device.LnsStringCommon));
                    if (MakeBindingTemplate(bindingTypeName))
                    {
                        bindings = this.device.LnsStringCommon.BindPending(bindings, bindingTypeName);
                        // The row moves only when BindPending returns an empty list, or when the
                        // first entry's error text contains "#4030"; any other error leaves both
                        // lists unchanged.
                        if (bindings.Count > 0 && !bindings[0].Error.ToLower().Contains("#4030"))
                        {
                            MessageBox.Show("The binding for this zone failed, please try again");
                        }
                        else
                        {
                            UbZones.RemoveAt(itemIndex);
                            // Setting the data context again to a new sorted view makes the
                            // unbound grid show the list without the removed row.
                            dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);
                            // The new row is appended at the end, so the bound grid is no longer
                            // sorted by name until the control reloads.
                            Zones.Add(new BoundZoneInformation { Device = device });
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
        /// Returns true when a template called name exists. If it does not, it asks the connection
        /// to create the templates once and then checks again.
        /// </summary>
        private bool MakeBindingTemplate(string name)
        {

            foreach (var name1 in device.LnsStringCommon.GetConnectionTemplateNames().ToList())
            {
                if (name1 == name)
                {
                    return true;
                }
            }
            device.LnsStringCommon.MakeConnectionTemplates();

            foreach (var name1 in device.LnsStringCommon.GetConnectionTemplateNames().ToList())
            {
                if (name1 == name)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Loads a device's variables only when none are loaded yet, then returns the first
        /// variable whose programmatic name matches exactly, or null when none does.
        /// </summary>
        private cLnsVariable GetNetworkVariable(cLnsDevice dev, string varName)
        {
            if (dev.Variables.Count < 1)
                dev.LoadVariables(ref device.LnsStringCommon, false);

            foreach (var v in dev.Variables)
            {
                if (v.ProgrammaticName == varName)
                {
                    return v;
                }
            }
            return null;
        }
        /// <summary>
        /// Rebuilds UbZones from every device on every channel whose program ID contains one of the
        /// five accepted program IDs. It leaves out the active device itself, and any device that
        /// is a hub or a target of any shedding binding.
        /// </summary>
        private void GetThePotentialChildren()
        {
            try
            {
                UbZones = new UnBoundZones();
                ObservableCollection<cLnsVariable> hubBindings = this.device.LnsStringCommon.GetAllBindings();
                // ToList gives a copy to loop over, because variables that are not shedding
                // outputs are removed from hubBindings while the loop runs.
                foreach (var variable in hubBindings.ToList())
                {
                    // The name check matches the shedding output of any stage, so a device bound
                    // on another stage is also left out of the candidate list.
                    if (variable.ProgrammaticName.Contains("nvoShedding_L"))
                        variable.LoadTargets(ref device.LnsStringCommon);
                    else
                        hubBindings.Remove(variable);
                }
                // Channel and device lists arrive as single strings separated by '^'.
                string[] channels = device.LnsStringCommon.GetChannels().Split('^');

                for (int a = 0; a < channels.Length; a++)
                {
                    string[] dev = device.LnsStringCommon.GetDevices(channels[a]).Split('^');
                    for (int i = 0; i < dev.Length; i++)
                    {

                        if (device.LnsStringCommon.GetDeviceProgramId(channels[a], dev[i]).Contains(FB_NAMES.AIR_HANDLER.ProgramId) ||
                            device.LnsStringCommon.GetDeviceProgramId(channels[a], dev[i]).Contains(FB_NAMES.VAV.ProgramId) ||
                            device.LnsStringCommon.GetDeviceProgramId(channels[a], dev[i]).Contains(FB_NAMES.FAN_COIL.ProgramId) ||
                            device.LnsStringCommon.GetDeviceProgramId(channels[a], dev[i]).Contains(FB_NAMES.HEAT_PUMP.ProgramId) ||
                            device.LnsStringCommon.GetDeviceProgramId(channels[a], dev[i]).Contains(FB_NAMES.ROOF_TOP.ProgramId))
                        {

                            // Starts as true for the active device itself, so that device is never
                            // offered as a candidate.
                            bool IsThisTheOne = this.device.Channel == channels[a] && this.device.Name == dev[i];

                            foreach (var v in hubBindings)
                            {
                                if (v.ChannelName == channels[a] && v.DeviceName == dev[i])
                                {
                                    IsThisTheOne = true;
                                    break;
                                }
                                foreach (var tar in v.TargetVariables)
                                {
                                    if (tar.ChannelName == channels[a] && tar.DeviceName == dev[i])
                                    {
                                        IsThisTheOne = true;
                                        break;
                                    }
                                }
                                if (IsThisTheOne)
                                {
                                    break;
                                }
                            }
                            if (!IsThisTheOne)
                            {
                                int chanHandle = device.LnsStringCommon.GetChannelHandleFromName(channels[a]);
                                int devHandle = device.LnsStringCommon.GetDeviceHandle(chanHandle, dev[i]);
                                UbZones.Add(new UnBoundZoneInformation { DeviceName = dev[i], DeviceHandle = devHandle, ChannelName = channels[a], ChannelHandle = chanHandle });
                            }
                        }
                    }
                }
                dgUnBoundZones.DataContext = UbZones.OrderBy(UnBoundZoneInformation => UnBoundZoneInformation.DeviceName);
            }
            catch
            {
                MessageBox.Show("I was unable to get a list of devices right now, try again.");

            }
            DoneRunningLong();
        }
        /// <summary>
        /// Unbinds one bound device. It removes every target of that device's nviEnergyHoldOff
        /// input and that input from each of its hubs, then writes "0.0 -1" to the input and
        /// removes the row. A failure on a single target only shows a message and does not stop the
        /// removal. An exception, such as a null variable from GetNetworkVariable, skips the row
        /// removal and shows the failure message.
        /// </summary>
        private void RemoveAZone(int itemIndex)
        {
            try
            {
                if (itemIndex > -1)
                {
                    cLnsDevice targDevice = Zones.ElementAt(itemIndex).Device;
                    // Loads the variables every time, so GetNetworkVariable sees a filled list and
                    // does not load them again.
                    targDevice.LoadVariables(ref device.LnsStringCommon, false);

                    string[] varsToGoGetBoundTargets = {
                                                         "nviEnergyHoldOff"
                                                     };
                    for (int i = 0; i < varsToGoGetBoundTargets.Length; i++)
                    {
                        cLnsVariable v = GetNetworkVariable(targDevice, varsToGoGetBoundTargets[i]);
                        v.LoadHubs(ref device.LnsStringCommon);
                        v.LoadTargets(ref device.LnsStringCommon);
                        foreach (var tGoneAndUnbind in v.TargetVariables.ToList())
                        {
                            if (tGoneAndUnbind.RemoveMeFromConnections() != "")
                            {
                                MessageBox.Show(tGoneAndUnbind.DeviceName + " was not able to be removed.");
                            }
                        }
                        foreach (var hubGoneAndUnbind in v.HubVariables.ToList())
                        {
                            hubGoneAndUnbind.LoadTargets(ref device.LnsStringCommon);
                            foreach (var tVariables in hubGoneAndUnbind.TargetVariables.ToList())
                            {
                                // Only connections on this device are cut, so the hub's bindings
                                // to other zones stay in place.
                                if (tVariables.DeviceHandleVariableIsOn == targDevice.DeviceHandle && tVariables.RemoveMeFromConnections() != "")
                                {
                                    MessageBox.Show(tVariables.DeviceName + " was not able to be removed.");
                                }
                            }
                        }
                        device.LnsStringCommon.SetVariableValue(v.ChannelName, v.DeviceName, "0.0 -1", v.ProgrammaticName);
                    }

                    Zones.Remove(Zones.ElementAt(itemIndex));
                }
            }
            catch
            {
                MessageBox.Show("The removal process failed.");
            }
            DoneRunningLong();
        }

        /// <summary>
        /// Disabling the whole control blocks any further clicks until DoneRunningLong turns it
        /// back on.
        /// </summary>
        private void RunLong(string message)
        {
            runningDisplay.Text = message;
            runningDisplay.Visibility = Visibility.Visible;
            this.IsEnabled = false;
        }
        private void DoneRunningLong()
        {
            runningDisplay.Visibility = Visibility.Hidden;
            this.IsEnabled = true;
        }


        //private collections
        private class UnBoundZones : ObservableCollection<UnBoundZoneInformation>
        {
            public UnBoundZones()
            { }
        }
        /// <summary>
        /// Its properties raise no change notifications, so the grid only picks up edits when its
        /// data context is set again.
        /// </summary>
        private class UnBoundZoneInformation : INotifyPropertyChanged
        {
            public object sourceVariable;
            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChange(string propertyName)
            {
                var temp = PropertyChanged;
                if (temp != null)
                    temp(this, new PropertyChangedEventArgs(propertyName));
            }

            public string DeviceName { get; set; }
            public int DeviceHandle { get; set; }
            public string ChannelName { get; set; }
            public int ChannelHandle { get; set; }
        }
        /// <summary>
        /// Sorts the given devices by name when it is built, then wraps each one as a row.
        /// </summary>
        private class BoundZones : ObservableCollection<BoundZoneInformation>
        {
            public BoundZones(ObservableCollection<cLnsDevice> devices)
            {
                foreach (var dev in devices.OrderBy(d => d.DeviceName))
                {
                    this.Add(new BoundZoneInformation { Device = dev });
                }

            }
        }
        /// <summary>
        /// One bound device and the last hub value shown for it; DeviceName is read straight from
        /// Device.
        /// </summary>
        private class BoundZoneInformation : INotifyPropertyChanged
        {
            public cLnsDevice Device;
            private string _Val;

            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChange(string propertyName)
            {
                var temp = PropertyChanged;
                if (temp != null)
                    temp(this, new PropertyChangedEventArgs(propertyName));
            }
            public short VariableIndex = -1;
            public string DeviceName { get { return Device.DeviceName; } }
            public string VariableValue
            {
                get
                {
                    return _Val;
                }
                // Raises notifications for both properties, so the grid refreshes the name column
                // together with the value.
                set
                {
                    _Val = value;
                    OnPropertyChange("VariableValue");
                    OnPropertyChange("DeviceName");
                }
            }
        }

    }


}
