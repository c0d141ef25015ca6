namespace WpfLnsControlLibrary
{
    /// <summary>
    /// A point's source: the network, or a hardware point whose value is its register number
    /// (universal inputs 1 to 12, digital outputs 21 to 28, analog outputs 29 to 32).
    /// </summary>
    public enum IO_TO_REG
    {
        NETWORK = 0,
        UI1 = 1, UI2, UI3, UI4, UI5, UI6, UI7, UI8, UI9, UI10, UI11, UI12,
        DO1 = 21, DO2, DO3, DO4, DO5, DO6, DO7, DO8,
        AO1 = 29, AO2, AO3, AO4
    }
}
