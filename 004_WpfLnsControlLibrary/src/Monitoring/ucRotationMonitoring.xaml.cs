/*
 * Builds the rotation monitoring panel. Once loaded, it binds mainGrid to the active widget
 * updater and fills the items panel with one tile per active input, digital output and analog
 * output of the active Q1 device. Setup starts through a cTimeOut and then runs as work queued on
 * the dispatcher at Background priority.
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
    /// Interaction logic for ucRotationMonitoring.xaml
    /// </summary>
    public partial class ucRotationMonitoring : UserControl
    {
        #region ** ctor  & init **

        public ucRotationMonitoring()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup is skipped once mainGrid has a data context, so later Loaded events do not
            // build the tiles again.
            if (mainGrid.DataContext == null)
            {
                new cTimeOut(SetDataContex, Dispatcher, 1, 4);
            }
        }

        private void SetDataContex()
        {
            if (mainGrid.DataContext == null)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The updater is bound even when there is no active device, in which case no
                    // tiles are built.
                    mainGrid.DataContext = (new cCommon()).GetActiveWidgetUpdater(this);
                    //create the Tiles widgets
                    if ((new cCommon()).GetActiveQ1Device(this) != null)
                    {
                        // The collection also receives the updater. Tiles are added in a fixed
                        // order of inputs, then digital outputs, then analog outputs.
                        RotationTileCollection itc = new RotationTileCollection(mainGrid.DataContext);

                        for (int index = 0; index < (new cCommon()).GetActiveQ1Device(this).ActiveUis.Length; index++)
                        {
                            // Each true entry yields a tile carrying that array index; for
                            // example, ActiveUis of {true, false, true} gives input tiles 0 and 2.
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
