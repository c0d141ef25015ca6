// Stand-in for the DevComponents WPF docking library (DevComponents.WpfDock): the dock site. Its
// split panels are docked to their sides in the order they were added, the first panel with no
// side fills what is left, and windows can be floated into top-level windows of their own. Layout
// reads and writes the arrangement as XML.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace DevComponents.WpfDock
{
    [ContentProperty("SplitPanels")]
    public class DockSite : DockPanel
    {
        public static readonly new DependencyProperty DockProperty = DependencyProperty.RegisterAttached("Dock", typeof(Dock), typeof(DockSite), new PropertyMetadata(Dock.Left, OnDockChanged));
        public static readonly DependencyProperty DockSizeProperty = DependencyProperty.RegisterAttached("DockSize", typeof(double), typeof(DockSite), new PropertyMetadata(double.NaN, OnDockChanged));
        public static readonly DependencyProperty VisualStyleProperty = DependencyProperty.Register("VisualStyle", typeof(eDockVisualStyle), typeof(DockSite), new PropertyMetadata(eDockVisualStyle.Office2010Blue));

        public static new void SetDock(UIElement element, Dock dock) { element.SetValue(DockProperty, dock); }
        public static new Dock GetDock(UIElement element) { return (Dock)element.GetValue(DockProperty); }
        public static void SetDockSize(UIElement element, double size) { element.SetValue(DockSizeProperty, size); }
        public static double GetDockSize(UIElement element) { return (double)element.GetValue(DockSizeProperty); }

        private readonly ObservableCollection<SplitPanel> splitPanels = new ObservableCollection<SplitPanel>();
        private readonly List<Window> floatingWindows = new List<Window>();

        public DockSite()
        {
            LastChildFill = true;
            splitPanels.CollectionChanged += (s, e) => ArrangePanels();
        }

        public ObservableCollection<SplitPanel> SplitPanels { get { return splitPanels; } }

        public eDockVisualStyle VisualStyle
        {
            get { return (eDockVisualStyle)GetValue(VisualStyleProperty); }
            set { SetValue(VisualStyleProperty, value); }
        }

        public void ChangeColorScheme(eDockVisualStyle style)
        {
            VisualStyle = style;
            ClearValue(BackgroundProperty);
        }

        public void ChangeColorScheme(eDockVisualStyle style, Color baseColor)
        {
            VisualStyle = style;
            Background = new SolidColorBrush(baseColor);
        }

        private static bool HasSide(UIElement element)
        {
            return element.ReadLocalValue(DockProperty) != DependencyProperty.UnsetValue;
        }

        private static void OnDockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement panel = d as FrameworkElement;
            if (panel == null) return;
            Dock side = (Dock)panel.GetValue(DockProperty);
            DockPanel.SetDock(panel, side);
            // Windows sharing a side panel are laid across the edge they are docked to.
            LayAcross(panel, side);
            double size = (double)panel.GetValue(DockSizeProperty);
            if (!double.IsNaN(size) && HasSide(panel))
            {
                if (side == Dock.Left || side == Dock.Right) panel.Width = size;
                else panel.Height = size;
            }
            DockSite site = panel.Parent as DockSite;
            if (site != null && e.Property == DockProperty) site.ArrangePanels();
        }

        private static void LayAcross(FrameworkElement panel, Dock side)
        {
            System.Windows.Controls.Primitives.UniformGrid grid = panel as System.Windows.Controls.Primitives.UniformGrid;
            if (grid == null || !HasSide(panel)) return;
            if (side == Dock.Left || side == Dock.Right) { grid.Rows = 0; grid.Columns = 1; }
            else { grid.Columns = 0; grid.Rows = 1; }
        }

        private void ArrangePanels()
        {
            Children.Clear();
            // Docked panels first, then the ones with no side, latest first, so the first of them
            // takes the middle and the later ones sit to its left.
            foreach (SplitPanel sp in splitPanels.Where(p => HasSide(p))) Children.Add(sp);
            foreach (SplitPanel sp in splitPanels.Where(p => !HasSide(p)).Reverse()) Children.Add(sp);
        }

        /// <summary>
        /// All windows of the site: those docked in its panels, then the floating ones.
        /// </summary>
        public List<DockWindow> GetDockWindows()
        {
            List<DockWindow> windows = new List<DockWindow>();
            foreach (DockWindowGroup group in Groups()) windows.AddRange(group.Items.OfType<DockWindow>());
            foreach (Window w in floatingWindows)
            {
                DockWindowGroup group = w.Content as DockWindowGroup;
                if (group != null) windows.AddRange(group.Items.OfType<DockWindow>());
            }
            return windows;
        }

        private IEnumerable<DockWindowGroup> Groups()
        {
            foreach (SplitPanel sp in splitPanels)
                foreach (UIElement child in sp.Children)
                    if (child is DockWindowGroup) yield return (DockWindowGroup)child;
        }

        /// <summary>
        /// Takes the window out of its group and shows it alone in a window of its own, placed at
        /// its FloatingRect and owned by the site's window.
        /// </summary>
        public void FloatWindow(DockWindow dockWindow)
        {
            if (!dockWindow.CanFloat) return;
            dockWindow.ParentGroup = null;
            DockWindowGroup group = new DockWindowGroup();
            Window host = new Window
            {
                Title = Convert.ToString(dockWindow.Header, CultureInfo.CurrentCulture),
                Content = group,
                ShowInTaskbar = false
            };
            Window owner = Window.GetWindow(this);
            if (owner != null && owner.IsLoaded) host.Owner = owner;
            Rect r = dockWindow.FloatingRect;
            if (!r.IsEmpty)
            {
                host.WindowStartupLocation = WindowStartupLocation.Manual;
                host.Left = r.Left;
                host.Top = r.Top;
                host.Width = r.Width;
                host.Height = r.Height;
            }
            group.Items.Add(dockWindow);
            host.Closing += (s, e) => { if (!dockWindow.CanClose) e.Cancel = true; };
            host.Closed += (s, e) =>
            {
                floatingWindows.Remove(host);
                group.Items.Remove(dockWindow);
            };
            floatingWindows.Add(host);
            host.Show();
        }

        /// <summary>
        /// The arrangement as XML: each split panel with its side and size, its groups with the
        /// selected tab, and the windows of each group by name. Setting it puts named panels,
        /// groups and windows back that way; names it does not hold are left as they are.
        /// </summary>
        public string Layout
        {
            get
            {
                XElement root = new XElement("DockSite");
                foreach (SplitPanel sp in splitPanels)
                {
                    XElement panel = new XElement("SplitPanel", new XAttribute("Name", sp.Name));
                    if (HasSide(sp)) panel.Add(new XAttribute("Dock", GetDock(sp)));
                    double size = GetDock(sp) == Dock.Left || GetDock(sp) == Dock.Right ? sp.ActualWidth : sp.ActualHeight;
                    if (HasSide(sp) && size > 0) panel.Add(new XAttribute("DockSize", size.ToString(CultureInfo.InvariantCulture)));
                    foreach (DockWindowGroup group in sp.Children.OfType<DockWindowGroup>())
                    {
                        XElement g = new XElement("DockWindowGroup", new XAttribute("Name", group.Name), new XAttribute("SelectedIndex", group.SelectedIndex));
                        foreach (DockWindow dw in group.Items.OfType<DockWindow>()) g.Add(new XElement("DockWindow", new XAttribute("Name", dw.Name)));
                        panel.Add(g);
                    }
                    root.Add(panel);
                }
                foreach (Window w in floatingWindows)
                {
                    XElement f = new XElement("FloatingWindow",
                        new XAttribute("Rect", new Rect(w.Left, w.Top, w.ActualWidth, w.ActualHeight).ToString(CultureInfo.InvariantCulture)));
                    DockWindowGroup group = w.Content as DockWindowGroup;
                    if (group != null) foreach (DockWindow dw in group.Items.OfType<DockWindow>()) f.Add(new XElement("DockWindow", new XAttribute("Name", dw.Name)));
                    root.Add(f);
                }
                return root.ToString(SaveOptions.DisableFormatting);
            }
            set
            {
                XElement root = XElement.Parse(value);
                List<DockWindow> windows = GetDockWindows();
                List<DockWindowGroup> groups = Groups().ToList();
                foreach (XElement panel in root.Elements("SplitPanel"))
                {
                    SplitPanel sp = splitPanels.FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name == (string)panel.Attribute("Name"));
                    if (sp != null)
                    {
                        if (panel.Attribute("Dock") != null) SetDock(sp, (Dock)Enum.Parse(typeof(Dock), (string)panel.Attribute("Dock")));
                        if (panel.Attribute("DockSize") != null) SetDockSize(sp, double.Parse((string)panel.Attribute("DockSize"), CultureInfo.InvariantCulture));
                    }
                    foreach (XElement g in panel.Elements("DockWindowGroup"))
                    {
                        DockWindowGroup group = groups.FirstOrDefault(x => !string.IsNullOrEmpty(x.Name) && x.Name == (string)g.Attribute("Name"));
                        if (group == null) continue;
                        foreach (XElement w in g.Elements("DockWindow"))
                        {
                            DockWindow dw = windows.FirstOrDefault(x => !string.IsNullOrEmpty(x.Name) && x.Name == (string)w.Attribute("Name"));
                            if (dw != null && dw.ParentGroup != null && dw.ParentGroup.Parent is SplitPanel) dw.ParentGroup = group;
                        }
                        int selected = (int)g.Attribute("SelectedIndex");
                        if (selected >= 0 && selected < group.Items.Count) group.SelectedIndex = selected;
                    }
                }
            }
        }
    }
}
