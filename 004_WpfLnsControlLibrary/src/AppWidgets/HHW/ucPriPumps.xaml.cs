/*
 * Hosts the primary pump command panel in a dock window and binds it lazily. When the control
 * loads in the selected DockWindow and has no data yet, it asks cCommon for the active widget
 * updater, makes that the grid's DataContext and only then shows itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
//DOCK
using DevComponents.WpfDock;

using WELVOBEX;  // Common Code

namespace WpfLnsControlLibrary.AppWidgets.HHW
{
    /// <summary>
    /// Interaction logic for ucPriPumps.xaml
    /// </summary>
    public partial class ucPriPumps : UserControl
    {
        public string ID = "PrimaryPumpCmd";
        public string DisplayName = "Primary Pumps";

        public ucPriPumps()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A non-null DataContext means binding already happened, so later Loaded events skip
            // it.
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
    }
}
