namespace WpfLnsControlLibrary.CustomControls.CustomWindows
{
    /// <summary>
    /// The button a CustomMessageBox was closed with, counted from 0; NULL when it was closed
    /// without one.
    /// </summary>
    public enum CustomMessageBoxResult
    {
        NULL = -1,
        BUTTON1 = 0,
        BUTTON2 = 1,
        BUTTON3 = 2,
        BUTTON4 = 3
    }
}
