/*
 * Defines string constants, and because they are const, their text is compiled into each caller,
 * so callers must be recompiled after edits.
 */
namespace LnsCommon
{
    public static class Error_Display
    {
        public const string NONE = "";
        public const string VALUE_ERROR = "???";
        public const string DEVICE_ERROR = "--";
        public const string NULL_VALUE = "Not Used";
        public const string LIC_ERROR = "Invalid License";
    }
}
