// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): the window that
// holds a ribbon; it is a plain window.
using System.Windows;

namespace DevComponents.WpfRibbon
{
    public class RibbonWindow : Window
    {
    }
}
