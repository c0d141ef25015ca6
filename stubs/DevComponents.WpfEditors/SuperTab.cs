// Stand-in for the vendor's WPF editor controls library (DevComponents.WpfEditors):
// the tab controls, plain WPF tab controls carrying the settings the design-time task panels
// bind.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DevComponents.WpfEditors
{
    public enum eSuperTabStyle
    {
        Document,
        Note,
        Ribbon
    }

    public enum eTabLayoutType
    {
        SingleLine,
        MultiLine
    }

    /// <summary>
    /// A tab's colour; Default leaves the tab's own background.
    /// </summary>
    public enum eTabColor
    {
        Default,
        Blue,
        Green,
        Orange,
        Purple,
        Red,
        Yellow
    }

    public enum eTabCloseButtonPosition
    {
        Right,
        Left
    }

    public class SuperTabControl : TabControl
    {
        public static readonly DependencyProperty TabStyleProperty =
            DependencyProperty.Register("TabStyle", typeof(eSuperTabStyle), typeof(SuperTabControl), new PropertyMetadata(eSuperTabStyle.Document));
        public static readonly DependencyProperty ReorderTabsEnabledProperty =
            DependencyProperty.Register("ReorderTabsEnabled", typeof(bool), typeof(SuperTabControl), new PropertyMetadata(false));
        public static readonly DependencyProperty TabLayoutTypeProperty =
            DependencyProperty.Register("TabLayoutType", typeof(eTabLayoutType), typeof(SuperTabControl), new PropertyMetadata(eTabLayoutType.SingleLine));
        public static readonly DependencyProperty CloseButtonVisibilityProperty =
            DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(SuperTabControl), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty ControlBoxTabMenuVisibilityProperty =
            DependencyProperty.Register("ControlBoxTabMenuVisibility", typeof(Visibility), typeof(SuperTabControl), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty ControlBoxCloseTabVisibilityProperty =
            DependencyProperty.Register("ControlBoxCloseTabVisibility", typeof(Visibility), typeof(SuperTabControl), new PropertyMetadata(Visibility.Collapsed));

        public eSuperTabStyle TabStyle
        {
            get { return (eSuperTabStyle)GetValue(TabStyleProperty); }
            set { SetValue(TabStyleProperty, value); }
        }

        public bool ReorderTabsEnabled
        {
            get { return (bool)GetValue(ReorderTabsEnabledProperty); }
            set { SetValue(ReorderTabsEnabledProperty, value); }
        }

        public eTabLayoutType TabLayoutType
        {
            get { return (eTabLayoutType)GetValue(TabLayoutTypeProperty); }
            set { SetValue(TabLayoutTypeProperty, value); }
        }

        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        public Visibility ControlBoxTabMenuVisibility
        {
            get { return (Visibility)GetValue(ControlBoxTabMenuVisibilityProperty); }
            set { SetValue(ControlBoxTabMenuVisibilityProperty, value); }
        }

        public Visibility ControlBoxCloseTabVisibility
        {
            get { return (Visibility)GetValue(ControlBoxCloseTabVisibilityProperty); }
            set { SetValue(ControlBoxCloseTabVisibilityProperty, value); }
        }
    }

    public class SuperTabItem : TabItem
    {
        public static readonly DependencyProperty TabColorProperty =
            DependencyProperty.Register("TabColor", typeof(eTabColor), typeof(SuperTabItem), new PropertyMetadata(eTabColor.Default, OnTabColorChanged));
        public static readonly DependencyProperty CloseButtonVisibilityProperty =
            DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(SuperTabItem), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty CloseButtonPositionProperty =
            DependencyProperty.Register("CloseButtonPosition", typeof(eTabCloseButtonPosition), typeof(SuperTabItem), new PropertyMetadata(eTabCloseButtonPosition.Right));

        public eTabColor TabColor
        {
            get { return (eTabColor)GetValue(TabColorProperty); }
            set { SetValue(TabColorProperty, value); }
        }

        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        public eTabCloseButtonPosition CloseButtonPosition
        {
            get { return (eTabCloseButtonPosition)GetValue(CloseButtonPositionProperty); }
            set { SetValue(CloseButtonPositionProperty, value); }
        }

        private static void OnTabColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SuperTabItem item = (SuperTabItem)d;
            eTabColor color = (eTabColor)e.NewValue;
            if (color == eTabColor.Default)
                item.ClearValue(BackgroundProperty);
            else
                item.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color.ToString()));
        }
    }

    public class SuperTabPanel : TabPanel
    {
    }

    /// <summary>
    /// A tab control whose tab changes may be animated.
    /// </summary>
    public class TabNavigation : TabControl
    {
        public static readonly DependencyProperty AnimationEnabledProperty =
            DependencyProperty.Register("AnimationEnabled", typeof(bool), typeof(TabNavigation), new PropertyMetadata(true));

        public bool AnimationEnabled
        {
            get { return (bool)GetValue(AnimationEnabledProperty); }
            set { SetValue(AnimationEnabledProperty, value); }
        }
    }

    public class TabHeaderControl : TabControl
    {
    }
}
