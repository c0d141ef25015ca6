/*
 * Shows a non-modal alarm message window as soon as it is constructed, so callers only need to
 * create it. The constructor tries to make the main GUI object from cCommon the owner and centres
 * on it, or on the screen when that lookup fails. When the window loads, it colours the title bar
 * and border from the same object's settings, and the button closes the window.
 */
using WELVOBEX;
using System.Windows;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
    /// <summary>
    /// Interaction logic for CustomAlarmWindow.xaml
    /// </summary>
    public partial class CustomAlarmWindow : Window
    {
        public CustomAlarmWindow(string message)
        {
            InitializeComponent();
            // An exception from the lookup is swallowed and leaves Owner null, which the next line
            // handles by centring on the screen.
            try { Owner = new cCommon().GetUcGuiMain(); }
            catch { }
            if (Owner == null) { WindowStartupLocation = WindowStartupLocation.CenterScreen; }
            else { WindowStartupLocation = WindowStartupLocation.CenterOwner; }
            this.SizeToContent = SizeToContent.WidthAndHeight;

            this.ShowInTaskbar = false;
            this.Title.Content = "Alarm Message";
            this.content.Content = message;
            // The window is shown from inside the constructor, so the caller does not wait for it
            // to close.
            this.Show();
        }

        private void button_Click(object sender, RoutedEventArgs e) { this.Close(); }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ucGuiMain ucGui = new cCommon().GetUcGuiMain(this);
                // Title bar and border share one brush. A Transparent base colour gives LightBlue
                // under the Metro dock style and DarkGray otherwise, White gives DarkGray, and any
                // other colour is used as it is. Any exception leaves the XAML colours.
                if (ucGui.baseColor == System.Windows.Media.Colors.Transparent)
                {
                    if (ucGui.dockStyleColor == DevComponents.WpfDock.eDockVisualStyle.Metro)
                    {
                        this.Title.Background = this.Border.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightBlue);
                    }
                    else { this.Title.Background = this.Border.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkGray); }
                }
                else if (ucGui.baseColor == System.Windows.Media.Colors.White)
                {
                    this.Title.Background = this.Border.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkGray);
                }
                else
                {
                    this.Title.Background = this.Border.BorderBrush = new System.Windows.Media.SolidColorBrush(ucGui.baseColor);
                }
            }
            catch { }
        }
    }
}
