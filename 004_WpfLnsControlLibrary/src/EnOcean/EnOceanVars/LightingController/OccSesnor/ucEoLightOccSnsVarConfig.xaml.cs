using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.OccSesnor
{
    /// <summary>
    /// Settings of one EnOceanOccSensorFb; the block list sets gdMainGrid's data context to the block shown.
    /// </summary>
    public partial class ucEoLightOccSnsVarConfig : UserControl
    {
        public ucEoLightOccSnsVarConfig()
        {
            InitializeComponent();
        }

        private void gdMainGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The block no longer shown stops polling its values.
            if (e.OldValue is EnOceanOccSensorFb)
            {
                (e.OldValue as EnOceanOccSensorFb).StopValues();
            }
        }
    }
}
