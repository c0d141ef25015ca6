/*
 * Shows one BTU meter, chosen by a zero-based index into a list of meter updaters. On load inside
 * a selected DockWindow, mainGrid is bound to the list entry at index, and a button click raises
 * that meter's Clear flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WELVOBEX;
using WpfLnsControlLibrary;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets.BtuMeter {
	public partial class ucBtuMeter : UserControl {

		public int index;
		public string DisplayName {
			// The name is one-based: index 0 gives "Meter 1" and index 2 gives "Meter 3".
			get { return "Meter " + (index+1).ToString(); }
		}
		public string ID = "BtuMeter2";

		public ucBtuMeter(int indx) {
			InitializeComponent();
			index = indx;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			var dockWin = this.Parent as DockWindow;
			if (dockWin != null) {
				if (dockWin.IsSelected && this.mainGrid.DataContext == null) {
					this.Dispatcher.BeginInvoke(new Action(() => {
						try {
							// If the updater is not such a list or index is out of range, the
							// exception is swallowed and DataContext stays null, so a later Loaded
							// event tries again.
							var dd = new cCommon().GetActiveWidgetUpdater(this) as List<BtuMeterWidgetV2Updater>;
							this.mainGrid.DataContext = dd[index];
							this.Visibility = Visibility.Visible;
						} catch {

						}
						
					}), DispatcherPriority.Background, null);
				}
			}
		}
		private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e) {
			var cnt = this.mainGrid.DataContext as BtuMeterWidgetV2Updater;
			cnt.Clear = true;
		}
	}
}
