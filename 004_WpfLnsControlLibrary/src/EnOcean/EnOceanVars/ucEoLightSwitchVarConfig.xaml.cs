using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars
{
    /// <summary>
    /// Settings of one EnOceanLightSwitchFb; the block list sets gdMainGrid's data context to the block shown.
    /// </summary>
    public partial class ucEoLightSwitchVarConfig : UserControl
    {
        public ucEoLightSwitchVarConfig()
        {
            InitializeComponent();
        }

        private void gdMainGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The block no longer shown stops polling its values.
            if (e.OldValue is EnOceanLightSwitchFb)
            {
                (e.OldValue as EnOceanLightSwitchFb).StopValues();
            }
        }
    }
}
