// Stand-in for the WPF Toolkit charting library (System.Windows.Controls.DataVisualization.Toolkit):
// a numeric axis of a chart, horizontal (X) or vertical (Y); its range follows the data.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public enum AxisOrientation
    {
        X,
        Y
    }

    public class LinearAxis : Control
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(AxisOrientation), typeof(LinearAxis), new PropertyMetadata(AxisOrientation.X));

        public AxisOrientation Orientation
        {
            get { return (AxisOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
    }
}
