// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): a row of buttons
// inside a ribbon bar.
using System.Windows.Controls;

namespace DevComponents.WpfRibbon
{
    public class ButtonPanel : StackPanel
    {
        public ButtonPanel()
        {
            Orientation = Orientation.Horizontal;
        }
    }
}
