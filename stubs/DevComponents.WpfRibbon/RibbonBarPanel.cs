// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): the row of bars
// under a ribbon tab.
using System.Windows.Controls;

namespace DevComponents.WpfRibbon
{
    public class RibbonBarPanel : StackPanel
    {
        public RibbonBarPanel()
        {
            Orientation = Orientation.Horizontal;
        }
    }
}
