/*
 * Code-behind for an air-handler monitoring view. The constructor fills the unit type combo with
 * seven equipment types. On Loaded, if the grid has no DataContext yet, SetDataContex is scheduled
 * through cTimeOut. SetDataContex binds the active widget updater. For an AIR_HANDLER device it
 * also builds the tile panel from that updater plus tiles for the device's active inputs, digital
 * outputs and analog outputs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WELVOBEX;
using WpfLnsControlLibrary.DigitalOutput;
using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.Inputs;
using WpfLnsControlLibrary.AnalogOutput;


namespace WpfLnsControlLibrary.Monitoring
{
    /// <summary>
    /// Interaction logic for ucAhuMonitoring.xaml
    /// </summary>
    public partial class ucAhuMonitoring : UserControl
    {
        public ucAhuMonitoring()
        {
            InitializeComponent();
            {
                // Each assignment hands one EQUIPMENT_TYPE, named by its enum text, to the combo's
                // ComboBoxItems setter in the order listed; the paths set below make each item
                // show its DisplayName and ToolTip.
                unitType.ComboBoxItems = new EQUIPMENT_TYPE()
                {
                    Enum = "PRI_AIR_HEAT_THEN_COOL",
                };
                unitType.ComboBoxItems = new EQUIPMENT_TYPE()
                {
                    Enum = "PRI_AIR_COOL_THEN_HEAT",
                };
                unitType.ComboBoxItems = new EQUIPMENT_TYPE()
                {
                    Enum = "PRI_AIR_HEAT",
                };
                unitType.ComboBoxItems = new EQUIPMENT_TYPE()
                {
                    Enum = "PRI_AIR_COOL",
                };
                unitType.ComboBoxItems = new EQUIPMENT_TYPE()
                {
                    Enum = "PRI_AIR_HEAT_AND_COOL",
                };
                unitType.ComboBoxItems = new EQUIPMENT_TYPE()
                {
                    Enum = "SPACE_HEAT_OR_COOL",
                };
                unitType.ComboBoxItems = new EQUIPMENT_TYPE()
                {
                    Enum = "EQ_TYPE_SLAVE",
                };
                
                unitType.DisplayMemberPath = "DisplayName";
                unitType.ToolTipMemberPath = "ToolTip";
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainGrid.DataContext == null)
            {
                // The dispatcher and the arguments 1 and 4 are passed to cTimeOut as given; the
                // callback checks the DataContext again itself.
                new cTimeOut(SetDataContex, this.Dispatcher, 1, 4);
            }
        }

        /// <summary>
        /// Sometimes data cmn binding doesn't work correctly the first time
        /// This function sets it explicitly
        /// </summary>
        void SetDataContex()
        {
            if (mainGrid.DataContext == null)
            {
                // Queued at Background priority, so it runs after the dispatcher's pending
                // higher-priority work such as layout and rendering.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);

                    // Devices of other program types keep the bound updater but get no tile panel.
                    if (new cCommon().GetActiveQ1Device(this) != null &&
                        new cCommon().GetActiveQ1Device(this).WhatProgramType == FB_NAMES.AIR_HANDLER)
                    {
                        // The tiles come in this order: whatever AhuTileCollection builds from the
                        // updater, then one input tile per true entry of ActiveUis, then the
                        // digital outputs, then the analog outputs. Each tile gets its array
                        // index, so ActiveDos of {false, true} adds only ucDigitalOutMetroTile(1).
                        AhuTileCollection tiles = new AhuTileCollection(mainGrid.DataContext);

                        for (int i = 0; i < new cCommon().GetActiveQ1Device(this).ActiveUis.Length; i++)
                        {
                            if (new cCommon().GetActiveQ1Device(this).ActiveUis[i])
                            {
                                tiles.Add(new ucInputMetroTile(i));
                            }
                        }
                        for (int i = 0; i < new cCommon().GetActiveQ1Device(this).ActiveDos.Length; i++)
                        {
                            if (new cCommon().GetActiveQ1Device(this).ActiveDos[i])
                            {
                                tiles.Add(new ucDigitalOutMetroTile(i));
                            }
                        }
                        for (int i = 0; i < new cCommon().GetActiveQ1Device(this).ActiveAos.Length; i++)
                        {
                            if (new cCommon().GetActiveQ1Device(this).ActiveAos[i])
                            {
                                tiles.Add(new ucAnalogOutMetroTile(i));
                            }
                        }

                        // The panel is bound once, after every tile has been added.
                        itemControlPanel.ItemsSource = tiles;
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }
    }
}
