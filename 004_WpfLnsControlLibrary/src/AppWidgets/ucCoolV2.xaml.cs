/*
 * Cooling settings view that stays collapsed until it is loaded inside a selected DockWindow. At
 * that point a background-priority dispatcher call fetches its data context from
 * cCommon.GetActiveWidgetUpdater and makes it visible. If that updater is a VavWidgetV2Updater,
 * the startPercent element stays hidden. A button opens a modal setpoint-reset editor for the
 * discharge temperature setpoint.
 */
using System;
using DevComponents.WpfDock;
using WELVOBEX;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ucCoolV2 : UserControl
    {
        // ReSharper disable once InconsistentNaming
        public string ID = "Cool2";
        public string DisplayName = "Cooling";

        public ucCoolV2()
        {
            InitializeComponent();
            // ReSharper disable once RedundantAssignment
            Visibility = Visibility.Collapsed;
            // PID gains on this view are formatted as temperature, where the supply fan view uses
            // pressure.
            pid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.TEMPERATURE;
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            // Temperature units and a temperature output type go together here; UseMaxAsDefault is
            // false, where both fan views pass true.
            var r = new ucReset
            {
                ActiveSetpointName = "nvoEffDATempSP",
                UseMaxAsDefault = false,
                SetpointUnits = UNIT_SYMBOL.TEMPERATURE,
                ActiveResetName = "nvoCoolOutput::UCPTsetpointReset",
                OutputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.TEMPERATURE
            };
            var q = new cNewWindow();
            q.NewModalWindow(this, r, "Cooling Discharge Setpoint Reset");
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once, so this check keeps the first updater and skips
            // another fetch.
            if (mainGrid.DataContext != null) return;

            var parent = Parent as DockWindow;
            if (parent == null) return;
            if (!parent.IsSelected) return;
            // Background priority runs the fetch after higher-priority dispatcher work, so the
            // view appears only once its data context is in place.
            Dispatcher?.BeginInvoke((Action)(
                () =>
                {
                    mainGrid.DataContext = (new cCommon()).GetActiveWidgetUpdater(this);
                    // startPercent is hidden only for this updater type and stays as declared for
                    // any other.
                    if (mainGrid.DataContext is VavWidgetV2Updater)
                    {
                        startPercent.Visibility = Visibility.Collapsed;
                    }
                    Visibility = Visibility.Visible;
                }
            ), System.Windows.Threading.DispatcherPriority.Background);
        }
    }
}
