// Stand-in for the WPF Toolkit charting library (System.Windows.Controls.DataVisualization.Toolkit):
// a line series. It reads one point per item of ItemsSource, the x value from the property named
// by IndependentValuePath and the y value from DependentValuePath, and tells its chart when the
// items or their values change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class LineSeries : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(LineSeries), new PropertyMetadata(null, OnItemsSourceChanged));
        public static readonly DependencyProperty IndependentValuePathProperty = DependencyProperty.Register("IndependentValuePath", typeof(string), typeof(LineSeries), new PropertyMetadata(null, (d, e) => ((LineSeries)d).OnChanged()));
        public static readonly DependencyProperty DependentValuePathProperty = DependencyProperty.Register("DependentValuePath", typeof(string), typeof(LineSeries), new PropertyMetadata(null, (d, e) => ((LineSeries)d).OnChanged()));

        internal event EventHandler Changed;
        private readonly List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();
        // Kept apart from the property so changes raised on another thread can be followed.
        private IEnumerable items;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string IndependentValuePath
        {
            get { return (string)GetValue(IndependentValuePathProperty); }
            set { SetValue(IndependentValuePathProperty, value); }
        }

        public string DependentValuePath
        {
            get { return (string)GetValue(DependentValuePathProperty); }
            set { SetValue(DependentValuePathProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LineSeries s = (LineSeries)d;
            INotifyCollectionChanged old = e.OldValue as INotifyCollectionChanged;
            if (old != null) old.CollectionChanged -= s.ItemsChanged;
            INotifyCollectionChanged now = e.NewValue as INotifyCollectionChanged;
            if (now != null) now.CollectionChanged += s.ItemsChanged;
            s.items = (IEnumerable)e.NewValue;
            s.WatchItems();
            s.OnChanged();
        }

        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            WatchItems();
            OnChanged();
        }

        private void ItemValueChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChanged();
        }

        private void WatchItems()
        {
            foreach (INotifyPropertyChanged item in watched) item.PropertyChanged -= ItemValueChanged;
            watched.Clear();
            if (items == null) return;
            foreach (object item in items)
            {
                INotifyPropertyChanged n = item as INotifyPropertyChanged;
                if (n != null)
                {
                    n.PropertyChanged += ItemValueChanged;
                    watched.Add(n);
                }
            }
        }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// The points of the series in item order; an item whose values are missing or not numbers
        /// gives no point.
        /// </summary>
        internal List<Point> Points()
        {
            List<Point> points = new List<Point>();
            if (items == null) return points;
            foreach (object item in items)
            {
                double x, y;
                if (TryRead(item, IndependentValuePath, out x) && TryRead(item, DependentValuePath, out y)) points.Add(new Point(x, y));
            }
            return points;
        }

        private static bool TryRead(object item, string path, out double value)
        {
            value = 0;
            object v = item;
            if (!string.IsNullOrEmpty(path))
            {
                foreach (string part in path.Split('.'))
                {
                    if (v == null) return false;
                    PropertyDescriptor p = TypeDescriptor.GetProperties(v)[part];
                    if (p == null) return false;
                    v = p.GetValue(v);
                }
            }
            if (v == null) return false;
            try { value = Convert.ToDouble(v, CultureInfo.InvariantCulture); }
            catch (Exception) { return false; }
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
