/*
 * Binds a hub variable to variables on other devices, with both the tree and the list of connected
 * variables narrowed by a LIGHTING_CONN_TYPE filter. For the LIGHT_DIM, LIGHT_STATE and
 * LIGHT_COLOR filters, an attach adds one more binding. For other filters, the listed connections
 * are removed first, so the new binding replaces them. ControllerList does the discovery on a
 * BackgroundWorker: it walks the channels and devices, skips the owning device, keeps the
 * connectable controllers in Devices and raises ListIsFIlled when done, after which this control
 * rebuilds its tree.
 */
using com.DradaDor.Lon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WELVOBEX;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.Lighting
{
    /// <summary>
    /// Interaction logic for ucEnoceanManagerToDeviceBindingConfig.xaml
    /// </summary>
    public partial class ucLightingManagerToQ1DeviceBindingConfig : UserControl
    {
        public string bindingTypeName = "qUnacknowledged";
        private cQ1Device device;
        private ControllerList AllDevices = null;
        public cLnsVariable HubVariable = null;
        /// <summary>
        /// Chooses what MakeDisplayConnections puts in the tree. For the three light types, it also
        /// decides which connected variables are shown and makes attaching add rather than replace.
        /// </summary>
        public LIGHTING_CONN_TYPE Filter;
        /// <summary>
        /// Without a device, AllDevices stays null and UserControl_Loaded does nothing.
        /// </summary>
        public ucLightingManagerToQ1DeviceBindingConfig(cQ1Device dev = null)
        {
            this.InitializeComponent();
            if (dev != null)
            {
                this.device = dev;
                AllDevices = new ControllerList(device);
                AllDevices.GetThePotentialChildren();
            }
        }
        /// <summary>
        /// Rebuilds the panel from scratch: a bold header label, then one ucConnectedDevice per
        /// non-null variable that ShowConnectVar accepts, each wired to removeDevice_Click. A null
        /// or empty list leaves only the header.
        /// </summary>
        public List<cLnsVariable> ConnectedDevices
        {
            set
            {
                spConnectedDevices.Children.Clear();
                spConnectedDevices.Children.Add(new  Label() { Content = "Conected Device(s):", FontWeight = FontWeights.Bold });
                if (value != null && value.Count != 0)
                {
                    foreach (cLnsVariable v in value)
                    {
                        if (v != null && this.ShowConnectVar(v))
                        {
                            ucConnectedDevice d = new ucConnectedDevice()
                            {
                                DeviceVariable = v
                            };
                            d.DeleteClicked += new RoutedEventHandler(removeDevice_Click);
                            spConnectedDevices.Children.Add(d);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For the three light filters, finds the first scanned connection with the same channel,
        /// device and programmatic name, and shows the variable only if that connection's type
        /// equals Filter. A variable with no match, or any other filter, is shown. Before the first
        /// scan ends, Devices is still its empty initial list, so everything is shown. AllDevices
        /// must exist, so a device must have been passed to the constructor.
        /// </summary>
        private bool ShowConnectVar(cLnsVariable var)
        {
            if (this.Filter == LIGHTING_CONN_TYPE.LIGHT_DIM || this.Filter == LIGHTING_CONN_TYPE.LIGHT_STATE || this.Filter == LIGHTING_CONN_TYPE.LIGHT_COLOR)
            {
                foreach (Controller c in AllDevices.Devices)
                {
                    foreach (Connection con in c.AvailableConnections)
                    {
                        if (con.connectionVar != null && con.connectionVar.ChannelName == var.ChannelName && con.connectionVar.DeviceName == var.DeviceName && con.connectionVar.ProgrammaticName == var.ProgrammaticName)
                        {
                            return con.type == this.Filter;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Builds the same row as the ConnectedDevices setter, but appends it without the filter
        /// check.
        /// </summary>
        private void AddConnectedDevice(cLnsVariable var)
        {
            ucConnectedDevice d = new ucConnectedDevice()
            {
                DeviceVariable = var
            };
            d.DeleteClicked += new RoutedEventHandler(removeDevice_Click);
            spConnectedDevices.Children.Add(d);
        }
        private void RemoveConnectedDevice(cLnsVariable var)
        {
            // The loop stops right after Remove, because the Children collection has changed and
            // enumerating it further would throw.
            foreach (object o in spConnectedDevices.Children)
            {
                if (o is ucConnectedDevice && ((o as ucConnectedDevice).DeviceVariable == var))
                {
                    spConnectedDevices.Children.Remove(o as ucConnectedDevice);
                    break;
                }
            }
        }

        /// <summary>
        /// Once the scan is done, the tree is rebuilt on every Loaded, not only when it is empty.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (AllDevices == null)
            {
                return;
            }
            if (AllDevices.BwWorker.IsBusy)
            {
                this.RunLong("Finding all the devices that fit the bill. This could take a bit.");
                AllDevices.ListIsFIlled += delegate (object a, EventArgs c)
                {
                    this.DoneRunningLong();
                    this.UpdateTree();
                };
            }
            else
            {
                this.UpdateTree();
            }
        }

        /// <summary>
        /// Regenerates each controller's DisplayConnections for the current Filter before adding it
        /// under its channel node, so the tree follows Filter.
        /// </summary>
        private void UpdateTree()
        {
            this.deviceTree.Items.Clear();
            List<TreeViewItem> Channels = new List<TreeViewItem>();
            foreach (Controller c in AllDevices.Devices)
            {
                bool newChannel = true;
                foreach (TreeViewItem tvi in Channels)
                {
                    if (tvi.Header as string == c.ChannelName)
                    {
                        c.MakeDisplayConnections(this.Filter);
                        tvi.Items.Add(c.DisplayConnections);
                        newChannel = false;
                        break;
                    }
                }
                if (newChannel)
                {
                    c.MakeDisplayConnections(this.Filter);
                    Channels.Add(new TreeViewItem() { Header = c.ChannelName, Focusable = false });
                    Channels[Channels.Count - 1].Items.Add(c.DisplayConnections);
                }
            }
            foreach (TreeViewItem tvi in Channels)
            {
                this.deviceTree.Items.Add(tvi);
            }
            if (deviceTree.Items.SortDescriptions.Count < 1)
            {
                deviceTree.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Header", System.ComponentModel.ListSortDirection.Ascending));
            }
            deviceTree.Items.Refresh();
        }

        /// <summary>
        /// Starts a rescan and rebuilds the tree when it completes. Subscribing after
        /// RunWorkerAsync cannot miss the event, since completion is delivered on this UI thread.
        /// </summary>
        private void Get_Zones_Button_Click(object sender, EventArgs e)
        {
            this.RunLong("Finding all the devices that fit the bill. This could take a bit.");
            AllDevices.GetThePotentialChildren();
            AllDevices.ListIsFIlled += delegate (object a, EventArgs c)
            {
                this.DoneRunningLong();
                this.UpdateTree();
            };
        }

        private void attachDevice_Click(object sender, EventArgs e)
        {
            this.RunLong("Connecting Device...");
            // ContextIdle lets the busy message render before the binding work blocks the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (deviceTree.SelectedItem == null)
                {
                    this.DoneRunningLong();
                    MessageBox.Show("No selected device, please select device");
                    return;
                }
                // Here the selected item's DataContext must be a Connection, and its connectionVar
                // is the variable to bind.
                cLnsVariable slave = (((deviceTree.SelectedItem as TreeViewItem).DataContext as Connection).connectionVar);
                if (slave == null)
                {
                    this.DoneRunningLong();
                    MessageBox.Show("No selected device, please select device");
                    return;
                }
                // Light types allow several connections, so the new binding is simply added to the
                // existing ones.
                if (this.Filter == LIGHTING_CONN_TYPE.LIGHT_COLOR || this.Filter == LIGHTING_CONN_TYPE.LIGHT_STATE || this.Filter == LIGHTING_CONN_TYPE.LIGHT_DIM)
                {
                    if (this.BindDevice(slave))
                    {
                        this.AddConnectedDevice(((deviceTree.SelectedItem as TreeViewItem).DataContext as Connection).connectionVar);
                    }
                }
                else
                {
                    bool passed = true;

                    // The snapshot is needed because RemoveDevice drops rows from
                    // spConnectedDevices while this loop runs. The first failed removal skips the
                    // bind, and rows already removed stay gone.
                    foreach (object o in spConnectedDevices.Children.Cast<UIElement>().ToList())
                    {
                        if (o is ucConnectedDevice && (!RemoveDevice((o as ucConnectedDevice).DeviceVariable)))
                        {
                            passed = false;
                            break;
                        }
                    }
                    if (passed && this.BindDevice(slave))
                    {
                        this.AddConnectedDevice(((deviceTree.SelectedItem as TreeViewItem).DataContext as Connection).connectionVar);
                    }
                }
                // Clears the busy state whether or not the bind succeeded.
                this.DoneRunningLong();
            }),System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void removeDevice_Click(object sender, RoutedEventArgs e)
        {
            this.RunLong("Removing Device...");
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // sender is the ucConnectedDevice whose DeleteClicked fired. RemoveDevice also
                // returns true when no hub target matches, and the next line then drops the stale
                // row.
                if (this.RemoveDevice((sender as ucConnectedDevice).DeviceVariable))
                {
                    this.RemoveConnectedDevice((sender as ucConnectedDevice).DeviceVariable);
                }
                this.DoneRunningLong();
            }),System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Sends a one-item binding list, from HubVariable to slave, through BindPending with the
        /// bindingTypeName template. An empty result, or a first error containing "#4030", counts
        /// as success. Other results, a missing template or an exception show a message and return
        /// false.
        /// </summary>
        private bool BindDevice(cLnsVariable slave)
        {
            try
            {
                ObservableCollection<cLnsBinding> binds = new ObservableCollection<cLnsBinding>();
                binds.Add(new cLnsBinding(this.HubVariable, slave, device.LnsStringCommon));
                if (MakeBindingTemplate(bindingTypeName))
                {
                    binds = device.LnsStringCommon.BindPending(binds, bindingTypeName);
                    if (binds.Count > 0 && !binds[0].Error.ToLower().Contains("#4030"))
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
                MessageBox.Show("I was not able to connect to this device, please try again");
            }
            return false;
        }

        /// <summary>
        /// Only the first target whose TargetVariableName equals the variable's VariableName is
        /// removed, and its row leaves the panel. When nothing matches, the method still returns
        /// true. A non-empty string from RemoveMeFromConnections shows a message and returns false,
        /// and an exception returns false silently.
        /// </summary>
        private bool RemoveDevice(cLnsVariable remove)
        {
            try
            {
                HubVariable.LoadTargets(ref device.LnsStringCommon);
                foreach (cLnsTargetVariable t in HubVariable.TargetVariables.ToList())
                {
                    if (t.TargetVariableName == remove.VariableName)
                    {
                        if (t.RemoveMeFromConnections() != "")
                        {
                            MessageBox.Show(t.DeviceName + " was not able to be removed.");
                            return false;
                        }
                        this.RemoveConnectedDevice(remove);
                        return true;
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
        /// Looks for the named template, creates the device's connection templates when it is
        /// missing, then looks again.
        /// </summary>
        private bool MakeBindingTemplate(string name)
        {
            foreach (string templateName in device.LnsStringCommon.GetConnectionTemplateNames().ToList())
            {
                if (templateName == name)
                {
                    return true;
                }
            }
            device.LnsStringCommon.MakeConnectionTemplates();
            foreach (string templateName in device.LnsStringCommon.GetConnectionTemplateNames().ToList())
            {
                if (templateName == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disables the whole control until DoneRunningLong is called. Any path that skips that
        /// call leaves the control unusable.
        /// </summary>
        private void RunLong(string message)
        {
            this.runningDisplay.Text = message;
            this.runningDisplay.Visibility = System.Windows.Visibility.Visible;
            this.IsEnabled = false;
        }
        private void DoneRunningLong()
        {
            this.runningDisplay.Visibility = System.Windows.Visibility.Collapsed;
            this.IsEnabled = true;
        }
    }

    /// <summary>
    /// Discovers the other devices reachable through device.LnsStringCommon and wraps each one in a
    /// Controller. Scans run on BwWorker, the lists are replaced only when a scan ends, and
    /// ListIsFIlled follows.
    /// </summary>
    public class ControllerList
    {
        private cQ1Device device;
        public System.ComponentModel.BackgroundWorker BwWorker = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// Controllers whose CanConnect was true at scan time, plus any added through
        /// MoveToCanConnect.
        /// </summary>
        public List<Controller> Devices = new List<Controller>();
        /// <summary>
        /// Every scanned controller except the owning device, whether connectable or not.
        /// </summary>
        public List<Controller> AllDevices = new List<Controller>();
        public ControllerList(cQ1Device thisDevice)
        {
            this.device = thisDevice;
            this.BwWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Bw_DoWork);
            this.BwWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.Bw_RunWorkerCompleted);

        }
        public event EventHandler ListIsFIlled;
        /// <summary>
        /// BackgroundWorker raises RunWorkerCompleted on the starting thread when that thread has a
        /// synchronization context, so UI handlers of ListIsFIlled can touch controls. The event
        /// arguments are null.
        /// </summary>
        private void Bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (this.ListIsFIlled != null)
            {
                this.ListIsFIlled(this, null);
            }
        }

        private void Bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // New lists are filled here and assigned only when the scan ends, so a reader holding
            // the old lists is not changed under it while the scan runs.
            List<Controller> scannedDevices = new List<Controller>();
            List<Controller> scannedAll = new List<Controller>();
            try
            {
                // GetChannels and GetDevices return names joined by '^'. For example, "Ch1^Ch2"
                // splits into two channels.
                string[] channelNames = this.device.LnsStringCommon.GetChannels().Split('^');
                for (int c = 0; c < channelNames.Length; c++)
                {
                    string[] devices = this.device.LnsStringCommon.GetDevices(channelNames[c]).Split('^');
                    for (int d = 0; d < devices.Length; d++)
                    {
                        // The owning device is matched by both channel and name, so a device with
                        // the same name on another channel is still listed.
                        if (!(this.device.Channel == channelNames[c] && this.device.Name == devices[d]))
                        {
                            int channelHandle = this.device.LnsStringCommon.GetChannelHandleFromName(channelNames[c]);
                            int deviceHandle = this.device.LnsStringCommon.GetDeviceHandle(channelHandle, devices[d]);
                            // Handles are resolved per device: the channel handle by name first,
                            // then the device handle within that channel.
                            Controller newDevice = new Controller(new cLnsDevice(devices[d], channelNames[c], deviceHandle, channelHandle), this.device);
                            scannedAll.Add(newDevice);
                            if (newDevice.CanConnect)
                            {
                                scannedDevices.Add(newDevice);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            // An exception stops the scan, but whatever was collected before it is still
            // published.
            this.Devices = scannedDevices;
            this.AllDevices = scannedAll;
        }
        /// <summary>
        /// Adds c only when it is not already in Devices, so the list gets no duplicates.
        /// </summary>
        public void MoveToCanConnect(Controller c)
        {
            foreach (Controller co in this.Devices)
            {
                if (co == c)
                {
                    return;
                }
            }
            this.Devices.Add(c);
        }
        /// <summary>
        /// Removes c if present, iterating a copy because the list changes inside the loop.
        /// </summary>
        public void PullFromCanConnect(Controller c)
        {
            foreach (Controller co in this.Devices.ToList())
            {
                if (co == c)
                {
                    this.Devices.Remove(c);
                    return;
                }
            }
        }
        /// <summary>
        /// Returns at once. The results arrive through ListIsFIlled.
        /// </summary>
        public void GetThePotentialChildren()
        {
            this.BwWorker.RunWorkerAsync();
        }
    }
}
