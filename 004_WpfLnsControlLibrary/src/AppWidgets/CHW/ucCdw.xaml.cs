/*
 * Shows condensing water command settings. The fan PID is given temperature gain formatting at
 * construction, and mainGrid is bound to the active widget updater once the control loads in a
 * selected DockWindow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WELVOBEX;
using WpfLnsControlLibrary;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets.CHW
{
	/// <summary>
	/// Interaction logic for ucCdw.xaml
	/// </summary>
	public partial class ucCDW : UserControl
	{
		public string ID = "CondensingWaterCmd";
		public string DisplayName = "Condensing Water";

		public ucCDW() {
			InitializeComponent();
            // This has to come after InitializeComponent, because that call creates fanPid.
            this.fanPid.FormatType = global::WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE.TEMPERATURE;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			var dockWin = this.Parent as DockWindow;
			if (dockWin != null) {
				if (dockWin.IsSelected && this.mainGrid.DataContext == null) {
					this.Dispatcher.BeginInvoke(new Action(() => {
						this.mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
						this.Visibility = Visibility.Visible;
					}), DispatcherPriority.Background, null);
				}
			}
		}
	}
}
