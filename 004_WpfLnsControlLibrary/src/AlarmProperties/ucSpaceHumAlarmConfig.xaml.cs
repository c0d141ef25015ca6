using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AlarmProperties
{
    /// <summary>
    /// Interaction logic for ucSpaceHumAlarmConfig.xaml
    /// </summary>
    public partial class ucSpaceHumAlarmConfig : UserControl
    {
        private cCommon cmn = new cCommon();
        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();
        private cAlarms alarms = new cAlarms();

        public ucSpaceHumAlarmConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the dialog to the device and loads the current humidity alarm values into the
        /// inputs.
        /// </summary>
        public void initialize(ref cQ1Device q1Device)
        {
            //LPV-2112-22 : add temp/pressure Unit based on the System Unit
            lblThreshold.Content = "Alarm Threshold" + UNIT_SYMBOL.PERCENT;

            alarms.Initialize(ref q1Device);
            btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Writes the humidity delay and threshold, then closes the window. If an input is
        /// empty, nothing is saved and the window stays open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!iiDelay.Value.HasValue || !diThreshold.Value.HasValue) return;
            alarms.SpaceHumDelay = iiDelay.Value.Value;
            alarms.SpaceHumThreshold = diThreshold.Value.Value;
            Window.GetWindow(this).Close();
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            cmn.diUpdate(ref diThreshold, alarms.SpaceHumThreshold);
            iiDelay.Value = alarms.SpaceHumDelay;
            btnSave.IsEnabled = true;
        }
    }
}
