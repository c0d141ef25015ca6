/*
 * Builds an owned, owner-centred, content-sized window holding a "Please Wait..." text box and
 * returns it without showing it; the caller shows and closes it.
 */
using System.Windows;

namespace WELVOBEX
{
    public class cInfoWindow
    {
        public Window NewPleaseWait(DependencyObject owner)
        {
            // Window.GetWindow finds the window that contains the given element, so any element
            // inside the owner window can be passed.
            Window window = new Window()
                {
                    Owner = Window.GetWindow(owner),
                    Content = new System.Windows.Controls.TextBox() { Text = "Please Wait...", Height = 100, Width = 500 },
                    ShowInTaskbar = false,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
            return window;
        }
    }
}
