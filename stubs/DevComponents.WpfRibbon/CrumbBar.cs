// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): a crumb bar. It
// shows the path from the top item down to the selected item, one button per step (a click goes
// back to that step), and a list of the selected item's children to go one step further.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DevComponents.WpfRibbon
{
    public class CrumbBarSelectionChangedEventArgs : EventArgs
    {
    }

    public class CrumbBar : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(CrumbBar), new PropertyMetadata(null, OnSelectedItemChanged));

        public event EventHandler<CrumbBarSelectionChangedEventArgs> SelectionChanged;

        private StackPanel path;
        private bool building;

        public CrumbBar()
        {
            // The items are not drawn themselves; the bar draws the path to the selected one.
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel), "PART_Path");
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            Template = new ControlTemplate(typeof(CrumbBar)) { VisualTree = row };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            path = GetTemplateChild("PART_Path") as StackPanel;
            ShowPath();
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CrumbBar bar = (CrumbBar)d;
            bar.ShowPath();
            if (bar.SelectionChanged != null) bar.SelectionChanged(bar, new CrumbBarSelectionChangedEventArgs());
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            ShowPath();
        }

        private void ShowPath()
        {
            if (path == null) return;
            building = true;
            path.Children.Clear();
            List<CrumbBarItem> steps = new List<CrumbBarItem>();
            for (CrumbBarItem step = SelectedItem as CrumbBarItem; step != null; step = step.Parent as CrumbBarItem)
                steps.Insert(0, step);
            foreach (CrumbBarItem step in steps)
            {
                CrumbBarItem target = step;
                Button b = new Button { Content = Convert.ToString(step.Header), Margin = new Thickness(0, 0, 2, 0) };
                b.Click += (s, e) => SelectedItem = target;
                path.Children.Add(b);
            }
            System.Collections.IEnumerable next = steps.Count == 0 ? (System.Collections.IEnumerable)Items : steps[steps.Count - 1].Items;
            ComboBox children = new ComboBox { MinWidth = 24 };
            foreach (object o in next)
            {
                CrumbBarItem item = o as CrumbBarItem;
                if (item != null) children.Items.Add(new ComboBoxItem { Content = Convert.ToString(item.Header), Tag = item });
            }
            children.SelectionChanged += (s, e) =>
            {
                ComboBoxItem chosen = children.SelectedItem as ComboBoxItem;
                if (!building && chosen != null) SelectedItem = chosen.Tag;
            };
            if (children.Items.Count > 0) path.Children.Add(children);
            building = false;
        }
    }
}
