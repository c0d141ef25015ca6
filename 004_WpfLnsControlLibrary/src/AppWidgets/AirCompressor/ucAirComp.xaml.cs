/*
 * Compressor widget that binds mainGrid to the active AirCompressorWidgetV2Updater on its first
 * load in a selected dock window. It offers two actions: editing CAGI data in a modal dialog, and
 * clearing an alarm on the active Q1 device. The CAGI edit copies the updater's CagiData string
 * into a UCPTcagiData object, lets the dialog change it, then writes its string form back to the
 * updater.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
    /// <summary>
    /// Interaction logic for ucAirComp.xaml
    /// </summary>
    public partial class ucAirComp : UserControl
    {
        public ucAirComp()
        {
            InitializeComponent();
        }

        public string ID = "AComp";
        public string DisplayName = "Compressor";

        /// <summary>
        /// Requires mainGrid.DataContext to already be an AirCompressorWidgetV2Updater, so it
        /// relies on UserControl_Loaded having bound it.
        /// </summary>
        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            Window CagiContentWindow = new Window();
            CagiContentWindow.Owner = Window.GetWindow(this);
            CagiContentWindow.Title = "Compressor CAGI Information";
            CagiContentWindow.ShowInTaskbar = false;
            CagiContentWindow.SizeToContent = SizeToContent.WidthAndHeight;
            CagiContentWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            CagiContentWindow.Content = new CustomControls.ucCagiControl();

            (CagiContentWindow.Content as CustomControls.ucCagiControl).CagiData = new WELVOBEX.UCPTcagiData(
                (mainGrid.DataContext as AirCompressorWidgetV2Updater).CagiData
                );

            (CagiContentWindow.Content as CustomControls.ucCagiControl).IsVfd = (mainGrid.DataContext as AirCompressorWidgetV2Updater).IsVfd == 1.0;

            // ShowDialog blocks until the dialog closes, so the write-back below sees the user's
            // final edits.
            CagiContentWindow.ShowDialog();

            (mainGrid.DataContext as AirCompressorWidgetV2Updater).CagiData =
                (CagiContentWindow.Content as CustomControls.ucCagiControl).CagiData.ToString();
        }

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
                        this.Visibility = Visibility.Visible;
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }

            }
        }

        /// <summary>
        /// Sends a fixed value string to nviClearRTAlarm on the active Q1 device and reads nothing
        /// back.
        /// </summary>
        private void ucDataPointControlButtonOnly_Click_1(object sender, EventArgs e)
        {
            cQ1Device Q1Device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            Q1Device.SetVariableValue("nviClearRTAlarm", "100.0 1");
        }
    }
}
