/*
 * Shows and edits one device setting, "SCPTmaxRcvTime", for the network variable passed in. The
 * constructor reads the setting through a cCommon helper into diDelay and shows the variable name.
 * Save writes the number back.
 */
using System;
using System.Windows;
using com.DradaDor.Lon;

namespace WpfLnsControlLibrary.HeartbeatControls
{
    /// <summary>
    /// Interaction logic for ucNetworkInputHeartbeat.xaml
    /// </summary>
    public partial class ucNetworkInputHeartbeat
    {
        #region "Variables"

        private string _netvar = string.Empty;
        private cCommon cmnLns;
        private WELVOBEX.cQ1Device device;

        #endregion

        #region "Event Handlers"

        public ucNetworkInputHeartbeat(ref WELVOBEX.cQ1Device dev, string netvar)
        {
            cmnLns = new cCommon();
            InitializeComponent();
            device = dev;
            _netvar = netvar;

            try
            {
                // Any failure in the read or in the number conversion leaves the field at 0
                // instead of failing construction, so the user can still enter a value.
                diDelay.Value = Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "SCPTmaxRcvTime", _netvar));
            }
            catch
            {
                diDelay.Value = Convert.ToDouble(0);
            }
            txtVar.Text = _netvar;
        }

        #endregion

        #region "Button Event Handlers"

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves the value as a string and closes the host window; an empty field saves nothing
            // and leaves the window open.
            if (!diDelay.Value.HasValue) return;
            // The double is stored as text through ToString.
            cmnLns.SetConfigValue(ref device.AppDevice, diDelay.Value.Value.ToString(), "SCPTmaxRcvTime", _netvar);
            Window.GetWindow(this).Close();
        }

        #endregion

    }
}
