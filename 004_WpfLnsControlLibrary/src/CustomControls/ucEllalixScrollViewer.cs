/*
 * A scroll viewer that turns the mouse wheel into horizontal line scrolling when the last key
 * pressed was Shift or when no vertical scroll bar is shown. The key handlers keep the Shift flag
 * that the wheel handler reads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfLnsControlLibrary.CustomControls
{
    public class ucEllalixScrollViewer : ScrollViewer
    {
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (this.shiftKeyIsDown || this.ComputedVerticalScrollBarVisibility != Visibility.Visible)
            {
                // A positive delta scrolls right and a zero or negative delta scrolls left. The
                // event is then marked handled.
                if (e.Delta > 0)
                {
                    LineRight();
                }
                else
                {
                    LineLeft();
                }
                e.Handled = true;
            }

            base.OnPreviewMouseWheel(e);
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Each key down overwrites both flags, so pressing any other key after Shift clears
            // the Shift flag.
            this.shiftKeyIsDown = e.Key == Key.LeftShift || e.Key == Key.RightShift;
            this.cntlKeyIsDown = e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl;

            base.OnPreviewKeyDown(e);
        }
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            this.shiftKeyIsDown = false;
            this.cntlKeyIsDown = false;

            base.OnPreviewKeyUp(e);
        }
        private bool shiftKeyIsDown;
        private bool cntlKeyIsDown;
    }
}
