/*
 * Runs diagnostics on a LON device and manages the background loading of its LNS objects.
 * DeviceTest looks up the device through the stored ChannelHandle and DeviceHandle, calls its Test
 * method and turns the numeric result and the detail counters into one readable report. NewDevice
 * stores the handles and attaches the worker's DoWork and ProgressChanged handlers. MakeLnsObjects
 * then starts the worker. Each progress report is copied into ProgressAmount and passed on to
 * listeners through LnsObjectsProgressUpdate. The expected order is NewDevice first, then
 * MakeLnsObjects, with DeviceTest or ClearDeviceStatus used once the handles are set.
 */
using System;
using System.Linq;
using Echelon;
using Echelon.LNS.Interop;

namespace com.DradaDor.Lon
{
    public partial class cStringCommon
    {
        /// <summary>
        /// Returns a multi-line report: a paragraph explaining the Test result code, a blank line,
        /// then the reset cause and the detail counters. Any exception along the way returns the
        /// same generic text as an unknown result code, so the caller cannot tell the two apart.
        /// </summary>
        public string DeviceTest()
        {
            try
            {
                // Built up by string concatenation: the switch assigns the opening paragraph and
                // the detail section is appended after it.
                string myStatus = "";

                // The device is found in two steps. First the channel is looked up by
                // ChannelHandle, then the device is looked up by DeviceHandle within that
                // channel's AppDevices. A handle that does not match, or a failed cast, ends up in
                // the catch block.
                LcaChannels channels = (LcaChannels)net.Channels;
                LcaChannel channel = (LcaChannel)channels.ItemByHandle(ChannelHandle);
                LcaAppDevices appDevices = (LcaAppDevices)channel.AppDevices;
                ILcaAppDevice appdevice = (ILcaAppDevice)appDevices.ItemByHandle(DeviceHandle);

                // Perform node tests
                short deviceStatus = ((ILcaAppDevice)appdevice).Test();


                // Result codes 0 through 18 each have their own message. Any other value,
                // including negative ones, falls to the default text.
                switch (deviceStatus)
                {
                    case 0:
                        myStatus = "The device passed all applicable tests.";
                        break;
                    case 1:
                        myStatus = "The LNS Server was unable to communicate with the device using either Neuron ID or its subnet/node addressing.  The Network Service Device might not be attached to the network, the Network Service Device might be unconfigured, the target device might not be attached to the network, the target device may be powered off, or the target device may be faulty.";
                        break;
                    case 2:
                        myStatus = "The LNS Server was unable to communicate with the device using Neuron ID addressing.  Because the device has not been added or defined, the LNS Server could not test the device using subnet/node ID addressing.  The LNS Server might not be attached to the network, the Network Service Device might be unconfigured, the target device might not be attached to the network, the target device may be powered off, or the target device may be faulty.";
                        break;
                    case 3:
                        myStatus = "The LNS Server was able to communicate with the device using subnet/node addressing, but could not communicate with the device using Neuron ID addressing.  However, through the use of subnet/node addressed messages, the LNS Server has verified that the device contains the expected Neuron ID.  This might be caused by intermittent device or channel failures.  You may want to retry this method to see if the error persists.";
                        break;
                    case 4:
                        myStatus = "he LNS Server was able to communicate with the device using Neuron ID addressing, but could not communicate with the device using subnet/node addressing.  The LNS Server was unable to verify whether the device has been configured with the proper domain/subnet/node address.  The device may have reconfigured itself, the device may have been reconfigured by another network management tool, or the device may be faulty.  The device may be restored using the Commission method.";
                        break;
                    case 5:
                        myStatus = "The LNS Server was able to communicate with the device using Neuron ID addressing, but could not communicate with the device using subnet/node addressing.  However, through the use of Neuron ID addressed messages, The LNS Server has verified that the device contains the expected subnet/node address.  This error can occur if the target device is in an unconfigured state.  The device may need to be recomissioned or it may be in the middle of a two-phase move.  It also might be caused by intermittent device or channel failures.  You may want to retry this method to see if the error persists.";
                        break;
                    case 6:
                        myStatus = "The LNS Server was able to communicate with the device using Neuron ID addressing.  However, when using subnet/node addressing, the responding device contains a different Neuron ID.  This failure indicates that multiple devices are configured with the same domain/subnet/node address.  This could be caused by attaching a new device to the network which was previously configured as part of another network or by two networks sharing the same media and domain ID.  This condition could also occur if the unexpected device was supposed to be removed from the system, but the LNS Server was unable to update the device’s network image during a Remove method; meanwhile, the removed subnet/node address has been reused for the device being tested.";
                        break;
                    case 7:
                        myStatus = "The LNS Server was able to communicate with the device using Neuron ID addressing but could not communicate with the device using subnet/node addressing.  Using Neuron ID addressing, the LNS Server found that the domain ID configured in the device does not match the database.  This result will be returned if the device’s domain address has not be configured or the device has become unconfigured due to a checksum error.";
                        break;
                    case 8:
                        myStatus = "The LNS Server was unable to communicate with the device using Neuron ID addressing.  However, the device that responded to the subnet/node addressed test message contains a different Neuron ID.  It appears that the subnet/node address is configured in the responding device but not the tested device.  One possible cause is that the tested device is supposed to replace the responding device, but the network images in both devices have not been updated yet. You can resolve this problem by physically removing the obsolete device.";
                        break;
                    case 9:
                        myStatus = "The LNS Server was able to communicate with the device using Neuron ID addressing, but could not communicate with the device using its subnet/node addressing.  Through the use of Neuron ID addressed messages, the NSS has found that the subnet/node address configured in the device does not match the database.  This result will be returned if the device’s domain address has not been configured.";
                        break;
                    case 10:
                        myStatus = "What? This should not have happened.";
                        break;
                    case 11:
                        myStatus = "The LNS Server was able to communicate with the device using both Neuron ID and subnet/node addressing.  However, the device does not contain the expected program ID.  The device’s program ID may have been changed by its application program.  Host devices can modify the program ID of their attached network interface.  The device should be Removed and Added.";
                        break;
                    case 12:
                        myStatus = "The LNS Server was able to communicate with the device using Neuron ID addressing, but could not communicate with the device using subnet/node addressing.  The LNS Server did not attempt to verify that the device has been configured with the proper domain/subnet/node address because the device is currently authenticated, and reading the address would result in transmitting the key over the network.  The device may have reconfigured itself, the device may have been reconfigured by another network management tool, or the device may be faulty.  The device may be restored using the Commission method.";
                        break;

                    case 13:
                        myStatus = "The LNS Server was able to communicate with the device using both Neuron ID addressing and subnet/node addressing.  However, the device has network management authentication enabled despite the fact that the device’s AuthenticationEnabled property is set to FALSE.  The device may have enabled network management authentication itself, the device may have been reconfigured by another network management tool, or the device may be faulty.  It may be possible to restore the device using the Commission method.";
                        break;

                    case 14:
                        myStatus = "The LNS Server was able to communicate with the device using both Neuron ID addressing and subnet/node addressing.  However, the device has network management authentication disabled despite the fact that the device's AuthenticationEnabled property is set to TRUE.  The device may have disabled network management authentication itself, the device may have been reconfigured by another network management tool, or the device may be faulty.  The device may be restored using the Commission method.";
                        break;

                    case 15:
                        myStatus = "The LNS Server was able to communicate with the device using both Neuron ID addressing and subnet/node addressing.  The device has network management authentication enabled and the node's AuthentictionEnabled property is set to TRUE.  However, the device does not contain the current system authentication key.  The device may have changed its authentication key itself, the device may have been reconfigured by another network management tool, or the device may be faulty.  It may be possible to restore the device using the Commission method.";
                        break;

                    case 16:
                        myStatus = "The LNS Server was unable to communicate with the LNS Network Interface. The LNS Network Interface may have become disconnected or faulty. Exit all LNS applications and perform diagnostics on the LNS Network Interface using the appropriate utility or control panel.";
                        break;
                    case 17:
                        myStatus = "The LNS Network Interface that the LNS Server is attempting to use is not Online. Recommission the NetworkServiceDevice of the System object.";
                        break;

                    case 18:
                        myStatus = "The LNS Network Interface that the LNS Server is attempting to use is not property configured. Recommission the NetworkServiceDevice.";
                        break;
                   default:
                        myStatus = "The test was unsuccessful. Something went wrong, please try again.";
                        break;
                }

                // LastTestInfo is read after Test() has returned, so the counters below are taken
                // only after the test call has run.
                LcaTestInfo testInfo = (LcaTestInfo)((ILcaAppDevice)appdevice).LastTestInfo;
                LcaDetailInfo details = (LcaDetailInfo)testInfo.DetailInfo;

                // The two newlines leave a blank line between the result paragraph and the detail
                // block.
                myStatus += Environment.NewLine;
                myStatus += Environment.NewLine;
                myStatus += "Last Reset Cause: ";
                // Only 0 and 256 to 259 get names. Any other value is printed as a raw number; for
                // example, 258 prints "Watchdog Timer" and 300 prints "300".
                switch (details.ResetCause)
                {
                    case 0:
                        myStatus += "None" + Environment.NewLine;
                        break;
                    case 256:
                        myStatus += "Power Cycle" + Environment.NewLine;
                        break;
                    case 257:
                        myStatus += "Reset Pin" + Environment.NewLine;
                        break;
                    case 258:
                        myStatus += "Watchdog Timer" + Environment.NewLine;
                        break;
                    case 259:
                        myStatus += "Internal Software" + Environment.NewLine;
                        break;
                    default:
                        myStatus += details.ResetCause.ToString() + Environment.NewLine;
                        break;

                }

                // Each line pairs a fixed label with a detail value formatted by ToString(). Each
                // line ends with a newline, so the returned report also ends with one.
                myStatus += "Last Log Error: " + details.ErrorLog.ToString() + Environment.NewLine;
                myStatus += "Chip Version Number: " + details.VersionNumber.ToString() + Environment.NewLine;
                myStatus += "Transmission Errors: " + details.XmitErrors.ToString() + Environment.NewLine;
                myStatus += "Transmission Timeouts: " + details.TransactionTimeouts.ToString() + Environment.NewLine;
                myStatus += "Receive Transaction Errors: " + details.ReceiveTxFull.ToString() + Environment.NewLine;
                myStatus += "Lost Messages: " + details.LostMessages.ToString() + Environment.NewLine;
                myStatus += "Missed Messages: " + details.MissedMessages.ToString() + Environment.NewLine;

                return myStatus;
            }
            catch
            {
                // Same text as the default case of the result switch. The exception itself is
                // discarded and not included in the report.
                return "The test was unsuccessful. Something went wrong, please try again.";
            }
        }

        /// <summary>
        /// Clears the status of the device returned by the AppDevice property. This does not use
        /// the handle lookup that DeviceTest performs.
        /// </summary>
        public void ClearDeviceStatus()
        {
            // Any exception from the property or from ClearStatus is swallowed, so the caller gets
            // no sign of whether clearing worked.
            try
            {
                this.AppDevice.ClearStatus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches this object to another device. It does not start any work itself;
        /// MakeLnsObjects has to be called afterwards to run the worker with these handles.
        /// </summary>
        public void NewDevice(int channelHandel, int deviceHandle, bool fixPid)
        {
            this.ChannelHandle = channelHandel;
            this.DeviceHandle = deviceHandle;
            // Only stored here; nothing in this method reads it.
            this.fixUcptPid = fixPid;

            // Removing before adding keeps exactly one subscription of each handler, however many
            // times NewDevice is called. Without the removal, each call would add another copy and
            // the work and the progress events would run several times per start. Removing a
            // handler that is not attached does nothing, so the first call is also fine.
            this.bw.DoWork -= new System.ComponentModel.DoWorkEventHandler(MakeLnsObjects);
            this.bw.ProgressChanged -= new System.ComponentModel.ProgressChangedEventHandler(bw_LnsObjects_ProgressChanged);
            this.bw.DoWork += new System.ComponentModel.DoWorkEventHandler(MakeLnsObjects);
            this.bw.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(bw_LnsObjects_ProgressChanged);

            // Cached values from the previous device are cleared so that nothing built for the old
            // handles is reused.
            this.DeviceProperties = null;
            this._AppDevice = null;
        }
        /// <summary>
        /// Raised after each worker progress report. Listeners should read ProgressAmount, because
        /// the event arguments are always null.
        /// </summary>
        public event EventHandler LnsObjectsProgressUpdate;
        /// <summary>
        /// BackgroundWorker raises ProgressChanged through the synchronization context captured
        /// when RunWorkerAsync was called. When MakeLnsObjects is called from a UI thread, this
        /// handler and the listeners run on that thread.
        /// </summary>
        private void bw_LnsObjects_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Stores the percentage exactly as the worker reported it, with no range check.
            this.ProgressAmount = e.ProgressPercentage;

            // Ask the form to update.
            if (LnsObjectsProgressUpdate != null)
            {
                // Passes null rather than EventArgs.Empty, so a listener that reads the arguments
                // must allow for null.
                LnsObjectsProgressUpdate(this, null);
            }
        }
        /// <summary>
        /// Starts the background work only when the worker is idle. A call made during a run is
        /// silently ignored and does not queue a second run.
        /// </summary>
        public void MakeLnsObjects()
        {
            // RunWorkerAsync throws if the worker is already running, and this check avoids that.
            if (!bw.IsBusy)
            {
                // Set before starting, so any value left over from an earlier run is replaced
                // until the first new progress report overwrites it.
                ProgressAmount = -1;
                // Runs whichever DoWork handlers are attached to bw, which are the ones NewDevice
                // wires up.
                bw.RunWorkerAsync();
            }
        }
    }
}
