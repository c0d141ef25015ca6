/*
 * Shows four PWM dimming settings from the device returned by GetActiveQ1Device and lets each be
 * written back on its own. On the first load the device is bound as data context of both borders,
 * and each numeric field is filled from a node variable converted to double. Each download handler
 * sends its field's current value to the same variable it was read from, so the handlers rely on
 * Loaded having set the device.
 */
using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.RelayConfig
{
    /// <summary>
    /// Interaction logic for ucDimmingSetup.xaml
    /// </summary>
    public partial class ucDimmingSetup : UserControl
    {
        public string ID = "EnOceanPWMConfiguration";
        public string DisplayName = "PWM Outputs";
        private cQ1Device device;

        public ucDimmingSetup()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup is skipped once grid1Border has a data context, so later Loaded events do not
            // reload the device or overwrite values already edited.
            if (grid1Border.DataContext == null)
            {
                device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                grid2Border.DataContext = grid1Border.DataContext = device;

                //setup ucDataPointControl to monitor 
                freq.Value = System.Convert.ToDouble(device.GetVariableValue("NodeObject::UCPTnomFreq"));
                dimTime.Value = System.Convert.ToDouble(device.GetVariableValue("NodeObject::UCPTtotalDimTime"));
                fadeTime.Value = System.Convert.ToDouble(device.GetVariableValue("NodeObject::UCPTtotalFadeTime"));
                swDlyTime.Value = System.Convert.ToDouble(device.GetVariableValue("NodeObject::UCPTdimModeDelay"));
            }
        }

        private void freq_DownloadButtonClick(object sender, System.EventArgs e)
        {
            device.SetVariableValue("NodeObject::UCPTnomFreq", freq.Value.ToString());
        }

        private void dimTime_DownloadButtonClick(object sender, System.EventArgs e)
        {
            device.SetVariableValue("NodeObject::UCPTtotalDimTime", dimTime.Value.ToString());
        }

        private void fadeTime_DownloadButtonClick(object sender, System.EventArgs e)
        {
            device.SetVariableValue("NodeObject::UCPTtotalFadeTime", fadeTime.Value.ToString());
        }

        private void swDlyTime_DownloadButtonClick(object sender, System.EventArgs e)
        {
            device.SetVariableValue("NodeObject::UCPTdimModeDelay", swDlyTime.Value.ToString());
        }
    }
}
