/*
 * Setup panel for one rotation unit, picked by a zero-based index. On first load in the selected
 * dock window, it takes the unit's entry from RotationDeviceList on the active
 * RotationControllerWidgetV2Updater and keeps it in updater. Both button handlers read that field,
 * so they rely on that binding having succeeded. One button opens the controller's binding tool
 * preloaded with this unit's names, and the other opens a modal alarm monitor editor for the
 * unit's alarm input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
//Dock
using DevComponents.WpfDock;
// Common Code
using WELVOBEX;

namespace WpfLnsControlLibrary.AppWidgets.RotationController
{
    /// <summary>
    /// Interaction logic for ucRotateDeviceSetup.xaml
    /// </summary>
    public partial class ucRotateDeviceSetup : UserControl
    {
        public string ID = "RotationDevice";

        public int index;
        /// <summary>
        /// Set only in UserControl_Loaded and null until then.
        /// </summary>
        RotationControllerWidgetV2Updater.RotationDeviceWidgetV2Updater updater;

        public ucRotateDeviceSetup(int indx)
        {
            InitializeComponent();
            index = indx;
        }

        public string DisplayName
        {
            get
            {
                return "Rotation Unit "+(this.index + 1).ToString();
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

                        // A failed cast or an index outside RotationDeviceList is swallowed, which
                        // leaves DataContext null so a later Loaded can retry.
                        try
                        {
                            this.updater = (new cCommon().GetActiveWidgetUpdater(this) as RotationControllerWidgetV2Updater).RotationDeviceList[this.index];
                            this.mainGrid.DataContext = this.updater;
                            this.Visibility = Visibility.Visible;
                        }
                        catch { }

                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            //Show the Binding window
            WpfLnsControlLibrary.CustomControls.DeviceBinders.Rotation.ucRotationManagerToDeviceBindingConfig RotateBinderWindow =  (new cCommon().GetActiveWidgetUpdater(this) as RotationControllerWidgetV2Updater).BindingTool;
            RotateBinderWindow.ConnectedDevice = this.updater.ConnectedDeviceName;
            RotateBinderWindow.HubAlarms = this.updater.HubAlarms;
            RotateBinderWindow.HubOccupancy = this.updater.HubOccupancy;
            RotateBinderWindow.HubZoneInfo = this.updater.HubZoneInfo;
            WpfLnsControlLibrary.CustomControls.CustomWindows.CustomWindow customWindow= new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomWindow(new cCommon().GetUcGuiMain(new cCommon().GetActiveQ1Device(this).InstanceID), RotateBinderWindow, "Rotation Device Connection");
            customWindow.Closed += delegate (object a, EventArgs c) { this.updater.ConnectedDeviceName = ""; };
        }

        private void ucDataPointControlButtonOnly_Click_1(object sender, EventArgs e)
        {
            ucAlarmMonitor alarmMon = new ucAlarmMonitor();
            // ucAlarmMonitor reads this variable as a 64-bit string. It adds a Monitor/Ignore
            // switch for each alarm or alert assignment in factoryAssignmentDefaults.xml that is
            // allowed for the device's program ID, and each switch writes its bit back to the
            // device.
            alarmMon.initialize (new cCommon().GetActiveQ1Device(this), this.updater.AlarmInputName+"::UCPTlmoOptions"); 
            new cNewWindow().NewModalWindow(this, alarmMon, "Alarm Monitor Selection");
        }
    }
}
