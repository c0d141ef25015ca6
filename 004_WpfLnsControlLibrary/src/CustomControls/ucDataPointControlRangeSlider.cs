using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// A labelled range slider row, laid out like the other data point controls: the label, then
    /// the slider in a column whose width ShrinkButtonSpace lets size to its content.
    /// </summary>
    public class ucDataPointControlRangeSlider : UserControl
    {
        private readonly System.Windows.Controls.Label descLabel = new System.Windows.Controls.Label();
        private readonly ucRangeSlider slider = new ucRangeSlider();
        private readonly Grid mainGrid = new Grid();

        public ucDataPointControlRangeSlider()
        {
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(180) });
            Grid.SetColumn(slider, 1);
            mainGrid.Children.Add(descLabel);
            mainGrid.Children.Add(slider);
            Content = mainGrid;
            Loaded += (s, e) =>
            {
                if (ShrinkButtonSpace)
                    mainGrid.ColumnDefinitions[1].Width = GridLength.Auto;
            };
            // A settled drag hands both ends to the bound source, as the data point controls hand
            // on their value when their download timer ticks.
            slider.DownloadValue += (s, e) => { LowerValue = slider.LowerValue; UpperValue = slider.UpperValue; };
        }

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register("LowerValue", typeof(double), typeof(ucDataPointControlRangeSlider),
            new UIPropertyMetadata(0.0, (o, a) => ((ucDataPointControlRangeSlider)o).slider.LowerValue = (double)a.NewValue));
        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register("UpperValue", typeof(double), typeof(ucDataPointControlRangeSlider),
            new UIPropertyMetadata(0.0, (o, a) => ((ucDataPointControlRangeSlider)o).slider.UpperValue = (double)a.NewValue));

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        public string Label
        {
            get { return descLabel.Content as string; }
            set { descLabel.Content = value; }
        }

        public double MinValue
        {
            get { return slider.Minimum; }
            set { slider.Minimum = value; }
        }

        public bool ShrinkButtonSpace { get; set; }
    }
}
