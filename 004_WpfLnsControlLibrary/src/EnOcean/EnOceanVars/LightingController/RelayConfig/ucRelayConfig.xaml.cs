using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.RelayConfig
{
    /// <summary>
    /// One relay output: a tick for each relay group that switches it.
    /// </summary>
    public partial class ucRelayConfig : UserControl
    {
        /// <summary>
        /// Zero-based relay number, the column of the groups' relay selector.
        /// </summary>
        public int RelayIndex { get; set; }

        public ucRelayConfig()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (groupPanel.Children.Count == 0)
            {
                EnOceanControllerWidgetV2Updater updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
                if (updater == null || updater.EnOceanRelayGroupList.Count == 0)
                {
                    return;
                }
                relayLabel.Text = "Relay " + (RelayIndex + 1).ToString();
                // One read gives every group's row.
                int[,] selected = updater.EnOceanRelayGroupList[0].RelaySelect;
                foreach (EnOceanRelayGroupFb group in updater.EnOceanRelayGroupList)
                {
                    CheckBox inGroup = new CheckBox() { Tag = group, IsChecked = selected[group.EquipmentObjectID, RelayIndex] == 1 };
                    inGroup.SetBinding(ContentControl.ContentProperty, new Binding("DisplayName") { Source = group, Mode = BindingMode.OneWay });
                    inGroup.Click += inGroup_Click;
                    groupPanel.Children.Add(inGroup);
                }
            }
        }

        private void inGroup_Click(object sender, RoutedEventArgs e)
        {
            CheckBox inGroup = sender as CheckBox;
            EnOceanRelayGroupFb group = inGroup.Tag as EnOceanRelayGroupFb;
            // Only this relay's field of this group is written; -1 keeps the others.
            int[,] select = new int[8, 8];
            for (int g = 0; g < 8; g++)
            {
                for (int r = 0; r < 8; r++)
                {
                    select[g, r] = -1;
                }
            }
            select[group.EquipmentObjectID, RelayIndex] = inGroup.IsChecked.Value ? 1 : 0;
            group.RelaySelect = select;
        }
    }
}
