// Stand-in for the WPF Toolkit charting library (System.Windows.Controls.DataVisualization.Toolkit):
// a chart that draws its line series over one range of x and y values taken from all their points,
// with the axes and their end values, and redraws when a series or its data changes.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    [ContentProperty("Series")]
    public class Chart : Control
    {
        private static readonly Brush[] Palette = { Brushes.SteelBlue, Brushes.DarkOrange, Brushes.ForestGreen, Brushes.Firebrick, Brushes.MediumPurple };
        private const double LabelRoom = 40;

        private readonly ObservableCollection<LineSeries> series = new ObservableCollection<LineSeries>();
        private readonly ObservableCollection<LinearAxis> axes = new ObservableCollection<LinearAxis>();

        public Chart()
        {
            MinHeight = 100;
            series.CollectionChanged += SeriesChanged;
            axes.CollectionChanged += (s, e) => InvalidateVisual();
        }

        public ObservableCollection<LineSeries> Series { get { return series; } }

        public ObservableCollection<LinearAxis> Axes { get { return axes; } }

        private void SeriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null) foreach (LineSeries s in e.OldItems) s.Changed -= Redraw;
            if (e.NewItems != null) foreach (LineSeries s in e.NewItems) s.Changed += Redraw;
            InvalidateVisual();
        }

        private void Redraw(object sender, EventArgs e)
        {
            if (Dispatcher.CheckAccess()) InvalidateVisual();
            else Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            Rect plot = new Rect(LabelRoom, 4, Math.Max(0, ActualWidth - LabelRoom - 8), Math.Max(0, ActualHeight - LabelRoom / 2 - 4));
            if (plot.Width <= 0 || plot.Height <= 0) return;
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));

            var lines = series.Select(s => s.Points()).ToList();
            var all = lines.SelectMany(p => p).ToList();
            double minX = all.Count > 0 ? all.Min(p => p.X) : 0, maxX = all.Count > 0 ? all.Max(p => p.X) : 1;
            double minY = all.Count > 0 ? all.Min(p => p.Y) : 0, maxY = all.Count > 0 ? all.Max(p => p.Y) : 1;
            if (maxX <= minX) { minX -= 1; maxX += 1; }
            if (maxY <= minY) { minY -= 1; maxY += 1; }
            Func<Point, Point> place = p => new Point(plot.Left + (p.X - minX) / (maxX - minX) * plot.Width, plot.Bottom - (p.Y - minY) / (maxY - minY) * plot.Height);

            Pen axisPen = new Pen(Brushes.Gray, 1);
            if (axes.Count == 0 || axes.Any(a => a.Orientation == AxisOrientation.X))
            {
                dc.DrawLine(axisPen, plot.BottomLeft, plot.BottomRight);
                Label(dc, minX, new Point(plot.Left, plot.Bottom + 2), false);
                Label(dc, maxX, new Point(plot.Right, plot.Bottom + 2), true);
            }
            if (axes.Count == 0 || axes.Any(a => a.Orientation == AxisOrientation.Y))
            {
                dc.DrawLine(axisPen, plot.TopLeft, plot.BottomLeft);
                Label(dc, maxY, new Point(plot.Left - 2, plot.Top), true);
                Label(dc, minY, new Point(plot.Left - 2, plot.Bottom - 12), true);
            }

            dc.PushClip(new RectangleGeometry(plot));
            for (int i = 0; i < lines.Count; i++)
            {
                Pen pen = new Pen(Palette[i % Palette.Length], 2);
                var pts = lines[i].Select(place).ToList();
                for (int j = 1; j < pts.Count; j++) dc.DrawLine(pen, pts[j - 1], pts[j]);
                foreach (Point p in pts) dc.DrawEllipse(pen.Brush, null, p, 3, 3);
            }
            dc.Pop();
        }

        private void Label(DrawingContext dc, double value, Point at, bool rightAligned)
        {
            FormattedText text = new FormattedText(value.ToString("0.##", CultureInfo.CurrentCulture), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), 10, Foreground ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(text, rightAligned ? new Point(at.X - text.Width, at.Y) : at);
        }
    }
}
