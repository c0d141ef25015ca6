// Stand-in for the DevComponents WPF docking library (DevComponents.WpfDock): a group of dock
// windows shown as tabs.
using System.Windows.Controls;

namespace DevComponents.WpfDock
{
    public class DockWindowGroup : TabControl
    {
        internal void SelectFirstVisible(DockWindow except)
        {
            foreach (object item in Items)
            {
                DockWindow dw = item as DockWindow;
                if (dw != null && dw != except && dw.Visibility == System.Windows.Visibility.Visible)
                {
                    SelectedItem = dw;
                    return;
                }
            }
            SelectedIndex = -1;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is DockWindow;
        }

        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new DockWindow();
        }
    }
}
