// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon): the colour styles
// the ribbon is switched between.
namespace DevComponents.WpfRibbon
{
    public enum eRibbonVisualStyle
    {
        Office2010Blue,
        Office2010Silver,
        Office2010Black
    }
}
