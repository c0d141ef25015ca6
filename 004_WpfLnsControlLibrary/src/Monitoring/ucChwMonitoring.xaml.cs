/*
 * Fills a monitoring panel with one tile for each active input, digital output and analog output
 * of the active device, but only when that device's program type is CHW. On load, SetDataContex is
 * handed to a cTimeOut together with the control's dispatcher. SetDataContex then queues the real
 * work at background priority. That work binds the grid to the widget updater and sets the tile
 * list as the panel's item source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.Inputs;
using WpfLnsControlLibrary.AnalogOutput;
using WELVOBEX;
using WpfLnsControlLibrary.DigitalOutput;


namespace WpfLnsControlLibrary.Monitoring
{
    public partial class ucChwMonitoring : UserControl
    {
        public ucChwMonitoring()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Once the grid has a data context, the setup is skipped, so loading the control again
            // does not rebuild its tiles.
            if (this.mainGrid.DataContext == null)
            {
                var t = new cTimeOut(SetDataContex, this.Dispatcher, 1, 4);
            }
        }

        private void SetDataContex()
        {
            // The check is repeated here because SetDataContex is reached through cTimeOut rather
            // than directly from Loaded.
            if (this.mainGrid.DataContext == null)
            {
                Action action = () =>
                {
                    // The data context is assigned before the program-type test. With no device,
                    // or a device of another type, the grid is still bound but the panel gets no
                    // items.
                    this.mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
                    if (new cCommon().GetActiveQ1Device(this) != null && new cCommon().GetActiveQ1Device(this).WhatProgramType == FB_NAMES.CHW)
                    {
                        // Tiles are appended inputs first, then digital outputs, then analog
                        // outputs. Each tile takes its index in the device's flag array, so flags
                        // {true, false, true} give tiles 0 and 2.
                        var monitorList = new ChwTileCollection(this.mainGrid.DataContext);
                        for (int i = 0; i < new cCommon().GetActiveQ1Device(this).ActiveUis.Length; i++)
                        {
                            if (new cCommon().GetActiveQ1Device(this).ActiveUis[i])
                                monitorList.Add(new ucInputMetroTile(i));
                        }

                        for (int i = 0; i < new cCommon().GetActiveQ1Device(this).ActiveDos.Length; i++)
                        {
                            if (new cCommon().GetActiveQ1Device(this).ActiveDos[i])
                                monitorList.Add(new ucDigitalOutMetroTile(i));
                        }

                        for (int i = 0; i < new cCommon().GetActiveQ1Device(this).ActiveAos.Length; i++)
                        {
                            if (new cCommon().GetActiveQ1Device(this).ActiveAos[i])
                                monitorList.Add(new ucAnalogOutMetroTile(i));
                        }

                        this.itemControlPanel.ItemsSource = monitorList;
                    }
                };

                this.Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.Background);
            }
        }
    }
}
