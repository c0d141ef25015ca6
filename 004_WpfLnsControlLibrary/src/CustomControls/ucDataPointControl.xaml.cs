using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using com.DradaDor.Lon;
using WpfLnsControlLibrary.Timers;
using WELVOBEX;


namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// <para>This is the end all grouping of WpfLnsControlLibrary.Primitives. If you want a lon point control use this</para>
    /// </summary>
    /// <include file='ComplexPrimitivesTechDocs.xml' path='CSharpDoc/DataPointControl'/>
    public partial class ucDataPointControl : UserControl
    {
        
        /// <summary>
        /// NULL means no value has been shown yet. Value then reads back as an empty string.
        /// </summary>
        private enum DisplayType
        {
            NULL = -1,
            READ_ONLY_TEXT,
            COMBOBOX,
            NUMERIC_STEPPER,
            BOOLEAN,
            ON_OFF,
            TEXT,
            ALARM,
        }
        #region ShowHide Properties

        #region ShowHide DependencyProperties
        /// <summary>
        /// Determines whether a snvt_switch value is shown as the on/off label
        /// </summary>
        public static readonly DependencyProperty TreatSnvtSwitchAsDigitalProperty = DependencyProperty.Register("TreatSnvtSwitchAsDigital", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value indicating whether a snvt_switch value is shown as the on/off label.
        /// </summary>
        public bool TreatSnvtSwitchAsDigital
        {
            get
            {
                return (bool)GetValue(TreatSnvtSwitchAsDigitalProperty);
            }
            set
            {
                SetValue(TreatSnvtSwitchAsDigitalProperty, value);
            }
        }

        /// <summary>
        /// The input heartbeat variable used by the network timing window
        /// </summary>
        public static readonly DependencyProperty InputHeartBeatVariableProperty = DependencyProperty.Register("InputHeartBeatVariable", typeof(string), typeof(ucDataPointControl), new UIPropertyMetadata(""));

        /// <summary>
        /// Gets or sets the input heartbeat variable.
        /// </summary>
        public string InputHeartBeatVariable
        {
            get
            {
                return (string)GetValue(InputHeartBeatVariableProperty);
            }
            set
            {
                SetValue(InputHeartBeatVariableProperty, value);
            }
        }

        /// <summary>
        /// The output throttle variable used by the network timing window
        /// </summary>
        public static readonly DependencyProperty OutputThrottleVariableProperty = DependencyProperty.Register("OutputThrottleVariable", typeof(string), typeof(ucDataPointControl), new UIPropertyMetadata(""));

        /// <summary>
        /// Gets or sets the output throttle variable.
        /// </summary>
        public string OutputThrottleVariable
        {
            get
            {
                return (string)GetValue(OutputThrottleVariableProperty);
            }
            set
            {
                SetValue(OutputThrottleVariableProperty, value);
            }
        }

        /// <summary>
        /// The output heartbeat variable used by the network timing window
        /// </summary>
        public static readonly DependencyProperty OutputHeartbeatVariableProperty = DependencyProperty.Register("OutputHeartbeatVariable", typeof(string), typeof(ucDataPointControl), new UIPropertyMetadata(""));

        /// <summary>
        /// Gets or sets the output heartbeat variable.
        /// </summary>
        public string OutputHeartbeatVariable
        {
            get
            {
                return (string)GetValue(OutputHeartbeatVariableProperty);
            }
            set
            {
                SetValue(OutputHeartbeatVariableProperty, value);
            }
        }

        /// <summary>
        /// Determines whether the border shows up on the dockable panel.  Used for spacing the Points when used in a table
        /// </summary>
        public static readonly DependencyProperty ShowBorderProperty = DependencyProperty.Register("ShowBorder", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(true));

        /// <summary>
        /// Gets or sets a value indicating whether the border is shown.
        /// </summary>
        public bool ShowBorder
        {
            get
            {
                return (bool)GetValue(ShowBorderProperty);
            }
            set
            {
                SetValue(ShowBorderProperty, value);
            }
        }

        /// <summary>
        /// Determines wether the control will indent (at least as much as the button area)
        /// </summary>
        public static readonly DependencyProperty IsChildProperty = DependencyProperty.Register("IsChild", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value indicating whether this control is indented as a child.
        /// </summary>
        public bool IsChild
        {
            get
            {
                return (bool)GetValue(IsChildProperty);
            }
            set
            {
                SetValue(IsChildProperty, value);
            }
        }

        /// <summary>
        /// Allows us to bind to an lns item by name.
        ///<para>The name is looked up as a network variable first, then as a config property.  If empty, the control's Name is used.</para>  
        /// </summary>
        public static readonly DependencyProperty VariableBindingNameProperty = DependencyProperty.Register("VariableBindingName", typeof(string), typeof(ucDataPointControl), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets the name of the lns item this control is bound to.
        /// </summary>
        public string VariableBindingName
        {
            get
            {
                return (string)GetValue(VariableBindingNameProperty);
            }
            set
            {
                SetValue(VariableBindingNameProperty, value);
            }
        }

        /// <summary>
        /// Determines if you want the user to be able to download to a lns item.  Default is Collapsed.
        /// </summary>
        public static readonly DependencyProperty DownloadButtonVisibilityProperty = DependencyProperty.Register("DownloadButtonVisibility", typeof(Visibility), typeof(ucDataPointControl), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Gets or sets the download button visibility.
        /// </summary>
        /// <value>The download button visibility.</value>
        public Visibility DownloadButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(DownloadButtonVisibilityProperty);
            }
            set
            {
                SetValue(DownloadButtonVisibilityProperty, value);
                // Assignments made through bindings or styles skip this setter. The Loaded handler
                // copies the visibility to the button again.
                downLoadButton.Visibility = value;
            }
        }
        /// <summary>
        /// Determines if you want the user to be able to see the underlying SNVT.
        /// </summary>
        public static readonly DependencyProperty SnvtButtonVisibilityProperty = DependencyProperty.Register("SnvtButtonVisibility", typeof(Visibility), typeof(ucDataPointControl), new FrameworkPropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(ValuePropertyCallback6)));

        /// <summary>
        /// Gets or sets the snvt button visibility.
        /// </summary>
        /// <value>The snvt button visibility.</value>
        public Visibility SnvtButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(SnvtButtonVisibilityProperty);
            }
            set
            {
                SetValue(SnvtButtonVisibilityProperty, value);
            }
        }



        /// <summary>
        /// Empty catches here and in the other visibility callbacks hide failures when a child
        /// control is not available.
        /// </summary>
        private static void ValuePropertyCallback6(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            try { temp.snvtButton.Visibility = (Visibility)args.NewValue; }
            catch { }
        }

        /// <summary>
        /// Determines if you want the user to be able to click on the label and shows details.  Default is Collapsed.
        /// </summary>
        public static readonly DependencyProperty DetailButtonVisibilityProperty = DependencyProperty.Register("DetailButtonVisibility", typeof(Visibility), typeof(ucDataPointControl), new FrameworkPropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(DetButVisPropertyCallback)));
        /// <summary>
        /// Gets or sets the detail button visibility.
        /// </summary>
        /// <value>The detail button visibility.</value>
        public Visibility DetailButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(DetailButtonVisibilityProperty);
            }
            set
            {
                SetValue(DetailButtonVisibilityProperty, value);
            }
        }
        private static void DetButVisPropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            try { temp.detailsButton.Visibility = (Visibility)args.NewValue; }
            catch { }
        }
        /// <summary>
        /// Determines if you want the user to be able to get at the tiemout and throttle info for a lns point.  Default is Collapsed.
        /// </summary>
        public static readonly DependencyProperty HeartbeatVisibilityProperty = DependencyProperty.Register("HeartbeatVisibility", typeof(Visibility), typeof(ucDataPointControl), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Gets or sets the heartbeat button visibility.
        /// </summary>
        /// <value>The heartbeat button visibility.</value>
        public Visibility HeartbeatVisibility
        {
            get
            {
                return (Visibility)GetValue(HeartbeatVisibilityProperty);
            }
            set
            {
                SetValue(HeartbeatVisibilityProperty, value);
                heatbeatButton.Visibility = value;
            }
        }

        #endregion ShowHide DependencyProperties

        #region ShowHide Members

        /// <summary>
        /// Gets or sets a value indicating whether the button column shrinks to fit its buttons.
        /// </summary>
        public bool ShrinkButtonSpace { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether typed text is downloaded after a short delay.
        /// </summary>
        public bool UseFastUpdates { get; set; }

        #endregion ShowHide Members

        #endregion ShowHide Properties

        #region Method Controlled Properties

        #region Method Controlled Enum/DependencyProperties

        /// <summary>
        /// Determines if this object is a button, or an ONOFF toggle
        /// </summary>
        public static readonly DependencyProperty IsSwitchProperty = DependencyProperty.Register("IsSwitch", typeof(bool), typeof(ucDataPointControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback4)));
        /// <summary>
        /// Gets or sets a value indicating whether this instance is a switch.  Setting this property to true changes the control from a stepper to a toggle.
        /// </summary>
        /// <value><c>true</c> if this instance is a switch; otherwise, <c>false</c>.</value>
        public bool IsSwitch
        {
            get
            {
                return (bool)GetValue(IsSwitchProperty);
            }
            set
            {
                SetValue(IsSwitchProperty, value);
                try
                {
                    // Assigning Value to itself rebuilds the display in the new mode from the
                    // value shown now, not from ValueBinding.
                    Value = Value;
                }
                catch { }
            }
        }
        private static void ValuePropertyCallback4(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            // The control is only re-rendered after it already holds a value, so changing the
            // switch mode before the first value arrives does nothing here.
            if (!temp.Value.Equals(string.Empty))
            {
                try { temp.Value = temp.ValueBinding; }
                catch { }
            }
        }
        /// <summary>
        /// Gets or sets the off value for the ucOnOff control
        /// </summary>
        /// <value>The off value of the ucOnOff control.</value>
        public static readonly DependencyProperty OffValueProperty = DependencyProperty.Register("OffValue", typeof(double), typeof(ucDataPointControl), new UIPropertyMetadata(0.0));
        /// <summary>
        /// Gets or sets the off value of the ucOnOff Control
        /// </summary>
        /// <value>The off value.</value>
        public double OffValue
        {
            get
            {
                return (double)GetValue(OffValueProperty);
            }
            set
            {
                SetValue(OffValueProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the on value of the ucOnOff Control
        /// </summary>
        /// <value>The on value of the ucOnOff control.</value>
        public static readonly DependencyProperty OnValueProperty = DependencyProperty.Register("OnValue", typeof(double), typeof(ucDataPointControl), new UIPropertyMetadata(1.0));
        /// <summary>
        /// Gets or sets the on value of the ucOnOff Control
        /// </summary>
        /// <value>The on value.</value>
        public double OnValue
        {
            get
            {
                return (double)GetValue(OnValueProperty);
            }
            set
            {
                SetValue(OnValueProperty, value);
            }
        }
        /// <summary>
        /// Gets or set the OFF label of the ucOnOff Control
        /// </summary>
        /// <value>The off label.</value>
        public static readonly DependencyProperty OffLabelProperty = DependencyProperty.Register("OffLabel", typeof(string), typeof(ucDataPointControl), new UIPropertyMetadata("OFF"));
        /// <summary>
        /// Gets or sets the OFF label of the ucOnOff Control
        /// </summary>
        /// <value>The off label.</value>
        public string OffLabel
        {
            get
            {
                return (string)GetValue(OffLabelProperty);
            }
            set
            {
                SetValue(OffLabelProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the ON label of the ucOnOff Control
        /// </summary>
        /// <value>The on label.</value>
        public static readonly DependencyProperty OnLabelProperty = DependencyProperty.Register("OnLabel", typeof(string), typeof(ucDataPointControl), new UIPropertyMetadata("ON"));
        /// <summary>
        /// Gets or sets the ON label of the ucOnOff Control
        /// </summary>
        /// <value>The on label.</value>
        public string OnLabel
        {
            get
            {
                return (string)GetValue(OnLabelProperty);
            }
            set
            {
                SetValue(OnLabelProperty, value);
            }
        }
        /// <summary>
        /// Gets or set the increment of the ucSuperstepper Control
        /// </summary>
        /// <value>The increment.</value>
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(double), typeof(ucDataPointControl), new UIPropertyMetadata(0.5));
        /// <summary>
        /// Gets of sets the increment of the ucSuperStepper Control
        /// </summary>
        /// <value>The increment.</value>
        public double Increment
        {
            get
            {
                return (double)GetValue(IncrementProperty);
            }
            set
            {
                SetValue(IncrementProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the precision of the numericupdown control
        /// </summary>
        /// <value>The precision.</value>
        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register("Precision", typeof(int), typeof(ucDataPointControl), new UIPropertyMetadata(1));
        /// <summary>
        /// Gets or sets the precision of the numericupdown control
        /// </summary>
        /// <value>The precision.</value>
        public int Precision
        {
            get
            {
                return (int)GetValue(PrecisionProperty);
            }
            set
            {
                SetValue(PrecisionProperty, value);
            }
        }
        /// <summary>
        /// Sets and gets the MinValue for the ucSuperStepper Control
        /// </summary>
        /// <value>The min value.</value>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(ucDataPointControl), new UIPropertyMetadata(0.0, new PropertyChangedCallback(ValuePropertyCallbackMinValue)));
        private static void ValuePropertyCallbackMinValue(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            // The new limit is passed straight to the stepper and applied again each time the
            // stepper layout is set up.
            try { if (args.NewValue is double)temp.superStepper.MinValue = Convert.ToDouble(args.NewValue); }
            catch { }
        }
        /// <summary>
        /// Sets and gets the MinValue for the ucSuperStepper Control
        /// </summary>
        /// <value>The min value.</value>
        public double MinValue
        {
            get
            {
                return (double)GetValue(MinValueProperty);
            }
            set
            {
                SetValue(MinValueProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the maximum value for the ucSuperStepper Control
        /// </summary>
        /// <value>The value of the max.</value>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(ucDataPointControl), new UIPropertyMetadata(100.0, new PropertyChangedCallback(ValuePropertyCallbackMaxValue)));
        private static void ValuePropertyCallbackMaxValue(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            try { if(args.NewValue is double)temp.superStepper.MaxValue = Convert.ToDouble(args.NewValue); }
            catch { }
        }
        /// <summary>
        /// Gets or sets the maximum value for the ucSuperStepper Control
        /// </summary>
        /// <value>The value of the max.</value>
        public double MaxValue
        {
            get
            {
                return (double)GetValue(MaxValueProperty);
            }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }
        /// <summary>
        /// Iff this is the case no user input will be given
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ucDataPointControl"/> is read only.
        /// Readonly = no input from user.
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly 
        {
            get
            {
                return (bool)GetValue(IsReadOnlyProperty);
            }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }
        /// <summary>
        /// Iff this is the case this object will be a test block instead of a stepper/button
        /// </summary>
        public static readonly DependencyProperty IsTextProperty = DependencyProperty.Register("IsText", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ucDataPointControl"/> is text.
        /// Causes this control to be a control block instead of a stepper or toggle.
        /// </summary>
        /// <value><c>true</c> if is text; otherwise, <c>false</c>.</value>
        public bool IsText 
        {
            get
            {
                return (bool)GetValue(IsTextProperty);
            }
            set
            {
                SetValue(IsTextProperty, value);
            }
        }
        /// <summary>
        /// Iff this is the case this object will be a faulted waring box
        /// </summary>
        public static readonly DependencyProperty IsAlarmProperty = DependencyProperty.Register("IsAlarm", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ucDataPointControl"/> is alarm state.
        /// this will show a diffrent set of labels and be colored accordingly.
        /// </summary>
        /// <value><c>true</c> if is alarm; otherwise, <c>false</c>.</value>
        public bool IsAlarm 
        {
            get
            {
                return (bool)GetValue(IsAlarmProperty);
            }
            set
            {
                SetValue(IsAlarmProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the text that appears when IsAlarm and the value is false
        /// </summary>
        /// <value>The alarm off label.</value>
        public static readonly DependencyProperty AlarmOffLabelProperty = DependencyProperty.Register("AlarmOffLabel", typeof(string), typeof(ucDataPointControl), new UIPropertyMetadata("OFF"));
        /// <summary>
        /// Gets or sets the text that appears when IsAlarm and the value is false
        /// </summary>
        /// <value>The alarm off label.</value>
        public string AlarmOffLabel 
        {
            get
            {
                return (string)GetValue(AlarmOffLabelProperty);
            }
            set
            {
                SetValue(AlarmOffLabelProperty, value);
            }
        }
        /// <summary>
        /// Gets and sets the text that appears when IsAlarm and the value is true
        /// </summary>
        /// <value>The alarm on label.</value>
        public static readonly DependencyProperty AlarmOnLabelProperty = DependencyProperty.Register("AlarmOnLabel", typeof(string), typeof(ucDataPointControl), new UIPropertyMetadata("ON"));
        /// <summary>
        /// Gets and sets the text that appears when IsAlarm and the value is true
        /// </summary>
        /// <value>The alarm on label.</value>
        public string AlarmOnLabel
        {
            get
            {
                return (string)GetValue(AlarmOnLabelProperty);
            }
            set
            {
                SetValue(AlarmOnLabelProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the type of SNVT that this lnsPoint is based on.
        /// </summary>
        /// <value>The type of the SNVT.</value>
        public static readonly DependencyProperty SnvtTypeProperty = DependencyProperty.Register("SnvtType", typeof(string), typeof(ucDataPointControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback3)));
        /// <summary>
        /// Gets or sets the type of SNVT that this lnsPoint is based on
        /// </summary>
        /// <value>The type of the SNVT.</value>
        public string SnvtType
        {
            get
            {
                return (string)GetValue(SnvtTypeProperty);
            }
            set
            {
                SetValue(SnvtTypeProperty, value);
            }
        }
        private static void ValuePropertyCallback3(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            // A new SNVT type changes units, null value and enumeration, so the bound value is
            // pushed again to reformat it. This is skipped while Value is still empty.
            if (!temp.Value.Equals(string.Empty)) 
            { 
                try { temp.Value = temp.ValueBinding; }
                catch { }
            }

        }
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(ucDataPointControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback2)));
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label
        {
            get
            {
                return (string)GetValue(LabelProperty);
            }
            set
            {
                SetValue(LabelProperty, value);
                // The Label property callback sets the same content too, so this line repeats it
                // for direct assignments.
                descLabel.Content = value;
            }
        }
        private static void ValuePropertyCallback2(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args) 
        {
            ((ucDataPointControl)controlInstance).descLabel.Content = args.NewValue;
        }

        /// <summary>
        /// Iff this is the case this object will be the enabled/disabled the ui controls.  Use this if you want to base this controls enabled/disbaled state on EnableUi
        /// </summary>
        public static readonly DependencyProperty EnableUiProperty = DependencyProperty.Register("EnableUi", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(true, new PropertyChangedCallback(EnableUIPropertyCallback)));
        /// <summary>
        /// Gets or sets a value indicating whether [enable]. Used to disable the ui controls.  Useful if you would like to work through this control as the Enabling/Disabling this ucDownloadButton
        /// </summary>
        /// <value><c>true</c> if [enable]; otherwise, <c>false</c>.</value>
        public bool EnableUi
        {
            get
            {
                return (bool)GetValue(EnableUiProperty);
            }
            set
            {
                SetValue(EnableUiProperty, value);
                // The property callback also calls this, so a direct assignment applies the state
                // twice. The result is the same.
                EnableDisableUi();
            }
        }
        private static void EnableUIPropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            try
            {
                if (args.NewValue is bool)
                    temp.EnableDisableUi();
            }
            catch
            { }
        }

        /// <summary>
        /// Iff this is the case the null value of the snvt type is shown as null.
        /// </summary>
        public static readonly DependencyProperty EnableNullProperty = DependencyProperty.Register("EnableNull", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets a value indicating whether [enable null].  This lets the user know if null is on the lns point
        /// </summary>
        /// <value><c>true</c> if [enable null]; otherwise, <c>false</c>.</value>
        public bool EnableNull 
        {
            get
            {
                return (bool)GetValue(EnableNullProperty);
            }
            set
            {
                SetValue(EnableNullProperty, value);
            }
        }

        /// <summary>
        /// When called sets this control to be a simple text block.  ie: "AV_OUTPUT" or "OFF".
        /// </summary>
        public static readonly DependencyProperty IsStrictTextProperty = DependencyProperty.Register("IsStrictText", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets a value indicating whether [enable strict string mode]
        /// ie: "AV_OUTPUT" or "OFF"
        /// </summary>
        /// <value><c>true</c> if [is strict text]; otherwise, <c>false</c>.</value>
        public bool IsStrictText
        {
            get { return (bool)GetValue(IsStrictTextProperty); }
            set
            {
                SetValue(IsStrictTextProperty, value);
            }
        }

        /// <summary>
        /// Causes the ucSuperStepper control to round values to the nearest increment
        /// ie 4.4=>4, 4.8=>5 if increment=1
        /// ie 4.4=>?, 4.8=>4.5 if increment=.5
        /// </summary>
        public static readonly DependencyProperty RoundToIncrementProperty = DependencyProperty.Register("RoundToIncrement", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Causes the ucSuperStepper control to round values to the nearest increment
        /// ie 4.4=>4, 4.8=>5 if increment=1
        /// ie 4.4=>?, 4.8=>4.5 if increment=.5
        /// </summary>
        public bool RoundToIncrement
        {
            get
            {
                return (bool)GetValue(RoundToIncrementProperty);
            }
            set
            {
                SetValue(RoundToIncrementProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the ValueBinding.
        /// </summary>
        /// <value>The value.</value>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("ValueBinding", typeof(object), typeof(ucDataPointControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback)));
        /// <summary>
        /// Gets and sets the ValueBinding.
        /// </summary>
        /// <value>The value.</value>
        public object ValueBinding
        {
            get
            {
                return GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }
        /// <summary>
        /// Force the control to behave itself.
        /// </summary>
        /// <param name="controlInstance">The control instance.</param>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void ValuePropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            // A changed binding is only copied into Value when it differs from what is shown. The
            // comparison uses the type of the value currently displayed.
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            try
            {
                if (temp.Value is double)
                {
                    // If the type of the new value does not match the displayed type, the cast
                    // throws and the catch below falls back to Equals.
                    if ((double)args.NewValue != (double)temp.Value)
                    {
                        temp.Value = args.NewValue;
                    }
                }
                else if (temp.Value is bool)
                {
                    if ((bool)args.NewValue != (bool)temp.Value)
                    {
                        temp.Value = args.NewValue;
                    }
                }
                else if (temp.Value is string)
                {
                    if ((string)args.NewValue != (string)temp.Value)
                    {
                        temp.Value = args.NewValue;
                    }
                }
                else if (!args.NewValue.Equals(temp.Value))
                {
                    temp.Value = args.NewValue;
                }
            }
            catch
            {
                try
                {
                    // A null NewValue compares unequal to the value shown, so a null binding
                    // reaches the null branch of the Value setter.
                    if (!object.Equals(args.NewValue, temp.Value))
                    {
                        temp.Value = args.NewValue;
                    }
                }
                catch{}
            }
        }

        /// <summary>
        /// Gets or sets the visibility transition.
        /// </summary>
        /// <value>The visibility transition.</value>
        public static readonly DependencyProperty VisibilityTransitionProperty = DependencyProperty.Register("VisibilityTransition", typeof(Visibility), typeof(ucDataPointControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback5)));
        /// <summary>
        /// Gets or sets the visibility transition.
        /// </summary>
        /// <value>The visibility transition.</value>
        public Visibility VisibilityTransition
        {
            get
            {
                return (Visibility)GetValue(VisibilityTransitionProperty);
            }
            set
            {
                SetValue(VisibilityTransitionProperty, value);
            }
        }

        private static void ValuePropertyCallback5(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            // Only Visible and Collapsed start an animation. Hidden is ignored.
            if (args.NewValue is Visibility)
            {
                try
                {
                    if ((Visibility)args.NewValue == Visibility.Visible)
                    {
                        temp.Transition(Visibility.Visible);
                    }
                    else if ((Visibility)args.NewValue == Visibility.Collapsed)
                    {
                        temp.Transition(Visibility.Collapsed);
                    }
                }
                catch 
                { }
            }
        }

        
        /// <summary>
        /// Gets or sets the text input max char.
        /// </summary>
        /// <value>The text input max char.</value>
        public static readonly DependencyProperty TextInputMaxCharProperty = DependencyProperty.Register("TextInputMaxChar", typeof(int), typeof(ucDataPointControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback7)));
        /// <summary>
        /// Gets or sets the text input max char.
        /// </summary>
        /// <value>The text input max char.</value>
        public int TextInputMaxChar 
        {
            get
            {
                return (int)GetValue(TextInputMaxCharProperty);
            }
            set
            {
                SetValue(TextInputMaxCharProperty, value);
            }
        }
        private static void ValuePropertyCallback7(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControl temp = (ucDataPointControl)controlInstance;
            if (args.NewValue is int)
            {
                // A TextBox MaxLength of 0 means there is no length limit.
                try { temp.textBox.MaxLength = (int)args.NewValue; }
                catch { }
            }
        }

        /// <summary>
        /// Allow int max value for int int values.
        /// </summary>
        public static readonly DependencyProperty AllowIntMaxValueProperty = DependencyProperty.Register("AllowIntMaxValue", typeof(bool), typeof(ucDataPointControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Gets or sets a value indicating whether [allow int max value].
        /// </summary>
        /// <value><c>true</c> if [allow int max value]; otherwise, <c>false</c>.</value>
        public bool AllowIntMaxValue
        {
            get
            {
                return (bool)GetValue(AllowIntMaxValueProperty);
            }
            set
            {
                SetValue(AllowIntMaxValueProperty, value);
            }
        }

        #endregion Method Controlled Enum/DependencyProperties

        #region Method Controlled Members
        private DisplayType _displayType = DisplayType.NULL;
        private string engUnits = string.Empty;
        private double nullValue = double.NaN;
        private SNVT_Enum comboBoxEnumeration;

        /// <summary>
        /// Gets or sets the value displayed.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                if (_displayType == DisplayType.READ_ONLY_TEXT || _displayType == DisplayType.TEXT)
                {
                    return textBox.Text;
                }
                else if (_displayType == DisplayType.COMBOBOX)
                {
                    // In combo box mode the value read back is the enumeration name for the
                    // selected index, not the index itself.
                    return comboBoxEnumeration.IndexToEnum(comboBox.SelectedIndex);
                }
                else if (_displayType == DisplayType.NUMERIC_STEPPER)
                {
                    return superStepper.Value;
                }
                else if (_displayType == DisplayType.BOOLEAN)
                {
                    // BOOLEAN mode reports true only when the toggle sits exactly on OnValue. Any
                    // other value, OffValue included, reads as false.
                    return toggle.Value == OnValue ? true : false;
                }
                else if (_displayType == DisplayType.ON_OFF)
                {
                    return toggle.Value;
                }
                else if (_displayType == DisplayType.ALARM)
                {
                    return (textBox.Text == AlarmOnLabel);
                }
                // Before any setup has run (_displayType is NULL), Value is an empty string. The
                // callbacks below check for this to skip refreshing a control that has never shown
                // a value.
                return String.Empty;
            }
            set
            {
                // A null value shows an empty read-only text box and returns before GetFormat
                // runs, so units and the null marker are left as they were from the last non-null
                // value.
                if (value == null)
                {
                    SetupAsReadOnly();
                    PushValue( Convert.ToString(string.Empty));
                    return;
                }
                double temp = 0.0;
                // GetFormat has to run before any PushValue, because PushValue reads engUnits and
                // nullValue to format the text.
                GetFormat();
                // A value equal to the error flag number shows the communication error text in
                // read-only mode. AllowIntMaxValue turns this check off for points where that
                // number is a real reading.
                if (!AllowIntMaxValue && double.TryParse(value.ToString(), out temp) && temp == ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                {
                    SetupAsReadOnly();
                    PushValue(ERROR_DISPLAY.VAR_COMM.ToString());
                    EnableDisableUi();
                    return;
                }
                // The order of these checks sets the priority: IsReadOnly first, then IsSwitch,
                // IsText, IsAlarm, numeric, and finally combo box. A value that parses as a number
                // never reaches the combo box unless one of the earlier flags is set.
                if (IsReadOnly)
                {
                    SetupAsReadOnly();
                    if (IsSwitch)
                    {
                        if(value.GetType()==typeof(bool))
                        {
                            toggle.Value = Convert.ToBoolean(value) ? OnValue : OffValue;
                            _displayType = DisplayType.BOOLEAN;
                        }else
                        {
                            // A non-numeric value leaves the toggle and _displayType unchanged.
                            try
                            {
                                toggle.Value = Convert.ToDouble(value);
                                _displayType = DisplayType.ON_OFF;
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        PushValue(Convert.ToString(value));

                    }
                }
                else if (IsSwitch)
                {
                    SetupAsToggle();
                    if (value.GetType() == typeof(bool))
                    {
                        toggle.Value = Convert.ToBoolean(value) ? OnValue : OffValue;
                        _displayType = DisplayType.BOOLEAN;
                    }
                    else
                    {
                        toggle.Value = Convert.ToDouble(value);
                        _displayType = DisplayType.ON_OFF;
                    }

                }
                else if (IsText)
                {
                    SetupAsText();
                    incomming = true;
                    PushValue(Convert.ToString(value));
                    incomming = false;

                }
                else if (IsAlarm)
                {
                    SetupAsAlarm();
                    // Convert.ToBoolean accepts a bool or the strings "True"/"False". Other input
                    // throws from here.
                    PushValue(Convert.ToBoolean(value));
                    
                }
                else if (double.TryParse(value.ToString(), out temp) && !IsReadOnly)
                {
                    SetupAsNumericStepper();
                    // The stepper is only written when the value differs, so no ValueUpdated event
                    // fires for an unchanged value. That also keeps incomming from being left
                    // true.
                    if (superStepper.Value != temp)
                    {
                        // The flag tells superStepper_ValueUpdated that this change came from the
                        // device, so it does not restart the auto download timer and send the
                        // value back.
                        incomming = true;
                        superStepper.Value = temp;
                    }
                }
                else
                {
                    SetupAsCombo();
                    incomming = true;
                    PushValue(Convert.ToString(value));
                    incomming = false;
                }
                EnableDisableUi();
            }
        }
        /// <summary>
        /// Transitions the specified to what.
        /// </summary>
        /// <param name="toWhat">To what.</param>
        private void Transition(Visibility toWhat)
        {
            if (toWhat == Visibility.Visible)
            {
                cAnimateContainer ac = new cAnimateContainer();
                // The row grows from its current height to 28 and keeps its width. Children keep
                // no top border.
                ac.ContainerDoubleAnimation(mainGrid, ActualHeight, 28, ActualWidth, ActualWidth);
                if (!IsChild) rootBorder.BorderThickness = new Thickness(0, 1, 0, 0);
            }
            else
            {
                cAnimateContainer ac = new cAnimateContainer();
                ac.ContainerDoubleAnimation(mainGrid, ActualHeight, 0, ActualWidth, ActualWidth);
                rootBorder.BorderThickness = new Thickness(0);
            }
        }
        /// <summary>
        /// <para>Enables/Disables the text display part of the control and UI</para>
        /// <para>Designed to give the end user readonly access</para>
        /// </summary>
        private void EnableDisableUi()
        {
            // In read-only mode the enabled state is left alone, so a read-only switch stays
            // disabled whatever EnableUi says.
            if (!IsReadOnly)
            {
                textBox.IsEnabled = superStepper.IsEnabled = comboBox.IsEnabled = toggle.IsEnabled = EnableUi;
            }
        }
        /// <summary>
        /// Setups as display data.
        /// </summary>
        private void SetupAsReadOnly()
        {
            // A read-only switch stays a toggle, only disabled, rather than turning into text.
            if (IsSwitch)
            {
                SetupAsToggle();
                toggle.IsEnabled = false;
                return;
            }
            superStepper.Visibility = comboBox.Visibility = toggle.Visibility = Visibility.Collapsed;
            textBox.Visibility = Visibility.Visible;
            // Clearing the background also matters to the text box hover and focus handlers, which
            // only restyle a box whose background is non-null.
            textBox.Background = null;
            textBox.IsReadOnly = true;
            _displayType = DisplayType.READ_ONLY_TEXT;
        }

        /// <summary>
        /// Setups as numeric stepper.
        /// </summary>
        private void SetupAsNumericStepper()
        {
            toggle.Visibility = textBox.Visibility = comboBox.Visibility = Visibility.Collapsed;
            superStepper.Visibility = Visibility.Visible;
            superStepper.Increment = Increment;
            superStepper.MaxValue = MaxValue;
            superStepper.MinValue = MinValue;
            superStepper.Precision = Precision;
            superStepper.RoundToIncrement = RoundToIncrement;
            _displayType = DisplayType.NUMERIC_STEPPER;
        }
        /// <summary>
        /// Setups as combo box.
        /// </summary>
        private void SetupAsCombo()
        {
            toggle.Visibility = textBox.Visibility = superStepper.Visibility = Visibility.Collapsed;
            comboBox.Visibility = Visibility.Visible;
            _displayType = DisplayType.COMBOBOX;
        }

        /// <summary>
        /// Setups as toggle.
        /// </summary>
        private void SetupAsToggle()
        {
            comboBox.Visibility = textBox.Visibility = superStepper.Visibility = Visibility.Collapsed;
            toggle.Visibility = Visibility.Visible;
            toggle.OffValue = OffValue;
            toggle.OnValue = OnValue;
            toggle.OnLabel = OnLabel;
            toggle.OffLabel = OffLabel;
        }
        /// <summary>
        /// Setups the control as text.
        /// </summary>
        private void SetupAsText()
        {
            // Text mode reuses the read-only layout and then makes it editable. If IsSwitch is
            // also true, SetupAsReadOnly returns early with the toggle shown, but the display type
            // here is still set to TEXT.
            SetupAsReadOnly();
            textBox.Background = new System.Windows.Media.SolidColorBrush() { Color = System.Windows.Media.Colors.White, Opacity = .25 };
            textBox.BorderThickness = new Thickness(1);
            textBox.IsReadOnly = false;
            _displayType = DisplayType.TEXT;
        }
        /// <summary>
        /// Setups the control as an alarm
        /// </summary>
        private void SetupAsAlarm()
        {
            // Alarm mode is read-only text. PushValue(bool) then sets the label and a red
            // background for the on state.
            SetupAsReadOnly();
            _displayType = DisplayType.ALARM;
        }
        /// <summary>
        /// Pushes the value.
        /// </summary>
        /// <param name="val">The val.</param>
        private void PushValue(string val)
        {
            // With snvt_switch shown as digital, only the exact texts "100.0 1" or "100.0" count
            // as on. Every other text, the null form included, shows OffLabel. SnvtType must be
            // set here, or ToLower throws.
            if (TreatSnvtSwitchAsDigital && SnvtType.ToLower() == "snvt_switch")
            {
                if (val == "100.0 1" || val == "100.0")
                    val = OnLabel;
                else
                    val = OffLabel;
            }
            if (_displayType == DisplayType.READ_ONLY_TEXT || _displayType == DisplayType.TEXT)
            {
                // Strict text shows the string as received, skipping null detection, rounding and
                // units.
                if (IsStrictText)
                {
                    textBox.Text = val;
                    return;
                }
                double value = 0;
                if (double.TryParse(val, out value))
                {
                    // A numeric value equal to the SNVT null value shows the null marker. When
                    // nullValue is NaN this never matches, because NaN compares unequal to
                    // everything.
                    if (!double.IsNaN(nullValue) && value == nullValue)
                    {
                        textBox.Text = ERROR_DISPLAY.NULL_VAR.ToString();
                        return;
                    }
                    if (RoundToIncrement)
                    {
                        // This rounds up to the next increment, not to the nearest one. For
                        // example, 4.2 with increment 0.5 gives 4.5 and then the units are added.
                        // An increment of 0 gives NaN or infinity.
                        textBox.Text = Math.Ceiling(value / Increment) * Increment + engUnits;
                        return;
                    }
                    // For example, 21.456 with Precision 1 shows "21.5" followed by the unit text.
                    textBox.Text = Math.Round(value, Precision) + engUnits;
                    return;
                }
                else if (new cLnsCommon().IsSNVT_switch(val))
                {
                    // The switch form "0.0 -1" is shown as the null marker. Any other switch text
                    // is formatted and given units.
                    if (val == "0.0 -1")
                    {

                        textBox.Text = ERROR_DISPLAY.NULL_VAR.ToString();
                        return;
                    }
                    textBox.Text = new cLnsCommon().GetSNVT_switch(val, false) + engUnits;
                    return;
                }
                else if (new cLnsCommon().IsSNVT_occupancy(val))
                {
                    textBox.Text = new cLnsCommon().GetSNVT_occupancy(val);
                    return;
                }
                textBox.Text = val;
            }else
            {
                // Every non-text mode lands here, so the enumeration and item list are rebuilt
                // from SnvtType on each push. EnumToIndex sets which item is selected.
                comboBoxEnumeration = new SNVT_Enum(SnvtType);
                comboBox.ItemsSource = comboBoxEnumeration.DisplayList;
                comboBox.SelectedIndex = comboBoxEnumeration.EnumToIndex(val);
            }
        }
        /// <summary>
        /// Used for coloring indicators (red, etc.)
        /// </summary>
        /// <param name="val"></param>
        private void PushValue(bool val)
        {
            if (_displayType == DisplayType.ALARM)
            {
                if (val == true)
                {
                    textBox.Text = AlarmOnLabel;
                    textBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                }
                else
                {
                    textBox.Text = AlarmOffLabel;
                    textBox.Background = null;
                }
            }
        }
        /// <summary>
        /// Gets the format.
        /// </summary>
        private void GetFormat()
        {
            // An empty SNVT type clears the units first. The lookups below still run, and the last
            // line sets engUnits again from the lookup.
            if (SnvtType == string.Empty) 
            { 
                engUnits = string.Empty;
                superStepper.NullValue = double.NaN;
            }
            try
            {
                // If the null value for this type cannot be looked up or converted, it becomes
                // NaN, which turns null detection off.
                nullValue = Convert.ToDouble(new cLnsCommon().GetNullValueFromSnvtName(SnvtType));
            }
            catch
            {
                nullValue = double.NaN;
            }
            // The stepper only gets the null value when EnableNull is set. The text path always
            // uses nullValue.
            if (EnableNull)
            {
                superStepper.NullValue = nullValue;
            }
            else
            {
                superStepper.NullValue = double.NaN;
            }
            superStepper.EngUnits = engUnits = new cLnsCommon().GetEngUnitsFromSnvtName(SnvtType);
        }

        #endregion Method Controlled Members

        #endregion Method Controlled Properties

        #region Constructor/Loaded
        /// <summary>
        /// Initializes a new instance of the <see cref="ucDataPointControl"/> class.
        /// </summary>
        public ucDataPointControl()
            : base()
        {
            InitializeComponent();
            // The timer runs on this control's dispatcher, so AutoDownloadClick runs on the UI
            // thread and can touch the child controls.
            autoDownloadClick = new cAutoDownloadTimer(this.Dispatcher);
            autoDownloadClick.TickEventHandler = new Action(AutoDownloadClick);
        }
        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsReadOnly)
            {
                SetupAsReadOnly();
            }
            descLabel.Content = Label;
            downLoadButton.Visibility = DownloadButtonVisibility;
            heatbeatButton.Visibility = HeartbeatVisibility;
            if (ShrinkButtonSpace)
            {
                // Column 3 holds the buttons. Auto lets it shrink from the fixed 60.
                mainGrid.ColumnDefinitions[3].Width = GridLength.Auto;
                buttonPanel.Margin = new Thickness(2,0,0,0);
                

            }
            if (IsChild)
            {
                childColumn.Width = new GridLength(15);
                rootBorder.BorderThickness = new Thickness(0);

            }
            // Hiding the border also cancels the IsChild indent, because it runs after the IsChild
            // step.
            if (!ShowBorder)
            {
                childColumn.Width = new GridLength(0);
                rootBorder.BorderThickness = new Thickness(0);
            }
            // The control binds itself only when the inherited data context is missing or is not a
            // cQ1Device.
            if (this.rootBorder.DataContext == null || this.rootBorder.DataContext.GetType()!=typeof(cQ1Device)) 
            {
                childGrid.DataContext = rootBorder.DataContext = (new WELVOBEX.cCommon().GetActiveQ1Device(this));
                if (childGrid.DataContext != null)
                {
                    if ((new WELVOBEX.cCommon().GetActiveQ1Device(this).LnsStringCommon)!= null)
                    {
                        // The lookup tries a network variable first, then a config property. Only
                        // a config property gets its value loaded here. A network variable only
                        // becomes the DataContext.
                        if (String.IsNullOrEmpty(VariableBindingName))
                        {
                            // With no binding name set, the control's x:Name is the lookup key, so
                            // renaming the control in XAML changes which point it binds to.
                            VariableBindingName = this.Name;
                        }
                        _dataContext = new WELVOBEX.cCommon().GetActiveQ1Device(this).LnsStringCommon.GetNetworkVariable(VariableBindingName);
                        if (_dataContext == null)
                        {
                            _dataContext=new WELVOBEX.cCommon().GetActiveQ1Device(this).LnsStringCommon.GetConfigProperty(VariableBindingName);
                        }
                        if (_dataContext != null)
                        {
                            DataContext = _dataContext;
                            if (_dataContext is cLnsConfigProp)
                            {
                                Value = new WELVOBEX.cCommon().GetActiveQ1Device(this).GetVariableValue(VariableBindingName);
                            }
                        }
                    }
                }
            }
        }
        private object _dataContext;
        #endregion Constructor/Loaded

        #region Special Handling (togglechange, stepper change, downloadButton, timer control)

        private cAutoDownloadTimer autoDownloadClick;


        /// <summary>
        /// Called when the auto download timer ticks.  Pushes the current value to the binding and downloads it.
        /// </summary>
        private void AutoDownloadClick()
        {
            // When the timer ticks, the shown value is written back into ValueBinding first, so
            // the binding callback sees no difference and does not re-render. Then the download
            // event is raised.
            ValueBinding = Value;
            ucDownload_Click(null,null);
            // The value is only written straight to the device for editable string values, which
            // means text or read-only text display, and only once a point was found at load.
            if( !IsReadOnly && _dataContext!= null && Value is string)
            {
                new WELVOBEX.cCommon().GetActiveQ1Device(this).SetVariableValue(VariableBindingName, (string)Value);
            }
        }

        #region events

        private bool incomming = false;

        /// <summary>
        /// Handles the Position event of the toggle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void toggle_click(object sender, EventArgs e)
        {
            if (ValueUpdated != null)
            {
                DownloadEventArgs de = new DownloadEventArgs();
                de.Value = Value;
                ValueUpdated(this, de);
            }
            // Each user change restarts the timer, so quick changes in a row are sent as one
            // download.
            autoDownloadClick.Restart();

        }

        /// <summary>
        /// Handles the Click event of the  control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ucDownload_Click(object sender, RoutedEventArgs e)
        {
            if (DownloadValue != null)
            {
                DownloadEventArgs de = new DownloadEventArgs();
                de.Value = Value;
                DownloadValue(this, de);
                
            }
        }
        /// <summary>
        /// Handles the Click event of the  control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ucHeartbeat_Click(object sender, RoutedEventArgs e)
        {
            // A subscriber to HeartbeatClick replaces the built-in network timing window. Without
            // one, the window only opens if at least one timing variable name is set.
            if (HeartbeatClick != null)
            {
                HeartbeatClick(this, new HeatbeatEventArgs());
            }
            else
            {
                try
                {
                    if (!String.IsNullOrEmpty(InputHeartBeatVariable) || !String.IsNullOrEmpty(OutputThrottleVariable) || !String.IsNullOrEmpty(OutputHeartbeatVariable))
                    {
                        cQ1Device tempQ1Dev = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                        ucNetworkTimingControl ucntc = new ucNetworkTimingControl(tempQ1Dev, InputHeartBeatVariable, OutputThrottleVariable, OutputHeartbeatVariable);
                        new CustomControls.CustomWindows.CustomModalWindow(new WELVOBEX.cCommon().GetUcGuiMain(tempQ1Dev.InstanceID), ucntc
                            , "Network Timing Proprties");
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Handles the ValueUpdated event of the superStepper control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void superStepper_ValueUpdated(object sender, EventArgs e)
        {

            if (ValueUpdated != null)
            {
                DownloadEventArgs de = new DownloadEventArgs();
                de.Value = Value;
                ValueUpdated(this, de);
                
            }
            if (!incomming)
            {
                autoDownloadClick.Restart();
            }
            // The flag is cleared after each stepper change, so only the single update caused by
            // the Value setter is skipped.
            incomming = false;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the comboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ValueUpdated != null)
            {
                DownloadEventArgs de = new DownloadEventArgs();
                de.Value = Value;
                ValueUpdated(this, de);
                
            }
            if (!incomming)
            {
                autoDownloadClick.Restart();
            }
        }

        public event EventHandler ValueUpdated;
        public event EventHandler DownloadValue;
        public event EventHandler HeartbeatClick;
        public event EventHandler SnvtButtonClicked;
        private void snvtButton_Click(object sender, RoutedEventArgs e)
        {
            if (SnvtButtonClicked != null)
            {
                SnvtButtonClicked(this, null);
            }
        }
        #endregion events
        #region EventHandler @ ValueUpdated

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_displayType == DisplayType.TEXT)
            {
                if (ValueUpdated != null)
                {
                    DownloadEventArgs de = new DownloadEventArgs();
                    de.Value = Value;
                    ValueUpdated(this, de);
                    
                }
                // Text set from the device (incomming) does not start a download. The flag is then
                // cleared whatever happened.
                if (!incomming)
                {
                    // Typing delays the download by 750 ms with UseFastUpdates on, or 5000 ms with
                    // it off. Each keystroke sets the delay again.
                    autoDownloadClick.ChangeInterval(UseFastUpdates?750:5000);
                }
                incomming = false;
                
            }
        }
        private void textBox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_displayType == DisplayType.TEXT)
            {
                // Only a box that shows a background, meaning editable text, gets restyled, and
                // not while it has focus. This keeps the focused highlight.
                if (textBox.Background != null && !textBox.IsFocused)
                {
                    textBox.Background = new System.Windows.Media.SolidColorBrush() { Color = System.Windows.Media.Colors.White, Opacity = .25 };
                }
                if (ValueUpdated != null)
                {
                    DownloadEventArgs de = new DownloadEventArgs();
                    de.Value = Value;
                    ValueUpdated(this, de);
                    
                }
                if (!incomming)
                {
                    // Moving the mouse out of an edited text box cuts the wait to 500 ms, so the
                    // typed text is sent soon after.
                    autoDownloadClick.ChangeInterval(500);
                }
                incomming = false;
            }
        }

        private void textBox_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (textBox.Background != null && !textBox.IsFocused)
            {
                textBox.Background = new System.Windows.Media.SolidColorBrush() { Color = System.Windows.Media.Colors.White, Opacity = .5 };
            }
        }

        private void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (textBox.Background != null)
            {
                textBox.Background = new System.Windows.Media.SolidColorBrush() { Color = System.Windows.Media.Colors.White, Opacity = 1 };
            }
        }

        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textBox.Background != null)
            {
                textBox.Background = new System.Windows.Media.SolidColorBrush() { Color = System.Windows.Media.Colors.White, Opacity = .25 };
            }
        }
        #endregion EventHandler @ ValueUpdated
        #region EventHandler for Details
        public event EventHandler DetailsButtonClick;
        private void detailsButtonClick(object sender, RoutedEventArgs e)
        {
            if (DetailsButtonClick != null)
            {
                DetailsButtonClick(this, new RoutedEventArgs());
            }
        }
        
        private void textBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return drops the box back to its unfocused shade. The download still waits for the
            // timer.
            if (_displayType == DisplayType.TEXT && e.Key == System.Windows.Input.Key.Return)
            {
                textBox.Background = new System.Windows.Media.SolidColorBrush() { Color = System.Windows.Media.Colors.White, Opacity = .25   };
            }
        }

        #endregion EventHandler for Details

        #endregion Special Handling (togglechange, stepper change, downloadButton, timer control)
    }
}
