/*
 * Shows boiler command settings. The bypass valve PID gets temperature gain formatting, and
 * mainGrid is bound on a Background dispatcher callback once the control loads in a selected
 * DockWindow. One button opens a modal supply temperature setpoint reset dialog, and swapBoilers
 * writes the lead switch on the active Q1 device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WELVOBEX;
using WpfLnsControlLibrary;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets.HHW
{
	/// <summary>
	/// Interaction logic for ucBoilers.xaml
	/// </summary>
	public partial class ucBoilers : UserControl
	{
		public string ID = "BoilerCmd";
		public string DisplayName = "Boilers";

		public ucBoilers() {
			InitializeComponent();
			// This needs InitializeComponent to run first, since that call creates bypassVlvPid.
			this.bypassVlvPid.FormatType = global::WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE.TEMPERATURE;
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


		private void tempertureSetpointReset_Click(object sender, EventArgs e) {
			// The dialog reads nvoSetpoint in temperature units and stores its reset settings
			// under nvoSetpoint::UCPTsetpointReset.
			var rt = new ucReset();
			rt.ActiveSetpointName = "nvoSetpoint";
			rt.UseMaxAsDefault = false;
			rt.SetpointUnits = UNIT_SYMBOL.TEMPERATURE;
			rt.ActiveResetName = "nvoSetpoint::UCPTsetpointReset";
			rt.OutputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.TEMPERATURE;
			var w = new cNewWindow();
			w.NewModalWindow(this, rt, "Supply Temperature Setpoint Reset");
		}

		private void swapBoilers(object sender, EventArgs e) {
			var com = new cCommon();
			var q1dev = com.GetActiveQ1Device(this);
			// Sends the same fixed value on every click, with no read of the current lead first.
			q1dev.SetVariableValue("nviBlrLeadSwitch", "0.0 1");
		}
	}
}
