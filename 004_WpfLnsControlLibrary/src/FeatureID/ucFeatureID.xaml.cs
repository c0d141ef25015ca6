using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.FeatureID
{
    public partial class ucFeatureID : UserControl
    {
        private WELVOBEX.cQ1Device device = null;
        public ucFeatureID()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int[] newfs = new int[4];
            try
            {
                // More than four parts overruns newfs and lands in the catch, so the same alarm
                // covers malformed input, too many parts and non-numeric parts.
                for (int i = 0; i < codeBox.Password.Split(';').Length; i++)
                {
                    newfs[i] = Convert.ToInt32(codeBox.Password.Split(';')[i]);
                }
                // Parts never entered stay 0 and fail this range check, so fewer than four parts
                // is rejected before anything is written.
                for (int i = 0; i < newfs.Length; i++) { if (newfs[i] < 1 || newfs[i] > 32765) { throw new Exception("wrong size"); } }
            }
            catch { new CustomControls.CustomWindows.CustomAlarmWindow("This code does not match any known feature set's."); return; }
            // The device is looked up only on Loaded and may still be null here.
            if (device == null || !device.LnsStringCommon.DeviceCommunicating) { new CustomControls.CustomWindows.CustomAlarmWindow("I cannot unlock a feature set without the device being attached and online."); return; }
            try
            {
                device.SetVariableValue("589::0",newfs[0].ToString());
                System.Threading.Thread.Sleep(300);
                device.SetVariableValue("590::0", newfs[1].ToString());
                System.Threading.Thread.Sleep(300);
                device.SetVariableValue("591::0", newfs[2].ToString());
                System.Threading.Thread.Sleep(300);
                device.SetVariableValue("5976::0", newfs[3].ToString());
                System.Threading.Thread.Sleep(500);
                // The reset runs only after all four parts were written without an exception.
                device.LnsDevice.Reset(ref device.LnsStringCommon);
            }
            catch { new CustomControls.CustomWindows.CustomAlarmWindow("Something went wrong with the unlock process."); return; }
            new CustomControls.CustomWindows.CustomMessageWindow("Your feature was unlocked, and the device is rebooting.");
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                // Keeps the first device found; later loads do not look it up again.
                device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            }
        }
    }
}
