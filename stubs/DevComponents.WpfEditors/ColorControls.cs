// Stand-in for the vendor's WPF editor controls library (DevComponents.WpfEditors):
// the colour controls. 001 only lists them for the toolbox and nothing else uses them, so each
// is its nearest WPF control with nothing added.
using System.Windows.Controls;

namespace DevComponents.WpfEditors
{
    public class ColorInput : Control
    {
    }

    public class ColorComb : Control
    {
    }

    public class ColorBlender : Control
    {
    }

    public class ColorItemSelector : ListBox
    {
    }
}
