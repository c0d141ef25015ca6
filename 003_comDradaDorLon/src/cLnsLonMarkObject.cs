using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace com.DradaDor.Lon
{
    /// <summary>
    /// Lon Mark objects are also known as functional blocks. They are groups of nested network variables. Network variables are
    /// children of lonmark object
    /// </summary>
    public class cLnsLonMarkObject:INotifyPropertyChanged
    {
        private cStringCommon lonHook;
        //channel handle in LNS
        private int channelHandleDeviceIsOn = -1;
        private ObservableCollection<cLnsConfigProp> configProps = new ObservableCollection<cLnsConfigProp>();
        private string name = "";//Public name of functional block
        private string programmaticName = "";
        //device handle in LNS
        private int deviceHandleVariableIsOn = - 1;
        private string deviceName = "";

        /// <summary>
        /// Constructor used to create a lonmark object
        /// </summary>
        /// <param name="publicName">Public name of functional block</param>
        /// <param name="deviceHandleVariableIsOn">Device handle in LNS</param>
        /// <param name="channelHandleDeviceIsOn">Device's channel is device is part of a channel</param>
        public cLnsLonMarkObject(string publicName, string programmaticName, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn) : this()
        {
            this.Name = publicName;
            this.deviceHandleVariableIsOn = deviceHandleVariableIsOn;
            this.programmaticName = programmaticName;
            this.channelHandleDeviceIsOn = channelHandleDeviceIsOn;
        }

        public cLnsLonMarkObject()
        {
        }

        public int ChannelHandleDeviceIsOn
        {
            get
            {
                return channelHandleDeviceIsOn;
            }
        }

        /// <summary>
        /// For blocks built by MakeListsFromXmlInstance, this is the Fb element's Index.
        /// Configuration properties of the block carry the same number as their LonMarkObjectIndex.
        /// </summary>
        public int Index { get; set; }

        public ObservableCollection<cLnsConfigProp> ConfigProps
        {
            get
            {
                return configProps;
            }

            set
            {
                configProps = value;
                OnPropertyChanged(new PropertyChangedEventArgs(
                    "ConfigProps"));
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged(new PropertyChangedEventArgs(
                    "Name"));
            }
        }

        /// <summary>
        /// Read-only after construction. MakeListsFromXmlInstance links a variable to this block
        /// when this value equals the Nv element's LonFbProgName.
        /// </summary>
        public string ProgrammaticName
        {
            get
            {
                return programmaticName;
            }
        }

        public int DeviceHandleVariableIsOn
        {
            get
            {
                return deviceHandleVariableIsOn;
            }
        }

        public string DeviceName
        {
            get
            {
                return deviceName;
            }

            set
            {
                deviceName = value;
                OnPropertyChanged(new PropertyChangedEventArgs(
                    "DeviceName"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// Loads the configuration properties of this lonmark object
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        public void LoadConfigProps(ref cStringCommon LonHook)
        {
            // Replaces the ConfigProps collection, raising its change. The lookup uses the
            // programmatic name and both handles; after the parameterless constructor these are ""
            // and -1.
            this.ConfigProps = LonHook.GetConfigProps(this.ProgrammaticName, this.deviceHandleVariableIsOn, this.channelHandleDeviceIsOn);
            this.lonHook = LonHook;
        }

        /// <summary>
        /// Shows the public name in lists bound to this object. A null name gives "", since Format
        /// writes null arguments as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", this.name);
        }
    }
}
