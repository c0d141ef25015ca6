using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AlarmProperties
{
    /// <summary>
    /// Interaction logic for ucBldgPressAlarmConfig.xaml
    /// </summary>
    public partial class ucBldgPressAlarmConfig : UserControl
    {
        private cCommon cmn = new cCommon();
        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();
        private cAlarms alarms = new cAlarms();

        public ucBldgPressAlarmConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the dialog to the device and loads its current building pressure alarm values. It
        /// must run before the user can save, since the save handler writes through the same alarms
        /// object.
        /// </summary>
        public void initialize(ref cQ1Device q1Device)
        {
            //LPV-2112-22 : add temp/pressure Unit based on the System Unit
            lblThreshold.Content = "Alarm Threshold " + UNIT_SYMBOL.PRESSURE;

            alarms.Initialize(ref q1Device);
            btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Writes the delay and threshold into the device alarm settings, then closes the host
        /// window. If an input is empty, nothing is saved and the window stays open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!iiDelay.Value.HasValue || !diThreshold.Value.HasValue) return;
            alarms.BldgPressDelay = iiDelay.Value.Value;
            alarms.BldgPressThreshold = diThreshold.Value.Value;
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// Fills the inputs from the device settings and enables saving. It is called directly with
        /// null arguments and does not use sender or e.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            cmn.diUpdate(ref diThreshold, alarms.BldgPressThreshold);
            iiDelay.Value = alarms.BldgPressDelay;
            btnSave.IsEnabled = true;
        }
    }
}
