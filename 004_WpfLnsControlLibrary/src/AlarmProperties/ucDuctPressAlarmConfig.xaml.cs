using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AlarmProperties
{
    /// <summary>
    /// Interaction logic for ucDuctPressAlarmConfig.xaml
    /// </summary>
    public partial class ucDuctPressAlarmConfig : UserControl
    {
        private cCommon cmn = new cCommon();
        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();
        private cAlarms alarms = new cAlarms();

        public ucDuctPressAlarmConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the dialog to the device and loads the delay, the alarm threshold and the maximum
        /// duct pressure.
        /// </summary>
        public void initialize(ref cQ1Device q1Device)
        {
            //LPV-2112-22 : add temp/pressure Unit based on the System Unit
            lblThreshold.Content = "Alarm Threshold " + UNIT_SYMBOL.PRESSURE;
            lblMaxThreshold.Content = "Max Duct Pressure " + UNIT_SYMBOL.PRESSURE;

            alarms.Initialize(ref q1Device);
            btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Saves delay, alarm threshold and maximum duct pressure in that order, then closes the
        /// window. If an input is empty, nothing is saved and the window stays open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!iiDelay.Value.HasValue || !diThreshold.Value.HasValue || !diMaxThreshold.Value.HasValue) return;
            alarms.DuctPressDelay = iiDelay.Value.Value;
            alarms.DuctPressThreshold = diThreshold.Value.Value;
            alarms.MaxDuctPressThreshold = diMaxThreshold.Value.Value;
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// The threshold and maximum are both filled through diUpdate, while the delay is assigned
        /// directly.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            cmn.diUpdate(ref diThreshold, alarms.DuctPressThreshold);
            cmn.diUpdate(ref diMaxThreshold, alarms.MaxDuctPressThreshold);
            iiDelay.Value = alarms.DuctPressDelay;
            btnSave.IsEnabled = true;
        }
    }
}
