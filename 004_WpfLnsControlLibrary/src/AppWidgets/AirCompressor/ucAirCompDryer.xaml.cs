/*
 * Hosts the dryer widget. On its first load in a selected DockWindow, it binds mainGrid to the
 * active widget updater from cCommon and then shows itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucAirCompDryer.xaml
    /// </summary>
    public partial class ucAirCompDryer : UserControl
    {
        public ucAirCompDryer()
        {
            InitializeComponent();
        }

        public string ID = "Dryer2";
        public string DisplayName = "Dryer";

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainGrid.DataContext == null)
            {
                DevComponents.WpfDock.DockWindow d = this.Parent as DevComponents.WpfDock.DockWindow;
                if (d != null && d.IsSelected)
                {
                    // The binding is queued at Background priority, so it runs after
                    // higher-priority dispatcher work such as layout and rendering.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        mainGrid.DataContext = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);
                        this.Visibility = Visibility.Visible;
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }

            }
        }
    }
}
