/*
 * Computes a K factor from a duct area, a pressure and the flow typed into ssFlow, using whichever
 * of three radio buttons is checked. Initialize stores the inputs and refreshes the caption.
 * radioButton_Checked and ssFlow_ValueUpdated keep the caption and the "New K" label in step. The
 * button raises SaveAndCloseClicked with the current K, then closes the host window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucKfactorCalc.xaml
    /// </summary>
    public partial class ucKfactorCalc : UserControl
    {
        private bool _meteric;
        private double _k;
        private double _psi;
        private double _area;
        /// <summary>
        /// K is recomputed from the checked method on every read, and assigning K has no effect.
        /// With area 2 and flow 4005, the constant method gives ((2*4005)/(2*4005))^2 = 1 because
        /// the area cancels. The flow method gives (8010/4005)^2 = 4, and the current method
        /// multiplies that by _psi.
        /// </summary>
        public double K { get { 
            try
            {
                if (rbConstantOffset.IsChecked.Value)
                {
                    _k = Math.Pow((_area * 4005) / (_area * ssFlow.Value), 2);
                }
                else if(rbCurrentOffset.IsChecked.Value)
                {
                    _k = Math.Pow((_area * 4005) / (ssFlow.Value), 2) * _psi;
                }
                else if(rbFlowOffset.IsChecked.Value)
                {
                    _k = Math.Pow((_area * 4005) / (ssFlow.Value), 2);
                }
            }
            catch
            {
                //nothing
            }
            // If no button is checked, or IsChecked is null so that .Value throws, the previously
            // computed _k is returned.
            return _k; 
        } set{}}

        public ucKfactorCalc()
        {
            InitializeComponent();
        }

        public void Initialize(bool IsMeteric, double ductSize, double pressure, int flow)
        {
            _meteric = IsMeteric;
            lblSize.Content = Math.Round(ductSize, 3).ToString() + UNIT_SYMBOL.AREA.ToString() + " of duct";
            _area = ductSize;
            // _psi must be set before radioButton_Checked runs, because the current-method caption
            // prints it.
            _psi = Math.Round(pressure,3);
            ssFlow.Value = flow;
            // Called directly with null arguments, which the handler never reads, so the caption
            // and units match the radio button checked at load.
            radioButton_Checked(null,null);
        }

        private void radioButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (rbConstantOffset.IsChecked.Value)
                {
                    atWhatLabel.Content = "Velocity at 1\" of w.g.";
                    ssFlow.EngUnits = UNIT_SYMBOL.VELOCITY.ToString();
                }
                else if (rbCurrentOffset.IsChecked.Value)
                {
                    atWhatLabel.Content = "Flow at " + _psi.ToString() + "\" of w.g.";
                    ssFlow.EngUnits = UNIT_SYMBOL.AIR_FLOW.ToString();
                }
                else if (rbFlowOffset.IsChecked.Value)
                {
                    atWhatLabel.Content = "Flow at 1\" of w.g.";
                    ssFlow.EngUnits = UNIT_SYMBOL.AIR_FLOW.ToString();
                }
            }
            catch
            {
                //nothing
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (SaveAndCloseClicked != null)
            {
                ucKCalcEventArgs args = new ucKCalcEventArgs();
                // Reads K, as in ssFlow_ValueUpdated, so the value matches the currently
                // checked method and flow.
                args.Value = K;
                SaveAndCloseClicked(this, args);
            }
            Window win = Window.GetWindow(this);
            win.Close();
        }

        /// <summary>
        /// Declared as a plain EventHandler, so handlers must cast e to ucKCalcEventArgs to read
        /// Value.
        /// </summary>
        public event EventHandler SaveAndCloseClicked;

        private void ssFlow_ValueUpdated(object sender, EventArgs e)
        {
            lblNewK.Content = "New K: " + Math.Round(K,3).ToString();
        }
    }

    public class ucKCalcEventArgs : EventArgs
    {
        public double Value { get; set; }
    }
}
