/*
 * Exposes a three-entry combo box as a MIN_MAX_AVG value. The item order AVG, MIN, MAX is fixed by
 * the index mapping in both directions.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// Interaction logic for ucMinMaxAvg.xaml
    /// </summary>
    public partial class ucMinMaxAvg : UserControl
    {


        public ucMinMaxAvg()
        {
            InitializeComponent();
        }

        public MIN_MAX_AVG Value
        {
            get
            {
                switch (cbMma.SelectedIndex)
                {
                    case 0:
                        return MIN_MAX_AVG.AVG;
                    case 1:
                        return MIN_MAX_AVG.MIN;
                    case 2:
                        return MIN_MAX_AVG.MAX;
                    // Any other index, including -1 when nothing is selected, reads as AVG.
                    default:
                        return MIN_MAX_AVG.AVG;
                }

            }
            set
            {
                // There is no default case, so a value outside the three listed leaves the current
                // selection unchanged.
                switch (value)
                {
                    case MIN_MAX_AVG.AVG:
                        cbMma.SelectedIndex = 0;
                        break;
                    case MIN_MAX_AVG.MIN:
                        cbMma.SelectedIndex = 1;
                        break;
                    case MIN_MAX_AVG.MAX:
                        cbMma.SelectedIndex = 2;
                        break;
                }
            }
        }
    }
}
