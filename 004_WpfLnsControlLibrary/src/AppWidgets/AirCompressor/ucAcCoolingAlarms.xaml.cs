/*
 * Hosts a cooling-alarm widget. On its first load inside a selected DockWindow, it gets the active
 * widget updater from cCommon, binds that updater to mainGrid and makes itself visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucAcCoolingAlarms.xaml
    /// </summary>
    public partial class ucAcCoolingAlarms : UserControl
    {
        public ucAcCoolingAlarms()
        {
            InitializeComponent();
        }

        public string ID = "AcCoolingAlarm";
        public string DisplayName = "Cooling Alarms";

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding happens only once, so a later Loaded event on an already bound control does
            // nothing.
            if (mainGrid.DataContext == null)
            {
                DevComponents.WpfDock.DockWindow d = this.Parent as DevComponents.WpfDock.DockWindow;
                if (d != null && d.IsSelected)
                {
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
