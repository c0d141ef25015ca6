namespace WELVOBEX
{
    /// <summary>
    /// Dock window header of a screen with an active alarm: the screen's title behind a dot.
    /// </summary>
    public class AlarmedHeader
    {
        public string _DisplayText;

        public override string ToString()
        {
            return "\u25CF " + _DisplayText;
        }
    }
}
