/*
 * Exposes the cbHoa combo box selection as an HOA value, mapping item positions 0, 1 and 2 to
 * HAND, OFF and AUTO in both directions.
 */
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls.CustomComboBox
{
    /// <summary>
    /// Interaction logic for ucHOA.xaml
    /// </summary>
    public partial class ucHOA
    {
        #region Constructor

        public ucHOA()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        public HOA Value
        {
            get
            {
                switch (cbHoa.SelectedIndex)
                {
                    case 0:
                        return HOA.HAND;
                    case 1:
                        return HOA.OFF;
                    case 2:
                        return HOA.AUTO;
                    default:
                        // Any other index, such as -1 when nothing is selected, reads as OFF.
                        return HOA.OFF;
                }
            }
            set
            {
                // An HOA value outside these three cases leaves the current selection unchanged.
                switch (value)
                {
                    case HOA.HAND:
                        cbHoa.SelectedIndex = 0;
                        break;
                    case HOA.OFF:
                        cbHoa.SelectedIndex = 1;
                        break;
                    case HOA.AUTO:
                        cbHoa.SelectedIndex = 2;
                        break;
                }
            }
        }
        #endregion
    }
}
