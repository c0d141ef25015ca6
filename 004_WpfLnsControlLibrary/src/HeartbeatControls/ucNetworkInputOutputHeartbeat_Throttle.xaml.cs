/*
 * Edits five send and receive settings of one physical output, held in the device's digital or
 * analog output list and chosen by IO type and index. The constructor copies the entry's values
 * into five number fields and shows its command and output names. For NBIS outputs it also hides
 * the throttle-related fields. Save copies all five fields back to the same entry and closes the
 * host window. The type and index kept at construction tell Save which entry to write.
 */
using System;
using System.Windows;

namespace WpfLnsControlLibrary.HeartbeatControls
{
    /// <summary>
    /// Interaction logic for ucNetworkInputOutputHeartbeat_Throttle.xaml
    /// </summary>
    public partial class ucNetworkInputOutputHeartbeat_Throttle
    {
        #region "Variables"

        /// <summary>
        /// Only DIGITAL_OUT selects the digital list; every other value, NULL included, selects the
        /// analog list.
        /// </summary>
        private IO_TYPE _type = IO_TYPE.NULL;
        private WELVOBEX.cQ1Device device;
        private int _index;

        #endregion

        public ucNetworkInputOutputHeartbeat_Throttle(ref WELVOBEX.cQ1Device q1Device, IO_TYPE type, int index)
        {
            InitializeComponent();

            device = q1Device;

            try
            {
                // The fields map to properties the same way here and in Save: diThrottle is
                // MinSendTime, diPulse is MaxSendTime, diHeartbeatFailureTime is MaxReciveTime,
                // diHeartbeatFailover is DefaultVal and diSendValue is SendDelta.
                diThrottle.Value = Convert.ToDouble(type == IO_TYPE.DIGITAL_OUT ? device.PhysicalDigitalOutputs[index].MinSendTime : device.PhysicalAnalogOutputs[index].MinSendTime);
                diPulse.Value = Convert.ToDouble(type == IO_TYPE.DIGITAL_OUT ? device.PhysicalDigitalOutputs[index].MaxSendTime : device.PhysicalAnalogOutputs[index].MaxSendTime);
                diHeartbeatFailureTime.Value = Convert.ToDouble(type == IO_TYPE.DIGITAL_OUT ? device.PhysicalDigitalOutputs[index].MaxReciveTime : device.PhysicalAnalogOutputs[index].MaxReciveTime);
                diHeartbeatFailover.Value = Convert.ToDouble(type == IO_TYPE.DIGITAL_OUT ? device.PhysicalDigitalOutputs[index].DefaultVal : device.PhysicalAnalogOutputs[index].DefaultVal);
                diSendValue.Value = Convert.ToDouble(type == IO_TYPE.DIGITAL_OUT ? device.PhysicalDigitalOutputs[index].SendDelta : device.PhysicalAnalogOutputs[index].SendDelta);
            }
            catch
            {
                // If any read throws, every field is set to 0, including those already filled from
                // the entry.
                diThrottle.Value = Convert.ToDouble(0);
                diPulse.Value = Convert.ToDouble(0);
                diSendValue.Value = Convert.ToDouble(0);
                diHeartbeatFailureTime.Value = Convert.ToDouble(0);
                diHeartbeatFailover.Value = Convert.ToDouble(0);
            }

            // The label reads as command name, a slash, then output name.
            txtVar.Text = type == IO_TYPE.DIGITAL_OUT ? device.PhysicalDigitalOutputs[index].NVCommandName + "/" + device.PhysicalDigitalOutputs[index].NVOutputName : device.PhysicalAnalogOutputs[index].NVCommandName + "/" + device.PhysicalAnalogOutputs[index].NVOutputName;
            _type = type;
            _index = index;

            if (type == IO_TYPE.DIGITAL_OUT)
            {
                if (device.PhysicalDigitalOutputs[index].IsNBIS)
                {
                    // Hidden rather than Collapsed keeps the layout space, and the failure time
                    // and failover fields stay visible.
                    diThrottle.Visibility = diPulse.Visibility = diSendValue.Visibility = diThrottle_Label.Visibility = diPulse_Label.Visibility = diSendValue_Label.Visibility = Visibility.Hidden;
                }

            }
            else
            {
                if (device.PhysicalAnalogOutputs[index].IsNBIS)
                {
                    diThrottle.Visibility = diPulse.Visibility = diSendValue.Visibility = diThrottle_Label.Visibility = diPulse_Label.Visibility = diSendValue_Label.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// If a field was cleared and holds no number, nothing is saved and the window stays
        /// open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Hidden fields still count here. They keep the values loaded at construction, so for
            // an NBIS output they are written back unchanged.
            if (!diThrottle.Value.HasValue || !diPulse.Value.HasValue || !diHeartbeatFailureTime.Value.HasValue ||
                !diHeartbeatFailover.Value.HasValue || !diSendValue.Value.HasValue) return;

            if (_type == IO_TYPE.DIGITAL_OUT)
            {
                device.PhysicalDigitalOutputs[_index].MinSendTime = diThrottle.Value.Value;
                device.PhysicalDigitalOutputs[_index].MaxSendTime = diPulse.Value.Value;
                device.PhysicalDigitalOutputs[_index].MaxReciveTime = diHeartbeatFailureTime.Value.Value;
                device.PhysicalDigitalOutputs[_index].DefaultVal = diHeartbeatFailover.Value.Value;
                device.PhysicalDigitalOutputs[_index].SendDelta = diSendValue.Value.Value;
            }
            else
            {
                device.PhysicalAnalogOutputs[_index].MinSendTime = diThrottle.Value.Value;
                device.PhysicalAnalogOutputs[_index].MaxSendTime = diPulse.Value.Value;
                device.PhysicalAnalogOutputs[_index].MaxReciveTime = diHeartbeatFailureTime.Value.Value;
                device.PhysicalAnalogOutputs[_index].DefaultVal = diHeartbeatFailover.Value.Value;
                device.PhysicalAnalogOutputs[_index].SendDelta = diSendValue.Value.Value;
            }

            // The window closes only after all five values are written.
            Window.GetWindow(this).Close();
        }

    }
}
