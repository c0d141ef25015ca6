/*
 * Hosts a combo box tied to a device data point, with optional download and heartbeat buttons.
 * Items arrive through ItemsBinding, and the selection is matched and restored by comparing each
 * item's DisplayMemberPath property read by reflection, not by reference. A user selection writes
 * the item back to ValueBinding and raises ValueUpdated. Selections made in code through
 * SelectedIndex set the StopUpdate flag, so the next SelectionChanged is swallowed. The download
 * button and the auto-download timer both raise DownloadValue with the current Value.
 * VisibilityTransition animates the row open or shut.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Windows.Input;

using WpfLnsControlLibrary.Timers;
using WpfLnsControlLibrary.CustomControls.CustomButtons;

namespace WpfLnsControlLibrary.CustomControls
{
    public partial class ucDataPointControlComboBox : UserControl
    {
        /// <summary>
        /// Set by the SelectedIndex setter and cleared by the next comboBox_SelectionChanged, so
        /// that one programmatic change does not raise ValueUpdated or write back to ValueBinding.
        /// </summary>
        private bool StopUpdate;
        cAutoDownloadTimer autoDownloadClick;
        WELVOBEX.cQ1Device device;
        ToolTip tooltip = new ToolTip();

        public ucDataPointControlComboBox()
        {
            InitializeComponent();
            // The timer runs its tick on this control's dispatcher. Each tick calls
            // AutoDownloadClick, which is the same path as the download button.
            autoDownloadClick = new cAutoDownloadTimer(this.Dispatcher);
            autoDownloadClick.TickEventHandler = AutoDownloadClick;
            tooltip.PlacementTarget = comboBox;
            tooltip.Placement = PlacementMode.Top;
            tooltip.StaysOpen = false;
        }

        #region Loading and Size Change

        /// <summary>
        /// Values set from XAML or a binding skip the CLR setters, so the button visibilities and
        /// the label are copied onto the inner elements here.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            descLabel.Content = Label;

            downLoadButton.Visibility = this.DownloadButtonVisibility;
            heatbeatButton.Visibility = this.HeartbeatVisibility;

            if (ShrinkButtonSpace) 
                mainGrid.ColumnDefinitions[3].Width = System.Windows.GridLength.Auto;

            if (IsChild) 
            {
                childColumn.Width = new System.Windows.GridLength(15);
                rootBorder.BorderThickness = new Thickness(0);
            }

            // The device is looked up only once. Later Loaded events reuse it, and both grids
            // share it as their DataContext.
            if (device == null)
            {
                WELVOBEX.cCommon comlCommon = new WELVOBEX.cCommon();
                childGrid.DataContext = rootBorder.DataContext = device = comlCommon.GetActiveQ1Device(this);
            }
        }

        public static readonly DependencyProperty IsChildProperty =
            DependencyProperty.Register("IsChild", typeof(bool), typeof(ucDataPointControlComboBox), new UIPropertyMetadata(false));
        public bool ShrinkButtonSpace { get; set; }
        public bool IsChild
        {
            get { return (bool)GetValue(IsChildProperty); }
            set { SetValue(IsChildProperty, value); }
        }

        public static readonly DependencyProperty DownloadButtonVisibilityProperty =
            DependencyProperty.Register("DownloadButtonVisibility", typeof(Visibility), typeof(ucDataPointControlComboBox), new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility DownloadButtonVisibility
        {
            get { return (Visibility)GetValue(DownloadButtonVisibilityProperty); }
            set {
                SetValue(DownloadButtonVisibilityProperty, value);
                downLoadButton.Visibility = value;
            }
        }

        public static readonly DependencyProperty HeartbeatVisibilityProperty =
            DependencyProperty.Register("HeartbeatVisibility", typeof(Visibility), typeof(ucDataPointControlComboBox), new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility HeartbeatVisibility
        {
            get { return (Visibility)GetValue(HeartbeatVisibilityProperty); }
            set
            {
                SetValue(HeartbeatVisibilityProperty, value);
                heatbeatButton.Visibility = value; 
            }
        }

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(ucDataPointControlComboBox), new UIPropertyMetadata(string.Empty));
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public static readonly DependencyProperty EnableUiProperty =
            DependencyProperty.Register("EnableUi", typeof(bool), typeof(ucDataPointControlComboBox), new UIPropertyMetadata(true, (d, e) => ((ucDataPointControlComboBox)d).EnableDisableUi()));
        public bool EnableUi
        {
            get
            {
                return (bool)GetValue(EnableUiProperty);
            }
            set
            {
                SetValue(EnableUiProperty, value);
                EnableDisableUi();
            }
        }

        public static readonly DependencyProperty EnableNullProperty =
            DependencyProperty.Register("EnableNull", typeof(bool), typeof(ucDataPointControlComboBox), new UIPropertyMetadata(false));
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

        #endregion
        
        #region Dependency Properties

        public static readonly DependencyProperty ValueProperty =
           DependencyProperty.Register("ValueBinding", typeof(Object), typeof(ucDataPointControlComboBox),
               new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback)));

        public object ValueBinding
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Applies a new bound value only when its DisplayMemberPath value differs from the current
        /// selection's. This stops the write-back in comboBox_SelectionChanged from reselecting the
        /// same item. Any exception, such as a null new value or a missing property, is swallowed
        /// and leaves the selection as it was.
        /// </summary>
        private static void ValuePropertyCallback(
            DependencyObject controlInstance,
            DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControlComboBox control = (ucDataPointControlComboBox)controlInstance;
            try
            {
                object OldDisplayObj = args.NewValue.GetType().GetProperty(control.DisplayMemberPath).GetValue(args.NewValue, null);
                if (control.Value == null || !OldDisplayObj.Equals(control.Value.GetType().GetProperty(control.DisplayMemberPath).GetValue(control.Value, null)))
                    control.Value = args.NewValue;
            }
            catch { }
        }

        public static readonly DependencyProperty ItemsProperty =
           DependencyProperty.Register("ItemsBinding", typeof(Object), typeof(ucDataPointControlComboBox),
               new FrameworkPropertyMetadata(new PropertyChangedCallback(ItemsPropertyCallback)));

        public object ItemsBinding
        {
            get { return GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// A null ItemsBinding is ignored, so the existing items stay. Otherwise the list is
        /// replaced, and the previous selection is kept where possible.
        /// </summary>
        private static void ItemsPropertyCallback(
            DependencyObject controlInstance,
            DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControlComboBox control = (ucDataPointControlComboBox)controlInstance;
            try{
                if (args.NewValue != null)
                {
                    control.ClearBoxList();
                    control.ComboBoxItemsReplace = args.NewValue;
                }
            }
            catch { }
        }

        public static readonly DependencyProperty VisibilityTransitionProperty =
           DependencyProperty.Register("VisibilityTransition", typeof(Visibility), typeof(ucDataPointControlComboBox),
               new FrameworkPropertyMetadata(new PropertyChangedCallback(ValuePropertyCallback5)));
        public Visibility VisibilityTransition
        {
            get { return (Visibility)GetValue(VisibilityTransitionProperty); }
            set { SetValue(VisibilityTransitionProperty, value); }
        }

        /// <summary>
        /// Only Visible and Collapsed start an animation. Hidden is accepted but does nothing.
        /// </summary>
        private static void ValuePropertyCallback5(
            DependencyObject controlInstance,
            DependencyPropertyChangedEventArgs args)
        {
            ucDataPointControlComboBox control = (ucDataPointControlComboBox)controlInstance;
            if (args.NewValue is Visibility)
            {
                try{
                    if ((Visibility)args.NewValue == Visibility.Visible) control.Transition(Visibility.Visible);
                    else if ((Visibility)args.NewValue == Visibility.Collapsed) control.Transition(Visibility.Collapsed);
                }
                catch { }
            }
        }

        #endregion
        
        #region Combo Box Properties

        public string DisplayMemberPath
        {
            set { comboBox.DisplayMemberPath = value; }
            get { return comboBox.DisplayMemberPath; }
        }

        public object ComboBoxItems
        {
            // Adds items to those already present. A non-enumerable value is added as a single
            // item. A string counts as IEnumerable, so its characters are added one by one.
            set 
            {
                if (value is IEnumerable) foreach (var item in (IEnumerable)value) comboBox.Items.Add(item);
                else comboBox.Items.Add(value);
            }
            get { return comboBox.Items; }
        }

        public object ComboBoxItemsReplace
        {
            set
            {
                // The current item is captured before clearing, because clearing drops the
                // selection. If nothing is selected, the last bound value is used instead.
                object curObj = Value;
                if (curObj == null) curObj = ValueBinding;
                ClearBoxList();
                if (value is IEnumerable) foreach (var item in (IEnumerable)value) comboBox.Items.Add(item);
                else comboBox.Items.Add(value);

                if (curObj != null)
                {
                    object curObjDisplayMem = curObj.GetType().GetProperty(DisplayMemberPath).GetValue(curObj, null);
                    // Selects the first new item whose display value equals the old one. For
                    // example, if the old item shows "B" and the new list shows A, B, C, index 1
                    // is selected. If there is no match, the list stays unselected. Because the
                    // selection goes through SelectedIndex, no ValueUpdated is raised.
                    for (int i = 0; i < comboBox.Items.Count; i++)
                    {
                        if (curObjDisplayMem.Equals(comboBox.Items[i].GetType().GetProperty(DisplayMemberPath).GetValue(comboBox.Items[i], null)))
                        {
                            SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
            get { return comboBox.Items; }
        }

        public void ClearBoxList()
        {
            comboBox.Items.Clear();
        }

        public int SelectedIndex
        {
            set 
            {
                // StopUpdate is set only when the index really changes. Setting it without a
                // change would raise no SelectionChanged to clear it, and the next user selection
                // would then be swallowed.
                if (comboBox.SelectedIndex != value)
                {
                    StopUpdate = true;
                    comboBox.SelectedIndex = value; 
                }
            }
            get { return comboBox.SelectedIndex; }
        }

        private void Transition(Visibility toWhat)
        {
            // Animates mainGrid's height from its current height to 28 or to 0, and leaves the
            // width unchanged. Only a top-level control gets a top border when it opens.
            if (toWhat == Visibility.Visible)
            {
                WELVOBEX.cAnimateContainer animate = new WELVOBEX.cAnimateContainer();
                animate.ContainerDoubleAnimation(mainGrid, this.ActualHeight, 28, this.ActualWidth, this.ActualWidth);
                if (!IsChild) rootBorder.BorderThickness = new Thickness(0, 1, 0, 0);
            }
            else
            {
                WELVOBEX.cAnimateContainer animate = new WELVOBEX.cAnimateContainer();
                animate.ContainerDoubleAnimation(mainGrid, this.ActualHeight, 0, this.ActualWidth, this.ActualWidth);
                rootBorder.BorderThickness = new Thickness(0);
                
            }
        }

        public string ToolTipMemberPath { get; set; }
        private void cbComboBx_DropDownClosed(object sender, EventArgs e)
        {
            tooltip.IsOpen = false;
        }

        /// <summary>
        /// When the list opens, shows the selected item's display text as a tooltip above the box.
        /// Failures leave the tooltip closed.
        /// </summary>
        private void cbComboBx_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            tooltip.IsOpen = false;
            if (cb.SelectedItem != null)
            {
                try
                {
                    tooltip.Content = cb.SelectedItem.GetType().GetProperty(this.DisplayMemberPath).GetValue(cb.SelectedItem, null).ToString();
                    tooltip.IsOpen = true;
                }
                catch { }
            }
        }

        private void cbComboBx_MouseMove(object sender, MouseEventArgs e)
        {
            // The hovered TextBlock is mapped back to the first item whose display text equals its
            // text. The tooltip then shows that item's ToolTipMemberPath value. Errors, including
            // an unset ToolTipMemberPath, are swallowed.
            TextBlock tbTxtBlock = e.Device.Target as TextBlock;
            if (tbTxtBlock != null)
            {
                try
                {
                    foreach (var item in comboBox.Items)
                    {
                        if (tbTxtBlock.Text == item.GetType().GetProperty(this.DisplayMemberPath).GetValue(item, null).ToString())
                        {
                            tooltip.Content = item.GetType().GetProperty(ToolTipMemberPath).GetValue(item, null).ToString();
                            tooltip.IsOpen = true;
                            break;
                        }
                    }
                }
                catch { }
            }
            else
            {
                tooltip.IsOpen = false;
            }
        }

        #endregion

        #region Storage

        public object Value
        {
            set
            {
                // Matching is by DisplayMemberPath value, so an equal-looking object from another
                // source selects the list's own item. A null value throws here.
                object OldDisplayObj = value.GetType().GetProperty(DisplayMemberPath).GetValue(value, null);
                // Starts from index 0, so the first item is chosen when no item matches. The single
                // assignment can raise SelectionChanged and fire ValueUpdated.
                int index = 0;
                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    if (OldDisplayObj.Equals(comboBox.Items[i].GetType().GetProperty(DisplayMemberPath).GetValue(comboBox.Items[i], null)))
                    {
                        index = i;
                        break;
                    }
                }
                comboBox.SelectedIndex = index;
                EnableDisableUi();
            }
            get { return comboBox.SelectedItem; }
        }

        private void EnableDisableUi()
        {
            comboBox.IsEnabled = EnableUi;
        }

        #endregion

        #region Events

        public event EventHandler ValueUpdated;
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A swallowed or empty selection only resets the flag. The flag is cleared on every
            // call, so it suppresses exactly one event.
            if (StopUpdate || Value == null) { StopUpdate = false; return; }
            ValueBinding = Value;
            // The listener receives a DownloadEventArgs that carries the newly selected item.
            if (ValueUpdated != null) { DownloadEventArgs a = new DownloadEventArgs(); a.Value = Value; ValueUpdated(this, a); }
        }

        public event EventHandler DownloadValue;
        private void AutoDownloadClick()
        {
            if (DownloadValue != null) { DownloadEventArgs a = new DownloadEventArgs(); a.Value = Value; DownloadValue(this, a); }
        }

        public event EventHandler HeartbeatClick;
        private void ucHeartbeat_Click(object sender, RoutedEventArgs e)
        {
            if (HeartbeatClick != null) HeartbeatClick(this, new HeatbeatEventArgs());
        }

        private void downLoadButton_Click(object sender, RoutedEventArgs e)
        {
            AutoDownloadClick();
        }

        #endregion
    }
}
