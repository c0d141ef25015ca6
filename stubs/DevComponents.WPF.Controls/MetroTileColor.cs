// Stand-in for the DevComponents WPF controls library (DevComponents.WPF.Controls), namespace
// DevComponents.WPF.Metro: the named tile colours.
namespace DevComponents.WPF.Metro
{
    public enum MetroTileColor
    {
        Blue,
        Amber,
        Brown,
        Cyan,
        Gold,
        Gray,
        Green,
        Green1,
        GreenDark,
        GreenDarkVine,
        LightBlue,
        Lime,
        Magenta,
        Olive,
        Orange,
        Orange1,
        Orange2,
        Pink,
        Purple,
        RaspberryRose,
        Red,
        Red1,
        Sienna,
        Teal,
        Yellow
    }
}
