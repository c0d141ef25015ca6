/*
 * Fills a monitoring panel with input and analog output tiles for the active device when its
 * program type is XLV3. Unlike the CHW and HHW views, it adds no digital output tiles. Loading
 * passes SetDataContex to a cTimeOut with the dispatcher. A Background-priority action then binds
 * the grid and sets the panel's items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.Inputs;
using WpfLnsControlLibrary.AnalogOutput;
using WELVOBEX;

namespace WpfLnsControlLibrary.Monitoring
{
    public partial class ucXlv3Monitoring : UserControl
    {
        public ucXlv3Monitoring()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The setup starts only while the grid has no data context.
            if (this.mainGrid.DataContext == null)
            {
                var t = new cTimeOut(SetDataContex, this.Dispatcher, 1, 4);
            }
        }

        private void SetDataContex()
        {
            // The grid is re-checked when the callback runs, and the binding work is queued on the
            // dispatcher.
            if (this.mainGrid.DataContext == null)
            {
                Action action = () =>
                {
                    // The grid is bound before the type check, so a missing device or a non-XLV3
                    // device leaves the panel empty.
                    this.mainGrid.DataContext = new cCommon().GetActiveWidgetUpdater(this);
                    if (new cCommon().GetActiveQ1Device(this) != null && new cCommon().GetActiveQ1Device(this).WhatProgramType == FB_NAMES.XLV3)
                    {
                        // Input tiles come first, then analog outputs. Each tile gets the index of
                        // a true flag, so active inputs {false, true} produce one tile for index
                        // 1.
                        var monitorList = new Xlv3TileCollection(this.mainGrid.DataContext);
                        for (int i = 0; i < new cCommon().GetActiveQ1Device(this).ActiveUis.Length; i++)
                        {
                            if (new cCommon().GetActiveQ1Device(this).ActiveUis[i])
                                monitorList.Add(new ucInputMetroTile(i));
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
