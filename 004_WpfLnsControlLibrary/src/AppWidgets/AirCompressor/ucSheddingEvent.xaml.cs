/*
 * Hosts the shedding events widget; like its sibling widgets, it binds its grid to the updater
 * returned by cCommon only when it loads inside the selected DockWindow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml.Serialization;
using WELVOBEX;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucSheddingEvent.xaml
    /// </summary>
    public partial class ucSheddingEvent : UserControl
    {
        public string ID = "ShEvent";
        public string DisplayName = "Shedding Events";

        public ucSheddingEvent()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.mainGrid.DataContext != null) return;
            // If the parent is not a DockWindow or is not selected, nothing happens and
            // DataContext stays null, so the check above lets a later Loaded event try again.
            if (this.Parent as DevComponents.WpfDock.DockWindow != null)
                if ((this.Parent as DevComponents.WpfDock.DockWindow).IsSelected)
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        this.mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
                        this.Visibility = Visibility.Visible;
                    }));
        }
    }
}
