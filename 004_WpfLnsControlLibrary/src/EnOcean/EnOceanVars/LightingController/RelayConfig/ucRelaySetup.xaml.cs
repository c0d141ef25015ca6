/*
 * On the first load, gets the device from GetActiveQ1Device and binds it to the separator and the
 * first grid. When the device's program type is the dimming light controller, it removes four
 * relay entries from the main grid.
 */
using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.RelayConfig
{
    /// <summary>
    /// Interaction logic for ucRelaySetup.xaml
    /// </summary>
    public partial class ucRelaySetup : UserControl
    {
        public string ID = "EnOceanRelayConfiguration";
        public string DisplayName = "Relay Outputs";
        private cQ1Device device;

        public ucRelaySetup()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (grid1Border.DataContext == null)
            {
                device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                seperator.DataContext = grid1Border.DataContext = device;

                // The data-context check above keeps this branch from running again on later
                // Loaded events.
                if (device.WhatProgramType == FB_NAMES.NBIS_LIGHT_CONTROLLER_DIM)
                {
                    gdMainGrid.Children.Remove(rly5);
                    gdMainGrid.Children.Remove(rly6);
                    gdMainGrid.Children.Remove(rly7);
                    gdMainGrid.Children.Remove(rly8);
                }
            }
        }
    }
}
