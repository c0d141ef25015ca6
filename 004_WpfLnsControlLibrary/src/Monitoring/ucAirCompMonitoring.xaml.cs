/*
 * Shows air-compressor monitoring tiles for the active device. On load, if the grid has no data
 * context yet, a timeout helper is handed SetDataContex and the dispatcher. SetDataContex then
 * binds the grid to the active widget updater on the UI thread. For an air-compressor program it
 * also fills the panel with one tile per active input, digital output and analog output. The
 * button pauses NV reads while the configuration window is open and resumes them when it closes.
 */
namespace WpfLnsControlLibrary.Monitoring
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class ucAirCompMonitoring : UserControl
    {
        public ucAirCompMonitoring()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, so this check
            // stops scheduling once a data context exists.
            if(this.mainGrid.DataContext == null)
            {
                Timers.cTimeOut lTimeOut = new Timers.cTimeOut(this.SetDataContex, this.Dispatcher, 1, 3);
            }
        }

        private void SetDataContex()
        {
            // Checked again because the context may have been set between scheduling and this
            // call.
            if (this.mainGrid.DataContext == null)
            {
                // The work is queued on the control's dispatcher at Background priority, since it
                // sets properties of UI elements.
                this.Dispatcher.BeginInvoke(new Action(
                delegate()
                {

                    this.mainGrid.DataContext = (new WELVOBEX.cCommon()).GetActiveWidgetUpdater(this);

                    if ((new WELVOBEX.cCommon()).GetActiveQ1Device(this) != null && (new WELVOBEX.cCommon()).GetActiveQ1Device(this).WhatProgramType == FB_NAMES.AIR_COMP)
                    {
                        // The loops run inputs, then digital outputs, then analog outputs, which
                        // fixes the tile order.
                        AirCompressorTileCollection iLstUiTiles = new AirCompressorTileCollection(this.mainGrid.DataContext);
                        // The index is the channel number given to the tile, so flags [true,
                        // false, true] yield tiles for channels 0 and 2.
                        for (int i = 0; i < (new WELVOBEX.cCommon()).GetActiveQ1Device(this).ActiveUis.Count(); i++)
                        {
                            if ((new WELVOBEX.cCommon()).GetActiveQ1Device(this).ActiveUis[i])
                            {
                                iLstUiTiles.Add(new Inputs.ucInputMetroTile(i));
                            }
                        }
                        for (int i = 0; i < (new WELVOBEX.cCommon()).GetActiveQ1Device(this).ActiveDos.Count(); i++)
                        {
                            if ((new WELVOBEX.cCommon()).GetActiveQ1Device(this).ActiveDos[i])
                            {
                                iLstUiTiles.Add(new DigitalOutput.ucDigitalOutMetroTile(i));
                            }
                        }
                        for (int i = 0; i < (new WELVOBEX.cCommon()).GetActiveQ1Device(this).ActiveAos.Count(); i++)
                        {
                            if ((new WELVOBEX.cCommon()).GetActiveQ1Device(this).ActiveAos[i])
                            {
                                iLstUiTiles.Add(new AnalogOutput.ucAnalogOutMetroTile(i));
                            }
                        }

                        // Assigned only for an air-compressor program; for other devices the panel
                        // keeps its previous items.
                        this.itemControlPanel.ItemsSource = iLstUiTiles;
                    }
                }), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Reads are stopped before the window opens and restarted by the Closed handler, so they
        /// stay paused while the configuration window is shown.
        /// </summary>
        private void ucDataPointControlButtonOnly_Click(object sender, EventArgs e)
        {
            (new WELVOBEX.cCommon()).GetActiveQ1Device(this).StopAllNvRead();

            CustomControls.DeviceBinders.AirCompressor.ucAirCompToAirCompConfig iAirCompToAirCompConfig = new CustomControls.DeviceBinders.AirCompressor.ucAirCompToAirCompConfig();

            (new WELVOBEX.cNewWindow()).NewWindow(this, iAirCompToAirCompConfig, "Compressor Management").Closed += this.ucAirCompToAirCompConfig_Closed;
        }

        private void ucAirCompToAirCompConfig_Closed(object sender, EventArgs e)
        {
            (new WELVOBEX.cCommon()).GetActiveQ1Device(this).StartAllNvRead();
        }
    }
}
