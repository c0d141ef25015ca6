// Stand-in for the DevComponents WPF controls library (DevComponents.WPF.Controls), namespace
// DevComponents.WPF.Metro: a clickable tile in one of the named tile colours, showing its image,
// its content and its title.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DevComponents.WPF.Metro
{
    public class MetroTile : Button
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(MetroTile));
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(MetroTile));
        public static readonly DependencyProperty TileColorProperty = DependencyProperty.Register("TileColor", typeof(MetroTileColor), typeof(MetroTile), new PropertyMetadata(MetroTileColor.Blue, (d, e) => ((MetroTile)d).Paint()));

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public MetroTileColor TileColor
        {
            get { return (MetroTileColor)GetValue(TileColorProperty); }
            set { SetValue(TileColorProperty, value); }
        }

        public MetroTile()
        {
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.PaddingProperty, new Thickness(6));
            FrameworkElementFactory dock = new FrameworkElementFactory(typeof(DockPanel));
            FrameworkElementFactory title = new FrameworkElementFactory(typeof(ContentPresenter));
            title.SetValue(DockPanel.DockProperty, Dock.Bottom);
            title.SetBinding(ContentPresenter.ContentProperty, new Binding("Title") { RelativeSource = RelativeSource.TemplatedParent });
            FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image));
            image.SetValue(DockPanel.DockProperty, Dock.Left);
            image.SetValue(Image.WidthProperty, 32.0);
            image.SetValue(Image.VerticalAlignmentProperty, VerticalAlignment.Top);
            image.SetBinding(Image.SourceProperty, new Binding("ImageSource") { RelativeSource = RelativeSource.TemplatedParent });
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.MarginProperty, new Thickness(6, 0, 0, 0));
            dock.AppendChild(title);
            dock.AppendChild(image);
            dock.AppendChild(content);
            border.AppendChild(dock);
            Template = new ControlTemplate(typeof(MetroTile)) { VisualTree = border };
            Foreground = Brushes.White;
            Margin = new Thickness(3);
            Paint();
        }

        private void Paint()
        {
            Background = new SolidColorBrush(Colour(TileColor));
        }

        private static Color Colour(MetroTileColor c)
        {
            switch (c)
            {
                case MetroTileColor.Amber: return Color.FromRgb(0xF0, 0xA3, 0x0A);
                case MetroTileColor.Brown: return Color.FromRgb(0x82, 0x5A, 0x2C);
                case MetroTileColor.Cyan: return Color.FromRgb(0x1B, 0xA1, 0xE2);
                case MetroTileColor.Gold: return Color.FromRgb(0xC8, 0xA0, 0x18);
                case MetroTileColor.Gray: return Color.FromRgb(0x80, 0x80, 0x80);
                case MetroTileColor.Green: return Color.FromRgb(0x33, 0x99, 0x33);
                case MetroTileColor.Green1: return Color.FromRgb(0x60, 0xA9, 0x17);
                case MetroTileColor.GreenDark: return Color.FromRgb(0x00, 0x64, 0x00);
                case MetroTileColor.GreenDarkVine: return Color.FromRgb(0x2E, 0x5E, 0x2E);
                case MetroTileColor.LightBlue: return Color.FromRgb(0x5B, 0x9B, 0xD5);
                case MetroTileColor.Lime: return Color.FromRgb(0x8C, 0xBF, 0x26);
                case MetroTileColor.Magenta: return Color.FromRgb(0xD8, 0x00, 0x73);
                case MetroTileColor.Olive: return Color.FromRgb(0x6D, 0x87, 0x64);
                case MetroTileColor.Orange: return Color.FromRgb(0xF0, 0x96, 0x09);
                case MetroTileColor.Orange1: return Color.FromRgb(0xFA, 0x68, 0x00);
                case MetroTileColor.Orange2: return Color.FromRgb(0xE0, 0x50, 0x10);
                case MetroTileColor.Pink: return Color.FromRgb(0xE6, 0x71, 0xB8);
                case MetroTileColor.Purple: return Color.FromRgb(0xA2, 0x00, 0xFF);
                case MetroTileColor.RaspberryRose: return Color.FromRgb(0xB3, 0x44, 0x6C);
                case MetroTileColor.Red: return Color.FromRgb(0xE5, 0x14, 0x00);
                case MetroTileColor.Red1: return Color.FromRgb(0xC0, 0x1C, 0x1C);
                case MetroTileColor.Sienna: return Color.FromRgb(0xA0, 0x52, 0x2D);
                case MetroTileColor.Teal: return Color.FromRgb(0x00, 0xAB, 0xA9);
                case MetroTileColor.Yellow: return Color.FromRgb(0xE3, 0xC8, 0x00);
                default: return Color.FromRgb(0x1E, 0x5A, 0xB4);
            }
        }
    }
}
