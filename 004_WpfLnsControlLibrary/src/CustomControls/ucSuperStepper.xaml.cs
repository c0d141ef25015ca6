/*
 * Numeric stepper that keeps a double in _Value, clamped, rounded and optionally snapped by
 * FormatValue. The value can change through the repeat buttons, the mouse wheel, typing in the
 * text box or an external ValueBinding. Each user change goes through PushValue, which raises
 * ValueUpdated and restarts an auto-download timer. On the timer's tick, AutoDownloadClick copies
 * _Value into ValueBinding and raises DownloadButtonClick if the value differs from _OldValue, the
 * shared baseline that external sets and each commit overwrite. displayBox shows the formatted
 * value and is hidden while the text box is being edited.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using WpfLnsControlLibrary.Timers;

namespace WpfLnsControlLibrary.CustomControls
{
    public partial class ucSuperStepper : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Shown in displayBox instead of the number whenever _Value equals NullValue.
        /// </summary>
        public string nullString = ERROR_DISPLAY.NULL_VAR.ToString(); // Text displayed when Value equals _nullVal

        public static readonly DependencyProperty AllowIntMaxValueProperty = DependencyProperty.Register("AllowIntMaxValue", typeof(bool),
            typeof(ucSuperStepper), new UIPropertyMetadata(false));
        public static readonly DependencyProperty RoundToIncrementProperty = DependencyProperty.Register("RoundToIncrement", typeof(bool),
            typeof(ucSuperStepper), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(double),
            typeof(ucSuperStepper), new UIPropertyMetadata(0.5));
        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register("Precision", typeof(int),
            typeof(ucSuperStepper), new UIPropertyMetadata(1));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double),
            typeof(ucSuperStepper), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double),
            typeof(ucSuperStepper), new UIPropertyMetadata(100.0));
        public static readonly DependencyProperty EngUnitsValueProperty = DependencyProperty.Register("EngUnits", typeof(string),
            typeof(ucSuperStepper), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty DownloadButtonVisibilityValueProperty = DependencyProperty.Register("DownloadButtonVisibility",
            typeof(Visibility), typeof(ucSuperStepper), new UIPropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty AllowNullValuesProperty = DependencyProperty.Register("AllowNullValues", typeof(bool),
            typeof(ucSuperStepper), new UIPropertyMetadata(true));
        /// <summary>
        /// ValueBinding holds the committed value, which AutoDownloadClick writes back.
        /// InvokeValueUpdatedEvent compares _Value against it to decide whether a change is still
        /// pending.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("ValueBinding", typeof(Double),
            typeof(ucSuperStepper), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(ValuePropertyCallback)));

        /// <summary>
        /// Fires when Controls value has been adjusted by the user, can be used to direct changes to another control
        /// </summary>
        public event System.EventHandler ValueUpdated;

        /// <summary>
        /// Fires when value is changed and user wants to download change
        /// </summary>
        public event System.EventHandler DownloadButtonClick;

        public bool AllowIntMaxValue
        {
            get { return (bool)this.GetValue(AllowIntMaxValueProperty); }
            set { this.SetValue(AllowIntMaxValueProperty, value); }
        }

        public bool RoundToIncrement
        {
            get { return (bool)this.GetValue(RoundToIncrementProperty); }
            set { this.SetValue(RoundToIncrementProperty, value); }
        }

        public double Increment
        {

            get { return (double)this.GetValue(IncrementProperty); }
            set { this.SetValue(IncrementProperty, value); }

        }

        public int Precision
        {

            get { return (int)this.GetValue(PrecisionProperty); }
            set { this.SetValue(PrecisionProperty, value); }

        }

        public double MinValue
        {

            get { return (double)this.GetValue(MinValueProperty); }
            set { this.SetValue(MinValueProperty, value); }

        }

        public double MaxValue
        {

            get { return (double)this.GetValue(MaxValueProperty); }
            set { this.SetValue(MaxValueProperty, value); }

        }

        public string EngUnits
        {

            get { return (string)this.GetValue(EngUnitsValueProperty); }
            // Only this CLR setter redraws the text. A change made straight through the dependency
            // property, such as by a binding or a style, does not call FormatText.
            set
            {
                this.SetValue(EngUnitsValueProperty, value);
                FormatText();
            }

        }

        public Visibility DownloadButtonVisibility
        {
            get { return (Visibility)this.GetValue(DownloadButtonVisibilityValueProperty); }
            set { this.SetValue(DownloadButtonVisibilityValueProperty, value); }
        }

        public bool AllowNullValues
        {
            get { return (bool)this.GetValue(AllowNullValuesProperty); }
            set { this.SetValue(AllowNullValuesProperty, value); }

        }

        // binding

        public double ValueBinding
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        private static void ValuePropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucSuperStepper ctl = (ucSuperStepper)controlInstance;

            // Only an incoming value that differs from Value is applied. So when AutoDownloadClick
            // writes _Value back into ValueBinding, the setter does not run again.
            if (!args.NewValue.Equals(ctl.Value))
            {
                ctl.Value = (double)args.NewValue;
            }
        }

        private double _Value;
        public double Value
        {
            get { return this._Value; }
            set
            {
                // The formatted incoming value becomes the baseline for IsNewValue, so a value set
                // from outside is never later reported through DownloadButtonClick.
                _OldValue = FormatValue(value);
                if (AllowIntMaxValue == false)
                {
                    // The error flag is compared before clamping. When it arrives, the display
                    // shows the VAR_COMM text and _Value keeps its previous number.
                    if (value != ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                    {
                        PushValue(_OldValue);
                    }
                    else
                    {
                        displayBox.Content = ERROR_DISPLAY.VAR_COMM.ToString();
                        return;
                    }
                }
                else
                {
                    PushValue(_OldValue);
                }
                FormatText();
            }
        }

        private double _nullVal = double.NaN;
        /// <summary>
        /// NaN means there is no null value, and the null button is hidden. Because NaN never
        /// equals anything, FormatText then always shows the number.
        /// </summary>
        public double NullValue
        {
            get { return _nullVal; }
            set
            {
                _nullVal = value;

                if (double.IsNaN(_nullVal) == false)
                {
                    AllowNulls();
                }
                else
                {
                    DisableNulls();
                }
            }
        }

        /// <summary>
        /// Removes the up button's right border while the null button is visible; DisableNulls sets
        /// it back to 1.
        /// </summary>
        private void AllowNulls()
        {
            nullButton.Visibility = Visibility.Visible;
            upButton.BorderThickness = new Thickness(0, 1, 0, 1);
        }

        private void DisableNulls()
        {
            nullButton.Visibility = Visibility.Collapsed;
            upButton.BorderThickness = new Thickness(0, 1, 1, 1);
        }

        private double _OldValue = double.NaN;

        /// <summary>
        /// Clamps the value to MinValue..MaxValue and rounds it to Precision decimals, with
        /// Math.Round's default to-even midpoint rule. Then, when RoundToIncrement is on and
        /// Increment is positive, it snaps to the nearest multiple of Increment. With range 0 to
        /// 100, Precision 1 and Increment 0.5, 7.26 becomes 7.3, and 7.3 / 0.5 = 14.6 rounds to 15,
        /// giving 7.5. A Precision outside 0 to 15 makes Math.Round throw.
        /// </summary>
        private double FormatValue(double val)
        {
            // Controls to change range
            val = (Math.Round((Math.Min(MaxValue, Math.Max(MinValue, val))), Precision));

            // round to interval
            if (RoundToIncrement && Increment > 0)
            {
                val = Math.Round(val / Increment) * Increment;
            }

            return val;
        }

        /// <summary>
        /// Sets Control Value and propagates the change to other controls bound to this control
        /// </summary>
        /// <param name="val"></param>
        private void PushValue(double val)
        {
            _Value = FormatValue(val);
            InvokeValueUpdatedEvent();
        }

        private void FormatText()
        {
            // sets ValueDisplay box' text to the current Value based on conditions
            if (AllowIntMaxValue == false)
            {
                // While _Value holds the error flag number, the display is left as it is.
                if (_Value == (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                {
                    return;
                }
            }

            if (_Value != _nullVal)
            {
                displayBox.Content = _Value.ToString() + EngUnits;
            }
            else
            {
                displayBox.Content = nullString;
            }
        }

        /// <summary>
        /// Reports a pending change only once. It returns true only when _Value is not the error
        /// flag (unless allowed), is not the null value, and differs from _OldValue. It then moves
        /// _OldValue to _Value, so a second call right after returns false.
        /// </summary>
        private bool IsNewValue()
        {
            if (AllowIntMaxValue == false)
            {
                if (_Value == (double)ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                {
                    return false;
                }
            }

            if (_Value != _nullVal && _Value!=_OldValue)
            {
                _OldValue = _Value;
                return true;
            }
            return false;
        }

        private void Cursor_MouseEvent(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Chooses by routed event name. The type checks are exact, so a subclass of Label or
            // RepeatButton keeps the current cursor.
            if (e.RoutedEvent.Name == "MouseLeave")
            {
                this.Cursor = Cursors.Arrow; return;
            }
            if (e.RoutedEvent.Name == "MouseEnter")
            {
                if (sender.GetType() == typeof(Label))
                { this.Cursor = Cursors.IBeam; }
                else if (sender.GetType() == typeof(RepeatButton))
                { this.Cursor = Cursors.Hand; }
            }
        }

        /// <summary>
        /// User Control Down Button events effecting the value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RepeatButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The down button returns right after pushing, so only the up button copies the new
            // value into the text box.
            if ((sender as RepeatButton).Name == downButton.Name)
            {
                PushValue(_Value - Increment);
                return;
            }
            else if ((sender as RepeatButton).Name == upButton.Name)
            {
                PushValue(_Value + Increment);
            }

            textBox.Text = _Value.ToString();
        }

        /// <summary>
        /// Sets control's value to the control's defined null. will display Visibility.Collapsed if null value is NaN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nullButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With no null value set, the click leaves _Value as it is. It only raises
            // ValueUpdated again if _Value still differs from ValueBinding.
            if (double.IsNaN(_nullVal)==false)
            {
                try
                {
                    _Value = _nullVal;
                }
                catch
                {
                    displayBox.Content = nullString;
                }
                
            }

            // displayBox then shows the raw null number. nullString appears only once FormatText
            // runs, for example on the next auto-download tick.
            InvokeValueUpdatedEvent();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Hides the null button at load when NullValue was never set, since the NullValue
            // setter is the only other place that toggles it.
            if (double.IsNaN(_nullVal))
            {
                DisableNulls();
            }
        }

        private void textBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                PushValue(Convert.ToDouble(textBox.Text));
            }
            catch { }
        }

        private void UserControl_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Each wheel notch moves ten increments, using only the sign of Delta. With Increment
            // 0.5 that is +5 or -5, then clamped by FormatValue.
            if (e.Delta > 0)
            {
                PushValue(_Value + (Increment * 10));
            }
            else
            {
                PushValue(_Value - (Increment * 10));
            }

            textBox.Text = _Value.ToString();
        }

        private cAutoDownloadTimer autoDownloadClick;

        public ucSuperStepper() : base()
        {
            InitializeComponent();
            // The timer is given this control's Dispatcher, and AutoDownloadClick is its tick
            // handler.
            autoDownloadClick = new cAutoDownloadTimer(this.Dispatcher);
            autoDownloadClick.TickEventHandler = AutoDownloadClick;
        }

        /// <summary>
        /// Invokes ValueUpdated() if Value has changed
        /// </summary>
        private void InvokeValueUpdatedEvent()
        {

            // Compares against ValueBinding, the committed value, rather than the previous _Value.
            // So every push that leaves the value away from its committed state raises
            // ValueUpdated again and calls Restart on the timer.
            if (ValueBinding != _Value)
            {
                ucSuperStepperEventArgs e = new ucSuperStepperEventArgs();
                e.Value = _Value;

                if (ValueUpdated != null) { ValueUpdated(this, e); }
                autoDownloadClick.Restart();
                // The bare number is shown without EngUnits until FormatText runs.
                displayBox.Content = _Value.ToString();
            }
        }

        private void displayBox_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Gives the timer an interval of 5000 while editing; AutoDownloadClick sets it back to
            // the default. It then hides the display label to show the text box, loads the value
            // into the box and pushes it back through the parse. Focusing is handed to a cTimeOut
            // with 100 instead of being done inside this mouse handler.
            autoDownloadClick.ChangeInterval(5000);
            displayBox.Visibility = Visibility.Collapsed; 
            textBox.Text = _Value.ToString();
            PushValue(Convert.ToDouble(textBox.Text));
            new cTimeOut(100, GiveTextBoxFocus, this.Dispatcher);
        }

        private void GiveTextBoxFocus()
        {
            try
            {
                textBox.Focus();
                textBox.SelectAll();
            }catch { }

        }

        private void AutoDownloadClick()
        {
            // Writes _Value into ValueBinding; the property callback then finds it equal to Value
            // and does nothing. The subscriber check comes first, so IsNewValue, which moves
            // _OldValue, runs only when DownloadButtonClick has a handler.
            autoDownloadClick.ResetIntervalToDefault();
            ValueBinding = _Value;
            if (DownloadButtonClick != null && IsNewValue())
            {
                ucSuperStepperEventArgs e = new ucSuperStepperEventArgs();
                e.Value = _Value;
                DownloadButtonClick(this, e);
            }

            // Shows the display label again, moves focus off the text box, and then redraws the
            // text with units.
            if(displayBox.Visibility != Visibility.Visible) { displayBox.Visibility = Visibility.Visible; }
            if (textBox.IsFocused){downButton.Focus();}
            FormatText();
        }

        private void textBox_EnterKeyPressed(object sender, System.EventArgs e)
        {
            // Enter raises ValueUpdated and ends editing the way a tick does. It does not write
            // ValueBinding or raise DownloadButtonClick; only AutoDownloadClick does those.
            InvokeValueUpdatedEvent();

            if(displayBox.Visibility != Visibility.Visible) { displayBox.Visibility = Visibility.Visible; }
            if (textBox.IsFocused){downButton.Focus();}
            FormatText();
        }
    }

    /// <summary>
    /// Value Updated event
    /// </summary>
    public class ucSuperStepperEventArgs : EventArgs
    {

        /// <summary>
        /// Set to the control's formatted _Value for both ValueUpdated and DownloadButtonClick.
        /// </summary>
        public double Value { get; set; }
    }
}
