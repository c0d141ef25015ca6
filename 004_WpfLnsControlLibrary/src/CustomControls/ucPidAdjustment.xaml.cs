/*
 * A user control that shows a PID parameter grid for one device variable, together with an
 * open/close button and a range slider. SetUpdater builds a PidV2Updater once both a device and a
 * variable name are known, and makes it the grid's DataContext. The device is looked up after load
 * at application-idle priority. The name comes from VarName or from the VariableName dependency
 * property. PidV2Updater parses the device variable on every get and writes the full parameter set
 * back on every set. Reload makes the bindings re-read it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucPidAdjustment.xaml
    /// </summary>
    public partial class ucPidAdjustment : UserControl
    {
        /// <summary>
        /// Stays null until the deferred lookup in the Loaded handler assigns it through the
        /// write-only device property.
        /// </summary>
        WELVOBEX.cQ1Device dev;
        #region DP Controls
        public static readonly System.Windows.DependencyProperty GainLabellProperty = System.Windows.DependencyProperty.Register("GainLabel", typeof(string), typeof(ucPidAdjustment), new System.Windows.UIPropertyMetadata(string.Empty));
        public static readonly System.Windows.DependencyProperty RangeSliderLabelProperty = System.Windows.DependencyProperty.Register("RangeSliderLabel", typeof(string), typeof(ucPidAdjustment), new System.Windows.UIPropertyMetadata(string.Empty));

        public static readonly System.Windows.DependencyProperty LabelProperty = System.Windows.DependencyProperty.Register("Label", typeof(string), typeof(ucPidAdjustment), new System.Windows.UIPropertyMetadata(string.Empty));

        /// <summary>
        /// A change to a non-empty string triggers SetUpdater through the callback.
        /// </summary>
        public static readonly System.Windows.DependencyProperty VariableNameProperty =
            System.Windows.DependencyProperty.Register("VariableName", typeof(string), typeof(ucPidAdjustment), new System.Windows.UIPropertyMetadata(string.Empty, new System.Windows.PropertyChangedCallback(VariableNameChangedCallBack)));
        /// <summary>
        /// Set only through VarName. SetUpdater prefers it over VariableName.
        /// </summary>
        string _VariableName;

        public string VariableName
        {
            get { return (string)GetValue(VariableNameProperty); }
            set { SetValue(VariableNameProperty, value); }
        }

        /// <summary>
        /// Sets the variable when the dependency property changes
        /// This will build the datacontext with the updater
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="args">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void VariableNameChangedCallBack(System.Windows.DependencyObject instance, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            ucPidAdjustment tb = (ucPidAdjustment)instance;
            try
            {
                // Null, empty or non-string values are ignored, so clearing the name keeps the
                // current updater and DataContext.
                if ((args.NewValue is string) && !string.IsNullOrEmpty(args.NewValue as string))
                {
                    tb.SetUpdater();
                }
            }
            catch { }
        }


        /// <summary>
        /// Copied to the slider only once, in the Loaded handler, so later changes do not reach the
        /// slider.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MinimumValueProperty = System.Windows.DependencyProperty.Register("MinimumValue", typeof(double), typeof(ucPidAdjustment), new System.Windows.UIPropertyMetadata(0d));
        public double MinimumValue
        {
            get { return (double)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }
        #endregion
        
        #region eMotion Transition
        /// <summary> This DependencyProperty manages the visibility transition of the control. When it is set to Visible or Collapsed
        /// it passes the value to the open button and collapses the PID grid </summary>
        public static readonly System.Windows.DependencyProperty VisibilityTransitionProperty = System.Windows.DependencyProperty.Register("VisibilityTransition", typeof(System.Windows.Visibility), typeof(ucPidAdjustment), new System.Windows.FrameworkPropertyMetadata(
                new System.Windows.PropertyChangedCallback(ValuePropertyCallback5)));
        public System.Windows.Visibility VisibilityTransition
        {
            get { return (System.Windows.Visibility)GetValue(VisibilityTransitionProperty); }
            set { SetValue(VisibilityTransitionProperty, value); }
        }
        /// <summary>
        /// Only Visible and Collapsed are forwarded, and Hidden is ignored. Both forwarded values
        /// end in Transition, which always collapses the grid.
        /// </summary>
        private static void ValuePropertyCallback5(System.Windows.DependencyObject controlInstance, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            ucPidAdjustment tc = (ucPidAdjustment)controlInstance;
            if (args.NewValue is System.Windows.Visibility)
            {
                try
                {
                    if (((System.Windows.Visibility)args.NewValue) == System.Windows.Visibility.Visible)
                    {
                        tc.Transition(System.Windows.Visibility.Visible);
                    }
                    else if (((System.Windows.Visibility)args.NewValue) == System.Windows.Visibility.Collapsed)
                    {
                        tc.Transition(System.Windows.Visibility.Collapsed);
                    }
                }
                catch { }
            }
        }
       
        #endregion
        public ucPidAdjustment()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty Label leaves the button's own label untouched.
            if(!string.IsNullOrEmpty(Label))
                visButton.Label = Label;
            rangeSlider.Label = RangeSliderLabel;
            // The lookup is queued at ApplicationIdle, so it runs after this handler returns and
            // after loading settles. Assigning the result then builds the updater.
            if (dev == null)
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

            rangeSlider.MinValue = MinimumValue;
            rangeSlider.ShrinkButtonSpace = p.ShrinkButtonSpace = i.ShrinkButtonSpace = d.ShrinkButtonSpace = t.ShrinkButtonSpace = visButton.ShrinkButtonSpace = ShrinkButtonSpace;

        }

        /// <summary>
        /// Write-only. Storing a device immediately attempts to build the updater.
        /// </summary>
        private WELVOBEX.cQ1Device device
        {
            set
            {
                dev = value;
                SetUpdater();
            }
        }
        /// <summary>
        /// Plain CLR property, read only in the Loaded handler.
        /// </summary>
        public bool ShrinkButtonSpace { get; set; }
        public string GainLabel
        {

            get { return (string)GetValue(GainLabellProperty); }
            set
            {
                SetValue(GainLabellProperty, value);
            }
        }

        public string RangeSliderLabel
        {

            get { return (string)GetValue(RangeSliderLabelProperty); }
            // The setter also pushes the text to the slider. WPF bindings call SetValue directly
            // and skip this wrapper, so a bound value reaches the slider only through the Loaded
            // handler.
            set { SetValue(RangeSliderLabelProperty, value); rangeSlider.Label = value; }
        }
        public string Label
        {

            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); visButton.Label = value;
            }
        }
        public string VarName { set { _VariableName = value; SetUpdater(); } }
        PidV2Updater updater;
        WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE _FormatType = WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE.NULL;
        /// <summary>
        /// Changing the format rebuilds the updater, because SetUpdater compares the format.
        /// </summary>
        public WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE FormatType { get { return _FormatType; } set { _FormatType = value; SetUpdater(); } }
        /// <summary>
        /// Sets the updater.
        /// </summary>
        private void SetUpdater()
        {
            // If VarName set "a" and VariableName is "b", "a" is used. "b" is used only while
            // VarName's value is null or empty.
            string inVar = _VariableName;
            if (string.IsNullOrEmpty(inVar) && !string.IsNullOrEmpty(VariableName))
                inVar = VariableName;
            if ((dev != null) && (inVar != null))
            {
                // A new updater is created only when the name or the format differs. Repeated
                // calls, such as one from each button click, therefore keep the same updater and
                // bindings.
                if (updater == null || updater.varName != inVar || updater.f != _FormatType)
                {
                    updater = new PidV2Updater(dev, inVar,_FormatType);
                    pidGrid.DataContext = updater;
                }
            }
        }

        public void Reload()
        {
            // Updates the existing updater's format in place, without rebuilding it, and then
            // re-notifies. An updater must already have been built by SetUpdater.
            updater.f = _FormatType;
            updater.Reload();
        }
        void Transition(Visibility toWhat)
        {
            visButton.VisibilityTransition = toWhat;
            Collapse();
        }
        public event EventHandler OpenButtonClicked;
        void visButton_Click(object sender, EventArgs e)
        {
            // The animation's return value picks the button text: true shows "Close" and false
            // shows "Open".
            if (new WELVOBEX.cAnimateContainer().ContainerDoubleAnimation(pidGrid))
            {
                (sender as ucDataPointControlButtonOnly).ButtonContent = "Close";
            }
            else
            {
                (sender as ucDataPointControlButtonOnly).ButtonContent = "Open";
            }
            // Raised with a null sender and null args after every toggle.
            if (OpenButtonClicked != null)
                OpenButtonClicked(null, null);
            // Gives another chance to build the updater if the device or name arrived late.
            SetUpdater();
        }

        /// <summary>
        /// Forces the close action instead of toggling. It sets the matching text and raises the
        /// same event.
        /// </summary>
        public void Collapse()
        {
            new WELVOBEX.cAnimateContainer().ContainerDoubleAnimation(pidGrid, WELVOBEX.cAnimateContainer.ACTION.CLOSE);
            visButton.ButtonContent = "Open";
            if (OpenButtonClicked != null)
                OpenButtonClicked(null, null);
        }
        /// <summary>
        /// Forces the open action, the mirror of Collapse.
        /// </summary>
        public void Expand()
        {
            new WELVOBEX.cAnimateContainer().ContainerDoubleAnimation(pidGrid, WELVOBEX.cAnimateContainer.ACTION.OPEN);
            visButton.ButtonContent = "Close";
            if (OpenButtonClicked != null)
                OpenButtonClicked(null, null);
        }
    }

    /// <summary>
    /// Binding source for the PID grid. It caches nothing: each getter fetches and parses the
    /// device variable, and each setter writes every parameter back.
    /// </summary>
    public class PidV2Updater : System.ComponentModel.INotifyPropertyChanged
    {
        WELVOBEX.cQ1Device device;
        public string varName;
        /// <summary>
        /// Passed to the parameter parser on every read of Pid.
        /// </summary>
        public WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE f;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notifies eight properties. Time is not among them, so a binding to Time is not refreshed
        /// here.
        /// </summary>
        public void Reload()
        {
            OnPropertyChange("PLabel");
            OnPropertyChange("ILabel");
            OnPropertyChange("DLabel");
            OnPropertyChange("Pgain");
            OnPropertyChange("Igain");
            OnPropertyChange("Dgain");
            OnPropertyChange("Minimum");
            OnPropertyChange("Maximum");
        }

        public PidV2Updater(WELVOBEX.cQ1Device d, string who, WELVOBEX.cPidParameters.GAIN_FORMAT_TYPE format)
        {
            device = d;
            varName = who;
            f = format;
        }

        public WELVOBEX.cPidParameters Pid
        {
            // The variable's value is parsed with the current format field, so a changed format
            // affects the next read.
            get { return new WELVOBEX.cPidParameters(device.GetVariableValue(varName),f); }
            set { device.SetVariableValue(varName, value.ToString());}
        }
        public string PLabel { get { return Pid.PLabel; } }
        public string ILabel { get { return Pid.ILabel; } }
        public string DLabel { get { return Pid.DLabel; } }
        /// <summary>
        /// For example, setting Pgain to 2 reads the current parameters, replaces Pgain and writes
        /// all of them back, so the other gains keep the values just read.
        /// </summary>
        public double Pgain { get { return Pid.Pgain; } set { WELVOBEX.cPidParameters p = Pid; p.Pgain = value; Pid = p; } }
        public double Igain { get { return Pid.Igain; } set { WELVOBEX.cPidParameters p = Pid; p.Igain = value; Pid = p; } }
        public double Dgain { get { return Pid.Dgain; } set { WELVOBEX.cPidParameters p = Pid; p.Dgain = value; Pid = p; } }
        public double Time { get { return Pid.Time; } set { WELVOBEX.cPidParameters p = Pid; p.Time = value; Pid = p; } }
        public double Minimum { get { return Pid.Minimum; } set { WELVOBEX.cPidParameters p = Pid; p.Minimum = value; Pid = p; } }
        public double Maximum { get { return Pid.Maximum; } set { WELVOBEX.cPidParameters p = Pid; p.Maximum = value; Pid = p; } }

    }
}
