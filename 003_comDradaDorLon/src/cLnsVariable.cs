/*
 * Models one network variable on a device, together with the state a binding screen needs: hub and
 * target selection flags, checkbox visibility, a bound flag and the hub and target lists. Each
 * Load method takes the caller's cStringCommon and fetches data keyed by the variable index cast
 * to short, the device handle and the channel handle. It stores the result in a notifying property
 * and keeps the access object in lonHook. VariableValueWriteToDevice uses that kept object, so it
 * does nothing until a loader or GetConnectionTypeName has run. LoadTargets also gives each target
 * its own hub copy of this variable, the link that cLnsTargetVariable and cLnsBinding work with.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace com.DradaDor.Lon
{
    public class cLnsVariable : INotifyPropertyChanged
    {

        /// <summary>
        /// Null until a Load method or GetConnectionTypeName stores the caller's access object;
        /// writes are skipped while it is null.
        /// </summary>
        private cStringCommon lonHook = null;

        private bool isOkForBinding = false;

        private bool isVarHubSelected = false;
        private bool isVarTargetSelected = false;
        private Boolean isBound = false;

        /// <summary>
        /// Public cache filled by GetLonMarkObject; assigning it raises no PropertyChanged.
        /// </summary>
        public cLnsLonMarkObject LonMarkObject = null;

        /// <summary>
        /// Same parameter order as the hub and target classes, device handle before channel handle.
        /// The index and handles can only be set here.
        /// </summary>
        public cLnsVariable(string variableName, string programmaticName, int variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn, LnsNvDirection direction, string typeName, int length)
        {
            this.variableName = variableName;
            this.deviceHandleVariableIsOn = deviceHandleVariableIsOn;
            this.programmaticName = programmaticName;
            this.variableIndex = variableIndex;
            this.channelHandleDeviceIsOn = channelHandleDeviceIsOn;

            this.Direction = direction;
            this.TypeName = typeName;
            this.Lenght = length;

        }

        public cLnsVariable()
        {

        }
        
		/// <summary>
		/// Direction, TypeName, TypeIndex, ConnectionTypeName and Lenght are auto-properties, so
		/// changing them after binding does not refresh a screen.
		/// </summary>
		public LnsNvDirection Direction
        {
            get;
            set;
        }

        public string TypeName
        {
            get;
            set;
        }

        public int TypeIndex
        {
            get;
            set;
        }


        public string ConnectionTypeName
        {
            get;
            set;
        }

        public int Lenght
        {
            get;
            set;
        }

        private int channelHandleDeviceIsOn = -1;
        public int ChannelHandleDeviceIsOn
        {
            get
            {
                return channelHandleDeviceIsOn;
            }
        }

        private string channelName = "";
        public string ChannelName
        {
            get
            {
                return channelName;
            }
            set
            {
                channelName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ChannelName"));
            }
        }
        private ObservableCollection<cLnsConfigProp> configProps = new ObservableCollection<cLnsConfigProp>();

        public ObservableCollection<cLnsConfigProp> ConfigProps
        {
            get
            {
                return configProps;
            }
            set
            {
                configProps = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ConfigProps"));
            }
        }

        private string variableName = "";
        public string VariableName
        {
            get
            {
                return variableName;
            }
            set
            {
                variableName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VariableName"));
            }
        }
        private string programmaticName = "";
        public string ProgrammaticName
        {
            get
            {
                return programmaticName;
            }
        }

        private string variableValue = "";
        public string VariableValue
        {
            get
            {
                return variableValue;
            }
            set
            {
                variableValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VariableValue"));
            }
        }

        /// <summary>
        /// The access layer's return value replaces VariableValue. If lonHook is still null,
        /// nothing happens and the old value stays. An exception is not rethrown; its full text
        /// becomes VariableValue, so the error appears in the value field.
        /// </summary>
        public void VariableValueWriteToDevice(string valueToWrite)
        {
            try
            {
                if (lonHook != null)
                {
                    VariableValue = lonHook.SetVariableValue(valueToWrite, variableIndex, deviceHandleVariableIsOn, channelHandleDeviceIsOn);

                }
            }
            catch (Exception e)
            {
                VariableValue = e.ToString();
            }

        }

        private int deviceHandleVariableIsOn = -1;
        public int DeviceHandleVariableIsOn
        {
            get
            {
                return deviceHandleVariableIsOn;
            }
        }

        private string deviceName = "";
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DeviceName"));
            }
        }

        private int variableIndex = -1;
        public int VariableIndex
        {
            get
            {
                return variableIndex;
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;


        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        /// <summary>
        /// True when any handler is subscribed to PropertyChanged, whichever property it watches,
        /// not only VariableValue.
        /// </summary>
        public Boolean VariableValueIsBound()
        {
            return (PropertyChanged != null);
        }

        public void LoadConfigProps(ref cStringCommon LonHook)
        {
            // The index is cast to short. The default -1 passes through as -1, but values outside
            // short's range do not keep their value.
            ConfigProps = LonHook.GetConfigProps((short)variableIndex, deviceHandleVariableIsOn, channelHandleDeviceIsOn);
            // Stored only after the fetch; if GetConfigProps throws, lonHook keeps its previous
            // value.
            lonHook = LonHook;
        }

        public void LoadVariableValues(ref cStringCommon LonHook)
        {
            VariableValue = LonHook.GetVariableValues((short)variableIndex, deviceHandleVariableIsOn, channelHandleDeviceIsOn);
            lonHook = LonHook;
        }



        private Boolean isVisible = true;
        public Boolean IsVariableVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value; OnPropertyChanged(new PropertyChangedEventArgs("IsVariableVisible"));
            }
        }


        /// <summary>
        /// Only stored and announced; a caller decides whether the variable qualifies for binding.
        /// </summary>
        public Boolean IsOkForBinding
        {
            get
            {
                return isOkForBinding;
            }
            set
            {
                isOkForBinding = value; OnPropertyChanged(new PropertyChangedEventArgs("IsOkForBinding"));
            }
        }


        //-------------BINDING - VARIABLE
        private System.Windows.Visibility isChkSelectHubVisibility = Visibility.Collapsed;

        /// <summary>
        /// Starts Collapsed, so the hub checkbox is hidden until a caller shows it.
        /// </summary>
        public System.Windows.Visibility IsChkSelectHubVisibility
        {
            get
            {
                return isChkSelectHubVisibility;
            }
            set
            {
                isChkSelectHubVisibility = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsChkSelectHubVisibility"));
            }
        }


        private System.Windows.Visibility isChkSelectTargetVisibility = Visibility.Collapsed;

        public System.Windows.Visibility IsChkSelectTargetVisibility
        {
            get
            {
                return isChkSelectTargetVisibility;
            }
            set
            {
                isChkSelectTargetVisibility = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsChkSelectTargetVisibility"));
            }
        }

        /// <summary>
        /// The hub and target selection flags are independent, and nothing here stops both from
        /// being true at once.
        /// </summary>
        public Boolean IsVarHubSelected
        {
            get
            {
                return isVarHubSelected;
            }
            set
            {
                isVarHubSelected = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsVarHubSelected"));
            }
        }
        public Boolean IsVarTargetSelected
        {
            get
            {
                return isVarTargetSelected;
            }
            set
            {
                isVarTargetSelected = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsVarTargetSelected"));
            }
        }


        private ObservableCollection<cLnsVariable> hubVariables = new ObservableCollection<cLnsVariable>();
        public ObservableCollection<cLnsVariable> HubVariables
        {
            get
            {
                return hubVariables;
            }
            set
            {
                hubVariables = value;
                OnPropertyChanged(new PropertyChangedEventArgs("HubVariables"));
            }
        }
        public void LoadHubs(ref cStringCommon LonHook)
        {
            // Uses the same three-part key as the other loaders and replaces HubVariables as a
            // whole.
            HubVariables = LonHook.LoadHubVariables((short)variableIndex, deviceHandleVariableIsOn, channelHandleDeviceIsOn);
            lonHook = LonHook;
        }

        private ObservableCollection<cLnsTargetVariable> targetVariables = new ObservableCollection<cLnsTargetVariable>();
        public ObservableCollection<cLnsTargetVariable> TargetVariables
        {
            get
            {
                return targetVariables;
            }
            set
            {
                targetVariables = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TargetVariables"));
            }
        }
        /// <summary>
        /// Each returned target gets a new cLnsHubVariable built from this variable. Example: three
        /// targets receive three separate copies, so changing one copy's DeviceName leaves the
        /// others and this variable unchanged. With an empty list, no copies are made.
        /// </summary>
        public void LoadTargets(ref cStringCommon LonHook)
        {

            TargetVariables = LonHook.LoadTargetVariables((short)variableIndex, deviceHandleVariableIsOn, channelHandleDeviceIsOn);

            foreach (cLnsTargetVariable tVar in TargetVariables)
            {
                cLnsHubVariable connectionVarHook = new cLnsHubVariable(VariableName, ProgrammaticName, VariableIndex, DeviceHandleVariableIsOn, ChannelHandleDeviceIsOn, Direction, TypeName, Lenght);
                // DeviceName and ChannelName are not constructor parameters, so they are copied
                // after construction.
                connectionVarHook.DeviceName = deviceName;
                connectionVarHook.ChannelName = ChannelName;

                tVar.HubVariable = connectionVarHook;
            }

            lonHook = LonHook;
        }



        /// <summary>
        /// Set to true by cLnsNetwork.GetAllBindings for variables matched to a hub; nothing here
        /// clears it.
        /// </summary>
        public Boolean IsBound
        {
            get
            {
                return isBound;
            }
            set
            {
                isBound = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsBound"));
            }
        }


        /// <summary>
        /// lonHook is stored before the call, so it is kept even if GetConnectionTemplateName
        /// throws. An empty result leaves ConnectionTypeName at its earlier value, which is null if
        /// it was never set.
        /// </summary>
        public void GetConnectionTypeName(ref cStringCommon LonHook)
        {
            lonHook = LonHook;
            string strConnectionTypeName = lonHook.GetConnectionTemplateName(this);
            if (strConnectionTypeName != "")
            {
                ConnectionTypeName = strConnectionTypeName;
            }
        }


        /// <summary>
        /// Fetched only while the cache is null. Later calls return the cached object without using
        /// LonHook, even when a different one is passed. An exception is swallowed and null is
        /// returned, so the next call tries again. Unlike the loaders, this method does not store
        /// LonHook.
        /// </summary>
        public cLnsLonMarkObject GetLonMarkObject(ref cStringCommon LonHook)
        {
            try
            {
                if (LonMarkObject == null)
                {
                    LonMarkObject = LonHook.GetVariableLonMarkObject(this.ChannelHandleDeviceIsOn, this.DeviceHandleVariableIsOn, this.ProgrammaticName);
                }
            }
            catch { }



            return LonMarkObject;
        }

    }

}
