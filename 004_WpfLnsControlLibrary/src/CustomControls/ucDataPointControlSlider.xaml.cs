/*
 * Hosts a labelled slider for a device data point and sends out user changes through an
 * auto-download timer. Dependency properties hold the settings, and UserControl_Loaded copies them
 * onto the slider, labels and border and attaches the active Q1 device as data context. A value
 * arriving through ValueBinding moves the slider while settingFromSource is set, so
 * slider_ValueChanged leaves the timer alone, while a user move restarts the timer instead. On a
 * tick, AutoDownloadClick writes the value, rounded to Increment, back into ValueBinding and
 * raises DownloadValue. VisibilityTransition animates the main grid open or collapsed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;


namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucDataPointControlSlider.xaml
    /// </summary>
    public partial class ucDataPointControlSlider : UserControl
    {
        /// <summary>
        /// Assigned once in UserControl_Loaded and shared as the DataContext of childGrid and
        /// rootBorder; a non-null value keeps later Loaded events from fetching it again.
        /// </summary>
        private WELVOBEX.cQ1Device device;

        /// <summary>
        /// True only while ValuePropertyCallback writes Value, so the resulting slider_ValueChanged
        /// does not restart the timer and a source value is not sent straight back out.
        /// </summary>
        private bool settingFromSource;

        private Timers.cAutoDownloadTimer autoDownloadClick;
        /// <summary>
        /// The timer is tied to this control's Dispatcher, and its tick handler is
        /// AutoDownloadClick, so a restart in slider_ValueChanged leads to the download path.
        /// </summary>
        public ucDataPointControlSlider()
        {
            InitializeComponent();
            this.autoDownloadClick = new Timers.cAutoDownloadTimer(Dispatcher);
            this.autoDownloadClick.TickEventHandler = AutoDownloadClick;
        }


        #region Events

        /// <summary>
        /// Settings are copied each time Loaded fires; MaxValue, MinValue, Increment, Precision and
        /// the label properties have no change callbacks, so values set after Loaded do not reach
        /// the slider until Loaded fires again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            descLabel.Content = Label;

            heatbeatButton.Visibility = HeartbeatVisibility;

            // A child control gets a 12-pixel indent column and no border of its own.
            if (IsChild)
            {
                childColumn.Width=new GridLength(12);
                rootBorder.BorderThickness = new Thickness(0);
            }

            slider.Maximum = MaxValue;
            slider.Minimum = MinValue;
            slider.TickFrequency = Increment;
            slider.AutoToolTipPrecision = Precision;

            startLabel.Content = StartLabel;
            endLabel.Content = EndLabel;

            // GetActiveQ1Device receives this control, and the device it returns becomes the
            // binding context for both child and root elements.
            if (device == null)
            {//set an activeQ1Device
                this.childGrid.DataContext = this.rootBorder.DataContext =
                    device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            }
        } 
        /// <summary>
        /// Raised by AutoDownloadClick with null EventArgs, so handlers must not read the second
        /// argument.
        /// </summary>
        public event System.EventHandler DownloadValue;
        #endregion

        #region ////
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
        #endregion
        #region ////
        public static readonly DependencyProperty IsChildProperty = DependencyProperty.Register
            ("IsChild", typeof(bool), typeof(ucDataPointControlSlider), new UIPropertyMetadata(false));
        #endregion
        #region ////

        public Visibility HeartbeatVisibility
        {
            get
            {
                return (Visibility)GetValue(HeartbeatVisibilityProperty);
            }
            set
            {
                SetValue(HeartbeatVisibilityProperty, value);
                // Writing the button directly only runs through this CLR setter; a binding calls
                // SetValue instead, and then the button is updated only by UserControl_Loaded.
                heatbeatButton.Visibility = value;
            }
        }
        #endregion
        #region ////
        public static readonly DependencyProperty HeartbeatVisibilityProperty = DependencyProperty.Register
            ("HeartbeatVisibility", typeof(Visibility), typeof(ucDataPointControlSlider),
            new UIPropertyMetadata(Visibility.Collapsed));
        #endregion

        #region ////
        /// <summary>
        /// Serves both as the slider's TickFrequency and as the rounding step in the Value getter;
        /// a value of 0 or less turns rounding off.
        /// </summary>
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
        #endregion

        #region ////
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register
            ("Increment", typeof(double), typeof(ucDataPointControlSlider), new UIPropertyMetadata(.5));
        #endregion

        #region ////
        /// <summary>
        /// Passed to the slider as AutoToolTipPrecision, the number of decimal places in the drag
        /// tooltip.
        /// </summary>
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
        #endregion

        #region ////
        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register
            ("Precision", typeof(int), typeof(ucDataPointControlSlider), new UIPropertyMetadata(1));
        #endregion

        #region ////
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
        #endregion
        #region ////
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register
            ("MinValue", typeof(double), typeof(ucDataPointControlSlider), new UIPropertyMetadata(0.0));
        #endregion
        #region ////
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
        #endregion
        #region ////
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register
            ("MaxValue", typeof(double), typeof(ucDataPointControlSlider), new UIPropertyMetadata(100.0));
        #endregion


        #region ////
        /// <summary>
        /// Name matched against the name attribute of the SNVT list entries in GetFormat.
        /// </summary>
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
        #endregion
        #region ////
        public static readonly DependencyProperty SnvtTypeProperty = DependencyProperty.Register
            ("SnvtType", typeof(string), typeof(ucDataPointControlSlider), new UIPropertyMetadata(string.Empty));
        #endregion
        #region ////
        public string Label
        {
            get
            {
                return (string)GetValue(LabelProperty);
            }
            set
            {
                SetValue(LabelProperty, value);
            }
        }
        #endregion
        #region ////
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register
            ("Label", typeof(string), typeof(ucDataPointControlSlider), new UIPropertyMetadata(string.Empty));
        #endregion
        #region ////
        public string StartLabel
        {
            get
            {
                return (string)GetValue(StartLabelProperty);
            }
            set
            {
                SetValue(StartLabelProperty, value);
            }
        }
        #endregion
        #region ////
        public static readonly DependencyProperty StartLabelProperty = DependencyProperty.Register
            ("StartLabel", typeof(string), typeof(ucDataPointControlSlider), new UIPropertyMetadata(string.Empty));
        #endregion
        #region ////
        public string EndLabel
        {
            get
            {
                return (string)GetValue(EndLabelProperty);
            }
            set
            {
                SetValue(EndLabelProperty, value);
            }
        }
        #endregion
        #region ////
        public static readonly DependencyProperty EndLabelProperty = DependencyProperty.Register
            ("EndLabel", typeof(string), typeof(ucDataPointControlSlider), new UIPropertyMetadata(string.Empty));
        #endregion


        #region ////
        public bool EnableUi
        {
            get
            {
                return (bool)GetValue(EnableUiProperty);
            }
            set
            {
                SetValue(EnableUiProperty, value);
                // A bound EnableUi reaches the slider through the change callback. The slider's
                // enabled state is also refreshed whenever Value is set.
                EnableDisableUi();
            }
        }
        #endregion

        #region ////
        public static readonly DependencyProperty EnableUiProperty = DependencyProperty.Register
            ("EnableUi", typeof(bool), typeof(ucDataPointControlSlider), new UIPropertyMetadata(true, (d, e) => ((ucDataPointControlSlider)d).EnableDisableUi()));
        #endregion

        #region ////
        /// <summary>
        /// Backed by ValueProperty, registered under the name ValueBinding. The metadata does not
        /// set BindsTwoWayByDefault, so a binding must be declared TwoWay for AutoDownloadClick's
        /// write to reach its source.
        /// </summary>
        public double ValueBinding
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }
        #endregion

        #region ////
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register
            ("ValueBinding", typeof(double), typeof(ucDataPointControlSlider),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback)));

        /// <summary>
        /// The check against Value skips the write when the slider already shows the incoming
        /// number, which is the case when AutoDownloadClick itself set ValueBinding from Value.
        /// </summary>
        private static void ValuePropertyCallback(
            DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            var tempvar = (ucDataPointControlSlider)controlInstance;

            if (!args.NewValue.Equals(tempvar.Value))
            {//assign the incoming binding (source) value to the existing
             //control setting value
                tempvar.settingFromSource = true;
                // The finally clears the flag even if the Value setter throws, for example from
                // GetFormat, so later user moves still restart the timer.
                try
                {
                    tempvar.Value = (double)args.NewValue;
                }
                finally
                {
                    tempvar.settingFromSource = false;
                }
            }
        }

        #endregion
        #region ////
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
        #endregion

        #region ////
        /// <summary>
        /// No default is given, so it starts as Visibility.Visible and the first callback fires
        /// only on a change away from that.
        /// </summary>
        public static readonly DependencyProperty VisibilityTransitionProperty = DependencyProperty.Register
            ("VisibilityTransition", typeof(Visibility), typeof(ucDataPointControlSlider),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback5)));

        private static void ValuePropertyCallback5(
            DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            var tempvar = (ucDataPointControlSlider)controlInstance;

            // Visible and Collapsed each start a transition; Hidden is ignored. Exceptions thrown
            // by Transition are caught and dropped, so they never reach the code that set the
            // property.
            if (args.NewValue is Visibility)
            {
                try
                {
                    if ((Visibility)args.NewValue == Visibility.Visible)
                    {
                        tempvar.Transition(Visibility.Visible);
                    }
                    else if ((Visibility)args.NewValue == Visibility.Collapsed)
                    {
                        tempvar.Transition(Visibility.Collapsed);
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Both branches pass the control's current ActualHeight and ActualWidth to the animation
        /// helper; opening targets a height of 76 and width of 400, while collapsing targets a
        /// height of 0 and keeps the current width.
        /// </summary>
        private void Transition(Visibility toWhat)
        {
            if (toWhat == Visibility.Visible)
            {
                new WELVOBEX.cAnimateContainer().ContainerDoubleAnimation(
                    mainGrid,
                    ActualHeight, 76,
                   ActualWidth, 400);

                // A top border line is drawn only for a root control, but collapsing clears the
                // border in both cases.
                if (!IsChild)

                    rootBorder.BorderThickness = new Thickness(0, 1, 0, 0);


            }

            else
            {
                new WELVOBEX.cAnimateContainer().ContainerDoubleAnimation(
                    mainGrid,
                        ActualHeight, 0,
                        ActualWidth, ActualWidth);

                rootBorder.BorderThickness = new Thickness(0);
            }
        }
        #endregion
        #region ////
        /// <summary>
        /// The getter snaps the raw slider position to the nearest multiple of Increment, so with
        /// Increment 0.5 a position of 3.3 gives 6.6, rounded to 7, and returns 3.5. Math.Round
        /// rounds halves to even, so 3.25 gives 6.5, rounded to 6, and returns 3.0. The slider
        /// itself keeps its raw position.
        /// </summary>
        public double Value
        {
            get
            {
                if (Increment > 0)
                    return Math.Round(slider.Value / Increment) * Increment;
                else
                    return slider.Value;
            }
            set
            {
                // Runs before the slider is assigned, so an exception from GetFormat leaves the
                // slider unchanged.
                GetFormat();
                slider.Value = value;
                // Re-applies EnableUi on every value write.
                EnableDisableUi();
            }
        }

        #endregion

        private void EnableDisableUi()
        {
            slider.IsEnabled = EnableUi;
        }

        #region ////
        private string engUnits = string.Empty;
       
        /// <summary>
        /// Empty SnvtType clears engUnits, then the query still runs and matches only entries whose
        /// name is empty. Convert.ToInt32 throws on a non-numeric eng attribute, and a missing eng
        /// attribute throws on .Value, and either exception propagates out of the Value setter.
        /// </summary>
        private void GetFormat()
        {
            var eng = Properties.Settings.Default;

            if (SnvtType == string.Empty)
            {
                engUnits = string.Empty;
            }

            var snvt_list = new WELVOBEX.cLnsCommon().SNVT_list;
            var results = from el in snvt_list.Elements()
                          where (string)el.Attribute("name") == SnvtType
                          orderby (string)el.Attribute("name")
                          select el;

            foreach (var snvt in results)
            {
                if (new UNIT_SYMBOL().IntToSymbol(Convert.ToInt32(snvt.Attribute("eng").Value)) == UNIT_SYMBOL.TEMPERATURE)
                    continue;
                else if (new UNIT_SYMBOL().IntToSymbol(Convert.ToInt32(snvt.Attribute("eng").Value)) == UNIT_SYMBOL.PERCENT)
                    continue;
            }
        }
        #endregion


        #region ////
        public event EventHandler HeartbeatClick;
        #endregion

        /// <summary>
        /// New event args are created only when a handler is attached.
        /// </summary>
        private void ucHeartbeat_Click(object sender, RoutedEventArgs e)
        {
            if (HeartbeatClick != null)
            {
                var theHeatbeatEventArgs=new HeatbeatEventArgs();
                HeartbeatClick(this, theHeatbeatEventArgs);
            }
        }

        /// <summary>
        /// Only moves that did not come from ValuePropertyCallback, such as user drags, restart the
        /// download timer.
        /// </summary>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.autoDownloadClick != null && !this.settingFromSource)
                this.autoDownloadClick.Restart();
        }

        #region ////
        /// <summary>
        /// Public, so callers can also force a download without waiting for the timer. Writing the
        /// rounded Value into ValueBinding fires ValuePropertyCallback only on a change, and there
        /// the new value equals Value, so the slider is not moved and the timer is not restarted.
        /// </summary>
        public void AutoDownloadClick()
        {
            //***************** send to nv ******************
            //******** move value ********--------------------------
            //******** notify of value change *******------------
            this.ValueBinding = this.Value;
            if (this.DownloadValue != null)
                this.DownloadValue(this, null);
        }
        #endregion
    }
}
