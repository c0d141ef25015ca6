/*
 * A configuration panel for one indexed entry. Its setup runs once, when it is loaded inside a
 * dock window that is selected. Setup builds an EoTransferWidgetUpdater for that index, hands it
 * the registered EnOcean devices of the active widget updater, and makes it the data context. Data
 * field edits from child point editors go to that updater. The buttons open an enumeration map
 * editor and a shared binding tool, and both act on the updater built during setup.
 */
using DevComponents.WpfDock;
using WELVOBEX;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using WpfLnsControlLibrary.CustomControls.DeviceBinders;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.EnOcean;
using WpfLnsControlLibrary.EnOcean.EnOceanVars;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_EoGateway
{
    /// <summary>
    /// Interaction logic for ucEllalixToEoDeviceConfig.xaml
    /// </summary>
    public partial class ucEllalixToEoDeviceConfig : UserControl
    {
        public int index;
        public string ID = "Q1DevToEoDevConfig";

        private EoTransferWidgetUpdater updater;
        private cQ1Device q1;

        public ucEllalixToEoDeviceConfig(int indx)
        {
            InitializeComponent();
            index = indx;
        }

        public string DisplayName
        {
            get
            {
                // The index is zero-based but shown one-based, so index 0 gives "Q1 Dev 1 Setup".
                return "Q1 Dev " + (index + 1).ToString() + " Setup";
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Once setup has succeeded, later Loaded events do nothing.
            if (updater == null)
            {
                DockWindow dock = this.Parent as DockWindow;
                // If the parent is not a selected DockWindow, updater stays null until a later
                // Loaded event finds one.
                if (dock != null && dock.IsSelected)
                {
                    // The setup is queued at Background priority rather than run inside the Loaded
                    // handler, and any exception it throws leaves the control without a data
                    // context.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            q1 = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                            updater = new EoTransferWidgetUpdater(q1, index);
                            // If the active widget updater is not an
                            // EnOceanControllerWidgetV2Updater, the as-cast yields null and this
                            // line throws, which the catch below swallows.
                            updater.regDevices = (new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater).RegEnOceanDevices;
                            this.DataContext = updater;
                            // The control becomes visible only after the data context is in place.
                            this.Visibility = Visibility.Visible;
                        }
                        catch
                        {

                        }

                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        private void ucEllalixToEoPointConfig_DataFieldUpdated(object sender, EventArgs e)
        {
            if (sender is ucEllalixToEoPointConfig)
            {
                ucEllalixToEoPointConfig point = sender as ucEllalixToEoPointConfig;
                try
                {
                    // The sensor index comes from the sending point editor and the device index
                    // and field from the event args. A wrong args type or a null updater throws
                    // here and is ignored.
                    updater.UpdateDataField(point.SensorIndex, (e as EoDataFieldEventArg).DeviceIndex, (e as EoDataFieldEventArg).DataField);
                }
                catch
                {
                }
            }
        }

        private void enumButtonClick(object sender, EventArgs e)
        {
            if (updater != null)
            {
                ucEnOceanEnumMap enums = new ucEnOceanEnumMap(updater.FanMap);
                new CustomModalWindow(this, enums, "Enumeration Map");

                // FanMap is replaced only when the editor reports unsaved changes after the window
                // is created.
                if (enums.NeedsSave)
                {
                    updater.FanMap = enums.Value;
                }
            }
        }

        private void Connect_Device_Click(object sender, EventArgs e)
        {
            // The binding tool is shared through the active widget updater, so it is primed with
            // this entry's connected device and hub variable before being shown.
            ucEnOceanManagerToDeviceBindingConfig bindHelp = (new cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater).BindingTool;
            bindHelp.ConnectedDevice = updater.ConnectedDeviceName;
            bindHelp.HubVariable = updater.HubVariable;

            CustomWindow cw = new CustomWindow(GetSlidingPane(), bindHelp, "Wireless Device Connection");

            // Closing the window always clears the updater's connected device name.
            cw.Closed += (a, c) =>
            {
                updater.ConnectedDeviceName = "";
            };
        }

        ucGuiMain GetSlidingPane()
        {
            cCommon c = new cCommon();
            // The GUI main is looked up by the InstanceID of the device that setup stored.
            return c.GetUcGuiMain(q1.InstanceID);
        }
    }
}
