/*
 * A WPF user control that shows a description label and one button, with the active device as the
 * data context. Dependency properties set the label text, button text, child indentation, enabled
 * state and an animated show or hide. The Loaded handler copies Label, IsChild, ButtonContent and
 * ShrinkButtonSpace into the named XAML elements, so those values are read when Loaded runs.
 * Changing VisibilityTransition animates mainGrid's height through Transition. A click on the
 * inner button is raised again as the control's own Click event.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucDataPointControlButtonOnly.xaml
    /// </summary>
    public partial class ucDataPointControlButtonOnly : UserControl
    {
        public ucDataPointControlButtonOnly()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Cached so that the device lookup and DataContext assignment happen only on the first
        /// Loaded, even though WPF can raise Loaded again when the control re-enters the visual
        /// tree.
        /// </summary>
        WELVOBEX.cQ1Device device;
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            descLabel.Content = Label;
            if (IsChild)
            {
                // A child row gets a 15-pixel indent column and no border.
                childColumn.Width = new GridLength(15);
                rootBorder.BorderThickness = new Thickness(0);
            }
            _button.Content = ButtonContent;
            if (device == null)
            { rootBorder.DataContext = childGrid.DataContext = device = new WELVOBEX.cCommon().GetActiveQ1Device(this); }
            if (this.ShrinkButtonSpace)
            {
                // Assumes mainGrid defines at least four columns. Auto makes the fourth column
                // only as wide as its content.
                mainGrid.ColumnDefinitions[3].Width = GridLength.Auto;
            }
        }
        public static readonly DependencyProperty ButtonContentProperty =
            DependencyProperty.Register("ButtonContent", typeof(string), typeof(ucDataPointControlButtonOnly), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// This is a plain CLR property, so it cannot be data-bound and is only read in the Loaded
        /// handler.
        /// </summary>
        public bool ShrinkButtonSpace { get; set; }
        public string ButtonContent
        {
            get { return ((string)GetValue(ButtonContentProperty)); }
            // Writing the button here makes a change through this setter show at once. A binding
            // or SetValue skips this setter, and Loaded then applies the value.
            set { SetValue(ButtonContentProperty, value); _button.Content = value; }
        }

        public static readonly DependencyProperty IsChildProperty =
            DependencyProperty.Register("IsChild", typeof(bool), typeof(ucDataPointControlButtonOnly), new UIPropertyMetadata(false));
        public bool IsChild
        {
            get { return ((bool)GetValue(IsChildProperty)); }
            set { SetValue(IsChildProperty, value); }
        }

        public static readonly DependencyProperty SnvtTypeProperty =
            DependencyProperty.Register("SnvtType", typeof(string), typeof(ucDataPointControlButtonOnly), new UIPropertyMetadata(string.Empty));
        public string SnvtType
        {
            get { return ((string)GetValue(SnvtTypeProperty)); }
            set { SetValue(SnvtTypeProperty, value); }
        }

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(ucDataPointControlButtonOnly), new UIPropertyMetadata(string.Empty));
        public string Label
        {
            get { return ((string)GetValue(LabelProperty)); }
            set { SetValue(LabelProperty, value); }
        }

        public static readonly DependencyProperty EnableUiProperty =
            DependencyProperty.Register("EnableUi", typeof(bool), typeof(ucDataPointControlButtonOnly), new UIPropertyMetadata(true, (d, e) => ((ucDataPointControlButtonOnly)d).EnableDisableUi()));
        public bool EnableUi
        {
            get { return ((bool)GetValue(EnableUiProperty)); }
            // The change callback also applies the enabled state, so a value set through binding
            // or SetValue reaches the button too.
            set { SetValue(EnableUiProperty, value); EnableDisableUi(); }
        }

        public static readonly DependencyProperty VisibilityTransitionProperty =
            DependencyProperty.Register("VisibilityTransition", typeof(Visibility), typeof(ucDataPointControlButtonOnly), new FrameworkPropertyMetadata(ValuePropertyCallback5));
        static void ValuePropertyCallback5(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControlButtonOnly md3 = (ucDataPointControlButtonOnly)controlInstance;
            // Only Visible and Collapsed start a transition, and Hidden is ignored. Any exception
            // thrown by the animation is caught and discarded.
            if (args.NewValue is Visibility)
            {
                try
                {
                    if ((Visibility)args.NewValue == Visibility.Visible)
                    { md3.Transition(Visibility.Visible); }
                    else if ((Visibility)args.NewValue == Visibility.Collapsed)
                    { md3.Transition(Visibility.Collapsed); }
                }
                catch { }
            }
        }
        private void EnableDisableUi()
        {
            _button.IsEnabled = EnableUi;
        }
        public Visibility VisibilityTransition
        {
            get { return ((Visibility)GetValue(VisibilityTransitionProperty)); }
            set { SetValue(VisibilityTransitionProperty, value); }
        }
        private void Transition(Visibility toWhat)
        {
            if (toWhat == Visibility.Visible)
            {
                WELVOBEX.cAnimateContainer ac = new WELVOBEX.cAnimateContainer();
                // Animates mainGrid from its current height to 28 and leaves the width unchanged.
                // A top-level row also gets a 1-pixel top border.
                ac.ContainerDoubleAnimation(mainGrid, this.ActualHeight, 28, this.ActualWidth, this.ActualWidth);
                if (!IsChild)
                { rootBorder.BorderThickness = new Thickness(0, 1, 0, 0); }
            }
            else
            {
                WELVOBEX.cAnimateContainer ac = new WELVOBEX.cAnimateContainer();
                // Collapses the row by animating its height to 0 and removing the border.
                ac.ContainerDoubleAnimation(mainGrid, this.ActualHeight, 0, this.ActualWidth, this.ActualWidth);
                rootBorder.BorderThickness = new Thickness(0);
            }
        }
        public event EventHandler Click;
        private void _button_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised only if it has subscribers, with the control as sender and a new
            // DownloadEventArgs as the arguments.
            if (Click != null)
            {
                DownloadEventArgs args = new DownloadEventArgs();
                Click(this, args);
            }
        }


    }
}
