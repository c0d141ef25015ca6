/*
 * Asks the user for a line of text in a modal dialog and returns what they typed. Show sets the
 * prompt, title, length limit and button captions, blocks in ShowDialog, then returns Result. The
 * button handler fills Result before closing: the typed text for button1, null for button2. The
 * constructor picks the owner as the other custom windows do and sets the prompt's alignment.
 */
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;

namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
    /// <summary>
    /// Interaction logic for CustomStringReturnBox.xaml
    /// </summary>
    public partial class CustomStringReturnBox : Window
    {
        /// <summary>
        /// Stays empty when the window is closed some other way, which lets callers tell that apart
        /// from button2, which gives null.
        /// </summary>
        public string Result = string.Empty;

        public CustomStringReturnBox(TextAlignment align = TextAlignment.Center)
        {
            InitializeComponent();
            try { Owner = new cCommon().GetUcGuiMain(); }
            catch { }
            if (Owner == null) { WindowStartupLocation = WindowStartupLocation.CenterScreen; }
            else { WindowStartupLocation = WindowStartupLocation.CenterOwner; }
            this.Message.TextAlignment = align;
        }

        public string Show(string messageBoxText, string title)
        {
            // Defaults to at most 150 characters, with Send and Cancel as captions.
            return Show(messageBoxText, title, 150, new string[] { "Send", "Cancel" });
        }

        public string Show(string messageBoxText, string title, int maxResultLength)
        {
            return Show(messageBoxText, title, maxResultLength, new string[] { "Send", "Cancel" });
        }

        public string Show(string messageBoxText, string title, int maxResultLength, string[] buttonNames)
        {
            this.Title.Content = title;
            this.Message.Text = messageBoxText;
            this.AnswerTextBox.MaxLength = maxResultLength;
            this.AnswerTextBox.Focus();
            // A null or empty array keeps the XAML captions. A single name renames only button1,
            // and names past the second are ignored.
            if (buttonNames != null && buttonNames.Length > 0)
            {
                button1.Content = buttonNames[0];
                if (buttonNames.Length > 1)
                { button2.Content = buttonNames[1]; }
            }
            ShowDialog();
            return Result;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            Button s = (Button)sender;
            // The buttons are told apart by their XAML names, so renaming them in the markup stops
            // Result from being set.
            if (s.Name == "button1") { Result = AnswerTextBox.Text; }
            else if (s.Name == "button2") { Result = null; }
            this.Close();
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

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the placeholder text lets the first keystroke replace it.
            if (AnswerTextBox.Text == "Enter Text...") { AnswerTextBox.SelectAll(); }
        }

    }
}
