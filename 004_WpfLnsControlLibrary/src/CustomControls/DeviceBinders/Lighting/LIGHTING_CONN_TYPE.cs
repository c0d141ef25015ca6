namespace WpfLnsControlLibrary.CustomControls.DeviceBinders.Lighting
{
    /// <summary>
    /// Kind of lighting point a controller offers, from its I/O assignment (LIGHT_OCC …);
    /// LIGHT_NUL for any other assignment.
    /// </summary>
    public enum LIGHTING_CONN_TYPE
    {
        LIGHT_NUL,
        LIGHT_OCC,
        LIGHT_LUX,
        LIGHT_SWITCH,
        LIGHT_STATE,
        LIGHT_DIM,
        LIGHT_COLOR,
        LIGHT_DIMMER
    }
}
