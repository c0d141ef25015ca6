namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Severity of an alarm entry.
    /// </summary>
    public enum ALARM_TYPE
    {
        ALARM,
        WARNING,
        INFO
    }
}
