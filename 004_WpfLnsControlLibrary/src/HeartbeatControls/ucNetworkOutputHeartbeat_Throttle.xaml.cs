/*
 * Shows and edits two device settings for the network variable passed in: "SCPTminSendTime" in
 * diThrottle and "SCPTmaxSendTime" in diPulse. It reads them through a cCommon helper and, on
 * Save, writes them back as text and closes the host window.
 */
using System;
using System.Windows;
using com.DradaDor.Lon;

namespace WpfLnsControlLibrary.HeartbeatControls
{
    /// <summary>
    /// Interaction logic for ucNetworkOutputHeartbeat_Throttle.xaml
    /// </summary>
    public partial class ucNetworkOutputHeartbeat_Throttle
    {
        #region "Variables"

        private string _netvar = string.Empty;
        private cCommon cmnLns;
        private WELVOBEX.cQ1Device device;

        #endregion

        #region "Event Handlers"

        public ucNetworkOutputHeartbeat_Throttle(ref WELVOBEX.cQ1Device dev, string netvar)
        {
            cmnLns = new cCommon();
            InitializeComponent();
            device = dev;
            _netvar = netvar;

            try
            {
                // If either read throws, both fields become 0, even one already read.
                diThrottle.Value = Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "SCPTminSendTime", _netvar));
                diPulse.Value = Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "SCPTmaxSendTime", _netvar));
            }
            catch
            {
                diThrottle.Value = Convert.ToDouble(0);
                diPulse.Value = Convert.ToDouble(0);
            }

            txtVar.Text = _netvar;
        }

        #endregion

        #region "Button Event Handlers"

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Both fields must hold a number. If either is empty, nothing is written and the
            // window stays open, so the two settings are never saved apart.
            if (!diThrottle.Value.HasValue || !diPulse.Value.HasValue) return;

            cmnLns.SetConfigValue(ref device.AppDevice, diThrottle.Value.Value.ToString(), "SCPTminSendTime", _netvar);
            cmnLns.SetConfigValue(ref device.AppDevice, diPulse.Value.Value.ToString(), "SCPTmaxSendTime", _netvar);
            Window.GetWindow(this).Close();
        }

        #endregion
    }
}
