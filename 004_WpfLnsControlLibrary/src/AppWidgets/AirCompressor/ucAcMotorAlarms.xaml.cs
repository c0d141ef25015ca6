/*
 * Shows an air compressor's motor alarm settings in a dock window. They are bound only once the
 * control loads inside a selected DockWindow, and only while mainGrid still has no DataContext.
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
	/// Interaction logic for ucAcMotorAlarms.xaml
	/// </summary>
	public partial class ucAcMotorAlarms : UserControl
	{
		public string ID = "AcMotorAlarms";
		public string DisplayName = "Motor Alarms";

		public ucAcMotorAlarms() {
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			var dockWin = this.Parent as DockWindow;
			if (dockWin != null) {
				if (dockWin.IsSelected && this.mainGrid.DataContext == null) {
					this.Dispatcher.BeginInvoke(new Action(() => {
						// The alarmType list comes from the updater's
						// CompFeedbackTypesEnumCollection and is filled before mainGrid gets the
						// updater as DataContext. The updater is looked up once for each of these
						// two steps.
						this.alarmType.ComboBoxItems = (new cCommon().GetActiveWidgetUpdater(this) as AirCompressorWidgetV2Updater).CompFeedbackTypesEnumCollection;
						this.mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
						this.Visibility = Visibility.Visible;
					}), DispatcherPriority.Background, null);
				}
			}
		}
	}
}
