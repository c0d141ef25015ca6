/*
 * Fills the multi-zone monitoring panel once its data source is available. On load, if the grid
 * has no DataContext, SetDataContex is scheduled through cTimeOut. It binds the grid to the active
 * widget updater and, for multi-zone program types only, builds one tile per active channel into
 * the items panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.Monitoring
{
    /// <summary>
    /// Interaction logic for ucMultiZoneMonitoring.xaml
    /// </summary>
    public partial class ucMultiZoneMonitoring : UserControl
    {
        public ucMultiZoneMonitoring()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Skips the delayed setup when the grid already has a DataContext, so a reload does
            // not rebuild the tiles.
            if (mainGrid.DataContext == null)
            {
                new WpfLnsControlLibrary.Timers.cTimeOut(new Action(SetDataContex), Dispatcher, 1, 3); // delay to allow widget updater time to spin up

            }
        }

        private void SetDataContex()
        {
            // Checked again because the DataContext may have been set before this delayed call
            // runs. The work itself is queued on the dispatcher at Background priority.
            if (mainGrid.DataContext == null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    mainGrid.DataContext = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this);
                    if (new WELVOBEX.cCommon().GetActiveQ1Device(this) != null)
                    {
                        if (new WELVOBEX.cCommon().GetActiveQ1Device(this).WhatProgramType == FB_NAMES.MULTI_ZONE || new WELVOBEX.cCommon().GetActiveQ1Device(this).WhatProgramType == FB_NAMES.MULTI_ZONE_Q2)
                        {
                            var tiles = new MultiZoneTileCollection(mainGrid.DataContext);

                            // The index of every true flag becomes that tile's channel number,
                            // e.g. ActiveUis {true, false, true} adds input tiles 0 and 2. Inputs
                            // come first, then digital outputs, then analog outputs.
                            for (int i = 0; i < new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveUis.Length; i++)
                            {
                                if (new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveUis[i])
                                {
                                    tiles.Add(new Inputs.ucInputMetroTile(i));
                                }
                            }
                            for (int i = 0; i < new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveDos.Length; i++)
                            {
                                if (new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveDos[i])
                                {
                                    tiles.Add(new DigitalOutput.ucDigitalOutMetroTile(i));
                                }
                            }
                            for (int i = 0; i < new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveAos.Length; i++)
                            {
                                if (new WELVOBEX.cCommon().GetActiveQ1Device(this).ActiveAos[i])
                                {
                                    tiles.Add(new AnalogOutput.ucAnalogOutMetroTile(i)); ;
                                }
                            }
                            // Assigned only after all tiles are added, so the panel gets the
                            // complete set; other program types leave the panel unbound.
                            itemControlPanel.ItemsSource = tiles;
                        }
                    }

                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }
    }
}
