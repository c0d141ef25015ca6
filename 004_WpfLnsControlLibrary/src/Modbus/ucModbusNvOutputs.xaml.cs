/*
 * Builds one row per generic output variable of the active device and lets the user open a details
 * view for one row at a time. When the control loads, it schedules initialize only if no device
 * has been set yet and the control is hosted in a selected dock window. initialize shows a
 * progress window. A BackgroundWorker then scans the device's network variables and numbers the
 * output points, and also fills the device's ModbusPoints list when that list was null. On
 * completion, back on the UI thread, it appends one ucModbusOutputList row per point to pickGrid,
 * and each row's detail call is routed to btnDetails_Click. btnDetails_Click toggles
 * outputDetailsView and keeps a single highlight rectangle in backGrounds[0].
 */
namespace WpfLnsControlLibrary.Modbus
{
    using System;
    using System.Linq;

    /// <summary>
    /// Interaction logic for ucModbusNvOutputs.xaml
    /// </summary>
    public partial class ucModbusNvOutputs : System.Windows.Controls.UserControl
    {
        public ucModbusNvOutputs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only index 0 is used: it keeps the highlight added behind the selected row so that the
        /// next click can remove it.
        /// </summary>
        System.Windows.Shapes.Rectangle[] backGrounds = new System.Windows.Shapes.Rectangle[2];
        public string ID = "ModbusOutput";
        public string DisplayName = "Modbus Network Outputs";

        /// <summary>
        /// Once initialize has set device, later Loaded events do nothing, so the rows are not
        /// built twice; outside a selected dock window, starting the build is left to callers of
        /// the public initialize.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (device == null)
            {
                if (Parent is DevComponents.WpfDock.DockWindow)
                {
                    if ((Parent as DevComponents.WpfDock.DockWindow).IsSelected)
                    {
                        // Background priority lets higher-priority dispatcher work, such as layout
                        // and rendering, run before the rows are built.
                        Dispatcher.BeginInvoke(new Action(() => { initialize(); }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }

        WELVOBEX.cQ1Device device;
        System.Collections.Generic.List<WpfLnsControlLibrary.Modbus.ModbusPoints.cModbusOutputPoint> outputPoints;
        public void initialize()
        {
            // The as-cast gives null when the active updater is of another type, and DataContext
            // then becomes null.
            AirCompressorWidgetV2Updater updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as AirCompressorWidgetV2Updater;
            device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            this.DataContext = updater;
            // With no active device, no progress window is shown and no rows are built.
            if (device != null)
            {
                WpfLnsControlLibrary.CustomControls.CustomWindows.CustomProgressWindow refBox = new WpfLnsControlLibrary.CustomControls.CustomWindows.CustomProgressWindow().Show("Making Points");
                try
                {
                    // The catch below closes the progress window only if this queuing call throws;
                    // errors raised inside DoWork reach RunWorkerCompleted through e.Error
                    // instead.
                    this.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                        worker.DoWork += (a, c) =>
                        {
                            // Both counters are pre-incremented, so numbering starts at 1 for each
                            // kind; for example, the third nvoGenOutput_ variable becomes point 3
                            // however many nviModbus_ variables came before it.
                            int outputCount = 0;
                            int nvoc = 0;
                            outputPoints = new System.Collections.Generic.List<WpfLnsControlLibrary.Modbus.ModbusPoints.cModbusOutputPoint>();
                            // An existing ModbusPoints list, even an empty one, is left untouched;
                            // points are added only when the list was null on entry.
                            bool needsModbusPointAdder = false;
                            if (device.ModbusPoints == null)
                            {
                                needsModbusPointAdder = true;
                                device.ModbusPoints = new System.Collections.Generic.List<WpfLnsControlLibrary.Modbus.ModbusPoints.cModbusPoint>();
                            }
                            // ToList copies the variables before the loop starts.
                            foreach (com.DradaDor.Lon.cLnsVariable lv in device.LnsStringCommon.LnsNetworkVariables.ToList())
                            {
                                // The counter is incremented before the constructor runs, so if
                                // point 2's constructor throws, the empty catch skips that
                                // variable and the next output is numbered 3.
                                try
                                {
                                    // Contains matches the text anywhere in the name, and because
                                    // of the else, an output variable is never also counted as a
                                    // Modbus point.
                                    if (lv.ProgrammaticName.Contains("nvoGenOutput_"))
                                    {
                                        outputPoints.Add(new ModbusPoints.cModbusOutputPoint(device, ++outputCount));
                                    }
                                    else if (needsModbusPointAdder)
                                    {
                                        if (lv.ProgrammaticName.Contains("nviModbus_"))
                                        {
                                            device.ModbusPoints.Add(new ModbusPoints.cModbusPoint(device, ++nvoc));
                                        }
                                    }
                                }
                                catch { }
                            }
                        };
                        // RunWorkerAsync is called on the dispatcher thread, so this handler runs
                        // there and may touch pickGrid.
                        worker.RunWorkerCompleted += (sender, e) =>
                        {
                            if (e.Error != null)
                            {
                                // On error no rows are added, but the control is still made
                                // visible and the progress window still closes.
                                device.UpdateEvents("Modbus output points creation error " + e.Error.Message, true);
                            }
                            else
                            {
                                foreach (ModbusPoints.cModbusOutputPoint mobPoint in outputPoints)
                                {
                                    WpfLnsControlLibrary.Modbus.ModbusPoints.ucModbusOutputList listView = new ModbusPoints.ucModbusOutputList();
                                    listView.Initialize(device, mobPoint);
                                    listView.DetailFunctionCall = btnDetails_Click;
                                    // Each point gets a new Auto-height row, and SetRow puts it in
                                    // the row just added; if pickGrid already had one row, the
                                    // first point goes into row 1.
                                    pickGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition { Height = System.Windows.GridLength.Auto });
                                    pickGrid.Children.Add(listView);
                                    System.Windows.Controls.Grid.SetRow(listView, Math.Max(0, pickGrid.RowDefinitions.Count - 1));
                                    // Z-index 1 draws the row above children left at the default
                                    // of 0.
                                    System.Windows.Controls.Panel.SetZIndex(listView, 1);
                                }
                            }
                            this.Visibility = System.Windows.Visibility.Visible;
                            refBox.Close();
                        };
                        worker.RunWorkerAsync();
                    }));
                }
                catch
                {
                    refBox.Close();
                }
            }
        }

        /// <summary>
        /// The previous highlight is always removed first. Clicking the row whose point is already
        /// shown and visible collapses the view and leaves no highlight; any other click highlights
        /// the sender's row and loads its point. Either way the method returns true.
        /// </summary>
        public bool btnDetails_Click(object sender)
        {
            pickGrid.Children.Remove(backGrounds[0]);
            // This compares references, so the view counts as open for a row only while its
            // DataContext is that row's own point object.
            if (outputDetailsView.DataContext == (sender as WpfLnsControlLibrary.Modbus.ModbusPoints.ucModbusOutputList).OutputPoint)
            {
                if (outputDetailsView.Visibility == System.Windows.Visibility.Visible)
                {
                    outputDetailsView.Visibility = System.Windows.Visibility.Collapsed;
                    outputDetailsView.DataContext = null;
                    return true;
                }
            }
            
            // The highlight goes into the sender's grid row, which is the row assigned to it in
            // the completion handler.
            backGrounds[0] = new WELVOBEX.cBackgrounds().AddGridBackGround(pickGrid, System.Windows.Controls.Grid.GetRow(sender as WpfLnsControlLibrary.Modbus.ModbusPoints.ucModbusOutputList), 1, 0, 1);
            outputDetailsView.Initialize((sender as WpfLnsControlLibrary.Modbus.ModbusPoints.ucModbusOutputList).OutputPoint);
            return true;
        }
    }
}
