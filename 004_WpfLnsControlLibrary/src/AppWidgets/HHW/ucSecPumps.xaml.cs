/*
 * Shows secondary pump command settings and adapts its alarm panels to the chosen motor feedback
 * type. The constructor fills the alarmType choices, and Loaded binds mainGrid to the active
 * widget updater. alarmType_ValueUpdated then animates the delay and setpoint panels open or
 * closed from the chosen type's bits. Two buttons open a pressure setpoint reset dialog and write
 * a lead swap to the active Q1 device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevComponents.WpfDock;
using WELVOBEX;
using WpfLnsControlLibrary;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AppWidgets.HHW {
	/// <summary>
	/// Interaction logic for ucSecPumps.xaml
	/// </summary>
	public partial class ucSecPumps : UserControl
	{
		public string ID = "SecPumpCmd";
		public string DisplayName = "Secondary Pumps";

		public ucSecPumps() {
			InitializeComponent();			
			// Each choice carries a FirstBit/SecondBit pair that alarmType_ValueUpdated reads to
			// pick which panels to show. DisplayMemberPath makes the list show DisplayName.
			alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Pump Command", FirstBit = 0, SecondBit = 0 };
			alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Pump Amps", FirstBit = 1, SecondBit = 0 };
			alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Pump Switch", FirstBit = 0, SecondBit = 1 };
			alarmType.ComboBoxItems = new MOTOR_FEEDBACK_TYPES() { DisplayName = "Network Feedback", FirstBit = 1, SecondBit = 1 };
			alarmType.DisplayMemberPath = "DisplayName";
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

		private void punmpResetSetpoint_Click(object sender, EventArgs e) {
			// Sets up the reset dialog for the nvoPressure point in pressure units, with its reset
			// settings kept under nvoPressure::UCPTsetpointReset.
			var rt = new ucReset();
			rt.ActiveSetpointName = "nvoPressure";
			rt.UseMaxAsDefault = false;
			rt.SetpointUnits = UNIT_SYMBOL.PRESSURE;
			rt.ActiveResetName = "nvoPressure::UCPTsetpointReset";
			rt.OutputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE;
			var w = new cNewWindow();
			w.NewModalWindow(this, rt, "Pressure Setpoint Reset");
		}

		private void swapPumps(object sender, EventArgs e) {
			var com = new cCommon();
			var q1dev = com.GetActiveQ1Device(this);
			// Writes the fixed value "0.0 1" to nviManLeadSwap on every click.
			q1dev.SetVariableValue("nviManLeadSwap", "0.0 1");
		}

		/// <summary>
		/// Each call creates a new cAnimateContainer to animate the panel closed or open.
		/// </summary>
		private void ClosePanel(Panel who) {
			new cAnimateContainer().ContainerDoubleAnimation(who, cAnimateContainer.ACTION.CLOSE);
		}
		private void OpenPanel(Panel who) {
			new cAnimateContainer().ContainerDoubleAnimation(who, cAnimateContainer.ACTION.OPEN);
		}
		
		private void alarmType_ValueUpdated(object sender, EventArgs e) {
			// If Value is not a MOTOR_FEEDBACK_TYPES, the cast gives null and the resulting
			// exception is swallowed, so the panels stay as they were.
			try {
				// For example, Pump Switch (0,1) opens only alarmDelayGrid, while Pump Amps (1,0)
				// and Network Feedback (1,1) open all three panels. Pump Command (0,0) closes all
				// three unless its ThirdBit is 1. A FirstBit other than 0 or 1 changes nothing.
				switch ((this.alarmType.Value as MOTOR_FEEDBACK_TYPES).FirstBit) {
					case 0:
						if ((this.alarmType.Value as MOTOR_FEEDBACK_TYPES).SecondBit == 1) {
							this.OpenPanel(this.alarmDelayGrid);
							this.ClosePanel(this.alarmSetpointGrid);
							this.ClosePanel(this.alarmSetpointGrid2);
						}
						else if ((this.alarmType.Value as MOTOR_FEEDBACK_TYPES).ThirdBit == 1) {
							this.OpenPanel(this.alarmDelayGrid);
							this.OpenPanel(this.alarmSetpointGrid);
							this.OpenPanel(this.alarmSetpointGrid2);
						}
						else {
							this.ClosePanel(this.alarmDelayGrid);
							this.ClosePanel(this.alarmSetpointGrid);
							this.ClosePanel(this.alarmSetpointGrid2);
						}
						break;
					case 1:
						this.OpenPanel(this.alarmDelayGrid);
						this.OpenPanel(this.alarmSetpointGrid);
						this.OpenPanel(this.alarmSetpointGrid2);
						break;
				}
			}
			catch {

			}
		}
	}
}
