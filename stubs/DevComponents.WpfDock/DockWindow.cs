// Stand-in for the DevComponents WPF docking library (DevComponents.WpfDock): one dockable window,
// shown as a tab of the DockWindowGroup it sits in, or alone in a floating window.
using System.Windows;
using System.Windows.Controls;

namespace DevComponents.WpfDock
{
    public class DockWindow : TabItem
    {
        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.Register("CanClose", typeof(bool), typeof(DockWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty CanFloatProperty = DependencyProperty.Register("CanFloat", typeof(bool), typeof(DockWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty CanDockTopProperty = DependencyProperty.Register("CanDockTop", typeof(bool), typeof(DockWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty CanDockBottomProperty = DependencyProperty.Register("CanDockBottom", typeof(bool), typeof(DockWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty CanDockLeftProperty = DependencyProperty.Register("CanDockLeft", typeof(bool), typeof(DockWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty CanDockRightProperty = DependencyProperty.Register("CanDockRight", typeof(bool), typeof(DockWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty AutoCloseProperty = DependencyProperty.Register("AutoClose", typeof(bool), typeof(DockWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty FloatingRectProperty = DependencyProperty.Register("FloatingRect", typeof(Rect), typeof(DockWindow), new PropertyMetadata(Rect.Empty));
        public static readonly DependencyProperty TabToolTipProperty = DependencyProperty.Register("TabToolTip", typeof(object), typeof(DockWindow), new PropertyMetadata(null, OnTabToolTipChanged));

        public bool CanClose { get { return (bool)GetValue(CanCloseProperty); } set { SetValue(CanCloseProperty, value); } }
        public bool CanFloat { get { return (bool)GetValue(CanFloatProperty); } set { SetValue(CanFloatProperty, value); } }
        public bool CanDockTop { get { return (bool)GetValue(CanDockTopProperty); } set { SetValue(CanDockTopProperty, value); } }
        public bool CanDockBottom { get { return (bool)GetValue(CanDockBottomProperty); } set { SetValue(CanDockBottomProperty, value); } }
        public bool CanDockLeft { get { return (bool)GetValue(CanDockLeftProperty); } set { SetValue(CanDockLeftProperty, value); } }
        public bool CanDockRight { get { return (bool)GetValue(CanDockRightProperty); } set { SetValue(CanDockRightProperty, value); } }
        // A floating window that closes drops an auto-close window from the site.
        public bool AutoClose { get { return (bool)GetValue(AutoCloseProperty); } set { SetValue(AutoCloseProperty, value); } }
        // Screen bounds used when the window is floated.
        public Rect FloatingRect { get { return (Rect)GetValue(FloatingRectProperty); } set { SetValue(FloatingRectProperty, value); } }
        public object TabToolTip { get { return GetValue(TabToolTipProperty); } set { SetValue(TabToolTipProperty, value); } }

        private static void OnTabToolTipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The tab is the visible part of the window in its group, so its tooltip is the tab's.
            ((DockWindow)d).ToolTip = e.NewValue;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // A hidden window gives up its tab; a window shown again in a group without a visible
            // selection takes it.
            if (e.Property == VisibilityProperty)
            {
                DockWindowGroup group = ParentGroup;
                if (group == null) return;
                if (Visibility != Visibility.Visible && IsSelected) group.SelectFirstVisible(this);
                else if (Visibility == Visibility.Visible && !(group.SelectedItem is DockWindow selected && selected.Visibility == Visibility.Visible)) IsSelected = true;
            }
        }

        /// <summary>
        /// The group the window is a tab of. Setting it moves the window into the other group.
        /// </summary>
        public DockWindowGroup ParentGroup
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) as DockWindowGroup ?? Parent as DockWindowGroup; }
            set
            {
                DockWindowGroup old = ParentGroup;
                if (old == value) return;
                if (old != null) old.Items.Remove(this);
                if (value != null) value.Items.Add(this);
            }
        }
    }
}
