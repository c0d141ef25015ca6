/*
 * Builds the stage controller monitoring panel. mainGrid is bound to the active widget updater,
 * and tiles are made only when the active Q1 device runs the stage controller program. In that
 * case one tile per active input, digital output and analog output goes into a
 * StageControlTileCollection, which becomes the items panel source. Setup starts through a
 * cTimeOut and then runs on the dispatcher at Background priority.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.DataVisualization.Charting;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.Inputs;
using WpfLnsControlLibrary.AnalogOutput;
using WpfLnsControlLibrary.DigitalOutput;
using WELVOBEX;

namespace WpfLnsControlLibrary.Monitoring
{
    /// <summary>
    /// Interaction logic for ucStageControllerMonitoring.xaml
    /// </summary>
    public partial class ucStageControllerMonitoring : UserControl
    {
        #region ** ctor  & init **

        public ucStageControllerMonitoring()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A non-null mainGrid context means setup has already run; SetDataContex checks again
            // before it queues any work.
            if(mainGrid.DataContext == null)
            {
                new cTimeOut(SetDataContex, Dispatcher, 1, 3);
            }
        }

        private void SetDataContex()
        {
            if (mainGrid.DataContext == null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The data context is set whatever the program type, so bindings on mainGrid
                    // still work when no tiles are built.
                    mainGrid.DataContext = (new cCommon()).GetActiveWidgetUpdater(this);
                    //create the Tiles widgets
                    if ((new cCommon()).GetActiveQ1Device(this) != null && (new cCommon()).GetActiveQ1Device(this).WhatProgramType == FB_NAMES.STAGE_CONTROLLER)
                    {
                        // Reached only for a stage controller program; for any other program type
                        // the items panel gets no source.
                        StageControlTileCollection itc = new StageControlTileCollection(mainGrid.DataContext);

                        for (int index = 0; index < (new cCommon()).GetActiveQ1Device(this).ActiveUis.Length; index++)
                        {
                            // Order is inputs, then digital outputs, then analog outputs. Each
                            // tile gets the array index of its active channel, so inactive
                            // channels leave gaps in the numbering, e.g. ActiveUis of {false,
                            // true} gives only input tile 1.
                            if ((new cCommon()).GetActiveQ1Device(this).ActiveUis[index])
                            {
                                itc.Add(new ucInputMetroTile(index));
                            }
                        }
                        for (int index = 0; index < (new cCommon()).GetActiveQ1Device(this).ActiveDos.Length; index++)
                        {
                            if ((new cCommon()).GetActiveQ1Device(this).ActiveDos[index])
                            {
                                itc.Add(new ucDigitalOutMetroTile(index));
                            }
                        }
                        for (int index = 0; index < (new cCommon()).GetActiveQ1Device(this).ActiveAos.Length; index++)
                        {
                            if ((new cCommon()).GetActiveQ1Device(this).ActiveAos[index])
                            {
                                itc.Add(new ucAnalogOutMetroTile(index));
                            }
                        }

                        itemControlPanel.ItemsSource = itc;
                    }
                }), DispatcherPriority.Background);
            }
        }
        #endregion
    }
}
