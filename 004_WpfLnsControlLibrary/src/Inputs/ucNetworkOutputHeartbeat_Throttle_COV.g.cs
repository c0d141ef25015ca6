using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.OptionBoard;

namespace WpfLnsControlLibrary.Inputs
{
    public partial class ucNetworkOutputHeartbeat_Throttle_COV : UserControl
    {
        private PropertyInfo throttleProperty;
        private PropertyInfo pulseProperty;
        private object variableObject;
        public cUiDataModel ui;
        public cOptionBoardDataModel oPboard;

        public ucNetworkOutputHeartbeat_Throttle_COV(ref cUiDataModel _ui)
        {
            InitializeComponent();
            ui = _ui;
            txtVar.Text = "Input " + ui.id.ToString();
            diPulse.Value = ui.MaxSendTime;
            diThrottle.Value = ui.MinSendTime;
            if (ui.IsNumeric)
            {
                diDelta.Value = Convert.ToDouble(ui.SendDelta);
                return;
            }
            sndLabel.Visibility = diDelta.Visibility = Visibility.Collapsed;
        }

        public ucNetworkOutputHeartbeat_Throttle_COV(ref cOptionBoardDataModel _oPboard)
        {
            InitializeComponent();
            oPboard = _oPboard;
            txtVar.Text = oPboard.CondOutputName;
            diPulse.Value = oPboard.MaxSendTime;
            diThrottle.Value = oPboard.MinSendTime;
            diDelta.Value = oPboard.SendDelta;
        }

        public ucNetworkOutputHeartbeat_Throttle_COV(object classModel, string name, string throttlePropertyName, string pulsePropertyName)
        {
            InitializeComponent();
            variableObject = classModel;
            throttleProperty = classModel.GetType().GetProperty(throttlePropertyName);
            pulseProperty = classModel.GetType().GetProperty(pulsePropertyName);
            diPulse.Value = Convert.ToDouble(pulseProperty.GetValue(classModel, null));
            diThrottle.Value = Convert.ToDouble(throttleProperty.GetValue(classModel, null));
            sndLabel.Visibility = diDelta.Visibility = Visibility.Collapsed;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!diPulse.Value.HasValue || !diThrottle.Value.HasValue || (oPboard != null && !diDelta.Value.HasValue)) return;
            if (ui != null)
            {
                ui.MaxSendTime = diPulse.Value.Value;
                ui.MinSendTime = diThrottle.Value.Value;
                if (ui.IsNumeric)
                {
                    ui.SendDelta = diDelta.Value.ToString();
                }
            }
            else if (oPboard != null)
            {
                oPboard.MaxSendTime = diPulse.Value.Value;
                oPboard.MinSendTime = diThrottle.Value.Value;
                oPboard.SendDelta = diDelta.Value.Value;
            }
            else if (variableObject != null)
            {
                throttleProperty.SetValue(variableObject, diThrottle.Value.Value, null);
                pulseProperty.SetValue(variableObject, diPulse.Value.Value, null);
            }
            Window.GetWindow(this).Close();
        }
    }
}
