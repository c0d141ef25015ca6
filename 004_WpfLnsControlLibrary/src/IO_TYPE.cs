namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Kind of point an assignment or a detail window is for.
    /// </summary>
    public enum IO_TYPE
    {
        NULL,
        INPUT,
        DIGITAL_OUT,
        ANALOG_OUT,
        OPTION_BOARD,
        MODBUS_POINT,
        P1_INPUT_POINT,
        P1_OUTPUT_POINT
    }
}
