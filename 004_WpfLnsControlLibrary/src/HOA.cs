namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Hand-off-auto mode of an output.
    /// </summary>
    public enum HOA
    {
        HAND,
        OFF,
        AUTO
    }
}
