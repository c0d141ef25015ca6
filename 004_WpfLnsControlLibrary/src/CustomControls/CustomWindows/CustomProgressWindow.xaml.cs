/*
 * Shows a running circular progress indicator under a title, either non-modally or modally. The
 * constructor picks the owner the same way as the other custom windows. On load, the active
 * cQ1Device becomes the data context for bindings, and on closing the main GUI object is set
 * enabled again.
 */
using System.Windows;
using DevComponents.WPF.Controls;
using WELVOBEX;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
    /// <summary>
    /// Interaction logic for CustomProgressWindow.xaml
    /// </summary>
    public partial class CustomProgressWindow : Window
    {
        public CustomProgressWindow()
        {
            InitializeComponent();
            try { Owner = new cCommon().GetUcGuiMain(); }
            catch { }
            if (Owner == null) { WindowStartupLocation = WindowStartupLocation.CenterScreen; }
            else { WindowStartupLocation = WindowStartupLocation.CenterOwner; }
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ShowInTaskbar = false;
        }

        /// <summary>
        /// Non-modal, using the Orbital animation.
        /// </summary>
        public CustomProgressWindow Show(string title)
        {
            return this.Show(title, CircularProgressControlType.Orbital);
        }

        public CustomProgressWindow Show(string title, CircularProgressControlType type)
        {
            this.circularProgressControl1.Type = type;
            this.circularProgressControl1.IsRunning = true;
            this.Title.Content = title;
            // Returns itself, so a caller that carries on working keeps a reference it can use to
            // close the window when done.
            Show();
            return this;
        }

        public void ShowDialog(string title, CircularProgressControlType type)
        {
            this.circularProgressControl1.Type = type;
            this.circularProgressControl1.IsRunning = true;
            this.Title.Content = title;
            // ShowDialog blocks the caller until something else closes the window.
            ShowDialog();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                cQ1Device userControl = new cCommon().GetActiveQ1Device(this);
                this.DataContext = userControl;
            }
            catch { }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                ucGuiMain cg = new cCommon().GetUcGuiMain(this);
                // Re-enables the main GUI object whatever disabled it; if the lookup throws, its
                // state is left unchanged.
                cg.IsEnabled = true;
            }
            catch { }
        }
    }
}
