/*
 * Drives a calibration panel for a Q1 device's airflow box, which shows either a VAV layout with
 * flow chart, probe and PID controls or a smaller VVT layout with damper position and inlet
 * temperature. Once the hosting dock tab is selected, initialize binds a value updater to the
 * device and passes it DeterminMode to pick the layout. Switching modes collapses one grid by
 * animation and, when that ends, opens the other and reloads the configuration steppers. A polling
 * timer copies live readings into fields and labels, stepper edits rebuild the chart profile
 * through a second timer, and download buttons write single values back through the updater.
 */
using System;
using System.Drawing;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls;
using System.Windows;
using WpfLnsControlLibrary.Timers;
using static WpfLnsControlLibrary.CustomControls.ucVavFlowProbeChooser;
using WELVOBEX;
using DevComponents.WpfDock;
using WpfLnsControlLibrary.CustomControls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace WpfLnsControlLibrary.Monitoring
{
    //###################################################################################################################
    //###################################################################################################################
    public partial class ucVavFlowCalibV2 : UserControl
    {
        #region VARIABLES...
        /// <summary>
        /// UserControl_Loaded initializes only while this is null, so later loads do not rebuild
        /// the updater.
        /// </summary>
        public cQ1Device device;
        cVavFlowCalibrationValueUpdateder valueUpdater;
        /// <summary>
        /// Latest live readings, copied from valueUpdater by RefreshVariables and drawn by
        /// MakeAndUpdateTheBoxFlow; DamperPos also decides whether the others are valid.
        /// </summary>
        public int BoxFlow = 0;
        public int EffectiveFlowSetpoint = 0;
        public double BoxPressure = 0;
        public double DamperPos = 0;
        int _nmf = 0;
        /// <summary>
        /// Setting it also rewrites the nomFlow label, so assign the property rather than _nmf to
        /// keep the display in step; the profile uses it for the Nominal and IncrementPoint
        /// entries.
        /// </summary>
        public int NominalFlow
        {
            get { return _nmf; }
            set
            {
                _nmf = value;
                nomFlow.Content = value.ToString() + " " + UNIT_SYMBOL.AIR_FLOW;
            }
        }
        /// <summary>
        /// Inlet temperature already formatted with its unit symbol, shown only in the VVT layout.
        /// </summary>
        string DucIntTemp = "";
        /// <summary>
        /// Polls live values: enabled in the constructor, ticks into RefreshVars, and receives the
        /// control's Loaded and Unloaded events through its own handler.
        /// </summary>
        cAutoUploadTimer BoxFlowTimer = new cAutoUploadTimer();
        /// <summary>
        /// Its tick rebuilds the chart profile and ss_UpdatedEvent restarts it on each stepper
        /// edit; it is built in the constructor with this control's dispatcher.
        /// </summary>
        cAutoDownloadTimer FlowProfileTimer;
        /// <summary>
        /// Chart data taken from VavRoot's resources; index 0 of the first two holds the single
        /// live flow point and setpoint point.
        /// </summary>
        BoxFlowCollection _boxFlowCollection;
        BoxFlowSetpointCollection _boxFlowSetpointCollection;
        FlowPlotCollection _flowPlotCollection;
        /// <summary>
        /// Height animations that collapse a layout grid to zero; their Completed handlers open the
        /// other grid, so each mode switch is a close-then-open chain.
        /// </summary>
        DoubleAnimation closeVVT = new DoubleAnimation();
        DoubleAnimation closeVAV = new DoubleAnimation();
        public string ID = "VAVCal";
        public string DisplayName = "VAV Calibration";
        #endregion

        #region INIT FUNCTIONS...

        public ucVavFlowCalibV2()
        {
            this.InitializeComponent();
            
            FlowProfileTimer = new cAutoDownloadTimer(this.Dispatcher);

            this.Loaded += new RoutedEventHandler(BoxFlowTimer.UserControl_LoadUnloadHandler);
            this.Unloaded += new RoutedEventHandler(BoxFlowTimer.UserControl_LoadUnloadHandler);

            BoxFlowTimer.IsEnabled = true;
            BoxFlowTimer.TickEventHandler = RefreshVars;
            FlowProfileTimer.TickEventHandler = MakeAndUploadTheFlowProfile;

            // Every flow stepper shares the air-flow unit; the area stepper uses the area unit.
            bypFlowStepper.EngUnits = minFlowStepper.EngUnits = maxHeatFlowStepper.EngUnits = heatFlowStepper.EngUnits = maxFlowStepper.EngUnits= UNIT_SYMBOL.AIR_FLOW.ToString();
            areaStepper.EngUnits = UNIT_SYMBOL.AREA.ToString();
            
            // Starting ceiling for every flow stepper; MakeAndUploadTheFlowProfile later caps
            // bypass, minimum and heat flow at the maximum-flow value.
            UpdateMaximums(17313);

            // These keys must name resources of these types in VavRoot, because the as casts give
            // null otherwise and the chart updates index into these fields.
            _boxFlowCollection = VavRoot.Resources["boxFLowCol"] as BoxFlowCollection;
            _boxFlowSetpointCollection = VavRoot.Resources["boxFLowSetpointCol"] as BoxFlowSetpointCollection;
            _flowPlotCollection = VavRoot.Resources["boxFlowPlot"] as FlowPlotCollection;


            // Closing VAV opens VVT and closing VVT opens VAV; both end at height 0, taking 1 s
            // and 0.75 s.
            closeVAV.Completed += OpenVVT;
            closeVVT.Completed += OpenVAV;
            closeVVT.To = closeVAV.To = 0;
            closeVAV.Duration = TimeSpan.FromSeconds(1);
            closeVVT.Duration = TimeSpan.FromSeconds(.75);
            
        }

        #region INIT..........................................................
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Initializes only when no device is bound yet and the control sits directly in a
            // selected DockWindow; otherwise this load does nothing.
            if (device == null)
            {
                DockWindow dock = this.Parent as DockWindow;
                if (dock != null)
                {
                    if (dock.IsSelected)
                    {
                        // Deferred at Background priority, so initialization runs after the work
                        // already queued on the dispatcher at higher priority.
                        this.Dispatcher.BeginInvoke(new Action(()=> {
                            initialize();
                        }), System.Windows.Threading.DispatcherPriority.Background); 
                    }
                }
            }
        }

        public void initialize()
        {
            // The updater receives the device by ref and the PID parameter variable name, and
            // pidAdjustment is given the same name so both address one variable.
            device = (new cCommon()).GetActiveQ1Device(this);
            this.valueUpdater = new cVavFlowCalibrationValueUpdateder(ref device, "nvoBoxDamper::UCPTpidParameters2");
            // DeterminMode is passed as a delegate, so the radio selection and first layout switch
            // come from the updater's read.
            valueUpdater.GetAllVariables(DeterminMode);
            pidAdjustment.VariableName = "nvoBoxDamper::UCPTpidParameters2";
            pidAdjustment.FormatType = cPidParameters.GAIN_FORMAT_TYPE.FLOW;
            // Binding the device as DataContext lets XAML bindings inside the control read it.
            this.DataContext = device;
        }

        private void MakeVVT()
        {
            // Only starts the collapse; OpenVVT does the rest when closeVAV completes.
            VavRoot.BeginAnimation(Grid.HeightProperty, closeVAV);
        }
        private void MakeVAV()
        {
            VvtRoot.BeginAnimation(Grid.HeightProperty, closeVVT);
        }
        private void OpenVAV(object sender, EventArgs e)
        {
            // 550 and 140 are the open heights of the VAV and VVT grids; MakeAndUpdateTheBoxFlow
            // compares VavRoot.Height with 50 to choose which labels to fill.
            VavRoot.BeginAnimation(Grid.HeightProperty, new DoubleAnimation(550, TimeSpan.FromSeconds(.75)));
            probePanel.Visibility = pidAdjustment.Visibility = Visibility.Visible;
            // RefreshConfigs is handed to cTimeOut with 1000 and this dispatcher, reloading the
            // controls while the grid opens.
            new cTimeOut(1000, RefreshConfigs, this.Dispatcher);
        }
        private void OpenVVT(object sender, EventArgs e)
        {
            VvtRoot.BeginAnimation(Grid.HeightProperty, new DoubleAnimation(140, TimeSpan.FromSeconds(.5)));
            // The probe chooser and PID panel belong to the VAV layout, so they are collapsed for
            // VVT.
            probePanel.Visibility = pidAdjustment.Visibility = Visibility.Collapsed;
            new cTimeOut(1000, RefreshConfigs, this.Dispatcher);
        }

        //############################################
        public bool RefreshVariables()
        {
                        
            try
            {               
                // The damper reading is taken first and gates the rest: if it equals the error
                // flag, flow, setpoint, pressure and temperature keep their previous values. Any
                // exception gives false.
                DamperPos = valueUpdater.nvoBoxDamper;
                if (DamperPos != ERROR_DISPLAY.ERROR_FLAG_NUMBER)
                {
                    BoxFlow = valueUpdater.nvoBoxFlow;
                    EffectiveFlowSetpoint = valueUpdater.nvoFlowControlPt;
                    BoxPressure = valueUpdater.BoxVelPressure;
                    DucIntTemp = valueUpdater.DuctInTemp + UNIT_SYMBOL.TEMPERATURE;
                }

                
                return true;
            }
            catch
            {
                return false;
            }

            
        }//+++++++++++++++

        private void RefreshVars()
        {
            try
            {
                // Reading and redrawing are queued together on the dispatcher, so labels and chart
                // collections change on the control's thread and the redraw sees the values just
                // read.
                this.Dispatcher.InvokeAsync(()=> {
                    RefreshVariables();
                    MakeAndUpdateTheBoxFlow();
                });
            }
            catch
            {
                //nothing
            }
        }

        private bool DeterminMode()
        {

            try
            {
                // The radio button is set in code and the layout switched directly, because
                // setting IsChecked does not raise the Click that RadioButton_Click handles.
                if (valueUpdater.IsVav)
                {
                    
                    rbVAV.IsChecked = true;
                    MakeVAV();
                }
                else
                {
                    rbVVT.IsChecked = true;
                    MakeVVT();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void RefreshConfigs()
        {

            try
            {
                // Copies every stored setting into its control, then calls ss_UpdatedEvent with
                // kStepper to recompute NominalFlow from the loaded k and area, and rebuilds the
                // profile and live values at once so the chart matches. An exception stops the
                // copy partway and leaves the later controls unchanged.
                flowOvr.SNVT_hvac_overid = valueUpdater.nviManOverride;
                bypFlowStepper.Value = valueUpdater.SCPTminFlowStby;
                minFlowStepper.Value = valueUpdater.SCPTminFlow;
                heatFlowStepper.Value = valueUpdater.SCPTminFlowHeat;
                maxFlowStepper.Value = valueUpdater.SCPTmaxFlow;
                maxHeatFlowStepper.Value = valueUpdater.SCPTmaxFlowHeat;
                kStepper.Value = valueUpdater.SCPTgainVAV;
                areaStepper.Value = valueUpdater.SCPTductArea;
                ss_UpdatedEvent(kStepper, null);
                minDmperStepper.Value = valueUpdater._pid.Minimum;
                maxDmprStepper.Value = valueUpdater._pid.Maximum;
                flowProbeChooser.SelectedProbe = valueUpdater.BoxType;
                avgFlow.Value = valueUpdater.FlowAverage;
                invFlow.Value = valueUpdater.FlowInvert;

                heatStrengthStepper.Value = valueUpdater.HeatStrength;
                coolStrengthStepper.Value = valueUpdater.CoolStrength;
                ignore.Value = valueUpdater.IgnoreWhileAlarmed;
                flowPaticipation.Value = valueUpdater.ParticipateInDamperOffset;
                MakeAndUploadTheFlowProfile();
                RefreshVars();
            }
            catch
            {
                //nothing
            }
        }//++++++++++++++++++++++++++++++++++

        private void UpdateMaximums(double val)
        {
            // val must be positive, or a plain Exception is thrown; the constructor passes a
            // positive constant.
            if (val > 0)
            {
                bypFlowStepper.MaxValue = minFlowStepper.MaxValue = maxHeatFlowStepper.MaxValue = heatFlowStepper.MaxValue =  maxFlowStepper.MaxValue = val;
            }
            else
            {
                throw new Exception();
            }
            
        }//++++++++++++++++++++++

        private void MakeAndUpdateTheBoxFlow()
        {
            // VavRoot is collapsed to 0 in VVT mode and animated to 550 in VAV mode, so a height
            // above 50 selects the VAV labels and chart.
            if (VavRoot.Height > 50)
            {

                // Values from ERROR_FLAG_NUMBER up mean no valid reading. For display, a damper of
                // 37.46 shows as 37.5 percent and a pressure of 0.123 as 0.12.
                if (DamperPos < ERROR_DISPLAY.ERROR_FLAG_NUMBER)
                {
                    

                    _boxFlowCollection[0].Flow = BoxFlow;
                    _boxFlowSetpointCollection[0].Flow = EffectiveFlowSetpoint;

                    lblFlow.Content = "Current Flow: " + BoxFlow + " " + UNIT_SYMBOL.AIR_FLOW;
                    lblFlowSetpoint.Content = "Flow Setpoint: " + EffectiveFlowSetpoint + " " + UNIT_SYMBOL.AIR_FLOW;
                    lblPressure.Content = "Box Pressure: " + Math.Round(BoxPressure,2) + " " + UNIT_SYMBOL.PRESSURE;
                    lblDamper.Content = "Damper Position: " + Math.Round(DamperPos,1) + " " + UNIT_SYMBOL.PERCENT;
                        
                }
                else
                {
                    lblFlow.Content = "Current Flow is Unavailable";
                    lblFlowSetpoint.Content = "Flow Setpoint is Unavailable";
                    lblPressure.Content = "Box Pressure is Unavailable";
                    lblDamper.Content = "Damper Position is Unavailable";

                    // On error both chart points and both fields are zeroed, so the chart drops to
                    // zero instead of keeping the last flow.
                    _boxFlowCollection[0].Flow = _boxFlowSetpointCollection[0].Flow = EffectiveFlowSetpoint = BoxFlow = 0;
                }
            }
            else
            {
                
                // The VVT layout shows only damper position and inlet temperature; the chart
                // collections are left as they are.
                if (DamperPos < ERROR_DISPLAY.ERROR_FLAG_NUMBER)
                {
                    lblDamperVVT.Content = "Damper Position: " + Math.Round(DamperPos, 1) + " " + UNIT_SYMBOL.PERCENT;
                    nviDuctInTemp.Content = "Incoming Temperature: " + DucIntTemp;
                }
                else
                {
                    lblDamperVVT.Content = "Damper Position is Unavailable";
                    nviDuctInTemp.Content = "Incoming Temp is Unavailable";
                }
            }
        }//+++++++++++++++++++++++++

        private void MakeAndUploadTheFlowProfile()
        {
            // Bypass, heat and minimum flow are capped at the current maximum flow value;
            // maxHeatFlowStepper is not included and keeps the limit from UpdateMaximums.
            bypFlowStepper.MaxValue = heatFlowStepper.MaxValue = minFlowStepper.MaxValue = maxFlowStepper.Value;

            // Each plot point gets the current k and area, then a flow chosen by its Type; types
            // not listed keep their flow.
            for (int i = 0; i < _flowPlotCollection.Count; i++)
            {
                _flowPlotCollection[i].k = kStepper.Value;
                _flowPlotCollection[i].Area = areaStepper.Value;

                switch (_flowPlotCollection[i].Type)
                {
                    case FlowMeasurement.FLOW_INSTANCE.Bypass:
                        _flowPlotCollection[i].Flow = Convert.ToInt32(bypFlowStepper.Value);
                        break;
                    case FlowMeasurement.FLOW_INSTANCE.Minimum:
                        _flowPlotCollection[i].Flow = Convert.ToInt32(minFlowStepper.Value);
                        break;
                    case FlowMeasurement.FLOW_INSTANCE.Heat:
                        _flowPlotCollection[i].Flow = Convert.ToInt32(heatFlowStepper.Value);
                        break;
                    case FlowMeasurement.FLOW_INSTANCE.Maximum:
                        _flowPlotCollection[i].Flow = Convert.ToInt32(maxFlowStepper.Value);
                        break;
                    case FlowMeasurement.FLOW_INSTANCE.Nominal:
                        _flowPlotCollection[i].Flow = NominalFlow;
                        break;
                    case FlowMeasurement.FLOW_INSTANCE.IncrementPoint:

                        try
                        {
                            // Integer arithmetic spreads points up to nominal flow from index 5,
                            // which gets 0: with 10 entries and NominalFlow 1000, i = 7 gives 2 *
                            // 1000 / 5 = 400. With exactly 5 entries the division by zero is
                            // caught and the flow set to 0.
                            _flowPlotCollection[i].Flow = Convert.ToInt32((i - 5) * NominalFlow / (_flowPlotCollection.Count-5));
                        }
                        catch
                        {
                            _flowPlotCollection[i].Flow = 0;
                        }
                        break;
                    default:
                        break;
                }
            }

            // The live flow and setpoint points carry the same k and area as the profile. Nothing
            // here is written through valueUpdater; writes go through Stepper_DownloadButtonClick.
            _boxFlowCollection[0].Area  = _boxFlowSetpointCollection[0].Area  = areaStepper.Value; 
            _boxFlowCollection[0].k  = _boxFlowSetpointCollection[0].k  = kStepper.Value;  
        }//+++++++++++++++++++++++++++++++++++++++++++++
                
        #endregion

        
        #endregion
        //######################################################################################
        #region EVENTS.........................................................

        private void ProbChooserDownload(object sender, EventArgs e)
        {
            // Writes k and area only when the chooser offers a positive value, then the box type.
            // It sends the steppers' values, which ProbeChooserUpdated copies from the chooser.
            if(flowProbeChooser.K > 0)
            {
                Stepper_DownloadButtonClick(kStepper, null);
            }

            if (flowProbeChooser.Area > 0)
            {
                Stepper_DownloadButtonClick(areaStepper, null);
            }

            valueUpdater.BoxType = flowProbeChooser.SelectedProbe;           
        }

        private void ProbeChooserUpdated(object sender, EventArgs e)
        {
            // Non-positive chooser values leave the stepper as it is, and setting Value here sends
            // nothing to the device.
            if (flowProbeChooser.K > 0)
            {
                kStepper.Value = flowProbeChooser.K;
            }

            if (flowProbeChooser.Area > 0)
            {
                areaStepper.Value = flowProbeChooser.Area;
            }
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // A user switch stores the mode through the updater first, then runs the same layout
            // chain as DeterminMode.
            if(rbVAV.IsChecked == true)
            {
                valueUpdater.IsVav = true;
                MakeVAV();
            }
            else if (rbVVT.IsChecked == true)
            {
                valueUpdater.IsVav = false;
                MakeVVT();
            }
        }

        private void flowOvr_ValueUpdated(object sender, EventArgs e)
        {
            // Each change of the override control is written straight through the updater.
            valueUpdater.nviManOverride = flowOvr.SNVT_hvac_overid;
        }


        private void ss_UpdatedEvent(object sender, EventArgs e)
        {
            //this event is fired when the value is changed on the up down node entry
            //make the nominal flow if area or K were updated
            if(((ucSuperStepper)sender).Name == "kStepper" || ((ucSuperStepper)sender).Name == "areaStepper")
            {
                // Nominal flow from area and k: area 0.5 with k 4 gives 0.5 * 4005 * sqrt(0.25) =
                // 1001.25, stored as 1001. A k of zero or less gives 0 instead of dividing by
                // zero.
                NominalFlow = kStepper.Value > 0 ? Convert.ToInt32(areaStepper.Value * 4005 * Math.Sqrt(1/kStepper.Value)) : 0;
            }

            // Any stepper wired to this event restarts the profile timer; the chart rebuild
            // happens on its tick, not here.
            FlowProfileTimer.Restart();//reset the counter
        }

        /// <summary>
        /// this is the loser method for when each control is updated independantly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Stepper_DownloadButtonClick(object sender, EventArgs e)
        {
            // The target is picked by the sender's Name, so these strings must match the XAML
            // names, and a sender not named here changes nothing. Flow values go through
            // Convert.ToInt32, which rounds half to even: 250.5 is sent as 250, 251.5 as 252.
            if (((ucSuperStepper)sender).Name == "kStepper")
            {
                valueUpdater.SCPTgainVAV = kStepper.Value;
            }
            else if (((ucSuperStepper)sender).Name == "areaStepper")
            {
                valueUpdater.SCPTductArea = areaStepper.Value;
            }
            else if (((ucSuperStepper)sender).Name == "minFlowStepper")
            {
                valueUpdater.SCPTminFlow = Convert.ToInt32(minFlowStepper.Value);
            }
            else if (((ucSuperStepper)sender).Name == "heatFlowStepper")
            {
                valueUpdater.SCPTminFlowHeat = Convert.ToInt32(heatFlowStepper.Value);
            }
            else if (((ucSuperStepper)sender).Name == "bypFlowStepper")
            {
                valueUpdater.SCPTminFlowStby = Convert.ToInt32(bypFlowStepper.Value);
            }
            else if (((ucSuperStepper)sender).Name == "maxFlowStepper")
            {
                valueUpdater.SCPTmaxFlow = Convert.ToInt32(maxFlowStepper.Value);
            }
            else if (((ucSuperStepper)sender).Name == "heatStrengthStepper")
            {
                valueUpdater.HeatStrength = Convert.ToInt32(heatStrengthStepper.Value);
            }
            else if (((ucSuperStepper)sender).Name == "coolStrengthStepper")
            {
                valueUpdater.CoolStrength = Convert.ToInt32(coolStrengthStepper.Value);
            }
            else if (((ucSuperStepper)sender).Name == "maxHeatFlowStepper")
            {
                valueUpdater.SCPTmaxFlowHeat = Convert.ToInt32(maxHeatFlowStepper.Value);
            }
            else if (((ucSuperStepper)sender).Name == "maxDmprStepper" || ((ucSuperStepper)sender).Name == "minDmperStepper")
            {
                // Either damper stepper sends both limits together, then pushes the whole PID set
                // and reloads pidAdjustment.
                valueUpdater._pid.Minimum = minDmperStepper.Value;
                valueUpdater._pid.Maximum = maxDmprStepper.Value;
                valueUpdater.SetPid();
                pidAdjustment.Reload();
            }
        }

        private void update_Click(object sender, EventArgs e)
        {
        }

        private void ucKCalulator_Click(object sender, RoutedEventArgs e)
        {
            ucKfactorCalc kc = new ucKfactorCalc();
            // The calculator starts from the stored duct area and the last polled pressure and
            // flow; its result comes back through KCloseEvent.
            kc.Initialize(false, valueUpdater.SCPTductArea, BoxPressure, BoxFlow);
            kc.SaveAndCloseClicked += KCloseEvent;


            cNewWindow newWindow = new cNewWindow();
            newWindow.NewModalWindow(this, kc, "K Factor Calculator");
        }

        private void ucAreaCalulator_Click(object sender, RoutedEventArgs e)
        {
            ucDuctAreaCalc dc = new ucDuctAreaCalc();
            dc.Initialize(false);
            // The result comes back through DuctSizeCloseEvent.
            dc.SaveAndCloseClicked += DuctSizeCloseEvent;

            cNewWindow newWindow = new cNewWindow();
            newWindow.NewModalWindow(this, dc, "Duct Size Calculator");
        }

        private void DuctSizeCloseEvent(object sender, EventArgs e)
        {
            // Takes the calculator result, recomputes nominal flow and restarts the profile timer,
            // then writes the area through the updater; e must carry ucDuctAreaCalcEventArgs for
            // the cast.
            areaStepper.Value = ((ucDuctAreaCalcEventArgs)e).Value;
            ss_UpdatedEvent(areaStepper, null);
            Stepper_DownloadButtonClick(areaStepper, null);
        }

        private void KCloseEvent(object sender, EventArgs e)
        {
            // Same three steps as for the area; e must carry ucKCalcEventArgs for the cast.
            kStepper.Value = ((ucKCalcEventArgs)e).Value;
            ss_UpdatedEvent(kStepper, null);
            Stepper_DownloadButtonClick(kStepper, null);
        }

        private void pidAdjustment_DownloadValue(object sender, EventArgs e)
        {
            // Sends the PID parameters as the updater currently holds them.
            valueUpdater.SetPid();
        }

        private void calibrateBtn_Click(object sender, RoutedEventArgs e)
        {
            valueUpdater.CalibratePressureSensor();
        }

        private void avgFlow_Click(object sender, EventArgs e)
        {
            // Each toggle writes its value straight through the updater, with no reload of the
            // other controls.
            valueUpdater.FlowAverage = avgFlow.Value;
        }

        private void invFlow_Click(object sender, EventArgs e)
        {
            valueUpdater.FlowInvert = invFlow.Value;
        }

        private void ignore_Click(object sender, EventArgs e)
        {
            valueUpdater.IgnoreWhileAlarmed = ignore.Value;
        }

        private void flowPaticipation_Click(object sender, EventArgs e)
        {
            valueUpdater.ParticipateInDamperOffset = flowPaticipation.Value;
        }

        #endregion
    }//##################################################
}//AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA
