using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.LuxSensor
{
    /// <summary>
    /// Settings of one EnOceanLuxSensorFb; the block list sets gdMainGrid's data context to the block shown.
    /// </summary>
    public partial class ucEoLightLuxSnsVarConfig : UserControl
    {
        public ucEoLightLuxSnsVarConfig()
        {
            InitializeComponent();
        }

        private void gdMainGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The block no longer shown stops polling its values.
            if (e.OldValue is EnOceanLuxSensorFb)
            {
                (e.OldValue as EnOceanLuxSensorFb).StopValues();
            }
        }
    }
}
