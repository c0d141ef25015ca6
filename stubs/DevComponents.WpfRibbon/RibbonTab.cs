// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): one tab of the
// ribbon; its content is the panel of bars.
using System.Windows.Controls;

namespace DevComponents.WpfRibbon
{
    public class RibbonTab : TabItem
    {
    }
}
