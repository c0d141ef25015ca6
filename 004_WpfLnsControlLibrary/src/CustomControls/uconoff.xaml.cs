/*
 * Wraps ucToggleButton1 as an on/off control that maps its state to two configurable numbers,
 * OnValue and OffValue, and to a boolean. Bindings write in through ValueBindingNumeric or
 * ValueBindingBoolean, whose callbacks set the toggle via Value or BoolValue. A user click goes
 * the other way: it copies the toggle state back into both properties and raises Click. Label
 * properties reach the toggle from their CLR setters or from their change callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucOnOff.xaml
    /// </summary>
    public partial class ucOnOff : UserControl
    {
        /// <summary>
        /// Property change callbacks run only when the value changes, so this class does not push
        /// the defaults "ON" and "OFF" to ucToggleButton1.
        /// </summary>
        public static readonly DependencyProperty OnLabelProperty =
            DependencyProperty.Register("OnLabel", typeof(string), typeof(ucOnOff),
                new UIPropertyMetadata("ON", OnLabelPropertyCallback));

        public static readonly DependencyProperty OffLabelProperty =
            DependencyProperty.Register("OffLabel", typeof(string), typeof(ucOnOff),
                new UIPropertyMetadata("OFF", OffLabelPropertyCallback));

        public static readonly DependencyProperty OffValueProperty =
            DependencyProperty.Register("OffValue", typeof(double), typeof(ucOnOff),
                new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty OnValueProperty =
            DependencyProperty.Register("OnValue", typeof(double), typeof(ucOnOff),
                new UIPropertyMetadata(1.0));

        public static readonly DependencyProperty ValueNumericProperty =
            DependencyProperty.Register("ValueBindingNumeric", typeof(double), typeof(ucOnOff),
                new FrameworkPropertyMetadata(0.0, ValuePropertyCallback));

        public static readonly DependencyProperty ValueBooleanProperty =
            DependencyProperty.Register("ValueBindingBoolean", typeof(bool), typeof(ucOnOff),
                new FrameworkPropertyMetadata(false, ValuePropertyCallback2));

        public event EventHandler Click;

        public ucOnOff()
        {
            InitializeComponent();
        }

        public double OffValue
        {
            get { return (double)GetValue(OffValueProperty); }
            set { SetValue(OffValueProperty, value); }
        }

        public string OnLabel
        {
            get { return (string)GetValue(OnLabelProperty); }
            set
            {
                // The CLR setter forwards to the toggle; values set through XAML binding or
                // SetValue reach ucToggleButton1 through the property callback.
                ucToggleButton1.OnLabel = value;
                SetValue(OnLabelProperty, value);
            }
        }

        public string OffLabel
        {
            get { return (string)GetValue(OffLabelProperty); }
            set
            {
                ucToggleButton1.OffLabel = value;
                SetValue(OffLabelProperty, value);
            }
        }

        private static void OnLabelPropertyCallback(
        DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ((ucOnOff)controlInstance).ucToggleButton1.OnLabel = (string)args.NewValue;
        }

        private static void OffLabelPropertyCallback(
        DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ((ucOnOff)controlInstance).ucToggleButton1.OffLabel = (string)args.NewValue;
        }

        public double OnValue
        {
            get { return (double)GetValue(OnValueProperty); }
            set { SetValue(OnValueProperty, value); }
        }

        public Double ValueBindingNumeric
        {
            get { return (double)GetValue(ValueNumericProperty); }
            set
            {
                SetValue(ValueNumericProperty, value);
            }
        }

        private static void ValuePropertyCallback(
        DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucOnOff ucOO = (ucOnOff)controlInstance;

            // Goes through the Value setter, so a bound number is reduced to on or off by
            // comparing it with OnValue.
            ucOO.Value = (double)args.NewValue;
        }

        public bool ValueBindingBoolean
        {
            get { return (bool)GetValue(ValueBooleanProperty); }
            set
            {
                SetValue(ValueBooleanProperty, value);
            }
        }

        private static void ValuePropertyCallback2(
        DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucOnOff ucOO = (ucOnOff)controlInstance;

            ucOO.BoolValue = (bool)args.NewValue;
        }

        /// <summary>
        /// Write-only bridge from the boolean binding: true selects OnValue and false selects
        /// OffValue, then the Value setter moves the toggle.
        /// </summary>
        private bool BoolValue
        {
            set
            {
                if (value)
                    Value = OnValue;
                else
                    Value = OffValue;
            }
        }

        public double Value
        {
            // Reports OnValue or OffValue from the toggle state, not the last number assigned.
            // With OnValue 1, setting Value to 5 reads back 1.
            get
            {
                if (!ucToggleButton1.IsOn)
                    return OffValue;
                else
                    return OnValue;
            }
            set
            {
                // Any value at or above OnValue turns the toggle on. With the defaults OffValue 0
                // and OnValue 1, 0.5 turns it off and 2 turns it on.
                ucToggleButton1.IsOn = value >= OnValue;
            }
        }

        private void ucToggleButton1_Click(object sender, EventArgs e)
        {
            // Writing both binding properties fires their callbacks only when a value actually
            // changed. Those callbacks then set IsOn to the state it already has, provided
            // OffValue is below OnValue.
            this.ValueBindingNumeric = Value;
            this.ValueBindingBoolean = ucToggleButton1.IsOn;
            if (Click != null)
            {
                // Subscribers get ucToggleButtonEventArgs through a plain EventHandler and must
                // cast e to read the numeric Value.
                ucToggleButtonEventArgs args = new ucToggleButtonEventArgs();
                args.Value = Value;
                Click(this, args);
            }
        }

    }
}
