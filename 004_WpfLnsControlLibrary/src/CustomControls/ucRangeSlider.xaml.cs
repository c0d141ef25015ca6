/*
 * Combines two sliders into a range picker with a lower and an upper value. Each slider has a
 * label that shows its rounded value plus an optional unit symbol and moves along with its thumb.
 * Once the control has loaded, each slider value change repositions and rewrites its label. A
 * change that differs from the last one seen by more than a small relative tolerance raises
 * ValueChanged and restarts a timer, and the timer's tick raises DownloadValue. Label positions
 * also follow size changes, because they are computed from the sliders' ActualWidth.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WpfLnsControlLibrary.Timers;
using System.Timers;


namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucRangeSlider.xaml
    /// </summary>
    public partial class ucRangeSlider : UserControl
    {
        #region Dependency Properties


        /// <summary>
        /// MinSpan, UseTempSymbol, UsePercentSymbol, TickFrequency and AutoToolTipPrecision have no
        /// default metadata, so they start at 0 or false. AutoToolTipPrecision is the digit count
        /// passed to Math.Round for the labels.
        /// </summary>
        public static readonly DependencyProperty MinSpanProperty = DependencyProperty.Register("MinSpan", typeof(double), typeof(ucRangeSlider));
        public static readonly DependencyProperty UseTempSymbolProperty = DependencyProperty.Register("UseTempSymbol", typeof(bool), typeof(ucRangeSlider));
        public static readonly DependencyProperty UsePercentSymbolProperty = DependencyProperty.Register("UsePercentSymbol", typeof(bool), typeof(ucRangeSlider));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(ucRangeSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register("LowerValue", typeof(double), typeof(ucRangeSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register("UpperValue", typeof(double), typeof(ucRangeSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(ucRangeSlider), new UIPropertyMetadata(1.0));
        public static readonly DependencyProperty TickFrequencyProperty = DependencyProperty.Register("TickFrequency", typeof(double), typeof(ucRangeSlider));
        public static readonly DependencyProperty AutoToolTipPrecisionProperty = DependencyProperty.Register("AutoToolTipPrecision", typeof(Int32), typeof(ucRangeSlider));

        public double MinSpan
        {
            get { return (double)GetValue(MinSpanProperty); }
            set { SetValue(MinSpanProperty, value); }
        }
        public bool UseTempSymbol
        {
            get { return (bool)GetValue(UseTempSymbolProperty); }
            set { SetValue(UseTempSymbolProperty, value); }
        }

        public bool UsePercentSymbol
        {
            get { return (bool)GetValue(UsePercentSymbolProperty); }
            set { SetValue(UsePercentSymbolProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
        public double TickFrequency
        {
            get { return (double)GetValue(TickFrequencyProperty); }
            set { SetValue(TickFrequencyProperty, value); }
        }
        public Int32 AutoToolTipPrecision
        {
            get { return (Int32)GetValue(AutoToolTipPrecisionProperty); }
            set { SetValue(AutoToolTipPrecisionProperty, value); }
        }
        #endregion

        private cAutoDownloadTimer downloadTimer;

        #region Constructor
        public ucRangeSlider()
        {
            InitializeComponent();
            // The timer is built on this control's Dispatcher, and its tick callback is
            // DownloadTimerEvent.
            downloadTimer = new cAutoDownloadTimer(this.Dispatcher);
            this.Loaded += Slider_Loaded;
            this.downloadTimer.TickEventHandler = DownloadTimerEvent;
        }
        
        /// <summary>
        /// Value-changed handlers are attached only after Loaded, and both labels are placed once
        /// at that point. The drag methods ignore their arguments, so passing null is allowed.
        /// </summary>
        private void Slider_Loaded(object sender, RoutedEventArgs e)
        {
            this.LowerSlider.ValueChanged += LowerSlider_ValueChanged;
            this.UpperSlider.ValueChanged += UpperSlider_ValueChanged;
            LowerSlider_DragDelta(null, null);
            UpperSlider_DragDelta(null, null);
        }
        #endregion

        #region AuxDownloadEvent
        /// <summary>
        /// Raised from the timer's tick after a reported change has restarted the timer; the sender
        /// is this control and the arguments are null.
        /// </summary>
        public event EventHandler DownloadValue = null;
        private void DownloadTimerEvent()
        {
            if (this.DownloadValue != null)
            {
                DownloadValue(this, null);
            }
        }
        #endregion

        #region ValueChangedEvent

        public event EventHandler ValueChanged = null;
        /// <summary>
        /// Every reported change from either slider raises ValueChanged with null arguments and
        /// then restarts the timer, so a run of changes restarts it each time.
        /// </summary>
        private void ValueHasChanged()
        {
            if (this.ValueChanged != null)
            {
                ValueChanged(this, null);
            }
            downloadTimer.Restart();
        }
        #endregion
            
        #region ValueChangedHandlers
        /// <summary>
        /// Last value seen for each slider, read from the slider's own Value rather than the
        /// LowerValue or UpperValue property. NaN means none yet, so the first change of each
        /// slider only records its value and raises nothing.
        /// </summary>
        private double _OldUpperVal = double.NaN;
        private double _OldLowwerVal = double.NaN;

        private void LowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Needed to update tooltip location
            LowerSlider_DragDelta(null, null);
            try
            {
                // If building the text with the symbol throws, the label falls back to the rounded
                // number alone.
                LowerLabel.Content = Math.Round(LowerValue, AutoToolTipPrecision).ToString() + GetSymbol();
            }
            catch
            {
                LowerLabel.Content = Math.Round(LowerValue, AutoToolTipPrecision).ToString();
            }

            if (double.IsNaN(_OldLowwerVal))
                _OldLowwerVal = LowerSlider.Value;
            else
                if (!DoubleEquals(LowerSlider.Value, _OldLowwerVal))
                {
                    _OldLowwerVal = LowerSlider.Value;
                    ValueHasChanged();
                }
            
        }

        private void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Needed to update tooltip location
            UpperSlider_DragDelta(null, null);
            try
            {
                UpperLabel.Content = Math.Round(UpperValue, AutoToolTipPrecision).ToString() + GetSymbol();
            }
            catch
            {
                UpperLabel.Content = Math.Round(UpperValue, AutoToolTipPrecision).ToString();
            }

            if (double.IsNaN(_OldUpperVal))
                _OldUpperVal = UpperSlider.Value;
            else
                if (!DoubleEquals(UpperSlider.Value, _OldUpperVal))
                {
                    _OldUpperVal = UpperSlider.Value;
                    ValueHasChanged();
                }
            
        }

        /// <summary>
        /// Treats two values as equal when they differ by at most 0.1% of the first one. With 200
        /// and 200.15 the delta is 0.2, so they count as equal and no event is raised; with 200 and
        /// 200.3 they differ. When the first value is 0 the delta is 0, so only an exact match
        /// counts.
        /// </summary>
        private bool DoubleEquals(double double1, double double2)
        {
            double delta = Math.Abs(double1 * 0.001);
            return Math.Abs(double1 - double2) <= delta;
        }

        /// <summary>
        /// The temperature symbol takes precedence when both flags are set; with neither flag set,
        /// an empty suffix is returned.
        /// </summary>
        private string GetSymbol()
        {
            if (this.UseTempSymbol)
                return UNIT_SYMBOL.TEMPERATURE.ToString();
            else if(this.UsePercentSymbol)
                return UNIT_SYMBOL.PERCENT.ToString();
            
            return "";
        }
        #endregion

        /// <summary>
        /// Places the upper label using a left margin proportional to how far UpperValue sits in
        /// the range, nudged by an offset that falls from 15 at Minimum to -5 at Maximum. With
        /// Minimum 0, Maximum 100, UpperValue 50 and a width of 200, the multiplier is 0.5, the
        /// adjustment is 5 and the margin is 105. A NaN or out-of-range value leaves the label
        /// where it is, and if anything throws, a fixed 10-pixel left margin is used.
        /// </summary>
        private void UpperSlider_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                if (double.IsNaN(UpperValue) || (UpperValue < Minimum) || (UpperValue > Maximum))
                    return;

                double multiplier = (UpperValue - Minimum)/(Maximum - Minimum);
                double adjustment = 15.0 - 20.0 * multiplier;
                
                UpperLabel.Margin = new Thickness(
                    (multiplier * UpperSlider.ActualWidth) + adjustment, 0, 0, 0);
            }
            catch
            {
                UpperLabel.Margin = new Thickness(10, 0, 0, 0);
            }
        }

        /// <summary>
        /// Places the lower label using a right margin proportional to the distance from LowerValue
        /// to Maximum, with the offset scaled by that same fraction. With Minimum 0, Maximum 100,
        /// LowerValue 25 and a width of 200, invmultiplier is 0.75, the adjustment is 0 and the
        /// right margin is 150. On an exception the fallback is a 10-pixel left margin, not a right
        /// one.
        /// </summary>
        private void LowerSlider_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                if (double.IsNaN(LowerValue) || (LowerValue < Minimum) || (LowerValue > Maximum))
                    return;

                double invmultiplier = (Maximum - LowerValue) / (Maximum - Minimum);
                double adjustment = 15.0 - 20.0 * invmultiplier;

                LowerLabel.Margin = new Thickness(0, 0, 
                    (invmultiplier * LowerSlider.ActualWidth) + (invmultiplier * adjustment), 0);
            }
            catch
            {
                LowerLabel.Margin = new Thickness(10, 0, 0, 0);
            }
        }

        /// <summary>
        /// Both labels are recomputed because their margins scale with the sliders' ActualWidth.
        /// </summary>
        private void Slider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpperSlider_DragDelta(null, null);
            LowerSlider_DragDelta(null, null);
        }
    }
}
