using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace com.DradaDor.Lon
{
    /// <summary>
    /// A configuration property, located by its own handle plus the variable index, device handle,
    /// channel or template handle and functional block index it belongs to. A -1 in any of these
    /// marks a location that does not apply.
    /// </summary>
    public class cLnsConfigProp:INotifyPropertyChanged
    {
        public cStringCommon LonHook;
        private string name = "";
        private string configPropValue = "";
        private string configPropValue_FromDevice = "";
        private int configPropHandle = -1;
        private int variableIndexConfigPropIsOn = -1;//the variable (Feedback block "nvo" or "nvi") where the CP is on
        private List<string> configPropValueList = new List<string>();

        /*Configuration paramters will have references to the channelHandle and DeviceHandle where they belong.
         Configuration parameters can appear as part of of a network variable or as part of functional block.
         If configuration parameter is part of network variable then 
         deviceHandleVariableIsOn is the handle of device where the network variable is.
         channelHandleDeviceIsOn is the handle of channel where the device is.
         */
        public cLnsConfigProp(string name, int configPropHandle,int variableIndexConfigPropIsOn,int deviceHandleVariableIsOn, int channelHandleDeviceIsOn, int lonMarkObjectIndex)
        {
            this.name = name;
            this.configPropHandle = configPropHandle;
            this.variableIndexConfigPropIsOn = variableIndexConfigPropIsOn;

			//if it is a configuration property for a device these would be -1. If it is a configuration property for a functional block then deviceHandleVariableIsOn will be ≥ 0 because it is related to the device. ChannelHandleDeviceIsOn is not used if configuration parameter is read from device. It is used when configuration parameter is read from template. See below
			DeviceHandleVariableIsOn = deviceHandleVariableIsOn;//If this is for device then this would be -1 otherwise it would be device handle since feedback blocks are children of device
			
			ChannelHandleDeviceIsOn = channelHandleDeviceIsOn;//If this is for device then this would be -1 otherwise it would be channel or template handle
			ConfigPropHandle = configPropHandle;
			LonMarkObjectIndex = lonMarkObjectIndex;//If this is for device then this would be -1 otherwise it would be Lon Mark Object "functional block" handle
        }

        //These are extended properties used when we have device templates
        public int LonMarkObjectIndex { get; set; }
        public int Dimension { get; set; }//Type Dimension used when dealing with a configuration property that has multiple binary values.
        public int TypeIndex { get; set; }//TypeName index 
        
        public string ConfigPropName
        {
            get
            {
                return name;
            }
        }

        public string ConfigPropValue
        {
            get
            {
                return configPropValue;
            }

            // The helper is asked to write the new value to the network before the local field
            // changes.
            set
            {
                // All five location values go to the helper, so one call covers properties on a
                // variable, on a functional block or on a template. When LonHook is null, only the
                // local value and the notification change.
                try
                {
                    if (LonHook != null)
                        LonHook.SetConfigValue(value,
                            this.ConfigPropHandle,
                            this.variableIndexConfigPropIsOn,
                            this.DeviceHandleVariableIsOn,
                            this.ChannelHandleDeviceIsOn,
							this.LonMarkObjectIndex
                            );
                }
                catch (Exception ex)
                {
                    configPropValue = ex.ToString();
                    OnPropertyChanged(new PropertyChangedEventArgs("ConfigPropValue"));
                    return;
                }

                // When the write above succeeded or was skipped, the field ends up
                // holding the assigned value and listeners are notified.
                configPropValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ConfigPropValue"));
            }
        }// Configuration prop value

        public string ConfigPropValue_FromDevice
        {
            get
            {
                return configPropValue_FromDevice;
            }

            // Stores the value read back from the device without writing anything, keeping it
            // apart from ConfigPropValue, whose setter writes to the network.
            set
            {
                configPropValue_FromDevice = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ConfigPropValue_FromDevice"));
            }
        }// Configuration prop value read from device

        /// <summary>
        /// Holds DateTime.MinValue until something assigns it.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }
        

        public int ConfigPropHandle
        {
            get
            {
                return configPropHandle;
            }

            // Raises no change notification, unlike the value setters.
            set
            {
                configPropHandle = value;
            }
        }

        //In order to set the configuration value we need the NV that this configuration belongs to
        public int VariableIndexConfigPropIsOn
        {
            get
            {
                return variableIndexConfigPropIsOn;
            }
        }

        public int DeviceHandleVariableIsOn { get; set; }// if this is a functional block CP then this will be the device handle where the functional block is

        public int ChannelHandleDeviceIsOn { get; set; } // if this is for a template configuration property then ChannelHandleDeviceIsOn would contain the handle of the template otherwise if it is a device then ChannelHandleDeviceIsOn would contain the device's channel handle

        public List<string> ConfigPropValueList
        {
            get
            {
                return configPropValueList;
            }

            // The list is replaced whole. Adding to or removing from it raises nothing, since it
            // is a plain List rather than an observable collection.
            set
            {
                configPropValueList = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ConfigPropValueList"));
            }
        }// List of configuration values 

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

    }
}
