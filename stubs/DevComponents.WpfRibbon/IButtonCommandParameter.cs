// Stand-in for the DevComponents WPF ribbon library (DevComponents.WpfRibbon), namespace
// DevComponents.WPF.Windows: the parameter a ribbon button hands to its command's CanExecute, so
// the handler can set the button's checked state; setting ValueChanged tells the button to take
// the new IsChecked.
namespace DevComponents.WPF.Windows
{
    public interface IButtonCommandParameter
    {
        bool IsChecked { get; set; }
        bool ValueChanged { get; set; }
    }
}
