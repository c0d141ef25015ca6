/*
 * Hosts the airend alarm widget. It binds mainGrid to the active widget updater and becomes
 * visible only after its first load inside a DockWindow that is currently selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfDock;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucAirEndAlarms.xaml
    /// </summary>
    public partial class ucAirEndAlarms : UserControl
    {
        public ucAirEndAlarms()
        {
            InitializeComponent();

        }

        public string ID = "AirendAlarm";
        public string DisplayName = "Airend Alarms";

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainGrid.DataContext == null)
            {
                DockWindow d = this.Parent as DockWindow;
                // A control that is not docked directly in a DockWindow, or sits in an unselected
                // one, stays unbound until a later Loaded event.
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
