using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WpfLnsControlLibrary.EnOcean.ELLALIX_Lighting.RelayGroup;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars
{
    /// <summary>
    /// Settings of one EnOceanRelayGroupFb, with a tick for each switch and occupancy sensor that
    /// drives the group; the block list sets gdMainGrid's data context to the group shown.
    /// </summary>
    public partial class ucEoLightRelayGroupConfig : UserControl
    {
        public ucEoLightRelayGroupConfig()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (switchPanel.Children.Count == 0)
            {
                EnOceanControllerWidgetV2Updater updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
                if (updater == null)
                {
                    return;
                }
                for (int i = 0; i < updater.EnOceanLightSwitchList.Count; i++)
                {
                    ucSwitchSelect sw = new ucSwitchSelect() { SwitchIndex = i };
                    sw.SetBinding(ucSwitchSelect.SwitchtSelectProperty, new Binding("SwitchSelect") { Mode = BindingMode.TwoWay });
                    switchPanel.Children.Add(sw);
                }
                for (int i = 0; i < updater.EnOceanLightOccSenList.Count; i++)
                {
                    ucOccSensorSelect occ = new ucOccSensorSelect() { OccSenIndex = i };
                    occ.SetBinding(ucOccSensorSelect.OccSelectProperty, new Binding("OccSelect") { Mode = BindingMode.TwoWay });
                    occPanel.Children.Add(occ);
                }
            }
        }

        private void gdMainGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The group no longer shown stops polling its values.
            if (e.OldValue is EnOceanRelayGroupFb)
            {
                (e.OldValue as EnOceanRelayGroupFb).StopValues();
            }
        }
    }
}
