using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AlarmProperties
{
    /// <summary>
    /// Interaction logic for ucSpaceTempAlarmConfig.xaml
    /// </summary>
    public partial class ucSpaceTempAlarmConfig : UserControl
    {
        private cCommon cmn = new cCommon();
        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();

        private cAlarms alarms = new cAlarms();

        public ucSpaceTempAlarmConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the dialog to the device and loads the current space temperature alarm values.
        /// </summary>
        public void initialize(ref cQ1Device q1Device)
        {
            //LPV-2112-22 : add temp/pressure Unit based on the System Unit
            lblThreshold.Content = "Alarm Threshold" + UNIT_SYMBOL.TEMPERATURE;

            alarms.Initialize(ref q1Device);
            btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Writes the space temperature delay and threshold, then closes the window. If an input
        /// is empty, nothing is saved and the window stays open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!iiDelay.Value.HasValue || !diThreshold.Value.HasValue) return;
            alarms.SpaceTempDelay = iiDelay.Value.Value;
            alarms.SpaceTempThreshold = diThreshold.Value.Value;
            Window.GetWindow(this).Close();
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            cmn.diUpdate(ref diThreshold, alarms.SpaceTempThreshold);

            iiDelay.Value = alarms.SpaceTempDelay;
            btnSave.IsEnabled = true;
        }
    }
}
