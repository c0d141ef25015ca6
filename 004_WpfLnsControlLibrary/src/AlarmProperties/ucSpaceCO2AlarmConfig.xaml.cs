using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AlarmProperties
{
    /// <summary>
    /// Interaction logic for ucSpaceCO2AlarmConfig.xaml
    /// </summary>
    public partial class ucSpaceCO2AlarmConfig : UserControl
    {
        private cCommon cmn = new cCommon();
        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();
        private cAlarms alarms = new cAlarms();

        public ucSpaceCO2AlarmConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The CO2 threshold uses an IntegerInput, so it is loaded and saved as a whole number
        /// rather than going through diUpdate.
        /// </summary>
        public void initialize(ref cQ1Device q1Device)
        {
            //LPV-2112-22 : add temp/pressure Unit based on the System Unit
            lblThreshold.Content = "Alarm Threshold " + UNIT_SYMBOL.PART_PER_MIL;

            alarms.Initialize(ref q1Device);
            btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Writes the CO2 delay and threshold, then closes the window. If an input is
        /// empty, nothing is saved and the window stays open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!iiDelay.Value.HasValue || !iiThreshold.Value.HasValue) return;
            alarms.SpaceCO2Delay = iiDelay.Value.Value;
            alarms.SpaceCO2Threshold = iiThreshold.Value.Value;
            Window.GetWindow(this).Close();
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            iiThreshold.Value = alarms.SpaceCO2Threshold;
            iiDelay.Value = alarms.SpaceCO2Delay;
            btnSave.IsEnabled = true;
        }
    }
}
