using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars
{
    /// <summary>
    /// Settings of one EnOceanDeviceFb and its four data points; the block list sets gdMainGrid's
    /// data context to the block shown.
    /// </summary>
    public partial class ucEnOceanDeviceFbConfig : UserControl
    {
        public ucEnOceanDeviceFbConfig()
        {
            InitializeComponent();
        }

        private void gdMainGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The block no longer shown stops polling its points.
            if (e.OldValue is EnOceanDeviceFb)
            {
                foreach (EnOceanDeviceVariable variable in (e.OldValue as EnOceanDeviceFb).EnOceanVariables)
                {
                    variable.StopValues();
                }
            }
        }
    }
}
