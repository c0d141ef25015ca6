// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): one step of a crumb
// bar; its items are the steps below it.
using System.Windows.Controls;

namespace DevComponents.WpfRibbon
{
    public class CrumbBarItem : HeaderedItemsControl
    {
    }
}
