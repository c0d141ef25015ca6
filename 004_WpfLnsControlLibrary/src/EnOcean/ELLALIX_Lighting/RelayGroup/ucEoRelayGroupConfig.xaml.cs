/*
 * Lets the user configure a relay group function block and connect it to devices. When the
 * DataContext changes, the outgoing block has StopValues called on it and the incoming block is
 * bound to five inner grids. On first load, the active device is looked up and bound to five
 * border grids. The wireless relay button writes a command through that device. The three wired
 * buttons each configure a shared binding tool and open it in a window, then clear the block's
 * connected-variable property when that window closes.
 */
using WELVOBEX;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.CustomControls.CustomWindows;
using WpfLnsControlLibrary.CustomControls.DeviceBinders.Lighting;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_Lighting.RelayGroup
{  
    public partial class ucEoRelayGroupConfig : UserControl
    {
        /// <summary>
        /// Set only in UserControl_Loaded, so wirelessRelayConnect_Click depends on Loaded having
        /// run before it.
        /// </summary>
        cQ1Device device;

        public ucEoRelayGroupConfig()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Stopping the outgoing block's values before rebinding means only the block now shown
            // has values stopped and restarted by this control.
            if (e.OldValue != null && e.OldValue is EllalixEnOceanRelayGroupFb)
            {
                (e.OldValue as EllalixEnOceanRelayGroupFb).StopValues();
            }
            // If the new DataContext is not a relay group block, the five grids keep whatever
            // DataContext they had before.
            if (e.NewValue != null && e.NewValue is EllalixEnOceanRelayGroupFb)
            {
                object newData = e.NewValue;
                // The chained assignment gives all five grids the same block instance.
                groupGrid.DataContext =
                    relayGrid.DataContext =
                    switchGrid.DataContext =
                    occGrid.DataContext =
                    luxGrid.DataContext = newData;
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, and this check
            // keeps the device found on the first load.
            if (device == null)
            {
                device = new cCommon().GetActiveQ1Device(this);
                grid1Border.DataContext =
                    grid2Border.DataContext =
                    grid3Border.DataContext =
                    grid4Border.DataContext =
                    grid5Border.DataContext = device;
            }
        }

        private void wirelessRelayConnect_Click(object sender, System.EventArgs e)
        {
            // Sends the string "1" to the variable named by the block's CmdControlVarName.
            device.SetVariableValue((gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).CmdControlVarName, "1");
        }

        private void wiredDimmingConnect_Click(object sender, System.EventArgs e)
        {
            // The binding tool comes from the widget updater and is shared by all three wired
            // handlers, so each handler overwrites Filter, ConnectedDevices and HubVariable before
            // showing it.
            ucLightingManagerToQ1DeviceBindingConfig control = (new cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater).Q1LightingBindingTool;

            control.Filter = LIGHTING_CONN_TYPE.LIGHT_DIM;
            control.ConnectedDevices = (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).ConnectedVar;            
            control.HubVariable = (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).HubVariable;

            // The close handler sets the block's ConnectedVar to null after the dialog is
            // dismissed.
            new CustomWindow(new cCommon().GetUcGuiMain(
                new cCommon().GetActiveQ1Device(this).InstanceID), 
                control, "Dimming Connection").Closed += (a, c) => {
                    (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).ConnectedVar = null;
                };
        }

        private void wiredRelayConnect_Click(object sender, System.EventArgs e)
        {
            ucLightingManagerToQ1DeviceBindingConfig control = (new cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater).Q1LightingBindingTool;

            control.Filter = LIGHTING_CONN_TYPE.LIGHT_STATE;
            control.ConnectedDevices = (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).ConnectedVar;
            control.HubVariable = (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).HubVariable;

            new CustomWindow(new cCommon().GetUcGuiMain(
                new cCommon().GetActiveQ1Device(this).InstanceID), 
                control, "Relay Connection").Closed += (a, c) => {
                (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).ConnectedVar = null;
            };
        }

        private void wiredDimmerConnect_Click(object sender, System.EventArgs e)
        {
            ucLightingManagerToQ1DeviceBindingConfig control = (new cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater).Q1LightingBindingTool;

            control.Filter = LIGHTING_CONN_TYPE.LIGHT_DIMMER;
            // The dimmer path uses its own ConnectedDimmerVar and DimmerHubVariable pair, and its
            // close handler clears ConnectedDimmerVar rather than ConnectedVar.
            control.ConnectedDevices = (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).ConnectedDimmerVar;         
            control.HubVariable = (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).DimmerHubVariable;

            new CustomWindow(new cCommon().GetUcGuiMain(
                new cCommon().GetActiveQ1Device(this).InstanceID), 
                control, "Dimmer Connection").Closed += (a, c) => {
                    (gdMainGrid.DataContext as EllalixEnOceanRelayGroupFb).ConnectedDimmerVar = null;
                };
        }
    }
}
