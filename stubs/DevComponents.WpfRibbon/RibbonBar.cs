// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): a titled group of
// items in a ribbon tab, the items in a row and the header under them.
using System.Windows;
using System.Windows.Controls;

namespace DevComponents.WpfRibbon
{
    public class RibbonBar : HeaderedItemsControl
    {
        public static readonly DependencyProperty DialogLauncherVisibleProperty = DependencyProperty.Register("DialogLauncherVisible", typeof(Visibility), typeof(RibbonBar), new PropertyMetadata(Visibility.Collapsed));

        public Visibility DialogLauncherVisible
        {
            get { return (Visibility)GetValue(DialogLauncherVisibleProperty); }
            set { SetValue(DialogLauncherVisibleProperty, value); }
        }

        public RibbonBar()
        {
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, System.Windows.SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 0));
            border.SetValue(Border.PaddingProperty, new Thickness(2));
            FrameworkElementFactory dock = new FrameworkElementFactory(typeof(DockPanel));
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            header.SetValue(DockPanel.DockProperty, Dock.Bottom);
            header.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            dock.AppendChild(header);
            dock.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            border.AppendChild(dock);
            Template = new ControlTemplate(typeof(RibbonBar)) { VisualTree = border };

            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(row);
        }
    }
}
