/*
 * Compressor staging widget whose PID editor uses the PSI gain format. On its first load in a
 * selected DockWindow, it binds mainGrid to the active widget updater and shows itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucStageLoad.xaml
    /// </summary>
    public partial class ucStageLoad : UserControl
    {
        public ucStageLoad()
        {
            InitializeComponent();
            // The format is set in the constructor, before the deferred load binding supplies any
            // data.
            pid.FormatType = WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE.PSI;
        }
        public string ID = "CompStage";
        public string DisplayName = "Compressor Staging";

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainGrid.DataContext == null)
            {
                DevComponents.WpfDock.DockWindow d = this.Parent as DevComponents.WpfDock.DockWindow;
                if (d != null && d.IsSelected)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        mainGrid.DataContext = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);
                        // Visibility is set only inside the deferred call, so the widget appears
                        // only after its updater is bound.
                        this.Visibility = Visibility.Visible;
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }

            }
        }
    }
}
