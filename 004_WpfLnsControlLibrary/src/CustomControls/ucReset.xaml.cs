/*
 * Shows a setpoint reset read from a device variable, lets the user edit it, draws its curve on a
 * chart and writes it back to the device. The reset object is built once the device, the reset
 * name and the output type have all been set, in any order, because each of those setters rebuilds
 * it when the other two are present. Assigning Reset subscribes to its Updated event, binds the
 * main grid to it and runs ResetWasUpdated. That method adjusts the input ranges and labels and
 * queues the panel animation and graph redraw on the dispatcher. For updates raised by the object
 * itself, it also restarts a 500 ms timeout whose expiry writes the reset's string form to the
 * device; UserControl_Unloaded performs the same write.
 */
using WELVOBEX;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media.Animation;
using WpfLnsControlLibrary.Timers;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucReset.xaml
    /// </summary>
    public partial class ucReset : UserControl
    {
        /// <summary>
        /// Item source of the line series; UpdateGraph clears and refills it on every redraw.
        /// </summary>
        private ChartCollection graphData = new ChartCollection();
        private ChartCollection efffectiveSetpointGraphData = new ChartCollection();

        /// <summary>
        /// Used only when the reset type is RESET_NONE: the graph then shows one point at OutMax if
        /// true, or at OutMin if false.
        /// </summary>
        public bool UseMaxAsDefault = true;
        private cQ1Device _q1Device;
        private string _resetName;
        private cSetpointReset _reset;
        /// <summary>
        /// NULL means no output type yet; while it stays NULL the device and name setters do not
        /// build a reset.
        /// </summary>
        cSetpointReset.SETPOINT_OUTPUT_TYPE _outputType = cSetpointReset.SETPOINT_OUTPUT_TYPE.NULL;

        #region constructors
        public ucReset()
        {
            InitializeComponent();
            lSeries.ItemsSource = graphData;
            effectiveSeries.ItemsSource = efffectiveSetpointGraphData;
        }
        #endregion

        #region properties

        /// <summary>
        /// string name of the reset to be watched
        /// </summary>
        public string ActiveSetpointName;

        /// <summary>
        /// Rebuilds the reset if the name and device are already known, then sets the editor ranges
        /// for the type. For example, TEMPERATURE allows a bump of up to 10 and outputs of 32 to
        /// 212, while NULL leaves the ranges as they were.
        /// </summary>
        public cSetpointReset.SETPOINT_OUTPUT_TYPE OutputType
        {
            set
            {
                _outputType = value;
                if ((_resetName != null) && (_q1Device != null))
                {
                    Reset = new cSetpointReset(_q1Device.GetVariableValue(_resetName), _outputType);
                }

                if (value == cSetpointReset.SETPOINT_OUTPUT_TYPE.TEMPERATURE)
                {
                    ssBumpAmount.MaxValue = 10;
                    ssOutMinVal.MaxValue = ssOutMaxVal.MaxValue = 212;
                    ssOutMinVal.MinValue = ssOutMaxVal.MinValue = 32;
                }
                else if(value == cSetpointReset.SETPOINT_OUTPUT_TYPE.PRESSURE)
                {
                    ssBumpAmount.MaxValue = 5;
                    ssOutMinVal.MaxValue = ssOutMaxVal.MaxValue = 50;
                    ssOutMinVal.MinValue = ssOutMaxVal.MinValue = 0;
                }
                else if (value == cSetpointReset.SETPOINT_OUTPUT_TYPE.PERCENTAGE)
                {
                    ssBumpAmount.MaxValue = 15;
                    ssOutMinVal.MaxValue = ssOutMaxVal.MaxValue = 100;
                    ssOutMinVal.MinValue = ssOutMaxVal.MinValue = 0;
                }
            }
        }

        /// <summary>
        /// If by some chance the control is being used with an external device, this will allow the user to initialize the device
        /// </summary>
        private cQ1Device q1Device
        {
            set
            {
                _q1Device = value;
                if ((_resetName != null) && (_outputType != cSetpointReset.SETPOINT_OUTPUT_TYPE.NULL))
                {
                    Reset = new cSetpointReset(_q1Device.GetVariableValue(_resetName), _outputType);
                }
            }
        }

        /// <summary>
        /// Stores the variable name and builds the reset from its current device value once the
        /// device and output type are known.
        /// </summary>
        public string ActiveResetName
        {
            set
            {
                _resetName = value;
                if ((_q1Device != null) && (_outputType != cSetpointReset.SETPOINT_OUTPUT_TYPE.NULL))
                {
                    Reset = new cSetpointReset(_q1Device.GetVariableValue(value), _outputType);
                }
            }
        }

        public UNIT_SYMBOL SetpointUnits
        {
            set
            {
                // The same unit text is shown on the output maximum, the output minimum and the
                // bump editors.
                ssOutMaxVal.EngUnits = ssOutMinVal.EngUnits = ssBumpAmount.EngUnits = value.ToString();
            }
        }
        

        /// <summary>
        /// Reset is the Q1 reset object that will be displayed and changed
        /// </summary>
        cSetpointReset Reset
        {
            get
            {
                return _reset;
            }
            set
            {
                // Each new object replaces the previous subscription to Updated, becomes the grid's
                // DataContext and is drawn once.
                if (_reset != value)
                {
                    if (_reset != null)
                        _reset.Updated -= ResetWasUpdated;
                    _reset = value;
                    _reset.Updated += ResetWasUpdated;
                    mainGrid.DataContext = Reset;
                    ResetWasUpdated(null, null);
                }
                _reset = value;
            }
        }
        #endregion
        
        #region event methods
        /// <summary>
        /// This method will trigger when the object has been updated....
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ResetWasUpdated(object sender, EventArgs e)
        {
            // Picks the input editor ranges from the reset type's name. Percentage-based types get
            // 0 to 100, temperature-based types get -50 to 212, and RESET_NONE or an unknown type
            // only clears the units. Only the temperature branch also changes the bump units.
            switch (Reset.Type.ToString())
            {
                
                case "RESET_AUTO":
                case "RESET_BY_BOX_LOAD":
                case "RESET_BY_RETURN_RH":
                case "RESET_BY_SPACE_RH":
                case "RESET_BY_BOX_LOAD_MAX":
                case "RESET_BY_BOX_LOAD_MIN":

                    ssInMaxVal.EngUnits = ssInMinVal.EngUnits = UNIT_SYMBOL.PERCENT.ToString();
                    ssInMaxVal.MinValue = ssInMinVal.MinValue = 0;
                    ssInMaxVal.MaxValue = ssInMinVal.MaxValue = 100;
                    break;

                case "RESET_BY_SPACE_TEMP":
                case "RESET_BY_RETURN_TEMP":
                case "RESET_BY_OSA_TEMP":

                    ssBumpAmount.EngUnits = ssInMaxVal.EngUnits = ssInMinVal.EngUnits = UNIT_SYMBOL.TEMPERATURE.ToString();
                    ssInMaxVal.MinValue = ssInMinVal.MinValue = -50;
                    ssInMaxVal.MaxValue = ssInMinVal.MaxValue = 212;
                    break;

                case "RESET_NONE":
                default:
                    ssBumpAmount.EngUnits = ssInMaxVal.EngUnits = ssInMinVal.EngUnits = string.Empty;
                    break;
            }
            // Linear resets use absolute limits, while the stepped mode labels the same fields as
            // thresholds.
            highLabel.Content = Reset.Linear ? "High Limit" : "Start Increment Above";
            lowLabel.Content = Reset.Linear ? "Low Limit" : "Start Decrement Below";
            
            

            Dispatcher.InvokeAsync(UpdateTimeBasedProperties);
            // Queues at most one graph redraw at a time; UpdateGraph clears the flag when it
            // finishes, so updates arriving before then do not queue another.
            if (!updating)
            {
                updating = true;
                Dispatcher.InvokeAsync(UpdateGraph);
            }

            // The Reset setter passes a null sender, so the initial display never schedules a
            // write back to the device; only updates raised by the reset object do.
            if (sender != null)
            {
                if (sendTimer == null)
                {
                    // The first update starts a 500 ms timeout that calls SendValue; a later
                    // update stops the timer and starts a new one, so one write follows.
                    sendTimer = new cTimeOut(500, SendValue, this.Dispatcher);
                }
                else
                {
                    sendTimer.Stop();
                    sendTimer = new cTimeOut(500, SendValue, this.Dispatcher);
                }
            }
        }

        /// <summary>
        /// animates the time based portion of the reset instructions off screen
        /// </summary>
        void UpdateTimeBasedProperties()
        {
            // The time-based panel is 215 wide for stepped resets and 0 for linear ones. It
            // animates over 0.65 s from the opposite width, and only when the current width
            // differs from the target.
            double width = Reset.Linear ? 0 : 215;

            if (this.timeBasedPropertiesPanel.Width != width)
            {
                this.timeBasedPropertiesPanel.BeginAnimation(WidthProperty, new DoubleAnimation(Reset.Linear ? 215 : 0, width, TimeSpan.FromSeconds(.65)));
            }
            
        }


        /// <summary>
        /// this method updates the graph on the object so that the user can see a visual representation of what the state of the reset is in
        /// </summary>
        void UpdateGraph()
        {
            try
            {
                // Linear mode draws five points: flat at OutMax from InMin-10 to InMin, through
                // the midpoint, then flat at OutMin from InMax to InMax+10. For example, with
                // InMin 60, InMax 80, OutMin 55 and OutMax 65 the points are (50,65), (60,65),
                // (70,60), (80,55) and (90,55). InvertBump swaps which end sits at OutMax.
                graphData.Clear();

                if (Reset.Type.Value != cSetpointReset.RESET_TYPES.RESET_NONE.Value)
                {
                     if(Reset.Linear)
                    {
                    
                        if (!Reset.InvertBump)
                        {
                            graphData.Add(new ChartData { Value = Reset.OutMax, TimeLine = Reset.InMin - 10 });
                            graphData.Add(new ChartData { Value = Reset.OutMax, TimeLine = Reset.InMin });
                            graphData.Add(new ChartData { Value = ((Reset.OutMax - Reset.OutMin) * .5) + Reset.OutMin, TimeLine = ((Reset.InMax - Reset.InMin) * .5) + Reset.InMin });
                            graphData.Add(new ChartData { Value = Reset.OutMin, TimeLine = Reset.InMax });
                            graphData.Add(new ChartData { Value = Reset.OutMin, TimeLine = Reset.InMax + 10 });
                        }
                        else
                        {
                            graphData.Add(new ChartData { Value = Reset.OutMin, TimeLine = Reset.InMin - 10 });
                            graphData.Add(new ChartData { Value = Reset.OutMin, TimeLine = Reset.InMin });
                            graphData.Add(new ChartData { Value = ((Reset.OutMax - Reset.OutMin) * .5) + Reset.OutMin, TimeLine = ((Reset.InMax - Reset.InMin) * .5) + Reset.InMin });
                            graphData.Add(new ChartData { Value = Reset.OutMax, TimeLine = Reset.InMax });
                            graphData.Add(new ChartData { Value = Reset.OutMax, TimeLine = Reset.InMax + 10 });
                        }
                    
                
                    }
                    else
                    {

                        // Stepped mode draws six points: the starting output at InMin-20 and
                        // InMin-15, the midpoint output held flat from InMin to InMax, and the
                        // other output at InMax+15 and InMax+20.
                        if (!Reset.InvertBump)
                        {
                            graphData.Add(new ChartData { Value = Reset.OutMax, TimeLine = Reset.InMin - 20 });
                            graphData.Add(new ChartData { Value = Reset.OutMax, TimeLine = Reset.InMin - 15 });

                            graphData.Add(new ChartData { Value = ((Reset.OutMax - Reset.OutMin) * .5) + Reset.OutMin, TimeLine = Reset.InMin });
                            graphData.Add(new ChartData { Value = ((Reset.OutMax - Reset.OutMin) * .5) + Reset.OutMin, TimeLine = Reset.InMax });

                            graphData.Add(new ChartData { Value = Reset.OutMin, TimeLine = Reset.InMax + 15 });
                            graphData.Add(new ChartData { Value = Reset.OutMin, TimeLine = Reset.InMax + 20 });
                        }
                        else
                        {
                            graphData.Add(new ChartData { Value = Reset.OutMin, TimeLine = Reset.InMin - 20 });
                            graphData.Add(new ChartData { Value = Reset.OutMin, TimeLine = Reset.InMin - 15 });

                            graphData.Add(new ChartData { Value = ((Reset.OutMax - Reset.OutMin) * .5) + Reset.OutMin, TimeLine = Reset.InMin });
                            graphData.Add(new ChartData { Value = ((Reset.OutMax - Reset.OutMin) * .5) + Reset.OutMin, TimeLine = Reset.InMax });

                            graphData.Add(new ChartData { Value = Reset.OutMax, TimeLine = Reset.InMax + 15 });
                            graphData.Add(new ChartData { Value = Reset.OutMax, TimeLine = Reset.InMax + 20 });
                        }
                    

                    }

                }
                else
                {
                    // With no reset there is no curve, only a single point at TimeLine 0.
                    graphData.Add(new ChartData { Value = UseMaxAsDefault ? Reset.OutMax : Reset.OutMin, TimeLine = 0 });
                }


            }
            catch
            {
            }

            // Cleared after the try block, so a failed redraw still lets the next update queue a
            // new one.
            updating = false;

        }
        #endregion

        #region Outgoing communication to the control
        /// <summary>
        /// Pending 500 ms write-back; ResetWasUpdated replaces it on every update raised by the
        /// reset object.
        /// </summary>
        private cTimeOut sendTimer;
        bool updating = false;
        #endregion

        #region incomming communications from the control
        /// <summary>
        /// This method will be called when the sendTimer has expired...
        /// this method will attempt to write the reset to the controller device
        /// </summary>
        private void SendValue()
        {
            // Reuses the unload handler so that a timed write and an unload send the same value.
            UserControl_Unloaded(null, null);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Does nothing until both a device and a reset exist; otherwise it writes the reset's
            // string form under the reset name.
            if ((_q1Device == null) || (Reset == null))
                return;
            _q1Device.SetVariableValue(_resetName, Reset.ToString());
        }
        
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only fetches the active device when none was set; assigning it through the q1Device
            // setter may build the reset.
            if (_q1Device == null)
            {
                q1Device = new cCommon().GetActiveQ1Device(this);
            }

            
        }

        #endregion
    
    }

    /// <summary>
    /// Observable collection, so the chart series bound to it redraws on each Clear and Add made by
    /// UpdateGraph.
    /// </summary>
    public class ChartCollection : ObservableCollection<ChartData>
    {
        

    }

}
