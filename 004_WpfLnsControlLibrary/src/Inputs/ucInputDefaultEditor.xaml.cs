/*
 * Code-behind for a WPF user control that only loads its layout from XAML.
 */
namespace WpfLnsControlLibrary.Inputs
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ucInputDefaultEditor.xaml
    /// </summary>
    public partial class ucInputDefaultEditor : UserControl
    {
        public ucInputDefaultEditor()
        {
            // Skipping this call leaves the XAML content and named elements uncreated.
            InitializeComponent();
        }
    }
}
