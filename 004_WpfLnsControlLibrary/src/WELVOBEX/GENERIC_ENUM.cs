namespace WELVOBEX
{
    /// <summary>
    /// One choice of a configuration value: the text shown, the value string written to the device
    /// and an optional tool tip.
    /// </summary>
    public class GENERIC_ENUM
    {
        public string DisplayName { get; set; }
        public string EnumString { get; set; }
        public string ToolTip { get; set; }
    }
}
