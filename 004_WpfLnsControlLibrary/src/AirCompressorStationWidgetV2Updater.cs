/*
 * Represents one air compressor station of a device, chosen by a zero-based index, for WPF
 * binding. Variable names use the one-based displayNumber suffix, so index 0 reads
 * nvoDisconnect_1. The functional block name uses the index itself, so index 0 is
 * airCompStation[0]. The constructor subscribes to the device's VariableUpdateComplete event and
 * adds the station's three status variables to the update list; each completed update re-raises
 * DisconnectState, IsoValveCmd and ScheduledOccupancy. Two lazily loaded collections list the
 * devices bound to the station's compressor and branch hub variables, and the Add and Remove
 * methods keep them free of duplicates and of the station's own device while announcing the new
 * count text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

using WELVOBEX;
using com.DradaDor.Lon;


namespace WpfLnsControlLibrary
{
    public class AirCompressorStationWidgetV2Updater : INotifyPropertyChanged
    {
        private cQ1Device device;
        /// <summary>
        /// After construction this always holds index + 1 as text; the constructor replaces the
        /// initial value.
        /// </summary>
        private string displayNumber = "1";

        /// <summary>
        /// An index of the air station (0 = first, 1 = second, etc.)
        /// </summary>
        public int index;

        /// <summary>
        /// Null until the first read of ManagedCompressors. That getter fills it once and does not
        /// reload it while it is non-null; _managedBranches follows the same rule.
        /// </summary>
        private ObservableCollection<cLnsDevice> _managedCompressors;
        private ObservableCollection<cLnsDevice> _managedBranches;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Allows for an interface call
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Fires PropertyChanged and then Updated, so one device update raises Updated three times
        /// for this station.
        /// </summary>
        protected void OnPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

            if (Updated != null)
            {
                Updated(this, null);
            }
        }

        public AirCompressorStationWidgetV2Updater(WELVOBEX.cQ1Device d, int indx)
        {
            device = d;
            index = indx;
            displayNumber = (indx + 1).ToString();
            // The master updater and all four stations subscribe to this same device event, so one
            // update notifies every one of them.
            device.VariableUpdateComplete += new EventHandler(device_VariableUpdateComplete);
            device.LnsStringCommon.AddToUpdateList("nvoDisconnect_" + displayNumber);
            device.LnsStringCommon.AddToUpdateList("nvoIsoVCmd_" + displayNumber);
            device.LnsStringCommon.AddToUpdateList("nviOccCmd_" + displayNumber);
        }

        private void device_VariableUpdateComplete(object sender, EventArgs e)
        {
            OnPropertyChange("DisconnectState");
            OnPropertyChange("IsoValveCmd");
            OnPropertyChange("ScheduledOccupancy");
        }
        
        #region Compressor Hub Variables

        /// <summary>
        /// Example: displayNumber 2 gives nviCompInfo_2 here and nvoCompInfo_2 for the target name.
        /// </summary>
        public string CompressorHubVariableName
        {
            get { return "nviCompInfo_" + displayNumber; }
        }

        public string CompressorTargetVariableName
        {
            get { return "nvoCompInfo_" + displayNumber; }
        }

        public ObservableCollection<cLnsDevice> ManagedCompressors
        {
            get
            {
                try
                {
                    // Loads only on the first read and only when a device is present. After that,
                    // the stored collection is returned unchanged, even if the network has
                    // changed.
                    if (_managedCompressors == null && device != null)
                    {
                        // Created before loading so that AddManagedCompressorDevice has a
                        // collection to add to. If a later step throws, the partly filled
                        // collection is kept, and because it is no longer null no reload happens.
                        _managedCompressors = new ObservableCollection<cLnsDevice>();
                        cLnsVariable hubVariable = device.LnsStringCommon.GetNetworkVariable(CompressorHubVariableName);
                        // Load both to make sure they're up to date
                        // This one will throw an error with a checkbox if it's not there
                        hubVariable.LoadTargets(ref device.LnsStringCommon);

                        hubVariable.LoadHubs(ref device.LnsStringCommon);

                        // Devices from the targets and from the hubs go through the same add
                        // method. A device found in both lists therefore appears once, and the
                        // station's own device is skipped.
                        foreach (cLnsTargetVariable item in hubVariable.TargetVariables.ToList())
                        {
                            AddManagedCompressorDevice(new cLnsDevice(item.DeviceName, item.DeviceHandleVariableIsOn, item.ChannelHandleDeviceIsOn));
                        }
                        foreach (cLnsVariable item in hubVariable.HubVariables.ToList())
                        {
                            AddManagedCompressorDevice(new cLnsDevice(item.DeviceName, item.DeviceHandleVariableIsOn, item.ChannelHandleDeviceIsOn));
                        }
                    }
                }
                catch
                { 
                }
                // Any exception raised during loading has been swallowed by the empty catch before
                // this return.
                return _managedCompressors;
            }
            set
            {
                // Replacing the collection does not raise CompCount.
                _managedCompressors = value;
            }
        }

        /// <summary>
        /// Devices are matched by device handle plus channel handle, not by reference or by name.
        /// </summary>
        public void AddManagedCompressorDevice(cLnsDevice compressorDevice)
        {
            bool alreadyAdded = false;
            // dont add a circular reference to itself
            if (compressorDevice.DeviceHandle == device.LnsDevice.DeviceHandle && compressorDevice.ChannelHandleDeviceIsOn == device.LnsDevice.ChannelHandleDeviceIsOn)
                return;

            // To prevent duplicates, check to see if it already exists first.
            foreach (cLnsDevice device in _managedCompressors.ToList())
            {
                // Inside this loop, device is the loop variable, which hides the field of the same
                // name, so this compares against each listed entry.
                if (compressorDevice.DeviceHandle == device.DeviceHandle && compressorDevice.ChannelHandleDeviceIsOn == device.ChannelHandleDeviceIsOn)
                {
                    alreadyAdded = true;
                    break;
                }
            }
            if (!alreadyAdded)
                _managedCompressors.Add(compressorDevice);

            // CompCount is raised even when the device was a duplicate. It is not raised when the
            // device was the station's own device, because that path returns early.
            OnPropertyChange("CompCount");
        }

        /// <summary>
        /// Removes only the first entry whose device and channel handles match. If no entry
        /// matches, the list is left unchanged but CompCount is still raised.
        /// </summary>
        public void RemoveManagedCompressorDevice(cLnsDevice compressorDevice)
        {
            // Check to see if it exists before removing, this way we don't get an error because it's not there.
            foreach (cLnsDevice device in _managedCompressors.ToList())
            {
                if (compressorDevice.DeviceHandle == device.DeviceHandle && compressorDevice.ChannelHandleDeviceIsOn == device.ChannelHandleDeviceIsOn)
                {
                    // The removal acts on the live collection while the loop walks a ToList
                    // snapshot, and the break ends the walk right after it.
                    _managedCompressors.Remove(device);
                    break;
                }
            }
            OnPropertyChange("CompCount");
        }

        /// <summary>
        /// Return the count of the compressor network variables as a string, with the word "Compressor(s)" after it
        /// </summary>
        public string CompCount
        {
            get
            {
                // Uses the singular only when the count is exactly one, so zero gives 0
                // Compressors. Reading this property triggers the lazy load of ManagedCompressors.
                if (ManagedCompressors.Count == 1)
                    return ManagedCompressors.Count.ToString() + " Compressor";
                else
                    return ManagedCompressors.Count.ToString() + " Compressors";
            }
        }

        #endregion

        #region Branch hub variable

        public string BranchHubVariableName
        {
            get { return "nviBranchInfo_" + displayNumber; }
        }


        public string BranchTargetVariableName
        {
            get { return "nvoBranchInfo_" + displayNumber; }
        }


        public ObservableCollection<cLnsDevice> ManagedBranches
        {
            get
            {
                try
                {
                    // Loads in the same way as ManagedCompressors, from this station's
                    // nviBranchInfo hub variable, and likewise only once.
                    if (_managedBranches == null && device != null)
                    {
                        _managedBranches = new ObservableCollection<cLnsDevice>();
                        cLnsVariable hubVariable = device.LnsStringCommon.GetNetworkVariable(BranchHubVariableName);
                        // Load both to make sure they're up to date
                        // This one will throw an error with a checkbox if it's not there
                        hubVariable.LoadTargets(ref device.LnsStringCommon);

                        hubVariable.LoadHubs(ref device.LnsStringCommon);

                        foreach (cLnsTargetVariable item in hubVariable.TargetVariables.ToList())
                        {
                            AddManagedBranchDevice(new cLnsDevice(item.DeviceName, item.DeviceHandleVariableIsOn, item.ChannelHandleDeviceIsOn));
                        }
                        foreach (cLnsVariable item in hubVariable.HubVariables.ToList())
                        {
                            AddManagedBranchDevice(new cLnsDevice(item.DeviceName, item.DeviceHandleVariableIsOn, item.ChannelHandleDeviceIsOn));
                        }
                    }
                }
                catch
                {
                }
                return _managedBranches;
            }
            set
            {
                _managedBranches = value;
            }
        }

        /// <summary>
        /// Follows the same rules as AddManagedCompressorDevice: it skips the station's own device,
        /// ignores duplicates, and raises BranchCount.
        /// </summary>
        public void AddManagedBranchDevice(cLnsDevice branchDevice)
        {
            bool alreadyAdded = false;
            // dont add a circular reference to itself
            if (branchDevice.DeviceHandle == device.LnsDevice.DeviceHandle && branchDevice.ChannelHandleDeviceIsOn == device.LnsDevice.ChannelHandleDeviceIsOn)
                return;

            // To prevent duplicates, check to see if it already exists first.
            foreach (cLnsDevice device in _managedBranches.ToList())
            {
                if (branchDevice.DeviceHandle == device.DeviceHandle && branchDevice.ChannelHandleDeviceIsOn == device.ChannelHandleDeviceIsOn)
                {
                    alreadyAdded = true;
                    break;
                }
            }
            if (!alreadyAdded)
                _managedBranches.Add(branchDevice);

            OnPropertyChange("BranchCount");
        }

        /// <summary>
        /// Same matching rule as RemoveManagedCompressorDevice, and BranchCount is raised whether
        /// or not anything was removed.
        /// </summary>
        public void RemoveManagedBranchDevice(cLnsDevice branchDevice)
        {
            // Check to see if it exists before removing, this way we don't get an error because it's not there.
            foreach (cLnsDevice device in _managedBranches.ToList())
            {
                if (branchDevice.DeviceHandle == device.DeviceHandle && branchDevice.ChannelHandleDeviceIsOn == device.ChannelHandleDeviceIsOn)
                {
                    _managedBranches.Remove(device);
                    break;
                }
            }
            OnPropertyChange("BranchCount");
        }

        /// <summary>
        /// Return the count of the branch network variables as a string, with the word "Branch(es)" after it
        /// </summary>
        public string BranchCount
        {
            get
            {
                // Example: two branches give 2 Branches, and one branch gives 1 Branch.
                if (ManagedBranches.Count == 1)
                    return ManagedBranches.Count.ToString() + " Branch";
                else
                    return ManagedBranches.Count.ToString() + " Branches";
            }
        }



        #endregion


        #region Compressor Station Settings


        public string FunctionalBlockName
        {
            // Uses the zero-based index, unlike the variable names. Station 0 is airCompStation[0]
            // but reads nvoDisconnect_1.
            get { return "airCompStation[" + index.ToString() + "]"; }
        }


        public string ZoneName
        {
            get
            {
                try
                {
                    // Read from the SCPTlocation of this station's functional block. Any failure
                    // shows as an empty name.
                    return device.GetVariableValue(FunctionalBlockName + "::SCPTlocation");
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                // Writes the text directly and does not catch errors.
                device.SetVariableValue(FunctionalBlockName + "::SCPTlocation", value);
            }
        }
        #endregion

        #region home

        public string DisconnectState
        {
            get
            {
                try
                {
                    // GetSNVT_switch turns the raw value into text. Only the exact strings 100.0,
                    // 50.0 and 0.0 get labels; any other value, for example 75.0, is shown as
                    // returned.
                    string SNVTresult = new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoDisconnect_" + displayNumber), false);
                    // States:
                    // 100 = Network Disconnected
                    // 50 = Unit Disconnected at Switch
                    // 0 = Connected

                    if (SNVTresult == "100.0")
                    {
                        return "Network Disconnected";
                    }
                    else if (SNVTresult == "50.0")
                    {
                        return "Switch Disconnected";
                    }
                    else if (SNVTresult == "0.0")
                    {
                        return "Connected";
                    }
                    return SNVTresult;

                }
                catch
                {
                    // Returned as text so that this string property can show the same error flag
                    // the numeric properties use.
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
                }
            }
        }


       
        /// <summary>
        /// Return as a string the status of the isolation valve
        /// </summary>   
        public string IsoValveCmd
        {
            get
            {
                try
                {
                    string output = new cLnsCommon().GetSNVT_switch(device.GetVariableValue("nvoIsoVCmd_" + displayNumber), false);
                    // 100.0 maps to Open and 0.0 maps to Closed. Any other text passes through
                    // unchanged.
                    if (output == "100.0")
                        return "Open";
                    else if (output == "0.0")
                        return "Closed";
                    else return output;                      
                }
                catch
                {
                    return ERROR_DISPLAY.ERROR_FLAG_NUMBER.ToString();
                }
            }
        }



        #endregion

        #region Settings

        public string ScheduledOccupancy
        {
            get
            {
                // Returns the raw value with no try/catch, so a read failure reaches the binding
                // instead of becoming an error flag.
                return device.GetVariableValue("nviOccCmd_" + displayNumber); 
            }
        }

        /// <summary>
        /// Fail-safe occupancy, SCPT
        /// </summary>
        public GENERIC_ENUM FailsafeOccupancy
        {
            get
            {
                // Any stored value other than exactly OC_UNOCCUPIED reads as Occupied. This getter
                // has no try/catch.
                if (device.GetVariableValue("nviOccCmd_" + displayNumber + "::SCPTdefOutput") == "OC_UNOCCUPIED")
                    return new GENERIC_ENUM() { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };
                else
                    return new GENERIC_ENUM() { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
            }
            set
            {
                // Writes the EnumString of the chosen item, so the value must be a non-null
                // GENERIC_ENUM.
                device.SetVariableValue("nviOccCmd_" + displayNumber + "::SCPTdefOutput", value.EnumString);
            }
        }

        #endregion
    }
}
