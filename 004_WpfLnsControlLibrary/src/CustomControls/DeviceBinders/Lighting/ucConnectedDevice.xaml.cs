/*
 * Shows one bound network variable as a dotted label built from its channel, device and variable
 * names, and forwards clicks on the clear button to the DeleteClicked event so the host can remove
 * the entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.Lighting
{
    /// <summary>
    /// Interaction logic for ucConnectedDevice.xaml
    /// </summary>
    public partial class ucConnectedDevice : UserControl
    {
        public ucConnectedDevice()
        {
            InitializeComponent();
        }

        private com.DradaDor.Lon.cLnsVariable _DeviceVar;
        public com.DradaDor.Lon.cLnsVariable DeviceVariable
        {
            get
            {
                return _DeviceVar;
            }
            set
            {
                // The label is rebuilt on every set. Each non-empty part is appended in channel,
                // device, variable order, so channel "Ch1", empty device and variable "nvoX" give
                // "Ch1.nvoX". Value must not be null, because its properties are read directly.
                _DeviceVar = value;
                description.Content = "";
                if (!String.IsNullOrEmpty(value.ChannelName))
                {
                    description.Content = value.ChannelName + ".";
                }
                if (!String.IsNullOrEmpty(value.DeviceName))
                {
                    description.Content += value.DeviceName + ".";
                }
                if (!String.IsNullOrEmpty(value.VariableName))
                {
                    description.Content += value.VariableName;
                }
            }
        }
        public event RoutedEventHandler DeleteClicked;
        private void ucClearButton_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the click does nothing; otherwise this control is passed as
            // sender.
            if (DeleteClicked != null)
            {
                this.DeleteClicked(this, e);
                return;
            }
        }
    }
}
