using System.Windows.Input;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// The colour-theme commands of the plug-in window's ribbon.
    /// </summary>
    public static class MyCommands
    {
        /// <summary>
        /// The first argument is the label the ribbon shows and the second is the command's name.
        /// None is created with input gestures, so these run only from a bound control.
        /// </summary>
        public static readonly RoutedUICommand Office2010SilverTheme = new RoutedUICommand("Silver", "Office2010SilverTheme", typeof(MyCommands));
        public static readonly RoutedUICommand Office2010BlueTheme = new RoutedUICommand("Blue", "Office2010BlueTheme", typeof(MyCommands));
        public static readonly RoutedUICommand Office2010BlackTheme = new RoutedUICommand("Black", "Office2010BlackTheme", typeof(MyCommands));
        public static readonly RoutedUICommand OrangeTheme = new RoutedUICommand("Orange", "OrangeTheme", typeof(MyCommands));
        public static readonly RoutedUICommand MagentaTheme = new RoutedUICommand("Magenta", "MagentaTheme", typeof(MyCommands));
        public static readonly RoutedUICommand GreenTheme = new RoutedUICommand("Green", "GreenTheme", typeof(MyCommands));
        public static readonly RoutedUICommand DarkBlueTheme = new RoutedUICommand("Dark Blue", "DarkBlueTheme", typeof(MyCommands));
        public static readonly RoutedUICommand WhiteTheme = new RoutedUICommand("White", "WhiteTheme", typeof(MyCommands));
        public static readonly RoutedUICommand RedTheme = new RoutedUICommand("Red", "RedTheme", typeof(MyCommands));
        public static readonly RoutedUICommand YellowTheme = new RoutedUICommand("Yellow", "YellowTheme", typeof(MyCommands));
        public static readonly RoutedUICommand CobaltTheme = new RoutedUICommand("Cobalt", "CobaltTheme", typeof(MyCommands));
    }
}
