/*
 * Drives the EnOcean monitoring panel by binding two grids to the active widget updater, one for
 * packets from devices not yet registered and one for registered devices, and by moving devices
 * between them. Each time the active Q1 device finishes a variable update, two data-pack variables
 * are joined into one EnOceanPacket. That packet goes to the registered collection if it accepts
 * it, and otherwise to the unregistered list. The register, edit and deregister buttons find their
 * row's item by walking up the visual tree, gather input through modal windows, save on a
 * BackgroundWorker and update the collections in its completion handler. The device, updater and
 * profiles fields are set only by the deferred SetDataContex, so every handler here depends on
 * that having run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.DataVisualization.Charting;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using WpfLnsControlLibrary.EnOcean;
using WpfLnsControlLibrary.Timers;

namespace WpfLnsControlLibrary.Monitoring
{
    /// <summary>
    /// Interaction logic for ucEnOceanMonitoring.xaml
    /// </summary>
    public partial class ucEnOceanMonitoring : UserControl
    {
        /// <summary>
        /// The active Q1 device; its VariableUpdateComplete event feeds
        /// device_VariableUpdateComplete, and it is passed to each new RegisteredEnOceanDevice
        /// built here.
        /// </summary>
        private cQ1Device device;
        /// <summary>
        /// Holds the registered and unregistered collections, the filtered view, the zone function
        /// blocks and the instance limit that every handler in this control works on.
        /// </summary>
        EnOceanControllerWidgetV2Updater updater;
        /// <summary>
        /// Holds the profile list that is attached to each packet built here before SetEEPinfo; its
        /// first entry becomes the profile for RPS devices.
        /// </summary>
        cEnOceanProfiles profiles;

        #region ** ctor  & init **

        public ucEnOceanMonitoring()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loaded can fire more than once; once the deferred setup has bound the unbound grid, this
        /// check stops a second event subscription.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (dgUnBoundZones.DataContext == null)
            {
                SetDataContex();
            }
        }

        private void SetDataContex()
        {
            if (mainGrid.DataContext == null)
            {
                // Setup is queued at Background priority, so it runs after pending higher-priority
                // dispatcher work such as layout and rendering.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    device = (new cCommon()).GetActiveQ1Device(this);
                    // From here on, every variable update of the device runs
                    // device_VariableUpdateComplete.
                    device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);

                    rgText.DataContext = device;
                    unrgText.DataContext = device;
                    onlyTeachChx.DataContext = device;

                    updater = (new cCommon()).GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;

                    // The unregistered grid binds to the filtered view rather than the raw packet
                    // list, so the OnlyTeach filter and the View.Refresh calls elsewhere decide
                    // which packets it shows.
                    dgUnBoundZones.DataContext = updater.FilteredEnOceanPackets.View;
                    dgBoundZones.DataContext = updater.RegEnOceanDevices;

                    profiles = updater.EnOceanProfiles;
                }), DispatcherPriority.Background);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the latest telegram from two device variables and files it as registered or
        /// unregistered; any exception is swallowed by the empty catch, so a bad update is dropped
        /// silently.
        /// </summary>
        private void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            try
            {
                //combine data
                //this one can contain up to 13 of 15 bytes of data
                string nvoEoData = device.GetVariableValue("nvoEoDataPack_1");
                // Drops everything up to and including the first space; with no space IndexOf
                // gives -1, so Substring(0) keeps the whole string.
                nvoEoData = nvoEoData.Substring(nvoEoData.IndexOf(' ') + 1);

                //this one can have the last two bytes
                string part1 = device.GetVariableValue("nvoEoDataPack_2");
                // Unlike the first pack, the cut starts at the space itself, so the space stays
                // and separates the two parts once joined; with no space IndexOf is -1, Substring
                // throws, and the update ends in the empty catch.
                part1 = part1.Substring(part1.IndexOf(' '));

                // Example: a first pack of "p1 AA BB" becomes "AA BB", a second pack of "p2 CC"
                // becomes " CC", and the packet is built from "AA BB CC".
                EnOceanPacket lastPacket = new EnOceanPacket(nvoEoData + part1);
                lastPacket.EnOceanProfiles = profiles.EnOceanProfiles;
                // The profile list is assigned before SetEEPinfo is called, so the packet carries
                // the current profiles when its EEP info is set.
                lastPacket.SetEEPinfo();

                //is this a RSSI responce packet? If so, do not process.
                if (lastPacket.RSSI.Contains("-1dBm"))
                {
                    // The check is a substring match on the RSSI text, so such a packet reaches
                    // neither the registered nor the unregistered collection.
                    return;
                }

                //is this a registered device?
                if (updater.RegEnOceanDevices.AddPacket(lastPacket) == null)
                {
                    //unregistered device
                    updater.EnOceanPackets.AddPacket(lastPacket);
                }
                else
                {
                    //registered device
                    foreach (EnOceanPacket item in updater.EnOceanPackets)
                    {
                        // A null result from the registered collection's AddPacket means no
                        // registered device took the packet. A non-null result means one did, and
                        // then every unregistered packet has its IsLastUpdate flag cleared.
                        item.IsLastUpdate = false;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Passing a null sender makes GetUnRegDevice find no row, so regButton_Click takes the
        /// manual path with an empty configuration dialog.
        /// </summary>
        private void New_Device_Click(object sender, RoutedEventArgs e)
        {
            regButton_Click(null, null);
        }

        /// <summary>
        /// Edits a clone of the row's device, so the original is untouched unless the user saves.
        /// An EEP change asks Yes/No on the UI thread; only Yes unbinds zones and saves, while No
        /// saves nothing and still reports success. Errors come back as the exception message in
        /// the worker result.
        /// </summary>
        private void detailsButton_Click(object sender, RoutedEventArgs e)
        {
            //get device clicked
            RegisteredEnOceanDevice oldDev = GetRegDevice(sender);
            RegisteredEnOceanDevice newDev = (oldDev.Clone() as RegisteredEnOceanDevice);

            // The config control gets the device's own equipment object ID as its instance, so the
            // edited device keeps its slot.
            ucEnOceanDeviceConfig uc = new ucEnOceanDeviceConfig(newDev.EquipmentObjectID, newDev);
            uc.DontSave = true;
            uc.ShowSave();
            CustomModalWindow cmw = new CustomModalWindow(this, uc, "EnOcean Device");

            // WantsToSave is read right after the modal window is constructed, so the save
            // decision depends on the dialog having closed by then.
            if (uc.WantsToSave)
            {
                //save device
                CustomProgressWindow refBox = new CustomProgressWindow().Show("Saving EnOcean Device");

                Dispatcher.InvokeAsync(() =>
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += new DoWorkEventHandler((bws, bwe) =>
                    {
                        try
                        {
                            // Only an EEP change needs confirmation, because that path also resets
                            // every zone function block that uses this device.
                            if (oldDev.EEPProfile != newDev.EEPProfile)
                            {
                                //EEP change, prompt
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    CustomMessageBox cmb = new CustomMessageBox(null, System.Windows.TextAlignment.Center);
                                    if (cmb.Show("You changed the device EEP, this will remove any device associations. Do you want to proceed?",
                                        new string[] { "Yes", "No" }, "Device Change") == 0)
                                    {
                                        //check to see if zones are using this device
                                        foreach (EnOceanDeviceFb item in updater.EnOceanFbList.ToList())
                                        {
                                            // Zones refer to a device by its equipment object ID
                                            // as a string; the replacement entry with EnumString
                                            // "-1" and "Not Used" marks a zone with no device.
                                            if (item.SelectedEoDevice.EnumString == oldDev.EquipmentObjectID.ToString())
                                            {
                                                // ProcessUpdateDeviceEvent is turned off before the
                                                // selection is replaced and SetDefaults runs.
                                                item.ProcessUpdateDeviceEvent = false;
                                                item.SelectedEoDevice = new WELVOBEX.GENERIC_ENUM() { DisplayName = "Not Used", EnumString = "-1" };
                                                item.SetDefaults();
                                            }
                                        }

                                        //remove from collection
                                        updater.RegEnOceanDevices.ReplaceDevice(oldDev, newDev);

                                        //save to device and db
                                        oldDev.SaveDeviceInfo();
                                    }
                                }));
                            }
                            else
                            {
                                //remove from collection
                                updater.RegEnOceanDevices.ReplaceDevice(oldDev, newDev);

                                //save to device and db
                                oldDev.SaveDeviceInfo();
                            }
                            // The completion handler treats only a string result as an error, so
                            // true and anything else not a string count as success.
                            bwe.Result = true;
                        }
                        catch (Exception ex)
                        {
                            bwe.Result = ex.Message;
                        }

                    });
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((bws, bwe) =>
                    {
                        refBox.Close();
                        // A string result holds the exception message caught in DoWork and is
                        // appended to the alarm text.
                        if (bwe.Result is string)
                        {
                            new CustomAlarmWindow("There was an error saving this device." + Environment.NewLine + (string)bwe.Result);
                        }
                    });
                    bw.RunWorkerAsync();
                });
            }
        }

        /// <summary>
        /// Climbs from the clicked element through its visual parents to a DataGridRow whose item
        /// is exactly a RegisteredEnOceanDevice. It returns that item only if the registered
        /// collection holds a device with the same DeviceName. The row's own object is returned
        /// rather than the collection entry, and null comes back when no such row exists or the
        /// sender is not a Visual.
        /// </summary>
        private RegisteredEnOceanDevice GetRegDevice(object sender)
        {
            System.Windows.Media.Visual visual = sender as System.Windows.Media.Visual;

            while (visual != null)
            {
                if (visual is DataGridRow)
                {
                    DataGridRow row = visual as DataGridRow;
                    object item = row.Item;

                    // Comparing with GetType rejects subclasses, which an is check would accept.
                    if (item.GetType() == typeof(RegisteredEnOceanDevice))
                    {
                        RegisteredEnOceanDevice foundDevice = item as RegisteredEnOceanDevice;

                        //detect that this is a registered device
                        for (int i = 0; i < updater.RegEnOceanDevices.Count; i++)
                        {
                            if (foundDevice.DeviceName == updater.RegEnOceanDevices[i].DeviceName)
                            {
                                //the device was found
                                return foundDevice;
                            }
                        }
                    }
                }

                // Stepping to the parent lets a button inside a cell template reach its row.
                visual = VisualTreeHelper.GetParent(visual) as System.Windows.Media.Visual;
            }

            return null;
        }

        /// <summary>
        /// Deregisters the row's device on a worker, resetting zones that point at it to Not Used
        /// before DeRegister runs. Only on success does the completion handler, on the UI thread,
        /// put a packet for the device back into the unregistered list and then remove the device
        /// from the registered list.
        /// </summary>
        private void deRegButton_Click(object sender, RoutedEventArgs e)
        {
            RegisteredEnOceanDevice dev = GetRegDevice(sender);

            CustomProgressWindow refBox = new CustomProgressWindow().Show("Removing EnOcean Device");

            Dispatcher.InvokeAsync(() =>
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler((object bws, DoWorkEventArgs bwe) =>
                {
                    try
                    {
                        //check to see if zones are using this device
                        foreach (EnOceanDeviceFb item in updater.EnOceanFbList.ToList())
                        {
                            if (item.SelectedEoDevice.EnumString == dev.EquipmentObjectID.ToString())
                            {
                                item.ProcessUpdateDeviceEvent = false;
                                item.SelectedEoDevice = new WELVOBEX.GENERIC_ENUM() { DisplayName = "Not Used", EnumString = "-1" };
                                item.SetDefaults();
                            }
                        }

                        dev.DeRegister();
                        bwe.Result = true;
                    }
                    catch
                    {
                        bwe.Result = false;
                    }
                });
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object bws, RunWorkerCompletedEventArgs bwe) =>
                {
                    refBox.Close();
                    // DoWork sets a bool on both the success and the catch path, so this cast
                    // holds.
                    if ((bool)bwe.Result)
                    {
                        try
                        {
                            //add packet to the ignore collection. Do this after updating the widget
                            EnOceanPacket pkt = new EnOceanPacket(dev.FullDevicePacket);
                            pkt.EnOceanProfiles = profiles.EnOceanProfiles;
                            pkt.SetEEPinfo();
                            updater.EnOceanPackets.AddPacket(pkt);
                        }
                        catch
                        { }
                        // Removal from the registered list happens whether or not rebuilding the
                        // packet succeeded.
                        updater.RegEnOceanDevices.Remove(dev);
                    }
                    else
                    {
                        new CustomAlarmWindow("There was an error removing this device.");
                    }
                });
                bw.RunWorkerAsync();
            });
        }

        /// <summary>
        /// Same visual-tree search as GetRegDevice, but for EnOceanPacket rows matched by DeviceID
        /// against the unregistered packet list; a null or non-Visual sender gives null.
        /// </summary>
        private EnOceanPacket GetUnRegDevice(object sender)
        {
            System.Windows.Media.Visual visual = sender as System.Windows.Media.Visual;

            while (visual != null)
            {
                if (visual is DataGridRow)
                {
                    DataGridRow row = visual as DataGridRow;
                    object item = row.Item;

                    if (item.GetType() == typeof(EnOceanPacket))
                    {
                        EnOceanPacket foundDevice = item as EnOceanPacket;

                        //detect that this is an unregistered device
                        for (int i = 0; i < updater.EnOceanPackets.Count; i++)
                        {
                            if (foundDevice.DeviceID == updater.EnOceanPackets[i].DeviceID)
                            {
                                //the device was found
                                return foundDevice;
                            }
                        }
                    }
                }

                visual = VisualTreeHelper.GetParent(visual) as System.Windows.Media.Visual;
            }

            return null;
        }

        /// <summary>
        /// Registers a device into the first free instance slot. With no packet, or a non-teach
        /// packet that is not RPS, the user fills in the configuration dialog. Otherwise the user
        /// only types a name, and the profile comes from the packet, or from the first profile for
        /// RPS. Saving runs on a worker; on success the device joins the registered list and its
        /// packet leaves the unregistered one.
        /// </summary>
        private void regButton_Click(object sender, RoutedEventArgs e)
        {
            //get open device instance
            int index = ChooseDeviceInstance();

            // A result of -1 means no slot is free, and ChooseDeviceInstance has already shown the
            // alarm.
            if (index > -1)
            {
                //get selected device, if this is from MS, then use that info as default
                EnOceanPacket eoPacket = GetUnRegDevice(sender);
                EnOceanProfile selectedProfile = null;
                string name = "";
                string deviceID = "";

                // IsTeach is compared case-insensitively with "no".
                if (eoPacket == null || (eoPacket.IsTeach.ToLower() == "no" && eoPacket.TelegramType != EnOceanTelegramType.RPS))
                {
                    RegisteredEnOceanDevice devToDetail = null;
                    if (eoPacket != null)
                    {
                        // Prefills the dialog with the packet's DeviceID; when there is no packet,
                        // devToDetail stays null and the dialog starts empty.
                        devToDetail = new RegisteredEnOceanDevice(null, index, device);
                        devToDetail.DeviceID = eoPacket.DeviceID;
                    }

                    //the packet may be changed in the uc
                    bool wantsToSave = false;
                    ucEnOceanDeviceConfig uc = new ucEnOceanDeviceConfig(index, devToDetail);
                    uc.DontSave = true;
                    uc.ShowSave();
                    CustomModalWindow cmw = new CustomModalWindow(this, uc, "New EnOcean Device");

                    // The save is kept only with a set EEP other than "unknown" in any casing;
                    // otherwise the method returns without saving.
                    if (uc.WantsToSave && !string.IsNullOrEmpty(uc.eoDevice.EEP) && uc.eoDevice.EEP.ToLower() != "unknown")
                    {
                        name = uc.eoDevice.DeviceName;
                        selectedProfile = uc.eoDevice.EEPProfile;
                        deviceID = uc.eoDevice.DeviceID;
                        wantsToSave = true;
                    }

                    if (!wantsToSave)
                    {
                        return;
                    }
                }
                else
                {
                    //get device name (do this first)
                    CustomStringReturnBox cstrb = new CustomStringReturnBox(TextAlignment.Center);
                    name = cstrb.Show("Please Enter A Name",
                        "A EnOcean Device", 31, new string[] { "Proceed", "Cancel" });
                    // A null or empty name ends the registration before anything is saved.
                    if (string.IsNullOrEmpty(name))
                    {
                        return;
                    }

                    if (eoPacket.TelegramType == EnOceanTelegramType.RPS)
                    {
                        // RPS telegrams take the first entry of the profile list as their profile.
                        selectedProfile = profiles.EnOceanProfiles[0];
                    }
                    else
                    {
                        selectedProfile = eoPacket.EEPProfile;
                    }
                    deviceID = eoPacket.DeviceID;
                }

                //send EnOcean device data
                RegisteredEnOceanDevice newDevice = new RegisteredEnOceanDevice(selectedProfile, index, device);
                // The worker assigns the captured profile, ID and name before SaveDeviceInfo, so
                // the values chosen in either branch above are what get saved.
                CustomProgressWindow refBox = new CustomProgressWindow().Show("Making EnOcean Device");

                Dispatcher.InvokeAsync(() =>
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += new DoWorkEventHandler((object bws, DoWorkEventArgs bwe) =>
                    {
                        try
                        {
                            newDevice.EEPProfile = selectedProfile;
                            newDevice.DeviceID = deviceID;
                            newDevice.DeviceName = name;
                            newDevice.SaveDeviceInfo(); //if the device is loaded via MS, the info will already be saved, but we pass the new profile data in

                            //everything is ok so add to collection
                            bwe.Result = true;
                        }
                        catch
                        {
                            bwe.Result = false;
                        }
                    });
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object bws, RunWorkerCompletedEventArgs bwe) =>
                    {
                        refBox.Close();
                        if ((bool)bwe.Result)
                        {
                            updater.RegEnOceanDevices.Add(newDevice);
                            // After the source packet is removed, the filtered view is refreshed
                            // so the unregistered grid re-evaluates its rows.
                            updater.EnOceanPackets.RemovePacket(eoPacket);
                            updater.FilteredEnOceanPackets.View.Refresh();
                        }
                        else
                        {
                            new CustomAlarmWindow("There was an error adding this device.");
                        }
                    });
                    bw.RunWorkerAsync();
                });
            }
        }

        /// <summary>
        /// Finds the lowest instance index below MaxDeviceCount that no registered device uses as
        /// its EquipmentObjectID. For example, with IDs 0, 1 and 3 registered, the loop stops at 2.
        /// If every index is taken, the loop ends at MaxDeviceCount. Any index above 23 is refused
        /// with an alarm and -1.
        /// </summary>
        private int ChooseDeviceInstance()
        {
            int index = 0;

            for (; index < updater.MaxDeviceCount; index++)
            {
                bool foundDevice = false;
                // ToList takes a snapshot, so the scan reads a separate list rather than the live
                // collection.
                foreach (RegisteredEnOceanDevice item in updater.RegEnOceanDevices.ToList())
                {
                    if (item.EquipmentObjectID == index)
                    {
                        foundDevice = true;
                        break;
                    }
                }
                if (!foundDevice)
                {
                    //not device was found with this index so break out of the for loop with this index
                    break;
                }
            }

            if (index > 23)
            {
                new CustomAlarmWindow("Sorry, there are no open device instances available.");
                return -1;
            }
            else
            {
                return index;
            }
        }

        /// <summary>
        /// Copies the checkbox into the updater's OnlyTeach flag, then refreshes the filtered view
        /// so the unregistered grid applies the filter again.
        /// </summary>
        private void FiltersBox_Click(object sender, RoutedEventArgs e)
        {
            updater.OnlyTeach = onlyTeachChx.IsChecked.Value;
            updater.FilteredEnOceanPackets.View.Refresh();
        }

        private void unregClear_btn_Click(object sender, RoutedEventArgs e)
        {
            // Empties only the unregistered packet list; registered devices stay as they are.
            updater.EnOceanPackets.Clear();
        }
    }
}
