/*
 * Displays and edits one energy event that belongs to the active Q1 device returned by cCommon. On
 * load the control looks up its network variable by VariableBindingName, or by its own Name, and
 * uses that variable as DataContext. New values arrive through ValueBinding and are handed to the
 * Value setter as strings. That setter builds one SNVT_EnergyEvent, which the setpoint, duration
 * and date editors bind to, and syncs the reoccurrence combo from the companion "::UCPTdayOfMonth"
 * variable. The download button writes both back to the device, and the details button and
 * VisibilityTransition resize panels through cAnimateContainer.
 */
using WELVOBEX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucEnergyEventDisplay.xaml
    /// </summary>
    public partial class ucEnergyEventDisplay : UserControl
    {
        /// ==============================================================
        #region Public Variables

        object _dataContext = null;

        /// <summary>
        /// Records whether the details panel was last expanded, so ucDetailsButton_Click can toggle
        /// it; only Collapse and Expand change this flag.
        /// </summary>
        bool detailsAreOpen = false;
        /// <summary>
        /// Pairs device enum strings with display names for the reoccurrence combo; it is filled
        /// once in the constructor and searched again by the Value setter.
        /// </summary>
        List<GENERIC_ENUM> reoccurrenceList = new List<GENERIC_ENUM>();

        #endregion
        /// ==============================================================
        #region Dependency Properties and Private Callbacks
        /// <summary>
        /// Mandatory - String path in the SNVT tree, used for data binding and data I/O
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register
            ("ValueBinding", typeof(object), typeof(ucEnergyEventDisplay), new FrameworkPropertyMetadata(
                new PropertyChangedCallback(ValuePropertyCallback)));
        public object ValueBinding
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// Forwards each new ValueBinding to the Value setter; a value that is not a string arrives
        /// as null, and any exception thrown by the setter is swallowed here.
        /// </summary>
        static void ValuePropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucEnergyEventDisplay instance = (ucEnergyEventDisplay)controlInstance;
            try { instance.Value = args.NewValue as string; } catch { }
        }

        public static readonly DependencyProperty VariableBindingNameProperty = DependencyProperty.Register
            ("VariableBindingName", typeof(string), typeof(ucEnergyEventDisplay), new UIPropertyMetadata(string.Empty));
        public string VariableBindingName
        {
            get { return (string)GetValue(VariableBindingNameProperty); }
            set { SetValue(VariableBindingNameProperty, value); }
        }

        public static readonly DependencyProperty IsChildProperty = DependencyProperty.Register
            ("IsChild", typeof(bool), typeof(ucEnergyEventDisplay), new UIPropertyMetadata(false));
        /// <summary>
        /// When true, Loaded indents the control with a 12-pixel childColumn and removes the
        /// border, and Transition never draws the top border again.
        /// </summary>
        public bool IsChild
        {
            get { return (bool)GetValue(IsChildProperty); }
            set { SetValue(IsChildProperty, value); }
        }

        /// <summary>
        /// String value for control message and logging
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register
            ("Label", typeof(string), typeof(ucEnergyEventDisplay), new FrameworkPropertyMetadata(
                new PropertyChangedCallback(ValuePropertyCallback2)));
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            // This setter updates descLabel at once; bindings and styles skip CLR setters, so
            // those changes reach descLabel through ValuePropertyCallback2 instead.
            set { SetValue(LabelProperty, value); descLabel.Content = value; }
        }
        static void ValuePropertyCallback2(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucEnergyEventDisplay instance = (ucEnergyEventDisplay)controlInstance;
            instance.descLabel.Content = args.NewValue;
        }

        public static readonly DependencyProperty VisibilityTransitionProperty = DependencyProperty.Register
            ("VisibilityTransition", typeof(Visibility), typeof(ucEnergyEventDisplay), new FrameworkPropertyMetadata(
                new PropertyChangedCallback(ValuePropertyCallback5)));
        public Visibility VisibilityTransition
        {
            get { return (Visibility)GetValue(VisibilityTransitionProperty); }
            set { SetValue(VisibilityTransitionProperty, value); }
        }
        /// <summary>
        /// Only Visible and Collapsed start a transition; Hidden or a non-Visibility value leaves
        /// the layout unchanged, and errors raised during the transition are ignored.
        /// </summary>
        static void ValuePropertyCallback5(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucEnergyEventDisplay instance = (ucEnergyEventDisplay)controlInstance;
            if (args.NewValue is Visibility)
            {

                try
                {
                    if ((Visibility)args.NewValue == Visibility.Visible)
                    {
                        instance.Transition(Visibility.Visible);
                    }
                    else if ((Visibility)args.NewValue == Visibility.Collapsed)
                    {
                        instance.Transition(Visibility.Collapsed);

                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Visible passes the current ActualHeight and ActualWidth with targets 31 and 400 to
        /// ContainerDoubleAnimation on mainGrid. Any other value passes target height 0, keeps the
        /// current width and clears the border.
        /// </summary>
        private void Transition(Visibility toWhat)
        {
            if (toWhat == Visibility.Visible)
            {
                new cAnimateContainer().ContainerDoubleAnimation(mainGrid as Panel, ActualHeight, 31, ActualWidth, 400);
                if (!IsChild)
                {
                    rootBorder.BorderThickness = new Thickness(0, 1, 0, 0);
                }
            }
            else
            {
                new cAnimateContainer().ContainerDoubleAnimation(mainGrid as Panel, ActualHeight, 0, ActualWidth, ActualWidth);
                rootBorder.BorderThickness = new Thickness(0);
            }
        }





        /// <summary>
        /// Built once, from the first parseable value in the Value setter, and shared as
        /// DataContext by four editors; the download button writes out its ToString form.
        /// </summary>
        public SNVT_EnergyEvent eventUpdater;

        #endregion
        /// ==============================================================
        #region Public Constructor

        public ucEnergyEventDisplay()
        {
            InitializeComponent();

            // The combo shows the entries in this order; DM_NUL is shown as "One Time" and each
            // DM_EVERY_ code as a repeating day.
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_NUL", DisplayName = "One Time" });
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_EVERY_DAY", DisplayName = "Every Day" });
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_EVERY_SUN", DisplayName = "Every Sunday" });
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_EVERY_MON", DisplayName = "Every Monday" });
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_EVERY_TUE", DisplayName = "Every Tuesday" });
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_EVERY_WED", DisplayName = "Every Wednesday" });
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_EVERY_THU", DisplayName = "Every Thursday" });
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_EVERY_FRI", DisplayName = "Every Friday" });
            reoccurrenceList.Add(new GENERIC_ENUM() { EnumString = "DM_EVERY_SAT", DisplayName = "Every Saturday" });

            // The combo receives the same list instance that the Value setter later searches by
            // EnumString.
            reoccurrence.ComboBoxItems = reoccurrenceList;
        }
        #endregion
        /// ==============================================================
        #region UserControl Events

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            descLabel.Content = Label;
            if (IsChild)
            {
                childColumn.Width = new GridLength(12);
                rootBorder.BorderThickness = new Thickness(0);
            }

            // The device is attached only when rootBorder has no cQ1Device yet, so a device
            // already supplied from above is kept; GetActiveQ1Device is called again each time it
            // is needed, not cached.
            if (rootBorder.DataContext == null || rootBorder.DataContext.GetType() != typeof(cQ1Device))
            {
                // Both elements get the device as an explicit DataContext, so replacing
                // this.DataContext with the network variable below does not change what they
                // inherit.
                childGrid.DataContext = rootBorder.DataContext = new cCommon().GetActiveQ1Device(this);
                if (childGrid.DataContext != null && new cCommon().GetActiveQ1Device(this).LnsStringCommon != null)
                {
                    // With no explicit VariableBindingName, the control's Name is used: a control
                    // named evt1 reads "evt1" and its reoccurrence from "evt1::UCPTdayOfMonth".
                    if (string.IsNullOrEmpty(VariableBindingName)) VariableBindingName = this.Name.ToString();
                    _dataContext = new cCommon().GetActiveQ1Device(this).LnsStringCommon.GetNetworkVariable(VariableBindingName);
                    // If the lookup returns null, the DataContext the control inherited stays in
                    // place.
                    if (_dataContext != null) this.DataContext = _dataContext;
                }
            }
            // Details always start closed, and this also resets detailsAreOpen to false.
            Collapse();
        }

        #endregion
        /// ==============================================================
        #region UI Value Properties

        public string Value
        {
            // Reading always returns an empty string; the current event is held in eventUpdater.
            get { return string.Empty; }
            set
            {
                // The reoccurrence is read from the device only while nothing is selected, so
                // later value updates do not overwrite the user's choice. For example,
                // DM_EVERY_MON selects "Every Monday"; an unknown code leaves the combo empty, and
                // the next update tries again.
                if (reoccurrence.SelectedIndex==-1)
                {
                    string myValue = new cCommon().GetActiveQ1Device(this).GetVariableValue(VariableBindingName + "::UCPTdayOfMonth");
                    foreach (GENERIC_ENUM ge in reoccurrenceList.ToList())
                    {
                        if ( ge.EnumString==myValue )
                        {
                            reoccurrence.Value = ge;
                        }
                    }
                }
                // Only the first value that SNVT_EnergyEvent.Parse accepts creates the updater;
                // later values leave the existing object and the user's edits untouched.
                if (eventUpdater==null && SNVT_EnergyEvent.Parse(value))
                {
                    eventUpdater = new SNVT_EnergyEvent(value);
                    l1Setpoint.DataContext = l2Setpoint.DataContext = duration.DataContext = dateTimePicker.DataContext = eventUpdater;
                }
            }
        }
        #endregion
        /// ==============================================================
        #region UI
        private void ucDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            if (eventUpdater != null)
            {
                // The event and its reoccurrence are written as two separate variables, and each
                // write is skipped when its source is missing, so one can be sent without the
                // other.
                new cCommon().GetActiveQ1Device(this).SetVariableValue(VariableBindingName, eventUpdater.ToString());
            }
            GENERIC_ENUM selectedReoccurrence = reoccurrence.Value as GENERIC_ENUM;
            if (selectedReoccurrence != null)
            {
                new cCommon().GetActiveQ1Device(this).SetVariableValue(VariableBindingName + "::UCPTdayOfMonth", selectedReoccurrence.EnumString);
            }

        }

        private void ucDetailsButton_Click(object sender, RoutedEventArgs e)
        {
            if (detailsAreOpen)
            {
                Collapse();
            }
            else
                Expand();
        }

        /// <summary>
        /// The flag changes right after the animation call returns, not when the animation ends, so
        /// a quick second click reverses the direction.
        /// </summary>
        public void Collapse()
        {
            new cAnimateContainer().ContainerDoubleAnimation(details as Panel, cAnimateContainer.ACTION.CLOSE);
            detailsAreOpen = false;
        }
        public void Expand()
        {
            new cAnimateContainer().ContainerDoubleAnimation(details as Panel, cAnimateContainer.ACTION.OPEN);
            detailsAreOpen = true;
        }
        #endregion

    }
}
