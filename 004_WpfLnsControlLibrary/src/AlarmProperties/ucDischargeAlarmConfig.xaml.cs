/*
 * Loads the cooling or heating discharge-temperature alarm settings of a device into the delay,
 * threshold and comparison-mode inputs, and writes them back on save. initialize must run first:
 * it sets IsCool and binds alarms to the device, and until then IsCool is false, so the heating
 * pair would be used. Refresh fills the inputs from alarms, then calls rbDelta_Click so the
 * threshold tooltip matches the loaded mode. Save writes the values back to alarms and closes the
 * host window.
 */
using WELVOBEX;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AlarmProperties
{
    /// <summary>
    /// Interaction logic for ucDischargeAlarmConfig.xaml
    /// </summary>
    public partial class ucDischargeAlarmConfig : UserControl
    {
        private cCommon cmn = new cCommon();
        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();
        private cAlarms alarms = new cAlarms();

        private Boolean IsCool;
        private cQ1Device device;

        public ucDischargeAlarmConfig()
        {
            InitializeComponent();
        }

        public void initialize(ref cQ1Device q1Device, Boolean cooling)
        {
            device = q1Device;

            //LPV-2112-22 : add temp/pressure Unit based on the System Unit
            lblThreshold.Content = "Alarm Threshold" + UNIT_SYMBOL.TEMPERATURE;

            IsCool = cooling;
            // This runs before the refresh below, because the refresh reads its values from
            // alarms.
            alarms.Initialize(ref device);
            btnRefresh_Click(null, null);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // If either input is empty, nothing is written and the window stays open.
            if (!iiDelay.Value.HasValue || !diThreshold.Value.HasValue) return;
            if (IsCool)
            {
                alarms.CoolingDelay = iiDelay.Value.Value;
                alarms.CoolingThreshold = diThreshold.Value.Value;
            }
            else
            {
                alarms.HeatingDelay = iiDelay.Value.Value;
                alarms.HeatingThreshold = diThreshold.Value.Value;
            }

            // This one flag is written whether IsCool is true or false.
            alarms.UseSetpointForDischargeTempAlarm = rbCompare.IsChecked.Value;

            Window.GetWindow(this).Close();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (IsCool)
            {
                cmn.diUpdate(ref diThreshold, alarms.CoolingThreshold);
                iiDelay.Value = alarms.CoolingDelay;
            }
            else
            {
                cmn.diUpdate(ref diThreshold, alarms.HeatingThreshold);
                iiDelay.Value = alarms.HeatingDelay;
            }

            rbCompare.IsChecked = alarms.UseSetpointForDischargeTempAlarm;
            // rbDelta is set to the opposite of rbCompare, so exactly one mode shows as selected.
            rbDelta.IsChecked = !rbCompare.IsChecked.Value;

            btnSave.IsEnabled = true;
            // The handler is called directly so the tooltip matches the mode that was just loaded.
            rbDelta_Click(null, null);
        }

        private void rbDelta_Click(object sender, RoutedEventArgs e)
        {
            if (rbCompare.IsChecked.Value)
            {
                diThreshold.ToolTip = "The amount of degree's that the delta of discharge temperature and discharge temperature setpoint must exceed in order to generate an alarm";
            }
            else
            {
                diThreshold.ToolTip = "The minimum amount of degree's the system must change the discharge air as compared to the mixed/space air in order NOT to generate an alarm";
            }
        }
    }
}
