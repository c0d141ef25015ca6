// Stand-in for the vendor's WPF editor controls library (DevComponents.WpfEditors):
// the numeric and date/time input boxes. Each is a TextBox that shows its Value as text and,
// when the text is committed (Enter or leaving the box), parses it back into Value.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevComponents.WpfEditors
{
    public abstract class InputBaseControl : TextBox
    {
        public static readonly DependencyProperty AllowEmptyStateProperty =
            DependencyProperty.Register("AllowEmptyState", typeof(bool), typeof(InputBaseControl), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowClearButtonProperty =
            DependencyProperty.Register("ShowClearButton", typeof(bool), typeof(InputBaseControl), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowCheckBoxProperty =
            DependencyProperty.Register("ShowCheckBox", typeof(bool), typeof(InputBaseControl), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowUpDownProperty =
            DependencyProperty.Register("ShowUpDown", typeof(bool), typeof(InputBaseControl), new PropertyMetadata(false));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(InputBaseControl));

        /// <summary>
        /// Whether clearing the text sets Value to null; otherwise empty text brings the value back.
        /// </summary>
        public bool AllowEmptyState
        {
            get { return (bool)GetValue(AllowEmptyStateProperty); }
            set { SetValue(AllowEmptyStateProperty, value); }
        }

        public bool ShowClearButton
        {
            get { return (bool)GetValue(ShowClearButtonProperty); }
            set { SetValue(ShowClearButtonProperty, value); }
        }

        public bool ShowCheckBox
        {
            get { return (bool)GetValue(ShowCheckBoxProperty); }
            set { SetValue(ShowCheckBoxProperty, value); }
        }

        public bool ShowUpDown
        {
            get { return (bool)GetValue(ShowUpDownProperty); }
            set { SetValue(ShowUpDownProperty, value); }
        }

        private bool committing;

        /// <summary>
        /// Raised when the user's entry changes Value; a Value set from code raises nothing.
        /// </summary>
        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// The value as text; empty for no value.
        /// </summary>
        protected abstract string FormatValue();

        /// <summary>
        /// Sets Value from the text; false leaves Value as it was.
        /// </summary>
        protected abstract bool ParseText(string text);

        protected abstract void SetEmpty();

        protected static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputBaseControl input = (InputBaseControl)d;
            input.Text = input.FormatValue();
            if (input.committing)
                input.RaiseEvent(new RoutedEventArgs(ValueChangedEvent, input));
        }

        protected static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputBaseControl input = (InputBaseControl)d;
            input.Text = input.FormatValue();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                CommitText();
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            CommitText();
        }

        private void CommitText()
        {
            string text = Text.Trim();
            committing = true;
            try
            {
                if (text.Length == 0)
                {
                    if (AllowEmptyState)
                        SetEmpty();
                }
                else
                    ParseText(text);
            }
            finally
            {
                committing = false;
            }
            Text = FormatValue();
        }
    }

    /// <summary>
    /// A numeric input whose value is shown through DisplayFormat, a .NET numeric format string.
    /// </summary>
    public abstract class InputNumericControl : InputBaseControl
    {
        public static readonly DependencyProperty DisplayFormatProperty =
            DependencyProperty.Register("DisplayFormat", typeof(string), typeof(InputNumericControl), new PropertyMetadata(null, OnFormatChanged));

        public string DisplayFormat
        {
            get { return (string)GetValue(DisplayFormatProperty); }
            set { SetValue(DisplayFormatProperty, value); }
        }
    }

    /// <summary>
    /// Holds a double, or null when empty, kept within MinValue and MaxValue.
    /// </summary>
    public class DoubleInput : InputNumericControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(DoubleInput),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceToRange));
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(DoubleInput), new PropertyMetadata(double.MinValue, OnRangeChanged));
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(DoubleInput), new PropertyMetadata(double.MaxValue, OnRangeChanged));

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        private static object CoerceToRange(DependencyObject d, object value)
        {
            DoubleInput input = (DoubleInput)d;
            if (value == null)
                return null;
            return Math.Max(input.MinValue, Math.Min(input.MaxValue, (double)value));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        protected override string FormatValue()
        {
            return Value.HasValue ? Value.Value.ToString(DisplayFormat, CultureInfo.CurrentCulture) : "";
        }

        protected override bool ParseText(string text)
        {
            double value;
            if (!double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out value))
                return false;
            Value = value;
            return true;
        }

        protected override void SetEmpty()
        {
            Value = null;
        }
    }

    /// <summary>
    /// Holds an int, or null when empty, kept within MinValue and MaxValue.
    /// </summary>
    public class IntegerInput : InputNumericControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int?), typeof(IntegerInput),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceToRange));
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(IntegerInput), new PropertyMetadata(int.MinValue, OnRangeChanged));
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(IntegerInput), new PropertyMetadata(int.MaxValue, OnRangeChanged));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        private static object CoerceToRange(DependencyObject d, object value)
        {
            IntegerInput input = (IntegerInput)d;
            if (value == null)
                return null;
            return Math.Max(input.MinValue, Math.Min(input.MaxValue, (int)value));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        protected override string FormatValue()
        {
            return Value.HasValue ? Value.Value.ToString(DisplayFormat, CultureInfo.CurrentCulture) : "";
        }

        protected override bool ParseText(string text)
        {
            int value;
            if (!int.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out value))
                return false;
            Value = value;
            return true;
        }

        protected override void SetEmpty()
        {
            Value = null;
        }
    }

    public enum eDateTimeInputFormat
    {
        ShortDate,
        LongDate,
        ShortTime,
        LongTime,
        Custom
    }

    /// <summary>
    /// Holds a date/time, or null when empty, shown by Format, or by CustomFormat when Format is
    /// Custom.
    /// </summary>
    public class DateTimeInput : InputBaseControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime?), typeof(DateTimeInput),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
        public static readonly DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof(eDateTimeInputFormat), typeof(DateTimeInput), new PropertyMetadata(eDateTimeInputFormat.ShortDate, OnFormatChanged));
        public static readonly DependencyProperty CustomFormatProperty =
            DependencyProperty.Register("CustomFormat", typeof(string), typeof(DateTimeInput), new PropertyMetadata(null, OnFormatChanged));
        public static readonly DependencyProperty ShowDropDownProperty =
            DependencyProperty.Register("ShowDropDown", typeof(bool), typeof(DateTimeInput), new PropertyMetadata(true));

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public eDateTimeInputFormat Format
        {
            get { return (eDateTimeInputFormat)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public string CustomFormat
        {
            get { return (string)GetValue(CustomFormatProperty); }
            set { SetValue(CustomFormatProperty, value); }
        }

        public bool ShowDropDown
        {
            get { return (bool)GetValue(ShowDropDownProperty); }
            set { SetValue(ShowDropDownProperty, value); }
        }

        private string FormatString
        {
            get
            {
                switch (Format)
                {
                    case eDateTimeInputFormat.LongDate: return "D";
                    case eDateTimeInputFormat.ShortTime: return "t";
                    case eDateTimeInputFormat.LongTime: return "T";
                    case eDateTimeInputFormat.Custom: return string.IsNullOrEmpty(CustomFormat) ? "G" : CustomFormat;
                    default: return "d";
                }
            }
        }

        protected override string FormatValue()
        {
            return Value.HasValue ? Value.Value.ToString(FormatString, CultureInfo.CurrentCulture) : "";
        }

        protected override bool ParseText(string text)
        {
            DateTime value;
            if (!DateTime.TryParseExact(text, FormatString, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out value)
                && !DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out value))
                return false;
            Value = value;
            return true;
        }

        protected override void SetEmpty()
        {
            Value = null;
        }
    }
}
