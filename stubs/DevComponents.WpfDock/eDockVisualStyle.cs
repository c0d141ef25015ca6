// Stand-in for the DevComponents WPF docking library (DevComponents.WpfDock): the colour styles
// the dock site is switched between.
namespace DevComponents.WpfDock
{
    public enum eDockVisualStyle
    {
        Office2010Blue,
        Office2010Silver,
        Office2010Black,
        Windows7Blue,
        Metro
    }
}
