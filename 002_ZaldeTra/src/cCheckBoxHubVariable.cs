using System.Windows;
using System.Windows.Controls;

namespace ZaldeTra
{
    /// <summary>
    /// Check box that picks a variable as the hub of a new connection in ucBrowserBinder.
    /// </summary>
    public class cCheckBoxHubVariable : CheckBox
    {
        /// <summary>
        /// The Checked handlers look for the variable whose flag is set, so the bound flag is
        /// written before Checked is raised.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            System.Windows.Data.BindingExpression be = GetBindingExpression(IsCheckedProperty);
            if (be != null) { be.UpdateSource(); }
            base.OnChecked(e);
        }
    }
}
