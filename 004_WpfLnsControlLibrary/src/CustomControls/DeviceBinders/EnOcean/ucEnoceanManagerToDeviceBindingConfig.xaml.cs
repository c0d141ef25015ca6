/*
 * Lets the user pick another device's variable from a tree grouped by channel and bind the hub
 * variable to it, replacing whatever the hub variable was bound to before. A ControllerList scan
 * starts in the constructor and fills the tree when it finishes. Attaching first removes every
 * existing target of HubVariable. It then makes sure the qUnacknowledged connection template
 * exists, creates the binding and updates the connected-device label. Long operations disable the
 * control behind a message, run through the dispatcher at ContextIdle, and clear the busy state
 * directly or when the follow-up rescan completes.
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

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.EnOcean
{
    /// <summary>
    /// Interaction logic for ucEnoceanManagerToDeviceBindingConfig.xaml
    /// </summary>
    public partial class ucEnOceanManagerToDeviceBindingConfig : UserControl
    {
        private string HubVariableType = "UNVT_EoTransfer";
        private string TargetVariableType = "UNVT_EoTransfer";
        private string bindingTypeName = "qUnacknowledged";
        /// <summary>
        /// Must be set by the host before attaching or removing, since both operations read its
        /// targets or bind from it.
        /// </summary>
        public cLnsVariable HubVariable = null;
        private cQ1Device device;
        /// <summary>
        /// Stays null when no device is passed to the constructor, and UserControl_Loaded then
        /// returns without building the tree.
        /// </summary>
        private ControllerList AllDevices = null;
        /// <summary>
        /// Starting the scan here gives the background worker a head start, so it may already be
        /// done when Loaded fires.
        /// </summary>
        public ucEnOceanManagerToDeviceBindingConfig(cQ1Device dev = null)
        {
            this.InitializeComponent();
            if (dev != null)
            {
                this.device = dev;
                AllDevices = new ControllerList(device);
                AllDevices.GetThePotentialChildren();
            }
        }
        public string ConnectedDevice
        {
            set
            {
                this.connectedDevice.Value = value;
            }
        }
        /// <summary>
        /// While the scan is still running, the control stays disabled until ListIsFIlled fires.
        /// Otherwise the tree is built only when it is empty, so a later Loaded keeps the existing
        /// items.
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
                if (deviceTree.Items.Count < 1)
                {
                    this.UpdateTree();
                }
            }
        }

        /// <summary>
        /// Groups controllers by channel name. For controllers A on Ch1, B on Ch2 and C on Ch1, the
        /// result is two channel nodes: Ch1 holding the DisplayConnections of A and C, and Ch2
        /// holding that of B.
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
                        tvi.Items.Add(c.DisplayConnections);
                        newChannel = false;
                        break;
                    }
                }
                if (newChannel)
                {
                    Channels.Add(new TreeViewItem() { Header = c.ChannelName, Focusable = false });
                    Channels[Channels.Count - 1].Items.Add(c.DisplayConnections);
                }
            }
            foreach (TreeViewItem tvi in Channels)
            {
                this.deviceTree.Items.Add(tvi);
            }
            // Sort descriptions survive Items.Clear, so the Header sort is added only on the first
            // build, and Refresh reapplies it to the new items.
            if (deviceTree.Items.SortDescriptions.Count < 1)
            {
                deviceTree.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Header", System.ComponentModel.ListSortDirection.Ascending));
            }
            deviceTree.Items.Refresh();
        }

        /// <summary>
        /// Also called with null arguments after a successful attach or remove, so the busy state
        /// stays until the rescan completes. Subscribing after RunWorkerAsync cannot miss the
        /// event, because completion is delivered on this UI thread, which is busy in this method.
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
            // ContextIdle is below render priority, so the busy message is drawn before the
            // blocking work runs on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (deviceTree.SelectedItem == null)
                {
                    this.DoneRunningLong();
                    MessageBox.Show("No selected device, please select device");
                    return;
                }
                cLnsVariable slave = (deviceTree.SelectedItem as TreeViewItem).DataContext as cLnsVariable;
                if (slave == null)
                {
                    this.DoneRunningLong();
                    MessageBox.Show("No selected device, please select device");
                    return;
                }
                // Removal runs first. If it fails, the bind is skipped and the label is left as it
                // was.
                bool removed = RemoveDevice();
                if (removed && this.BindDevice(slave))
                {
                    bool Found = false;
                    foreach (Controller d in AllDevices.Devices.ToList())
                    {
                        foreach (cLnsVariable var in d.AllConnections)
                        {
                            if (slave == var)
                            {
                                // A controller with several connections is labelled with the
                                // object name too, as "Dev1.ObjA" rather than "Dev1".
                                if (d.AvailableConnections.Count > 1)
                                {
                                    this.ConnectedDevice = d.DeviceName + '.' + var.LonMarkObject.Name;
                                }
                                else
                                {
                                    this.ConnectedDevice = d.DeviceName;
                                }
                                Found = true;
                                break;
                            }
                        }
                        if (Found)
                        {
                            break;
                        }
                    }
                    this.Get_Zones_Button_Click(null, null);
                }
                else
                {
                    // The old connection is already gone, so the label must stop showing it even
                    // though the new binding failed.
                    if (removed)
                    {
                        this.ConnectedDevice = "Not Connected";
                    }
                    this.DoneRunningLong();
                }
            }),System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void removeDevice_Click(object sender, EventArgs e)
        {
            this.RunLong("Removing Device...");
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Any failure reading the first target, such as an empty target list, leaves m
                // empty, meaning there is nothing to remove.
                string m = "";
                try
                {
                    m = HubVariable.TargetVariables[0].DeviceName;
                }
                catch
                {

                }
                if (string.IsNullOrEmpty(m))
                {
                    this.DoneRunningLong();
                    return;
                }
                if (RemoveDevice())
                {
                    this.ConnectedDevice = "Not Connected";
                    this.Get_Zones_Button_Click(null, null);
                }
                else
                {
                    this.DoneRunningLong();
                }
            }),System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Sends a one-item binding list, from HubVariable to slave, to BindPending with the
        /// bindingTypeName template. An empty result, or a first Error containing "#4030", counts
        /// as success. Anything else, a missing template or an exception shows a message and
        /// returns false.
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
        /// Reloads and removes every target of the hub variable. A non-empty string from
        /// RemoveMeFromConnections stops the loop, leaving earlier removals in place. An exception
        /// returns false with no message. The copy lets TargetVariables change during the loop.
        /// </summary>
        private bool RemoveDevice()
        {
            try
            {
                HubVariable.LoadTargets(ref device.LnsStringCommon);
                foreach (cLnsTargetVariable t in HubVariable.TargetVariables.ToList())
                {
                    if (t.RemoveMeFromConnections() != "")
                    {
                        MessageBox.Show(t.DeviceName + " was not able to be removed.");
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
        /// Checks for the named template and, when it is absent, creates the device's connection
        /// templates and checks once more.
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
        /// Disabling the whole control blocks input. DoneRunningLong must follow on every path, or
        /// the control stays disabled.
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
}
