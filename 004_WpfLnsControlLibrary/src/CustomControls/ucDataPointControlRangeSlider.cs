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
