// Stand-in for the DevComponents WPF docking library (DevComponents.WpfDock): one docked area of
// the site; its window groups share it evenly, across for a top or bottom area and down for a
// left or right one.
using System.Windows.Controls.Primitives;

namespace DevComponents.WpfDock
{
    public class SplitPanel : UniformGrid
    {
        public SplitPanel()
        {
            Rows = 1;
        }
    }
}
