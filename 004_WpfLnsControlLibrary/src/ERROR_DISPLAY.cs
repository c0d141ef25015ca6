/// <summary>
/// Closed set of error markers, each pairing an integer code with the text shown in its place. The
/// private constructor means only the five static instances exist, and the implicit double
/// conversion gives the code, not the text.
/// </summary>
public sealed class ERROR_DISPLAY
{
    private readonly string display;
    private readonly int value;

    private ERROR_DISPLAY(int value, string error_display)
    {
        display = error_display;
        this.value = value;
    }

    public override string ToString()
    { return display; }

    public int Value
    { get { return value; } }

    public static implicit operator double(ERROR_DISPLAY error)
    { return error.value; }


    public static readonly ERROR_DISPLAY NONE = new ERROR_DISPLAY(0, string.Empty);
    public static readonly ERROR_DISPLAY VAR_COMM = new ERROR_DISPLAY(1, "--");
    public static readonly ERROR_DISPLAY DEV_COMM = new ERROR_DISPLAY(2, "???");
    public static readonly ERROR_DISPLAY NULL_VAR = new ERROR_DISPLAY(3, "Invalid");
    public static readonly ERROR_DISPLAY ERROR_FLAG_NUMBER = new ERROR_DISPLAY(0x7fffffff, string.Empty);
}
