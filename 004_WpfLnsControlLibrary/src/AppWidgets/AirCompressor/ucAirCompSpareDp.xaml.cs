/*
 * Shows spare DP alarm settings in a dock window. When loaded inside a selected DockWindow, it
 * binds mainGrid to the active widget updater on a Background-priority dispatcher callback and
 * then makes itself visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WELVOBEX;
using WpfLnsControlLibrary;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets.AirCompressor
{
	/// <summary>
	/// Interaction logic for ucAirCompSpareDp.xaml
	/// </summary>
	public partial class ucAirCompSpareDP : UserControl
	{
		public string ID = "SpareDP2";
		public string DisplayName = "Spare DP Alarms";

		public ucAirCompSpareDP() {
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			var dockWin = this.Parent as DockWindow;
			if (dockWin != null) {
				// The null DataContext check keeps the binding to one time, so later Loaded events
				// leave an existing binding as it is.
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
