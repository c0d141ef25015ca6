using System.Windows;
using System.Windows.Controls;

namespace ZaldeTra
{
    /// <summary>
    /// Check box that picks a variable as a target of the chosen hub in ucBrowserBinder.
    /// </summary>
    public class cCheckBoxTargetVariable : CheckBox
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
