namespace WpfLnsControlLibrary.Registers
{
    public partial class ucRegs
    {
    }
}
