using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// A text box for a number: it takes digits, a decimal point and a minus sign, and reports
    /// the Enter key.
    /// </summary>
    public class DigitBox : TextBox
    {
        public event EventHandler EnterKeyPressed;

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (!char.IsDigit(c) && c != '.' && c != '-')
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter && EnterKeyPressed != null)
            {
                EnterKeyPressed(this, EventArgs.Empty);
            }
        }
    }
}
