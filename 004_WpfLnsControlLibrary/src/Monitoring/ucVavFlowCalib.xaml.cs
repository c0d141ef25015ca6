/*
 * Runs a WPF panel that reads a device's airflow and damper values, shows them live, and writes
 * calibration settings back to it. The constructor wires two timers: on each tick BoxFlowTimer
 * calls RefreshVars, which moves onto the UI thread to read values through the value updater and
 * refresh labels and chart points, while FlowProfileTimer rebuilds the flow-profile plot after
 * stepper edits. initialize must run before any handler, since all of them use valueUpdater.
 * DeterminMode then picks the VAV or VVT layout, and the layout switch chains two height
 * animations whose end schedules RefreshConfigs to load device settings into the controls.
 */
using WELVOBEX;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.CustomControls;
using DevComponents.WpfDock;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.Monitoring
{
    /// <summary>
    /// Interaction logic for ucVavFlowCalib.xaml
    /// </summary>
    public partial class ucVavFlowCalib : UserControl
    {
        public string ID = "VAVCal";
        public string DisplayName = "VAV Calibration";

        /// <summary>
        /// Stays null until initialize runs, and UserControl_Loaded checks it so initialization
        /// only starts while it is still null.
        /// </summary>
        public cQ1Device device;
        private cVavFlowCalibrationValueUpdateder valueUpdater;

        /// <summary>
        /// BoxFlow, EffectiveFlowSetpoint, BoxPressure and DamperPos hold the last values read by
        /// RefreshVariables. When the damper reading is the error flag, only DamperPos changes and
        /// the others keep their previous values.
        /// </summary>
        public Int32 BoxFlow;
        public Int32 EffectiveFlowSetpoint;
        public double BoxPressure;
        public double DamperPos;
        private Int32 _nmf;
        /// <summary>
        /// The setter also writes the nomFlow label, so it has to be set on the UI thread.
        /// </summary>
        public Int32 NominalFlow
        {
            get { return _nmf; }
            set
            {
                _nmf = value;
                nomFlow.Content = value + " " + UNIT_SYMBOL.AIR_FLOW.ToString();
            }
        }
        /// <summary>
        /// Holds the duct inlet temperature with its unit symbol already appended, ready for the
        /// VVT label.
        /// </summary>
        private string DucIntTemp;

        /// <summary>
        /// Also receives this control's Loaded and Unloaded events through
        /// UserControl_LoadUnloadHandler, wired in the constructor.
        /// </summary>
        private cAutoUploadTimer BoxFlowTimer = new cAutoUploadTimer();
        /// <summary>
        /// Built in the constructor with this control's Dispatcher. ss_UpdatedEvent restarts it, so
        /// a run of stepper edits leads to one rebuild of the flow profile.
        /// </summary>
        private cAutoDownloadTimer FlowProfileTimer;

        /// <summary>
        /// Both animations shrink a panel's height to 0. Their Completed handlers open the other
        /// panel, so one layout always closes before the other opens.
        /// </summary>
        private DoubleAnimation closeVVT = new DoubleAnimation();
        private DoubleAnimation closeVAV = new DoubleAnimation();

        /// <summary>
        /// These three collections come from VavRoot's XAML resources rather than being created
        /// here. Code indexes them directly, so they must keep the layout their constructors give
        /// them.
        /// </summary>
        private BoxFlowCollection _boxFlowCollection;
        private BoxFlowSetpointCollection _boxFlowSetpointCollection;
        private FlowPlotCollection _flowPlotCollection;

        /// <summary>
        /// InitializeComponent has to come first, because the following lines touch named controls
        /// and VavRoot.Resources, which exist only after it runs.
        /// </summary>
        public ucVavFlowCalib()
        {
            InitializeComponent();
            FlowProfileTimer = new cAutoDownloadTimer(this.Dispatcher);
            this.Loaded += BoxFlowTimer.UserControl_LoadUnloadHandler;
            this.Unloaded += BoxFlowTimer.UserControl_LoadUnloadHandler;
            BoxFlowTimer.IsEnabled = true;
            BoxFlowTimer.TickEventHandler = RefreshVars;
            FlowProfileTimer.TickEventHandler = MakeAndUploadTheFlowProfile;
            bypFlowStepper.EngUnits = minFlowStepper.EngUnits = heatFlowStepper.EngUnits = maxFlowStepper.EngUnits = UNIT_SYMBOL.AIR_FLOW.ToString();
            areaStepper.EngUnits = UNIT_SYMBOL.AREA.ToString();
            // Sets the first cap on the four flow steppers. MakeAndUploadTheFlowProfile later
            // replaces it with the maximum-flow stepper's value.
            UpdateMaximums(17313);
            // The keys must match the XAML resource keys; with 'as', a missing or mistyped
            // resource leaves the field null.
            _boxFlowCollection = VavRoot.Resources["boxFLowCol"] as BoxFlowCollection;
            _boxFlowSetpointCollection = VavRoot.Resources["boxFLowSetpointCol"] as BoxFlowSetpointCollection;
            _flowPlotCollection = VavRoot.Resources["boxFlowPlot"] as FlowPlotCollection;
            closeVAV.Completed += OpenVVT;
            closeVVT.Completed += OpenVAV;
            closeVAV.To = closeVVT.To = 0;
            closeVAV.Duration = TimeSpan.FromSeconds(1);
            closeVVT.Duration = TimeSpan.FromSeconds(0.75);
        }
        /// <summary>
        /// Runs initialize only when no device is attached yet and the parent DockWindow is the
        /// selected tab. It queues the call at Background priority, so higher-priority dispatcher
        /// work finishes first.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                DevComponents.WpfDock.DockWindow parent = this.Parent as DockWindow;
                if (parent != null)
                {
                    if (parent.IsSelected) // To check if it is the active tab
                    {
                        Dispatcher.BeginInvoke(new Action(delegate { initialize(); }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }
        /// <summary>
        /// valueUpdater must exist before GetAllVariables runs, because DeterminMode, passed as the
        /// callback, reads valueUpdater.IsVav.
        /// </summary>
        public void initialize()
        {
            device = new cCommon().GetActiveQ1Device(this);
            valueUpdater = new cVavFlowCalibrationValueUpdateder(ref device, "nvoBoxDamper::UCPTpidParameters");
            valueUpdater.GetAllVariables(DeterminMode);
            pidAdjustment.VariableName = "nvoBoxDamper::UCPTpidParameters";
            pidAdjustment.FormatType = cPidParameters.GAIN_FORMAT_TYPE.FLOW;
            // Setting the device as DataContext gives the XAML bindings their source.
            this.DataContext = device;
        }
        /// <summary>
        /// Collapses VavRoot over 1 s. closeVAV's Completed then runs OpenVVT.
        /// </summary>
        private void MakeVVT()
        {
            VavRoot.BeginAnimation(Control.HeightProperty, closeVAV);
        }
        /// <summary>
        /// Collapses VvtRoot over 0.75 s. closeVVT's Completed then runs OpenVAV.
        /// </summary>
        private void MakeVAV()
        {
            VvtRoot.BeginAnimation(Control.HeightProperty, closeVVT);
        }
        /// <summary>
        /// Expands the VAV panel to 550 and shows the probe and PID controls. After 1000 ms
        /// RefreshConfigs reloads settings into the now visible controls.
        /// </summary>
        private void OpenVAV(object sender, EventArgs e)
        {
            VavRoot.BeginAnimation(Control.HeightProperty, new DoubleAnimation(550, TimeSpan.FromSeconds(0.75)));
            probePanel.Visibility = pidAdjustment.Visibility = Visibility.Visible;
            new cTimeOut(1000, RefreshConfigs, this.Dispatcher);
        }
        /// <summary>
        /// Expands the VVT panel to 140 and hides the probe and PID controls, since only the VAV
        /// layout uses them.
        /// </summary>
        private void OpenVVT(object sender, EventArgs e)
        {
            VvtRoot.BeginAnimation(Control.HeightProperty, new DoubleAnimation(140, TimeSpan.FromSeconds(.5)));
            probePanel.Visibility = pidAdjustment.Visibility = Visibility.Collapsed;
            new cTimeOut(1000, RefreshConfigs, this.Dispatcher);
        }
        /// <summary>
        /// Reads the damper position first, because that reading decides whether the other values
        /// count as valid. It returns false only if reading throws, and a damper error flag still
        /// returns true.
        /// </summary>
        public Boolean RefreshVariables()
        {
            try
            {
                DamperPos = valueUpdater.nvoBoxDamper;
                if (DamperPos != ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                {
                    BoxFlow = valueUpdater.nvoBoxFlow;
                    EffectiveFlowSetpoint = valueUpdater.nvoFlowControlPt;
                    BoxPressure = valueUpdater.BoxVelPressure;
                    DucIntTemp = valueUpdater.DuctInTemp + UNIT_SYMBOL.TEMPERATURE;
                }
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// Timer ticks may come from another thread, so the read and label update are queued onto
        /// the control's Dispatcher.
        /// </summary>
        private void RefreshVars()
        {
            try
            {
                Dispatcher.InvokeAsync(new Action(delegate
                {
                    RefreshVariables();
                    MakeAndUpdateTheBoxFlow();
                }));
            }
            catch { }
        }
        /// <summary>
        /// Sets the radio button to match the device mode and starts the layout animation. Returns
        /// false if reading or setting throws.
        /// </summary>
        private Boolean DeterminMode()
        {
            try
            {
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
            catch { return false; }
        }
        /// <summary>
        /// Copies every stored setting into its control. ss_UpdatedEvent recomputes NominalFlow
        /// from the k and area just loaded, then the profile and live values are redrawn at once.
        /// If any read throws, the remaining controls keep their old values.
        /// </summary>
        private void RefreshConfigs()
        {
            try
            {
                flowOvr.SNVT_hvac_overid = valueUpdater.nviManOverride;
                bypFlowStepper.Value = valueUpdater.SCPTminFlowStby;
                minFlowStepper.Value = valueUpdater.SCPTminFlow;
                heatFlowStepper.Value = valueUpdater.SCPTminFlowHeat;
                maxFlowStepper.Value = valueUpdater.SCPTmaxFlow;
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
            catch { }
        }
        /// <summary>
        /// Throws for zero, a negative value or NaN, because none of these compare greater than 0.
        /// </summary>
        private void UpdateMaximums(Double val)
        {
            if (val > 0)
            {
                bypFlowStepper.MaxValue = minFlowStepper.MaxValue = 
                    heatFlowStepper.MaxValue = maxFlowStepper.MaxValue = val;
            }
            else { throw new Exception(); }
        }
        /// <summary>
        /// Picks which labels to fill from VavRoot's height: it is about 550 when VAV is open and 0
        /// when VVT is open, and mid-animation heights fall on either side of 50. A DamperPos at or
        /// above the error flag counts as unavailable.
        /// </summary>
        private void MakeAndUpdateTheBoxFlow()
        {
            if (VavRoot.Height > 50)
            {
                if (DamperPos < ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                {
                    _boxFlowCollection[0].Flow = BoxFlow;
                    _boxFlowSetpointCollection[0].Flow = EffectiveFlowSetpoint;
                    lblFlow.Content = "Current Flow: " + BoxFlow + " " + UNIT_SYMBOL.AIR_FLOW;
                    lblFlowSetpoint.Content = "Flow Setpoint: " + EffectiveFlowSetpoint + " " + UNIT_SYMBOL.AIR_FLOW;
                    lblPressure.Content = "Box Pressure: " + Math.Round(BoxPressure, 2) + " " + UNIT_SYMBOL.PRESSURE;
                    lblDamper.Content = "Damper Position: " + Math.Round(DamperPos, 1) + " " + UNIT_SYMBOL.PERCENT;
                }
                else
                {
                    lblFlow.Content = "Current Flow is Unavailable";
                    lblFlowSetpoint.Content = "Flow Setpoint is Unavailable";
                    lblPressure.Content = "Box Pressure is Unavailable";
                    lblDamper.Content = "Damper Position is Unavailable";
                    // Zeroes the fields and chart points so the chart does not keep drawing stale
                    // flows while readings are unavailable.
                    _boxFlowCollection[0].Flow = _boxFlowSetpointCollection[0].Flow = EffectiveFlowSetpoint = BoxFlow = 0;
                }
            }
            else
            {
                if (DamperPos < ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                {
                    lblDamperVVT.Content = "Damper Position: " + Math.Round(DamperPos,1) + " " + UNIT_SYMBOL.PERCENT;
                    nviDuctInTemp.Content = "Incoming Temperature: " + DucIntTemp;
                }
                else
                {
                    lblDamperVVT.Content = "Damper Position is Unavailable";
                    nviDuctInTemp.Content = "Incoming Temp is Unavailable";
                }
            }
        }
        /// <summary>
        /// Refreshes the local plot points and the box-flow points from the steppers. It does not
        /// write anything to the device.
        /// </summary>
        private void MakeAndUploadTheFlowProfile()
        {
            // The bypass, heat and minimum steppers can't be set above the current maximum flow.
            bypFlowStepper.MaxValue = heatFlowStepper.MaxValue = minFlowStepper.MaxValue = maxFlowStepper.Value;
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
                    // IncrementPoint entries begin at index 6, after the six fixed points. With 26
                    // entries and NominalFlow 2100, integer arithmetic gives (6-5)*2100/21 = 100
                    // at index 6 and 20*2100/21 = 2000 at index 25.
                    case FlowMeasurement.FLOW_INSTANCE.IncrementPoint:
                        try
                        {
                            _flowPlotCollection[i].Flow = Convert.ToInt32((i - 5) * NominalFlow / (_flowPlotCollection.Count - 5));
                        }
                        catch { _flowPlotCollection[i].Flow = 0; }
                        break;
                }
            }
            // The live flow and setpoint points use the same k and area as the profile, so all of
            // them plot on the same curve.
            _boxFlowCollection[0].Area = _boxFlowSetpointCollection[0].Area = areaStepper.Value;
            _boxFlowCollection[0].k = _boxFlowSetpointCollection[0].k = kStepper.Value;
        }
        /// <summary>
        /// Writes the k and area steppers to the device only when the chooser supplies a positive
        /// value, then stores the probe type. It sends the stepper values, which
        /// ProbeChooserUpdated has copied from the chooser.
        /// </summary>
        private void ProbChooserDownload(object sender, EventArgs e)
        {
            if (flowProbeChooser.K > 0)
            {
                Stepper_DownloadButtonClick(kStepper, null);
            }
            if (flowProbeChooser.Area > 0)
            {
                Stepper_DownloadButtonClick(areaStepper, null);
            }
            valueUpdater.BoxType = flowProbeChooser.SelectedProbe;
        }
        /// <summary>
        /// Copies only positive chooser values, so a probe with no known k or area leaves the
        /// current stepper values in place.
        /// </summary>
        private void ProbeChooserUpdated(object sender, EventArgs e)
        {
            if (flowProbeChooser.K > 0)
            {
                kStepper.Value = flowProbeChooser.K;
            }
            if (flowProbeChooser.Area > 0)
            {
                areaStepper.Value = flowProbeChooser.Area;
            }
        }
        /// <summary>
        /// Writes the mode to the device first, then starts the animation that ends in
        /// RefreshConfigs reading the settings back.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)rbVAV.IsChecked)
            {
                valueUpdater.IsVav = true;
                MakeVAV();
            }
            else if ((bool)rbVVT.IsChecked)
            {
                valueUpdater.IsVav = false;
                MakeVVT();
            }
        }
        private void flowOvr_ValueUpdated(object sender, EventArgs e)
        {
            valueUpdater.nviManOverride = flowOvr.SNVT_hvac_overid;
        }
        /// <summary>
        /// Recomputes nominal flow as area * 4005 * sqrt(1/k), or 0 when k is not positive. For
        /// area 0.5 and k 4 this gives 0.5*4005*0.5 = 1001.25, which Convert.ToInt32 rounds to
        /// 1001. Every stepper update restarts the profile timer.
        /// </summary>
        private void ss_UpdatedEvent(object sender, EventArgs e)
        {
            if ((sender as ucSuperStepper).Name == "kStepper" || (sender as ucSuperStepper).Name == "areaStepper")
            {
                NominalFlow = kStepper.Value > 0 ? Convert.ToInt32((areaStepper.Value * 4005 * Math.Sqrt(1 / kStepper.Value))) : 0;
            }
            FlowProfileTimer.Restart();
        }
        /// <summary>
        /// Picks the setting by the sender's XAML Name, so renaming a stepper breaks its download.
        /// Flow and strength values go through Convert.ToInt32, which rounds halves to the even
        /// integer.
        /// </summary>
        private void Stepper_DownloadButtonClick(object sender, EventArgs e)
        {
            if ((sender as ucSuperStepper).Name == "kStepper")
            {
                valueUpdater.SCPTgainVAV = kStepper.Value;
            }
            else if ((sender as ucSuperStepper).Name == "areaStepper")
            {
                valueUpdater.SCPTductArea = areaStepper.Value;
            }
            else if ((sender as ucSuperStepper).Name == "minFlowStepper")
            {
                valueUpdater.SCPTminFlow = Convert.ToInt32(minFlowStepper.Value);
            }
            else if ((sender as ucSuperStepper).Name == "heatFlowStepper")
            {
                valueUpdater.SCPTminFlowHeat = Convert.ToInt32(heatFlowStepper.Value);
            }
            else if ((sender as ucSuperStepper).Name == "bypFlowStepper")
            {
                valueUpdater.SCPTminFlowStby = Convert.ToInt32(bypFlowStepper.Value);
            }
            else if ((sender as ucSuperStepper).Name == "maxFlowStepper")
            {
                valueUpdater.SCPTmaxFlow = Convert.ToInt32(maxFlowStepper.Value);
            }
            else if ((sender as ucSuperStepper).Name == "heatStrengthStepper")
            {
                valueUpdater.HeatStrength = Convert.ToInt32(heatStrengthStepper.Value);
            }
            else if ((sender as ucSuperStepper).Name == "coolStrengthStepper")
            {
                valueUpdater.CoolStrength = Convert.ToInt32(coolStrengthStepper.Value);
            }
            else if ((sender as ucSuperStepper).Name == "maxDmprStepper" || (sender as ucSuperStepper).Name == "minDmperStepper")
            {
                valueUpdater._pid.Minimum = minDmperStepper.Value;
                valueUpdater._pid.Maximum = maxDmprStepper.Value;
                valueUpdater.SetPid();
                pidAdjustment.Reload();
            }
        }
        private void update_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Seeds the calculator with the device's duct area and the latest pressure and flow
        /// readings. On save, KCloseEvent applies the result.
        /// </summary>
        private void ucKCalulator_Click(object sender, RoutedEventArgs e)
        {
            ucKfactorCalc calc = new ucKfactorCalc();
            calc.Initialize(false, valueUpdater.SCPTductArea, BoxPressure, BoxFlow);
            calc.SaveAndCloseClicked += KCloseEvent;
            new cNewWindow().NewModalWindow(this, calc, "K Factor Calculator");
        }
        private void ucAreaCalulator_Click(object sender, RoutedEventArgs e)
        {
            ucDuctAreaCalc calc = new ucDuctAreaCalc();
            calc.Initialize(false);
            calc.SaveAndCloseClicked += DuctSizeCloseEvent;
            new cNewWindow().NewModalWindow(this, calc, "Duct Size Calculator");
        }
        /// <summary>
        /// Runs the same steps as a user edit: set the stepper, recompute nominal flow and restart
        /// the profile timer, then write the value to the device.
        /// </summary>
        private void DuctSizeCloseEvent(object sender, EventArgs e)
        {
            areaStepper.Value = (e as ucDuctAreaCalcEventArgs).Value;
            ss_UpdatedEvent(areaStepper, null);
            Stepper_DownloadButtonClick(areaStepper, null);
        }
        private void KCloseEvent(object sender, EventArgs e)
        {
            kStepper.Value = (e as ucKCalcEventArgs).Value;
            ss_UpdatedEvent(kStepper, null);
            Stepper_DownloadButtonClick(kStepper, null);
        }
        private void pidAdjustment_DownloadValue(object sender, EventArgs e)
        {
            valueUpdater.SetPid();
        }
        private void calibrateBtn_Click(object sender, RoutedEventArgs e)
        {
            valueUpdater.CalibratePressureSensor();
        }
        private void avgFlow_Click(object sender, EventArgs e)
        {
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
    }
    /// <summary>
    /// Holds six fixed points (Zero, Bypass, Minimum, Heat, Maximum, Nominal) followed by 20
    /// increment points. MakeAndUploadTheFlowProfile relies on this order for its index arithmetic.
    /// The Zero entry matches no case there, so its flow stays 0.
    /// </summary>
    public class FlowPlotCollection : ObservableCollection<FlowMeasurement> 
    { 
        public FlowPlotCollection() 
        {
            this.Add(new FlowMeasurement() { Type=FlowMeasurement.FLOW_INSTANCE.Zero, Area=0, Flow = 0, k=0});
            this.Add(new FlowMeasurement() { Type = FlowMeasurement.FLOW_INSTANCE.Bypass, Area = 0, Flow = 0, k = 0 });
            this.Add(new FlowMeasurement() { Type = FlowMeasurement.FLOW_INSTANCE.Minimum, Area = 0, Flow = 0, k = 0 });
            this.Add(new FlowMeasurement() { Type = FlowMeasurement.FLOW_INSTANCE.Heat, Area = 0, Flow = 0, k = 0 });
            this.Add(new FlowMeasurement() { Type = FlowMeasurement.FLOW_INSTANCE.Maximum, Area = 0, Flow = 0, k = 0 });
            this.Add(new FlowMeasurement() { Type = FlowMeasurement.FLOW_INSTANCE.Nominal, Area = 0, Flow = 0, k = 0 });
            for (int i = 0; i < 20; i++) { this.Add(new FlowMeasurement() { Type = FlowMeasurement.FLOW_INSTANCE.IncrementPoint, Area = 0, Flow = 0, k = 0 }); }
        }
    }
    /// <summary>
    /// Holds exactly one entry, which the control reaches as index 0 for the measured flow point.
    /// </summary>
    public class BoxFlowCollection : ObservableCollection<FlowMeasurement>
    {
        public BoxFlowCollection()
        {
            this.Add(new FlowMeasurement() { Type = FlowMeasurement.FLOW_INSTANCE.AcutalFlow, Area = 0, Flow = 0, k = 0 });
        }
    }
    /// <summary>
    /// Holds exactly one entry, reached as index 0 for the effective flow setpoint point.
    /// </summary>
    public class BoxFlowSetpointCollection : ObservableCollection<FlowMeasurement>
    {
        public BoxFlowSetpointCollection()
        {
            this.Add(new FlowMeasurement(){ Type = FlowMeasurement.FLOW_INSTANCE.FlowSetpoint, Area = 0, Flow = 0, k = 0 });
        }
    }
}
