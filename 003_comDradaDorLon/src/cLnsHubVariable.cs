/*
 * Holds a snapshot of one hub-side network variable: its name, programmatic name, index, device
 * and channel handles, direction, type and length, all filled by the full constructor. The
 * programmatic name, index and both handles have getters only, so they stay fixed after
 * construction. HubVariableName, DeviceName and ConfigProps raise PropertyChanged when replaced,
 * while TypeName, Direction, Lenght and ChannelName are auto-properties that raise nothing.
 * cLnsVariable.LoadTargets and cLnsBinding build instances of it to describe the hub end of a
 * connection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace com.DradaDor.Lon
{
    public class cLnsHubVariable : INotifyPropertyChanged
    {
        private cStringCommon lonHook = null;
        /// <summary>
        /// The device handle comes before the channel handle; both are int, so swapped arguments
        /// compile without warning and the copy then points at the wrong device or channel.
        /// </summary>
        public cLnsHubVariable(string hubVariableName, string programmaticName, int variableIndex, int deviceHandleVariableIsOn, int channelHandleDeviceIsOn, LnsNvDirection direction, string typeName, int length)
        {
            this.hubVariableName = hubVariableName;
            this.deviceHandleVariableIsOn = deviceHandleVariableIsOn;
            this.programmaticName = programmaticName;
            this.variableIndex = variableIndex;
            this.channelHandleDeviceIsOn = channelHandleDeviceIsOn;
            this.Direction = direction;
            this.TypeName = typeName;
            this.Lenght = length;
        }

        /// <summary>
        /// Leaves the index and both handles at -1 and the names empty; none of these can be set
        /// afterwards.
        /// </summary>
        public cLnsHubVariable()
        {

        }

        private string hubVariableName = "";

        public string HubVariableName
        {
            get
            {
                return hubVariableName;
            }
            set
            {
                hubVariableName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("HubVariableName"));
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
        /// -1 marks a channel handle that was never given; only the full constructor sets it.
        /// </summary>
        private int channelHandleDeviceIsOn = -1;
        public int ChannelHandleDeviceIsOn
        {
            get
            {
                return channelHandleDeviceIsOn;
            }
        }

        public string ChannelName { get; set; }

        /// <summary>
        /// The setter swaps in a whole new collection and raises a notice. Items added to the
        /// existing collection are reported by the ObservableCollection itself.
        /// </summary>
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
    }
}
