namespace WELVOBEX
{
    /// <summary>
    /// Storage kind of a network variable type, as given by the "type" attribute of the SNVT list
    /// (0 signed long, 1 unsigned long, 2 float, 3 enumeration, 4 structure); NULL when it is
    /// not known.
    /// </summary>
    public enum VAR_TYPES
    {
        NULL = -1,
        SIGNED_LONG = 0,
        UNSIGNED_LONG = 1,
        FLOAT = 2,
        ENUM = 3,
        STRUCTURED = 4
    }
}
