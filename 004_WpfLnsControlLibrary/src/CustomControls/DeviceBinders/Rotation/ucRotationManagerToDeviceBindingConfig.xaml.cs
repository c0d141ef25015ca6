/*
 * A WPF user control that lists other devices grouped by channel and lets the user bind three hub
 * variables (HubAlarms, HubZoneInfo, HubOccupancy) to the matching targets of one chosen
 * Controller, or remove those bindings. ControllerList enumerates devices on a BackgroundWorker
 * and raises ListIsFIlled when it finishes, and the control rebuilds its tree in that handler.
 * Attach and remove first call RunLong to disable the control, then queue their work on the
 * dispatcher. Each path ends in DoneRunningLong, either directly or through the reload started by
 * Get_Zones_Button_Click.
 */
using com.DradaDor.Lon;
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.Rotation
{
    /// <summary>
    /// Interaction logic for ucRotationManagerToDeviceBindingConfig.xaml
    /// </summary>
    public partial class ucRotationManagerToDeviceBindingConfig : UserControl
    {
        #region Variables
        /// <summary>
        /// Name of the connection template passed to BindPending; MakeBindingTemplate checks that
        /// it exists, creating templates if needed, before any bind.
        /// </summary>
        private string bindingTypeName = "qUnacknowledged";
        private cQ1Device device;
        private ControllerList AllDevices;
        public cLnsVariable HubAlarms;
        public cLnsVariable HubZoneInfo;
        public cLnsVariable HubOccupancy;

        #endregion Variables

        #region constructor
        /// <summary>
        /// With a null dev, AllDevices stays null and UserControl_Loaded returns early. Otherwise
        /// enumeration starts here, so it may still be running when Loaded fires.
        /// </summary>
        public ucRotationManagerToDeviceBindingConfig(cQ1Device dev = null)
        {
            InitializeComponent();
            if (dev != null)
            {
                device = dev;
                AllDevices = new ControllerList(device);
                AllDevices.GetThePotentialChildren();
            }
        }
        #endregion constructor

        #region properties
        public string ConnectedDevice { set => connectedDevice.Value = value; }

        #endregion properties

        #region buttons

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (AllDevices == null)
            {
                return;
            }
            // If enumeration is still running, the tree is built when ListIsFIlled fires.
            // Otherwise it is built only when empty, so a repeated Loaded event keeps the existing
            // tree.
            if (AllDevices.BwWorker.IsBusy)
            {
                RunLong("Finding all the devices that fit the bill. This could take a bit.");
                AllDevices.ListIsFIlled += (a, c) => { DoneRunningLong(); UpdateTree(); };
            }
            else if(deviceTree.Items.Count < 1)
            {
                UpdateTree();
            }
        }

        /// <summary>
        /// Groups Devices by ChannelName into one top-level item per channel, searching the headers
        /// built so far. For example, A on ch1, B on ch2 and C on ch1 give two headers: ch1 holding
        /// A and C, and ch2 holding B.
        /// </summary>
        void UpdateTree()
        {
            deviceTree.Items.Clear();
            List<TreeViewItem> MainTreeItems = new List<TreeViewItem>();
            foreach (Controller d in AllDevices.Devices)
            {
                bool createitem = true;
                foreach (TreeViewItem channel in MainTreeItems)
                {
                    if (channel.Header as string == d.ChannelName)
                    {
                        channel.Items.Add(d.DisplayConnections);
                        createitem = false;
                        break;
                    }
                }
                if (createitem)
                {
                    // Channel headers are set not to take keyboard focus. Each one is created
                    // holding the device that first introduced its channel.
                    MainTreeItems.Add(new TreeViewItem() { Header = d.ChannelName, Focusable = false });
                    MainTreeItems[MainTreeItems.Count - 1].Items.Add(d.DisplayConnections);
                }
            }
            foreach (TreeViewItem i in MainTreeItems)
            {
                deviceTree.Items.Add(i);
            }
            // SortDescriptions survive Items.Clear, so the header sort is added only on the first
            // build.
            if (deviceTree.Items.SortDescriptions.Count < 1)
            {
                deviceTree.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
            }
            deviceTree.Items.Refresh();
        }

        /// <summary>
        /// Restarts enumeration, then subscribes. RunWorkerCompleted is raised through the context
        /// captured when RunWorkerAsync is called on the UI thread, so this handler is in place
        /// before completion runs.
        /// </summary>
        private void Get_Zones_Button_Click(object sender, EventArgs e)
        {
            RunLong("Finding all the devices that fit the bill. This could take a bit.");
            AllDevices.GetThePotentialChildren();
            AllDevices.ListIsFIlled += (a, c) =>
            {
                DoneRunningLong();
                UpdateTree();
            };
        }
        private void attachDevice_Click(object sender, EventArgs e)
        {
            RunLong("Connecting Device...");
            // Background priority lets the RunLong message render before this work runs on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (deviceTree.SelectedItem == null)
                {
                    DoneRunningLong();
                    MessageBox.Show("No selected device, please select device");
                    return;
                }
                // res is null when the selected item's DataContext is not a Controller. That case
                // is reported the same way as having no selection.
                Controller res = (deviceTree.SelectedItem as TreeViewItem).DataContext as Controller;
                if (res == null)
                {
                    DoneRunningLong();
                    MessageBox.Show("No selected device, please select device");
                }
                else
                {
                    // Old bindings are removed first so the hub ends up bound to one device at
                    // most. If removal fails, binding is skipped and the label is left alone. If
                    // removal worked but binding failed, the label shows "Not Connected" because
                    // the old links are gone. On success the control stays disabled until the
                    // reload's handler calls DoneRunningLong.
                    bool removed = RemoveDevice();
                    if (removed && BindDevice(res))
                    {
                        ConnectedDevice = res.DeviceName;
                        Get_Zones_Button_Click(null, null);
                    }
                    else
                    {
                        if (removed)
                        {
                            ConnectedDevice = "Not Connected";
                        }
                        DoneRunningLong();
                    }
                }
            }), DispatcherPriority.Background);
        }

        void removeDevice_Click(object sender, EventArgs e)
        {
            RunLong("Removing Device...");
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                string ConnectionType = "";
                try
                {
                    // Targets are loaded only when none are cached. The first target's device name
                    // is used as the sign that something is connected; if there is no target or
                    // the lookup throws, ConnectionType stays empty and nothing is removed.
                    if (HubZoneInfo.TargetVariables.Count == 0)
                    {
                        HubZoneInfo.LoadTargets(ref device.LnsStringCommon);
                    }
                    ConnectionType = HubZoneInfo.TargetVariables[0].DeviceName;
                }
                catch
                {
                }
                if (String.IsNullOrEmpty(ConnectionType))
                {
                    DoneRunningLong();
                    return;
                }

                if (RemoveDevice())
                {
                    ConnectedDevice = "Not Connected";
                    Get_Zones_Button_Click(null, null);
                }
                else
                {
                    DoneRunningLong();
                }
            }), DispatcherPriority.Background);
        }
        #endregion buttons

        #region Action
        /// <summary>
        /// Pairs each hub variable with the slave's matching target, all on the device's
        /// LnsStringCommon. Returns true only when BindPending returns an empty collection or its
        /// first entry's Error contains "#4030" in any letter case. Every other result, and any
        /// exception, shows a message and returns false.
        /// </summary>
        private bool BindDevice(Controller slave)
        {
            try
            {
                ObservableCollection<cLnsBinding> bindings = new ObservableCollection<cLnsBinding>();
                bindings.Add(new cLnsBinding(HubAlarms, slave.AlarmTarget, device.LnsStringCommon));
                bindings.Add(new cLnsBinding(HubZoneInfo, slave.ZoneInfoTarget, device.LnsStringCommon));
                bindings.Add(new cLnsBinding(HubOccupancy, slave.OccupancyTarget, device.LnsStringCommon));

                if (MakeBindingTemplate(bindingTypeName))
                {
                    bindings = device.LnsStringCommon.BindPending(bindings, bindingTypeName);
                    if (bindings.Count > 0 && !bindings[0].Error.ToLower().Contains("#4030"))
                    {
                        MessageBox.Show("The binding for this zone failed, please try again");
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    MessageBox.Show("I was not able to make the binding type, so I can't auto bind. Please try again.");
                }
            }
            catch
            {
                MessageBox.Show("I was not able to connect to this device, check that it is the correct type.");
            }

            return false;
        }

        /// <summary>
        /// Works through HubAlarms, then HubZoneInfo, then HubOccupancy. Each variable's targets
        /// are reloaded and RemoveMeFromConnections is called on each one. A non-empty return
        /// string counts as failure and stops the whole run, so removals already done stay done.
        /// Loops run over a ToList copy, so a change to TargetVariables during removal doesn't
        /// break the enumeration. An exception returns false with no message.
        /// </summary>
        private bool RemoveDevice()
        {
            try
            {
                HubAlarms.LoadTargets(ref device.LnsStringCommon);
                foreach (cLnsTargetVariable targ in HubAlarms.TargetVariables.ToList())
                {
                    if (targ.RemoveMeFromConnections() != "")
                    {
                        System.Windows.MessageBox.Show(targ.DeviceName + " was not able to be removed.");
                        return false;
                    }
                }
                HubZoneInfo.LoadTargets(ref device.LnsStringCommon);
                foreach (cLnsTargetVariable targ in HubZoneInfo.TargetVariables.ToList())
                {
                    if (targ.RemoveMeFromConnections() != "")
                    {
                        System.Windows.MessageBox.Show(targ.DeviceName + " was not able to be removed.");
                        return false;
                    }
                }
                HubOccupancy.LoadTargets(ref device.LnsStringCommon);
                foreach (cLnsTargetVariable targ in HubOccupancy.TargetVariables.ToList())
                {
                    if (targ.RemoveMeFromConnections() != "")
                    {
                        System.Windows.MessageBox.Show(targ.DeviceName + " was not able to be removed.");
                        return false;
                    }
                }
                return true;
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Returns true if the name already exists. Otherwise it calls MakeConnectionTemplates once
        /// and checks again, returning false if the name is still absent.
        /// </summary>
        private bool MakeBindingTemplate(string name)
        {
            foreach (string aName in device.LnsStringCommon.GetConnectionTemplateNames().ToList())
            {
                if (aName == name)
                {
                    return true;
                }
            }
            device.LnsStringCommon.MakeConnectionTemplates();
            foreach (string aName in device.LnsStringCommon.GetConnectionTemplateNames().ToList())
            {
                if (aName == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disabling the whole UserControl blocks all input while the message is shown;
        /// DoneRunningLong hides it and re-enables the control.
        /// </summary>
        private void RunLong(string message)
        {
            runningDisplay.Text = message;
            runningDisplay.Visibility = Visibility.Visible;
            IsEnabled = false;
        }

        private void DoneRunningLong()
        {
            runningDisplay.Visibility = Visibility.Collapsed;
            IsEnabled = true;
        }

        #endregion Action
    }

    /// <summary>
    /// Keeps two lists for one owning device: AllDevices holds every other device found, and
    /// Devices holds only those whose CanConnect is true.
    /// </summary>
    public class ControllerList
    {
        public ControllerList(cQ1Device thisDevice)
        {
            device = thisDevice;
            BwWorker.DoWork += Bw_DoWork;
            BwWorker.RunWorkerCompleted += Bw_RunWorkerCompleted;
        }

        cQ1Device device;
        /// <summary>
        /// Public so the control can check IsBusy before deciding whether to wait for ListIsFIlled.
        /// </summary>
        public BackgroundWorker BwWorker = new BackgroundWorker();
        public List<Controller> Devices = new List<Controller>();
        public List<Controller> AllDevices = new List<Controller>();

        public event EventHandler ListIsFIlled;
        /// <summary>
        /// Raised with null event args whether DoWork finished or stopped partway, since DoWork
        /// swallows its exceptions.
        /// </summary>
        void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ListIsFIlled != null)
            {
                ListIsFIlled(this, null);
            }
        }

        /// <summary>
        /// Both lists are replaced before the scan, so a run that fails partway leaves only what it
        /// had added so far. Channel and device names arrive as '^'-separated strings; "a^b" splits
        /// into two names, while an empty string still yields one empty name.
        /// </summary>
        void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Devices = new List<Controller>();
                AllDevices = new List<Controller>();
                string[] chanNames = device.LnsStringCommon.GetChannels().Split('^');
                for (int j = 0; j < chanNames.Length; j++)
                {
                    string[] dnames = device.LnsStringCommon.GetDevices(chanNames[j]).Split('^');
                    for (int i = 0; i < dnames.Length; i++)
                    {
                        // A device is skipped only when both its channel and its name match the
                        // owning device. A device with the same name on another channel is kept.
                        if (device.Channel != chanNames[j] || device.Name != dnames[i])
                        {
                            int ch = device.LnsStringCommon.GetChannelHandleFromName(chanNames[j]);
                            int handle = device.LnsStringCommon.GetDeviceHandle(ch, dnames[i]);
                            Controller c = new Controller(new cLnsDevice(dnames[i], chanNames[j], handle, ch), device);
                            AllDevices.Add(c);
                            if (c.CanConnect)
                            {
                                Devices.Add(c);
                            }
                        }
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends c unless an entry already compares equal to it by ==, so repeated calls leave a
        /// single entry.
        /// </summary>
        public void MoveToCanConnect(Controller c)
        {
            foreach (Controller d in Devices)
            {
                if(d == c)
                {
                    return;
                }
            }
            Devices.Add(c);
        }

        /// <summary>
        /// Removes the entry equal to c and stops. If c is not present, nothing changes.
        /// </summary>
        public void PullFromCanConnect(Controller c)
        {
            foreach (Controller d in Devices.ToList())
            {
                if (d == c)
                {
                    Devices.Remove(c);
                    return;
                }
            }
        }

        /// <summary>
        /// Starts the scan in Bw_DoWork; ListIsFIlled fires when it completes.
        /// </summary>
        public void GetThePotentialChildren()
        {
            BwWorker.RunWorkerAsync();
        }
    }
}
