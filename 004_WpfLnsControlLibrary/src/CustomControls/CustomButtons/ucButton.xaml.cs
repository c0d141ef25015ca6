/*
 * A Button subclass that loads its markup and shows a hand cursor while the pointer is over it,
 * reverting to the arrow when it leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfLnsControlLibrary.CustomControls.CustomButtons
{
    /// <summary>
    /// Interaction logic for ucButton.xaml
    /// </summary>
    public partial class ucButton : Button
    {
        public ucButton()
        {
            InitializeComponent();
        }

        #region Private Methods

        /// <summary>
        /// Tells enter and leave apart by routed event name; any other event leaves the cursor
        /// unchanged.
        /// </summary>
        private void Button_MouseEvent(object sender, MouseEventArgs e)
        {

            if (e.RoutedEvent.Name == "MouseLeave")
            {

                this.Cursor = Cursors.Arrow;

            }

            else if (e.RoutedEvent.Name == "MouseEnter")
            {

                this.Cursor = Cursors.Hand;
            }

        }

        #endregion
    }
}
