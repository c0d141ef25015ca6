// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): the ribbon, a row
// of tabs whose bars show under the selected tab unless the ribbon is minimized.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevComponents.WpfRibbon
{
    public class Ribbon : TabControl
    {
        public static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register("IsMinimized", typeof(bool), typeof(Ribbon), new PropertyMetadata(false, (d, e) => ((Ribbon)d).ShowSelectedContent()));
        public static readonly DependencyProperty VisualStyleProperty = DependencyProperty.Register("VisualStyle", typeof(eRibbonVisualStyle), typeof(Ribbon), new PropertyMetadata(eRibbonVisualStyle.Office2010Blue));

        public bool IsMinimized
        {
            get { return (bool)GetValue(IsMinimizedProperty); }
            set { SetValue(IsMinimizedProperty, value); }
        }

        public eRibbonVisualStyle VisualStyle
        {
            get { return (eRibbonVisualStyle)GetValue(VisualStyleProperty); }
            set { SetValue(VisualStyleProperty, value); }
        }

        public void ChangeColorScheme(eRibbonVisualStyle style)
        {
            VisualStyle = style;
            ClearValue(BackgroundProperty);
        }

        public void ChangeColorScheme(eRibbonVisualStyle style, Color baseColor)
        {
            VisualStyle = style;
            Background = new SolidColorBrush(baseColor);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ShowSelectedContent();
        }

        private void ShowSelectedContent()
        {
            UIElement host = GetTemplateChild("PART_SelectedContentHost") as UIElement;
            if (host != null) host.Visibility = IsMinimized ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
