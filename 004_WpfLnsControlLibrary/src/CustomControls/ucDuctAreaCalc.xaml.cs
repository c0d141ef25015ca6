/*
 * Computes a duct's cross-section in square feet, either for a round duct picked from a diameter
 * list or for a rectangular duct from height and width inputs, and shows the result in a label.
 * Initialize fills the diameter list. The shape, diameter and width handlers recalculate by
 * assigning to Size, whose setter ignores the assigned value and reads the visible inputs instead.
 * The save button passes the current area to SaveAndCloseClicked subscribers and then closes the
 * host window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucDuctAreaCalc.xaml
    /// </summary>
    public partial class ucDuctAreaCalc : UserControl
    {
        bool _meteric;
        double _sz;
        public double Size
        {
            get
            {
                return _sz;
            }
            // The assigned value is discarded and the area is recomputed from whichever input is
            // visible. Any exception is swallowed, so the previous _sz and label text remain.
            set
            {
                try
                {
                    if (cbRoundDuct.Visibility == System.Windows.Visibility.Visible)
                    {
                        // Halves the diameter in inches, squares it, multiplies by pi, and divides
                        // by 144 square inches per square foot. For example, 12 inch gives 6² × π
                        // ≈ 113.097, then / 144 ≈ 0.785.
                        _sz = Math.Round((Math.Pow((Convert.ToDouble(cbRoundDuct.SelectedValue) / 2), 2) * Math.PI) / 144, 3);
                        lblSize.Content = _sz.ToString() + " Square Feet";
                    }
                    else
                    {
                        // Height times width in inches, divided by 144. For example, 12 × 24 =
                        // 288, then / 144 = 2.00.
                        _sz = Math.Round((ssHeight.Value * ssWidth.Value) / 144, 2);
                        lblSize.Content = "New Size: " + Math.Round(_sz,3).ToString() + " Square Feet";
                    }
                }
                catch { }
            }
        }

        public ucDuctAreaCalc()
        {
            InitializeComponent();
        }

        public void Initialize(bool IsMeteric)
        {
            _meteric = IsMeteric;
            List<RoundDuctSizes> _rds = new List<RoundDuctSizes>();
            // Diameters are added only for non-metric use, so with metric the list stays empty.
            if (!_meteric)
            {
                _rds.Add(new RoundDuctSizes() { Size = 4, DisplayLabel = "4 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 5, DisplayLabel = "5 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 6, DisplayLabel = "6 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 8, DisplayLabel = "8 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 10, DisplayLabel = "10 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 12, DisplayLabel = "12 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 14, DisplayLabel = "14 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 16, DisplayLabel = "16 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 18, DisplayLabel = "18 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 20, DisplayLabel = "20 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 22, DisplayLabel = "22 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 26, DisplayLabel = "26 Inch" });
                _rds.Add(new RoundDuctSizes() { Size = 40, DisplayLabel = "40 Inch" });
            }

            cbRoundDuct.ItemsSource = _rds;
            cbRoundDuct.SelectedIndex = 0;
        }

        private void rbRound_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
            if (rbRound.IsChecked.Value)
            {
                cbRoundDuct.Visibility = System.Windows.Visibility.Visible;
                squarePanel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                cbRoundDuct.Visibility = System.Windows.Visibility.Collapsed;
                squarePanel.Visibility = System.Windows.Visibility.Visible;
            }
            // Recalculates so the label matches the shape now shown.
            Size = 0.000;
            }
            catch { }
        }

        private void cbRoundDuct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Size = 0.000;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The area is sent only when the event has subscribers, but the window closes either
            // way.
            if (SaveAndCloseClicked != null)
            {
                ucDuctAreaCalcEventArgs _EventArgs = new ucDuctAreaCalcEventArgs();
                _EventArgs.Value = Size;
                SaveAndCloseClicked(this, _EventArgs);
            }
            Window.GetWindow(this).Close();
        }

        public event EventHandler SaveAndCloseClicked;

        private void ssWidth_ValueUpdated(object sender, EventArgs e)
        {
            Size = 0.000;
        }
    }

}
