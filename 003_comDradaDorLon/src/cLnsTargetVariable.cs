/*
 * Describes the target end of a connection. It has the same fixed identity fields as
 * cLnsHubVariable, plus state for a remove checkbox on screen. HubVariable links it to the hub
 * that feeds it and LonHook supplies the access layer; both are set from outside, for example by
 * cLnsVariable.LoadTargets for the hub. RemoveMeFromConnections passes the whole object to
 * RemoveConnection, so the hub link it holds at that moment goes with it. When the call returns,
 * IsRemoveFromConnections is set so the row can show the removal.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace com.DradaDor.Lon
{
    public class cLnsTargetVariable : INotifyPropertyChanged
    {
        /// <summary>
        /// Same parameter order as cLnsHubVariable: the device handle comes before the channel
        /// handle, and swapping the two int arguments compiles silently.
        /// </summary>
        public cLnsTargetVariable(string targetVariableName, string programmaticName, int variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn, LnsNvDirection direction, string typeName, int length)
        {
            this.targetVariableName = targetVariableName;
            this.deviceHandleVariableIsOn = deviceHandleVariableIsOn;
            this.programmaticName = programmaticName;
            this.variableIndex = variableIndex;
            this.channelHandleDeviceIsOn = channelHandleDeviceIsOn;
            this.Direction = direction;
            this.TypeName = typeName;
            this.Lenght = length;
        }

        public cLnsTargetVariable()
        {

        }

        /// <summary>
        /// Backing fields for IsRemoveFlagChecked and IsRemoveFromConnections further down. The
        /// first holds the checkbox tick; the second records that removal went through.
        /// </summary>
        private Boolean isRemoveFlagChecked = false;
        private Boolean isRemoveFromConnections = false;

        private string targetVariableName = "";


        public string TargetVariableName
        {
            get
            {
                return targetVariableName;
            }
            set
            {
                targetVariableName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TargetVariableName"));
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

        public string TypeName
        {
            get;
            set;
        }

        public LnsNvDirection Direction
        {
            get;
            set;
        }

        private string programmaticName = "";
        public string ProgrammaticName
        {
            get
            {
                return programmaticName;
            }
        }

        public int Lenght
        {
            get;
            set;
        }

        /// <summary>
        /// -1 means no handle was given; only the full constructor sets the handles and index.
        /// </summary>
        private int channelHandleDeviceIsOn = -1;
        public int ChannelHandleDeviceIsOn
        {
            get
            {
                return channelHandleDeviceIsOn;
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

        private int deviceHandleVariableIsOn = -1;
        public int DeviceHandleVariableIsOn
        {
            get
            {
                return deviceHandleVariableIsOn;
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
        /// Starts Collapsed, so the remove checkbox stays hidden until a caller sets it to Visible.
        /// </summary>
        private Visibility isChkRemoveFlagVisibility = Visibility.Collapsed;

        public Visibility IsChkRemoveFlagVisibility
        {
            get
            {
                return isChkRemoveFlagVisibility;
            }
            set
            {
                isChkRemoveFlagVisibility = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsChkRemoveFlagVisibility"));
            }
        }


        /// <summary>
        /// Only records the tick and notifies; unlike cLnsBinding.RemoveFromConnections, setting it
        /// removes nothing.
        /// </summary>
        public Boolean IsRemoveFlagChecked
        {
            get
            {
                return isRemoveFlagChecked;
            }
            set
            {
                isRemoveFlagChecked = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsRemoveFlagChecked"));
            }
        }
        public Boolean IsRemoveFromConnections
        {
            get
            {
                return isRemoveFromConnections;
            }
            set
            {
                isRemoveFromConnections = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsRemoveFromConnections"));
            }
        }

        /// <summary>
        /// strError is never changed, so whenever RemoveConnection returns without throwing, the
        /// flag becomes true and "" is returned. If RemoveConnection throws, the exception goes to
        /// the caller and the flag is unchanged.
        /// </summary>
        public string RemoveMeFromConnections()
        {
            string strError = "";

            if (LonHook != null)
            {
                LonHook.RemoveConnection(this);
            }
            else
            {
                // Returns before the flag is touched, so a row with no access object never shows
                // as removed.
                return "Error, null LonHook";
            }

            if (strError == "")
            {
                IsRemoveFromConnections = true;
            }

            return strError;
        }

        /// <summary>
        /// Neither constructor sets LonHook, so it is null until assigned, and
        /// RemoveMeFromConnections then only returns the error text.
        /// </summary>
        public cStringCommon LonHook { get; set; }
        public cLnsHubVariable HubVariable { get; set; }

    }
}
