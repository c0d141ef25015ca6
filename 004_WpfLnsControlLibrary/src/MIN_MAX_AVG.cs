namespace WpfLnsControlLibrary
{
    /// <summary>
    /// How several readings are combined into one: their average, lowest or highest.
    /// </summary>
    public enum MIN_MAX_AVG
    {
        AVG,
        MIN,
        MAX
    }
}
