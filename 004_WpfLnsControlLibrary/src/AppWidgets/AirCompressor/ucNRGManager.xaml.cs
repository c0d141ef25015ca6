/*
 * Hosts the shedding manager widget, whose grid gets its data context from cCommon the first time
 * the control loads inside a selected DockWindow, and which is made visible then.
 */
using WELVOBEX;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml.Serialization;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucNRGManager.xaml
    /// </summary>
    public partial class ucNRGManager : UserControl
    {
        public string ID = "ShManager";
        public string DisplayName = "Shedding Manager";

        public ucNRGManager()
        {
            InitializeComponent();
            // Set after InitializeComponent because pid exists only once the XAML has been loaded.
            pid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.NULL;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so an existing data context is kept rather than
            // fetched again.
            if (this.mainGrid.DataContext != null) return;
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
