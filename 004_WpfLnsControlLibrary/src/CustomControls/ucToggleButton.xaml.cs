/*
 * Two-state switch drawn as two labels. On each redraw, the label for the current state widens to
 * 80% of the control and the other shrinks to zero, animated over AnimationSpeed seconds. _IsOn is
 * the single state behind both IsOn and Value. A click flips it, writes it to ValueBinding and
 * raises Click, while changes that come through ValueBinding or the properties only redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;


namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucToggleButton.xaml
    /// </summary>
    public partial class ucToggleButton : UserControl
    {
        public static readonly DependencyProperty AnimationSpeedProperty =
            DependencyProperty.Register("AnimationSpeed", typeof(double), 
            typeof(ucToggleButton), new UIPropertyMetadata(0.2));
        public static readonly DependencyProperty OnLabelProperty =
            DependencyProperty.Register("OnLabel", typeof(string),
            typeof(ucToggleButton), new UIPropertyMetadata("ON"));
        public static readonly DependencyProperty OffLabelProperty =
            DependencyProperty.Register("OffLabel", typeof(string),
            typeof(ucToggleButton), new UIPropertyMetadata("OFF"));
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("ValueBinding", typeof(System.Boolean), typeof(ucToggleButton),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(ValuePropertyCallback)));

        /// <summary>
        /// Backing field for both IsOn and Value, whose setters are identical; neither setter
        /// raises Click.
        /// </summary>
        bool _IsOn;
        public double AnimationSpeed
        {
            get { return (double)this.GetValue(AnimationSpeedProperty); }
            set { this.SetValue(AnimationSpeedProperty, value); }
        }
        public string OnLabel
        {
            get { return (string)this.GetValue(OnLabelProperty); }
            set { this.SetValue(OnLabelProperty, value); }
        }
        public string OffLabel
        {
            get { return (string)this.GetValue(OffLabelProperty); }
            set { this.SetValue(OffLabelProperty, value); }
        }
        public bool ValueBinding
        {
            get { return (System.Boolean)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// Every ValueBinding change is copied into Value, which redraws without raising Click.
        /// </summary>
        private static void ValuePropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ((ucToggleButton)controlInstance).Value = (bool)args.NewValue;
        }

        public ucToggleButton()
        {
            InitializeComponent();
        }
        public bool IsOn
        {
            get { return _IsOn; }
            set
            {
                _IsOn = value;
                SyncAnimation();
            }
        }
        public System.Boolean Value
        {
            get { return _IsOn; }
            set
            {
                _IsOn = value;
                SyncAnimation();
            }
        }
        /// <summary>
        /// Label texts are copied from OnLabel and OffLabel only here, so new text shows at the
        /// next sync. Animations are queued with BeginInvoke at Normal priority, so they run after
        /// the current handler and read ActualWidth at that time.
        /// </summary>
        private void SyncAnimation()
        {
            // Update button labels
            offLabel.Content = OffLabel;
            onLabel.Content = OnLabel;
            // Update button animation
            if (_IsOn)
            {
                this.Dispatcher.BeginInvoke(new Action<Label>(OpenLabel), System.Windows.Threading.DispatcherPriority.Normal, onLabel);
                this.Dispatcher.BeginInvoke(new Action<Label>(CloseLabel), System.Windows.Threading.DispatcherPriority.Normal, offLabel);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action<Label>(OpenLabel), System.Windows.Threading.DispatcherPriority.Normal, offLabel);
                this.Dispatcher.BeginInvoke(new Action<Label>(CloseLabel), System.Windows.Threading.DispatcherPriority.Normal, onLabel);
            }
        }
        private void OpenLabel(Label who)
        {
            // For a control 150 wide, the opening label animates to 120. BeginAnimation replaces
            // any running width animation, so a quick second toggle starts from the label's
            // current width.
            DoubleAnimation animation =
              new DoubleAnimation(this.ActualWidth * 0.8, TimeSpan.FromSeconds(AnimationSpeed));
            who.BeginAnimation(Label.WidthProperty, animation);
        }
        private void CloseLabel(Label who)
        {
            DoubleAnimation animation =
              new DoubleAnimation(0, TimeSpan.FromSeconds(AnimationSpeed));
            who.BeginAnimation(Label.WidthProperty, animation);
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Flips the field directly and redraws before raising the event, so handlers see the
            // new state.
            _IsOn = !_IsOn;
            SyncAnimation();
            InvokeValueClickEvent();
        }
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs the animations again so the open label follows the new 80% width.
            SyncAnimation();
        }

        public event EventHandler Click;
        private void InvokeValueClickEvent()
        {
            // Writing ValueBinding lets bindings see the click. When this changes it, the property
            // callback sets Value to the same state and queues one more SyncAnimation.
            ValueBinding = Value;

            if (this.Click != null)
            {
                ucToggleButtonEventArgs args = new ucToggleButtonEventArgs();
                // Value and IsOn carry the same bool; Value is typed as object.
                args.Value = this.Value;
                args.IsOn = _IsOn;
                Click(this, args);
            }
        }

        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Brush btnBrush = null;
            // Disabled labels use the system inactive and gray-text brushes. Enabling sets fixed
            // colours, which overwrite any label brushes set elsewhere.
            if (!IsEnabled)
            {
                onLabel.Background = btnBrush = SystemColors.GradientInactiveCaptionBrush;
                offLabel.Background = btnBrush = SystemColors.GradientInactiveCaptionBrush;

                onLabel.Foreground = btnBrush = SystemColors.GrayTextBrush;
                offLabel.Foreground = btnBrush = SystemColors.GrayTextBrush;
            }
            else
            {
                onLabel.Background = btnBrush = Brushes.CornflowerBlue;
                offLabel.Background = btnBrush = (Brush)new BrushConverter().ConvertFromString("#FF36454F");
                onLabel.Foreground = btnBrush = Brushes.White;
                offLabel.Foreground = btnBrush = Brushes.White;
            }
        }

        private void UserControl_MouseEvent(object sender, MouseEventArgs e)
        {
            // Shows a hand cursor while the pointer is over the control and an arrow once it
            // leaves.
            if ("MouseLeave" == e.RoutedEvent.Name)
            {
                this.Cursor = Cursors.Arrow;
            }
            else if ("MouseEnter" == e.RoutedEvent.Name)
            {
                this.Cursor = Cursors.Hand;
            }
        }
    }
}
