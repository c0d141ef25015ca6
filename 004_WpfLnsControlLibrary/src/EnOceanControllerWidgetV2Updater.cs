using com.DradaDor.Lon;

using LnsCommon;

using WELVOBEX;

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using WpfLnsControlLibrary.EnOcean;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.EnOcean;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.Rotation;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.Lighting;

namespace WpfLnsControlLibrary
{
    /// <summary> EnOceanControllerWidgetV2Updater </summary>
    public class EnOceanControllerWidgetV2Updater : INotifyPropertyChanged
    {
        private cQ1Device device;

        /// <summary>List of packets received by the device.  </summary>
        public EnOceanPackList EnOceanPackets;

        /// <summary>List of available EnOcean device profiles.  </summary>
        public cEnOceanProfiles EnOceanProfiles;

        /// <summary>List of registered EnOcean devices  </summary>
        public RegisteredEnOceanDevices RegEnOceanDevices;

        /// <summary>Filter for Received packet list  </summary>
        public CollectionViewSource FilteredEnOceanPackets;

        /// <summary>List of available network objects to map to EnOcean devices  </summary>
        public List<EnOceanDeviceFb> EnOceanFbList;

        /// <summary>List of available network objects to map to EnOcean device light switches  </summary>
        public List<EnOceanLightSwitchFb> EnOceanLightSwitchList;

        /// <summary>List of available network objects to map to EnOcean device occupancy sensors  </summary>
        public List<EnOceanOccSensorFb> EnOceanLightOccSenList;

        /// <summary>List of available network objects to map to EnOcean device lux sensors  </summary>
        public List<EnOceanLuxSensorFb> EnOceanLightLuxSenList;

        /// <summary>List of available network objects to map to EnOcean device relay groups  </summary>
        public List<EnOceanRelayGroupFb> EnOceanRelayGroupList;

        public List<EllalixEnOceanRelayGroupFb> EllalixEnOceanRelayGroupList;

        public ucEnOceanManagerToDeviceBindingConfig BindingTool;
        /// <summary> Binding tool for the Lighting Manager </summary>
        public ucLightingManagerToQ1DeviceBindingConfig Q1LightingBindingTool;

        /// <summary> Used to filter teach only packets  </summary>
        public bool OnlyTeach;

        /// <summary> Used to filter registered devices perminately  </summary>
        public bool FilterReg;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Updated;
        /// <summary>
        /// Raises PropertyChanged, then Updated with null event args, so Updated handlers must not
        /// read the args. PropertyChanged is copied to a local first, so an unsubscribe between the
        /// check and the call cannot leave it null.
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
        }//end OnPropertyChanged

        /// <summary>
        /// 24 devices for the NBIS EnOcean gateway program type, 40 for every other type.
        /// </summary>
        public int MaxDeviceCount
        {
            get
            {
                if (device.WhatProgramType == FB_NAMES.NBIS_EO_GATEWAY)
                    return 24;
                else
                    return 40;
            }
        }


        public EnOceanControllerWidgetV2Updater(cQ1Device d)
        {
            // These collections are created before the try block. They are never null, even when
            // device setup below throws and is swallowed.
            EnOceanPackets = new EnOceanPackList();
            EnOceanProfiles = new cEnOceanProfiles();
            RegEnOceanDevices = new RegisteredEnOceanDevices();
            FilteredEnOceanPackets = new CollectionViewSource();
            EnOceanFbList = new List<EnOceanDeviceFb>();

            EnOceanLightSwitchList = new List<EnOceanLightSwitchFb>();
            EnOceanLightOccSenList = new List<EnOceanOccSensorFb>();
            EnOceanLightLuxSenList = new List<EnOceanLuxSensorFb>();
            EnOceanRelayGroupList = new List<EnOceanRelayGroupFb>();
            EllalixEnOceanRelayGroupList = new List<EllalixEnOceanRelayGroupFb>();

            OnlyTeach = false;
            FilterReg = true;

            try
            {
                device = d;

                // The filter reads OnlyTeach each time it runs. After OnlyTeach changes, the view
                // needs a Refresh before the new rule applies.
                FilteredEnOceanPackets.Filter += new FilterEventHandler(FilteredEnOceanPackets_Filter);


                device.LnsStringCommon.AddToUpdateList("nvoEoDataPack_1");
                device.LnsStringCommon.AddToUpdateList("nvoEoDataPack_2");
                device.LnsStringCommon.AddToUpdateList("nvoGWstate");

                device.SetVariableValue("nviEoPckRead", "0.0 1"); // Get all packets from the controller

                // Profiles must be loaded before the registered-device parse below, because each
                // entry's EEP is looked up in this list.
                EnOceanProfiles.LoadProfiles(d.WhatProgramType);

                //ParseRegisteredDevices
                List<string> devices = device.GetVariableValue("eoManagerObject::UCPTeoDevice").Split('^').ToList();
                for (int i = 0; i < devices.Count; i++)
                {
                    if (devices[i].Split('$')[0] != "0 0 0 0") // Is a device registered int this index?
                    {
                        try
                        {
                            // Field 2 is the EEP. Single throws when no profile matches, when more
                            // than one matches, or when the entry has fewer than three fields. The
                            // catch drops only that entry, and parsing goes on with the next one.
                            RegEnOceanDevices.AddDevice(EnOceanProfiles.EnOceanProfiles.Single(s => s.EEP == devices[i].Split('$')[2]), i, device);

                        }
                        catch
                        {

                        }

                    }
                }

                // Source is assigned after the filter handler is attached, so the first view built
                // from the packets is already filtered.
                FilteredEnOceanPackets.Source = EnOceanPackets;

                // Each lighting branch returns early, so BindingTool stays null for lighting
                // controllers. Only ELLALIX_EO_GATEWAY creates BindingTool, and Q1LightingBindingTool
                // is created only for ELLALIX_LIGHT_CONTROLLER.
                if (device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER || device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_HVAC)
                {
                    UpdateLightingFbList();
                    return;
                }

                if (device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM)
                {
                    UpdateDimLightingFbList();
                    return;
                }

                if (device.WhatProgramType == FB_NAMES.ELLALIX_LIGHT_CONTROLLER)
                {
                    UpdateEllalixLightingFbList();
                    Q1LightingBindingTool = new ucLightingManagerToQ1DeviceBindingConfig(device);
                    return;
                }

                if(device.WhatProgramType == FB_NAMES.ELLALIX_EO_GATEWAY)
                {
                    BindingTool = new ucEnOceanManagerToDeviceBindingConfig(device);
                }
    
            }
            catch
            {
                // Swallow for now
            }
        }

        #region Logic

        private void FilteredEnOceanPackets_Filter(object sender, FilterEventArgs e)
        {
            EnOceanPacket p = e.Item as EnOceanPacket;

            if (OnlyTeach)
            {
                // When OnlyTeach is set, only packets whose IsTeach is exactly "Yes" pass.
                e.Accepted = (p.IsTeach == "Yes");
            }
            else
            {
                e.Accepted = true; //Show All
            }
        }


        // Update the FB Network Variables lists
        private void UpdateLightingFbList()
        {
            //Add Switches
            for (int i = 0; i < 16; i++)
            {
                // Each network object gets its 0-based slot index. The full controller has 16
                // switches, 8 relay groups, 16 occupancy sensors and 8 lux sensors.
                EnOceanLightSwitchFb f = new EnOceanLightSwitchFb(i, device, RegEnOceanDevices);
                EnOceanLightSwitchList.Add(f);
            }
            for (int i = 0; i < 8; i++)
            {
                EnOceanRelayGroupFb f = new EnOceanRelayGroupFb(i, device);
                EnOceanRelayGroupList.Add(f);
            }

            //Add Occ Sensors
            for (int i = 0; i < 16; i++)
            {
                EnOceanOccSensorFb f = new EnOceanOccSensorFb(i, device, RegEnOceanDevices);
                EnOceanLightOccSenList.Add(f);
            }

            //Add Lux Sensors
            for (int i = 0; i < 8; i++)
            {
                EnOceanLuxSensorFb f = new EnOceanLuxSensorFb(i, device, RegEnOceanDevices);
                EnOceanLightLuxSenList.Add(f);
            }

        }

        /// <summary>
        /// Half the counts of the full lighting controller: 8 switches, 4 relay groups, 8 occupancy
        /// and 4 lux sensors.
        /// </summary>
        private void UpdateDimLightingFbList()
        {
            //Add Switches
            for (int i = 0; i < 8; i++)
            {
                EnOceanLightSwitchFb f = new EnOceanLightSwitchFb(i, device, RegEnOceanDevices);
                EnOceanLightSwitchList.Add(f);
            }
            for (int i = 0; i < 4; i++)
            {
                EnOceanRelayGroupFb f = new EnOceanRelayGroupFb(i, device);
                EnOceanRelayGroupList.Add(f);
            }
            //Add Occ Sensors
            for (int i = 0; i < 8; i++)
            {
                EnOceanOccSensorFb f = new EnOceanOccSensorFb(i, device, RegEnOceanDevices);
                EnOceanLightOccSenList.Add(f);
            }

            //Add Lux Sensors
            for (int i = 0; i < 4; i++)
            {
                EnOceanLuxSensorFb f = new EnOceanLuxSensorFb(i, device, RegEnOceanDevices);
                EnOceanLightLuxSenList.Add(f);
            }

        }

        /// <summary>
        /// Switch and sensor counts match the full lighting controller. Relay groups go into
        /// EllalixEnOceanRelayGroupList, so EnOceanRelayGroupList stays empty.
        /// </summary>
        private void UpdateEllalixLightingFbList()
        {
            //Add Switches
            for (int i = 0; i < 16; i++)
            {
                EnOceanLightSwitchFb f = new EnOceanLightSwitchFb(i, device, RegEnOceanDevices);
                EnOceanLightSwitchList.Add(f);
            }

            //Add Occ Sensors
            for (int i = 0; i < 16; i++)
            {
                EnOceanOccSensorFb f = new EnOceanOccSensorFb(i, device, RegEnOceanDevices);
                EnOceanLightOccSenList.Add(f);
            }

            //Add Lux Sensors
            for (int i = 0; i < 8; i++)
            {
                EnOceanLuxSensorFb f = new EnOceanLuxSensorFb(i, device, RegEnOceanDevices);
                EnOceanLightLuxSenList.Add(f);
            }

            for (int i = 0; i < 8; i++)
            {
                EllalixEnOceanRelayGroupFb f = new EllalixEnOceanRelayGroupFb(i, device);
                EllalixEnOceanRelayGroupList.Add(f);
            }
        }
        #endregion
    }
}
