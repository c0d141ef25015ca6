/*
 * A Button subclass whose code-behind loads its markup and switches the cursor to a hand while
 * hovered, back to the arrow after.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WpfLnsControlLibrary.CustomControls.CustomButtons
{
    /// <summary>
    /// Interaction logic for ucDetailsButton.xaml
    /// </summary>
    public partial class ucDetailsButton : Button
    {
        public ucDetailsButton()
        {
            InitializeComponent();
        }

        #region Private Return Functions

        /// <summary>
        /// Branches on the routed event's name so one handler serves both mouse events; other
        /// events change nothing.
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
