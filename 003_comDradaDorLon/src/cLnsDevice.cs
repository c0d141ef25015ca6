using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Xml.Linq;


namespace com.DradaDor.Lon
{
    /// <summary>
    /// A Device is a node in an LNS network database that conforms to the LONMARK standard data point structure. It is made up of one or more network variables
    /// and configuration properties in addition to one or more optional hierarchical functional blocks. A device is both containable in a channel or an Hvac subsystem.
    /// </summary>
    public class cLnsDevice:INotifyPropertyChanged
    {
        private cLnsDeviceTemplate template;
        private cLnsSubsystem deviceSubsystem;
        /// <summary>
        /// Cached XML description of the device. Only GetDeviceXmlInstance fills it, and
        /// MakeListsFromXmlInstance reads it, so that order is required.
        /// </summary>
        private XElement _DeviceXml;
        private string name = "";
        private string chName = "";
        private int channelHandleDeviceIsOn = -1;
        /// <summary>
        /// -1 marks a device built with the parameterless constructor, which has no handle.
        /// </summary>
        private int deviceHandle = -1;
        private ObservableCollection<cLnsVariable> variables = new ObservableCollection<cLnsVariable>();
        private ObservableCollection<cLnsLonMarkObject> lonMarkObjects = new ObservableCollection<cLnsLonMarkObject>();
        private Boolean isVisible = true;
        /// <summary>
        /// Constructor used to make a device
        /// </summary>
        /// <param name="deviceName">Name of the device</param>
        /// <param name="deviceHandle">Device handle in LNS</param>
        /// <param name="channelHandleDeviceIsOn">Device's channel is device is part of a channel</param>
        public cLnsDevice(string deviceName, int deviceHandle, int channelHandleDeviceIsOn)
        {
            this.name = deviceName;
            this.channelHandleDeviceIsOn = channelHandleDeviceIsOn;
            this.deviceHandle = deviceHandle;
            this.channelHandleDeviceIsOn = channelHandleDeviceIsOn;
        }

        /// <summary>
        /// Constructor used to make a device
        /// </summary>
        /// <param name="deviceName">Name of the device</param>
        /// <param name="channelName">The channel where the device has been defined</param>
        /// <param name="deviceHandle">Device handle in LNS</param>
        /// <param name="channelHandleDeviceIsOn">Device's channel is device is part of a channel</param>
        public cLnsDevice(string deviceName, string channelName, int deviceHandle, int channelHandleDeviceIsOn)
        {
            this.name = deviceName;
            this.channelHandleDeviceIsOn = channelHandleDeviceIsOn;
            this.deviceHandle = deviceHandle;
            // Only this constructor sets ChannelName; the others leave it "". ProgramId looks the
            // device up by ChannelName, so it needs this value or a later assignment.
            ChannelName = channelName;
        }

        public cLnsDevice()
        {
        }

        public string DeviceName
        {
            get
            {
                return name;
            }

            // Raises no change notification. The device commands below address the device by
            // channel handle and this name, so renaming changes which device they reach.
            set
            {
                name = value;
            }
        }

        public string ChannelName
        {

            get
            {
                return chName;
            }

            set
            {
                chName = value;

            }

            }

        

        public int ChannelHandleDeviceIsOn
        {
            get
            {
                return channelHandleDeviceIsOn;
            }
        }

        public int DeviceHandle
        {
            get
            {
                return deviceHandle;
            }
        }

        public ObservableCollection<cLnsVariable> Variables
        {
            get
            {
                return variables;
            }

            set
            {
                variables = value;
                OnPropertyChanged(new PropertyChangedEventArgs(
                    "Variables"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if(PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// Loads the device variables (Network Variables) from lns database
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <param name="preLoadVariableValues">Specifies whether to preload variable values from the device or not</param>
        public void LoadVariables(ref cStringCommon LonHook, bool preLoadVariableValues)
        {
            // Replaces the Variables collection, so bindings receive a Variables change and any
            // variables added earlier are dropped.
            this.Variables = LonHook.GetVariables(preLoadVariableValues, channelHandleDeviceIsOn, deviceHandle);
        }

        /// <summary>
        /// Puts device online
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>0060 is returned is everything run okay. Otherwise an error code is returned</returns>
        public string PutOnline(ref cStringCommon LonHook)
        {
            // The helper locates the device by channel handle and name, not by DeviceHandle. The
            // same holds for every command below.
            return LonHook.SetDeviceStateOnline(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Puts device offline
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>0060 is returned is everything run okay. Otherwise an error code is returned</returns>
        public string PutOffline(ref cStringCommon LonHook)
        {
            return LonHook.SetDeviceStateOffline(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Resets a device
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        public void Reset(ref cStringCommon LonHook)
        {
            LonHook.DeviceReset(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Issues wink command on device
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
       public void Wink(ref cStringCommon LonHook)
        {
            LonHook.DeviceWink(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Gets the state of a device
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>device state</returns>
        public string GetDeviceState(ref cStringCommon LonHook)
        {
            return LonHook.GetDeviceState(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Gets alias capacity of a device
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>device alias capacity</returns>
        public string GetAliasCapacity(ref cStringCommon LonHook)
        {
            return LonHook.GetAliasCapacity(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Gets alias use count of a device
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>device alias use count</returns>
        public string GetAliasUseCount(ref cStringCommon LonHook)
        {
            return LonHook.GetAliasUseCount(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Gets attachment status of a device
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>device attachment status</returns>
        public string GetAttachmentStatus(ref cStringCommon LonHook)
        {
            return LonHook.GetAttachmentStatus(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Gets node id status of a device
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>device node id</returns>
        public string GetNodeId(ref cStringCommon LonHook)
        {
            return LonHook.GetNodeId(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Gets commission status of a device
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>device node commission status</returns>
        public string GetCommissionStatus(ref cStringCommon LonHook)
        {
            return LonHook.GetCommissionStatus(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Gets the device configuration state
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>0060 is returned is everything run okay. Otherwise an error code is returned</returns>
        public string GetConfigurationState(ref cStringCommon LonHook)
        {
            return LonHook.GetConfigurationState(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Copies a device to a template
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>0060 is returned is everything run okay. Otherwise an error code is returned</returns>
        public string DeviceCopyToTemplate(ref cStringCommon LonHook)
        {
            return LonHook.DeviceCopyToTemplate(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Pastes properties of a previously copied device to this device. (This device is usually a newly included device on network)
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>0060 is returned is everything run okay. Otherwise an error code is returned</returns>
        public string DevicePasteFromTemplate(ref cStringCommon LonHook)
        {
            return LonHook.DevicePasteFromTemplate(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        /// <summary>
        /// Gets device description from device hosted by device interface file
        /// </summary>
        /// <param name="LonHook">Reference to LonHook</param>
        /// <returns>request string format is returned</returns>
        public string GetDeviceDescription(ref cStringCommon LonHook)
        {
            return LonHook.GetDeviceDescription(this.ChannelHandleDeviceIsOn, this.DeviceName);
        }

        public ObservableCollection<cLnsLonMarkObject> LonMarkObjects
        {
            get
            {
                return lonMarkObjects;
            }

            set
            {
                lonMarkObjects = value;
                OnPropertyChanged(new PropertyChangedEventArgs(
                    "LonMarkObjects"));
            }
        }

        public void LoadLonMarkObjects(ref cStringCommon LonHook)
        {
            this.lonMarkObjects = LonHook.GetLonMarkObjects(this.deviceHandle, this.channelHandleDeviceIsOn);
        }

        public void LoadConfigPropsAll(ref cStringCommon LonHook)
        {
            // The helper receives the current Variables collection, so LoadVariables has to run
            // first; on a new device the collection is still empty.
            LonHook.GetConfigPropsAll(this.Variables, this.channelHandleDeviceIsOn, this.deviceHandle);
        }

        public Boolean IsDeviceVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value; 
                OnPropertyChanged(new PropertyChangedEventArgs(
                    "IsDeviceVisible"));
            }
        }

        /// <summary>
        /// Device template associated with this device
        /// </summary>
        public cLnsDeviceTemplate DeviceTemplate
        {
            get { return template; }
            set 
            {
                template = value; 
                OnPropertyChanged(new PropertyChangedEventArgs(
                   "DeviceTemplate"));
            }
        }

        /// <summary>
        /// Subsystem object where this device was nested 
        /// </summary>
        public cLnsSubsystem DeviceSubsystem
        {
            get { return deviceSubsystem; }

            set
            {
                deviceSubsystem = value;
                OnPropertyChanged(new PropertyChangedEventArgs(
                   "DeviceSubsystem"));
            }
        }

        /// <summary>
        /// Subnet id of this device
        /// </summary>
        public short SubnetID { get; set; }

        /// <summary>
        /// Neuron id of this device
        /// </summary>
        public string NeuronID { get; set; }

        /// <summary>
        /// Gets the xml instance holding the config info of all config properties for this device
        /// </summary>
        /// <param name="LonHook">LonHook reference</param>
        /// <param name="creatIfNotExist">Creates and stores the xml instance if the device does not have one yet</param>
        /// <returns></returns>
        public XElement GetDeviceXmlInstance(ref cStringCommon LonHook, bool creatIfNotExist = false)
        {
            // The stored extension is read again on every call and replaces the cached XML. An
            // empty extension with creatIfNotExist false returns null and leaves the cache
            // unchanged. Any exception, including malformed stored XML, also yields null.
            try
            {
                string ext = LonHook.GetDeviceExtention(this.ChannelHandleDeviceIsOn, this.DeviceHandle, "ELLALIX_DEV_PROPERTIES");
                if (!string.IsNullOrEmpty(ext))
                {
                    this._DeviceXml = XElement.Parse(ext);
                    return _DeviceXml;
                }
                else if (creatIfNotExist)
                {
                    // The XML is built from a new device carrying only the two handles, with an
                    // empty name, then saved as the extension so later calls parse the saved copy.
                    // If saving throws, the cache already holds the new XML but null is returned.
                    this._DeviceXml = LonHook.getXmlDevice2(new cLnsDevice("", DeviceHandle, ChannelHandleDeviceIsOn));
                    LonHook.SetDeviceExtention(this.ChannelHandleDeviceIsOn, this.DeviceHandle, "ELLALIX_DEV_PROPERTIES", _DeviceXml.ToString());
                    return this._DeviceXml;
                }
            }
            catch { }
            
            return null;
        }

        /// <summary>
        /// Makes Variables, LonMarkObjects and losts from XmlIntanceOfDevice
        /// </summary>
        public bool MakeListsFromXmlInstance()
        {
            // Returns false until GetDeviceXmlInstance has filled the cache.
            if (this._DeviceXml == null)
                return false;

            try
            {
                // Elements are appended to the existing Variables and LonMarkObjects without
                // clearing them, so a second call adds every entry again.
                foreach(var intf in this._DeviceXml.Element("Interface").Elements())
                {
                    var fbcps = new ObservableCollection<cLnsConfigProp>();
                    // Only Fb and Nv elements supply an index. A Cp on an Fb gets variable index
                    // -1 and the block's index; a Cp on an Nv gets the variable's index and block
                    // index -1. Cp children of other elements are collected and then discarded.
                    int fbIndex = intf.Name == "Fb" ? Convert.ToInt32(intf.Attribute("Index").Value) : -1;
                    int nvIndex = intf.Name == "Nv" ? Convert.ToInt32(intf.Attribute("Index").Value) : -1;
                    if (intf.HasElements)
                    {
                        foreach (var cp in intf.Elements())
                        {
                            if (cp.Name == "Cp")
                            {
                                // A Cp with a missing or non-numeric Handle, Name, TypeIndex or
                                // Dimension is skipped on its own, and the rest of the element
                                // still loads.
                                try
                                {
                                    int cpHandle = Convert.ToInt32(cp.Attribute("Handle").Value);          
                                    fbcps.Add(new cLnsConfigProp(cp.Attribute("Name").Value, cpHandle, nvIndex, this.DeviceHandle, this.ChannelHandleDeviceIsOn, fbIndex)
                                    {
                                         TypeIndex =  Convert.ToInt32(cp.Attribute("TypeIndex").Value),
                                          Dimension = Convert.ToInt32(cp.Attribute("Dimension").Value)
                                    });
 
                                }
                                catch { }

                            }
                        }
                    }


                    // A missing attribute on an Fb or Nv element throws to the outer catch
                    // instead. That returns false and keeps whatever was already added.
                    if (intf.Name == "Fb")
                    {
                        var lo = new cLnsLonMarkObject(intf.Attribute("Name").Value,intf.Attribute("ProgName").Value,
                             this.DeviceHandle, this.ChannelHandleDeviceIsOn);
                        lo.Index = Convert.ToInt32(intf.Attribute("Index").Value);
                        lo.ConfigProps = fbcps;
                        this.LonMarkObjects.Add(lo);
                    }
                    else if (intf.Name == "Nv")
                    {
                        // Input when the Direction is "nvi".
                        var dir = intf.Attribute("Direction").Value == "nvi" ? LnsNvDirection.Input : LnsNvDirection.Output;
                        var nv = new cLnsVariable(intf.Attribute("Name").Value, intf.Attribute("ProgName").Value, nvIndex,
                             this.DeviceHandle, this.ChannelHandleDeviceIsOn, dir, intf.Attribute("TypeName").Value, 4);
                         nv.TypeIndex = Convert.ToInt32(intf.Attribute("TypeIndex").Value);
                        nv.ConfigProps = fbcps;
                        this.Variables.Add(nv);
                    }
                }



                //Associate feedbackblock handles with nv(opposite of what we may think!)
                foreach (var nv in Variables)
                {
                   string fbnvi =  "";
                   // The first Nv element with the same ProgName supplies the block name. An Nv
                   // element without LonFbProgName throws and the method returns false. Variables
                   // loaded earlier by LoadVariables are matched here too.
                   foreach(var intf in _DeviceXml.Element("Interface").Elements("Nv"))
                    {
                        if(intf.Attribute("ProgName").Value == nv.ProgrammaticName)
                        {
                            fbnvi = intf.Attribute("LonFbProgName").Value;
                            break;
                        }
                    }

                    // The first block whose programmatic name matches is linked. When no Nv
                    // element matched, fbnvi stays "" and only a block with an empty programmatic
                    // name would be linked.
                    foreach(var fb in LonMarkObjects)
                    {
                        if(fb.ProgrammaticName == fbnvi)
                        {
                            nv.LonMarkObject = fb;
                            break;
                        }
                    }
                }

                return true;
            }
            catch { }
            return false;
        }

        private string _ProgramId = string.Empty;
        public string  ProgramId(ref cStringCommon LonHook)
        {
            try
            {
                // The first non-empty result is cached. An empty result or a failed lookup is
                // retried on the next call, and failures come back as "".
                if (string.IsNullOrEmpty(this._ProgramId))
                {
                    this._ProgramId= LonHook.GetDeviceProgramId(this.ChannelName, this.DeviceName);
                }
                 
            }
            catch { }

            return this._ProgramId;
        }

    }
}
