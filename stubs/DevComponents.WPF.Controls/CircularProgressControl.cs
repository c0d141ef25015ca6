// Stand-in for the DevComponents WPF controls library (DevComponents.WPF.Controls): a circular
// busy indicator; while it runs a ring of dots turns, the lead dot darkest.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DevComponents.WPF.Controls
{
    public enum CircularProgressControlType
    {
        Orbital
    }

    public class CircularProgressControl : Control
    {
        private const int Dots = 8;

        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register("Type", typeof(CircularProgressControlType), typeof(CircularProgressControl), new FrameworkPropertyMetadata(CircularProgressControlType.Orbital, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty IsRunningProperty = DependencyProperty.Register("IsRunning", typeof(bool), typeof(CircularProgressControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => ((CircularProgressControl)d).Run()));
        private static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(CircularProgressControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public CircularProgressControlType Type
        {
            get { return (CircularProgressControlType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public CircularProgressControl()
        {
            Foreground = Brushes.SteelBlue;
        }

        private void Run()
        {
            if (IsRunning)
                BeginAnimation(AngleProperty, new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1.2))) { RepeatBehavior = RepeatBehavior.Forever });
            else
                BeginAnimation(AngleProperty, null);
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (!IsRunning) return;
            double size = Math.Min(ActualWidth, ActualHeight);
            if (size <= 0) return;
            double dot = size / 10;
            double radius = size / 2 - dot;
            Point centre = new Point(ActualWidth / 2, ActualHeight / 2);
            double lead = (double)GetValue(AngleProperty);
            for (int i = 0; i < Dots; i++)
            {
                // Each dot trails the lead one by an eighth of a turn and is paler for it.
                double a = (lead - i * 360.0 / Dots) * Math.PI / 180;
                Brush b = Foreground.CloneCurrentValue();
                b.Opacity = 1.0 - (double)i / Dots;
                dc.DrawEllipse(b, null, new Point(centre.X + radius * Math.Sin(a), centre.Y - radius * Math.Cos(a)), dot, dot);
            }
        }
    }
}
