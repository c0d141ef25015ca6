/*
 * Economizer settings view that stays collapsed until it is loaded inside a selected DockWindow. A
 * background-priority dispatcher call then gives typeConfig the active device and mainGrid the
 * active widget updater, both from cCommon, and shows the view.
 */
using System;
using DevComponents.WpfDock;
using WELVOBEX;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AppWidgets
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ucEconV2 : UserControl
    {
        // ReSharper disable once InconsistentNaming
        public string ID = "Econ2";
        public string DisplayName = "Economizer";

        public ucEconV2()
        {
            InitializeComponent();
            Visibility = Visibility.Collapsed;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Returning here when a data context exists stops a second Loaded event from replacing
            // device and updater.
            if (mainGrid.DataContext != null) return;

            var parent = Parent as DockWindow;
            if (parent == null) return;
            if (!parent.IsSelected) return;
            Dispatcher?.BeginInvoke((Action)(() =>
            {
                // The device is assigned before the data context, using a separate cCommon
                // instance for each call.
                typeConfig.device = (new cCommon()).GetActiveQ1Device(this);
                mainGrid.DataContext = (new cCommon()).GetActiveWidgetUpdater(this);
                Visibility = Visibility.Visible;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }
    }
}
