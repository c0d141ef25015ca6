/*
 * A Button subclass whose code-behind only loads its markup and swaps the cursor on hover: hand on
 * MouseEnter, arrow on MouseLeave.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WpfLnsControlLibrary.CustomControls.CustomButtons
{
    /// <summary>
    /// Interaction logic for ucClearButton.xaml
    /// </summary>
    public partial class ucClearButton : Button
    {
        public ucClearButton()
        {
            InitializeComponent();
        }

        #region Private Methods

        /// <summary>
        /// Branches on the routed event's name, so one handler can serve both events; other events
        /// change nothing.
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

        #endregion Private Methods

    }
}
