using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.RelayConfig
{
    /// <summary>
    /// One PWM output of the dimming controller: the dimming settings of the relay group of the
    /// same number.
    /// </summary>
    public partial class ucDimingConfig : UserControl
    {
        /// <summary>
        /// Zero-based PWM output number.
        /// </summary>
        public int PwmIndex { get; set; }

        public ucDimingConfig()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (gdMainGrid.DataContext == null || !(gdMainGrid.DataContext is EnOceanRelayGroupFb))
            {
                EnOceanControllerWidgetV2Updater updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
                if (updater == null || PwmIndex >= updater.EnOceanRelayGroupList.Count)
                {
                    return;
                }
                EnOceanRelayGroupFb group = updater.EnOceanRelayGroupList[PwmIndex];
                pwmLabel.Text = "PWM " + (PwmIndex + 1).ToString() + " - " + group.DisplayName;
                gdMainGrid.DataContext = group;
            }
        }
    }
}
