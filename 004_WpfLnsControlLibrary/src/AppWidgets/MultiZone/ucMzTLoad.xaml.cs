/*
 * One terminal-load tuning panel of a multi-zone widget, picked by a zero-based index. The
 * constructor points its PID editor at that load's device variable. On first load in the selected
 * dock window, it takes the matching entry from the active updater list as its DataContext.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevComponents.WpfDock;
// Common Code
using WELVOBEX;

namespace WpfLnsControlLibrary.AppWidgets.MultiZone
{
    /// <summary>
    /// Interaction logic for ucMzTLoad.xaml
    /// </summary>
    public partial class ucMzTLoad : UserControl
    {
        public string ID = "MzTLoad2";
        public int index;
        public ucMzTLoad(int indx)
        {
            InitializeComponent();
            this.pid.FormatType = cPidParameters.GAIN_FORMAT_TYPE.TEMPERATURE;
            index = indx;
            // The index is zero-based but the device names are one-based, so index 0 targets
            // "nvoTerminalLoad_1::UCPTpidParameters2".
            this.pid.VariableName = "nvoTerminalLoad_" + (index+1).ToString() + "::UCPTpidParameters2";
            
        }

        public string DisplayName
        {
            get
            {
                return "Terminal Load " + (this.index+1).ToString();
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.mainGrid.DataContext == null)
            {
                DockWindow _DockWindow = this.Parent as DockWindow;
                if (_DockWindow != null && _DockWindow.IsSelected)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // If the updater is not a list of MultiZoneWidgetV2Updater, or has no
                        // entry at index, the exception is swallowed. DataContext then stays null
                        // and the panel is not made visible, so a later Loaded can try again.
                        try
                        {
                            List<MultiZoneWidgetV2Updater> _update = new cCommon().GetActiveWidgetUpdater(this) as List<MultiZoneWidgetV2Updater>;
                            this.mainGrid.DataContext = _update[index];

                            this.Visibility = Visibility.Visible;
                        }
                        catch { }

                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }
    }
}
