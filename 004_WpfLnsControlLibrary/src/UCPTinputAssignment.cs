namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Input roles the screens look for among the device's input assignments, by name.
    /// </summary>
    public enum UCPTinputAssignment
    {
        BOX_FLOW_1,
        E_SHUTDOWN,
        MINIMUM_FLOW
    }
}
