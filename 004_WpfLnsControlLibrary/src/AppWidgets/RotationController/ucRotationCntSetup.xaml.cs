/*
 * Controller-level rotation setup panel. It fills the failover schedule combo with occupied and
 * unoccupied choices, and on first load in the selected dock window it binds the whole active
 * widget updater as DataContext. Its two buttons act as requests by setting ForceRotate or
 * ClearTime to true on the RotationControllerWidgetV2Updater.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
//DOCK
using DevComponents.WpfDock;

using WELVOBEX;  // Common Code

namespace WpfLnsControlLibrary.AppWidgets.RotationController
{
    /// <summary>
    /// Interaction logic for ucRotationCntSetup.xaml
    /// </summary>
    public partial class ucRotationCntSetup : UserControl
    {
        public string ID = "RotationController";
        public string DisplayName = "Rotation Setup";

        public ucRotationCntSetup()
        {
            InitializeComponent();
            // Each assignment gives ComboBoxItems one GENERIC_ENUM. Its DisplayName is the text
            // shown through the DisplayMemberPath set below, and its EnumString holds the enum
            // name.
            this.failoverSchedule.ComboBoxItems =
                new GENERIC_ENUM() { DisplayName = "Occupied", EnumString = "OC_OCCUPIED" };
            this.failoverSchedule.ComboBoxItems = 
                new GENERIC_ENUM() { DisplayName = "Unoccupied", EnumString = "OC_UNOCCUPIED" };
            this.failoverSchedule.DisplayMemberPath = "DisplayName";
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.mainGrid.DataContext == null)
            {
                DockWindow _DockWindow = this.Parent as DockWindow;
                if (_DockWindow != null && _DockWindow.IsSelected)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
                        this.Visibility = Visibility.Visible;
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        private void forceRotate(object sender, EventArgs e)
        {
            // If the active updater is not a RotationControllerWidgetV2Updater, the cast gives
            // null and the resulting exception is swallowed, so the click has no effect;
            // clearRunTime behaves the same way.
            try
            {
                (new cCommon().GetActiveWidgetUpdater(this) as RotationControllerWidgetV2Updater).ForceRotate = true;
            }
            catch { }
        }

        private void clearRunTime(object sender, EventArgs e)
        {
            try
            {
                (new cCommon().GetActiveWidgetUpdater(this) as RotationControllerWidgetV2Updater).ClearTime = true;
            }
            catch { }
        }

    }
}
