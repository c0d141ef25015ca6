/*
 * A Button subclass whose code-behind only loads its markup in the constructor and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WpfLnsControlLibrary.CustomControls.CustomButtons
{
    /// <summary>
    /// Interaction logic for ucSnvtType.xaml
    /// </summary>
    public partial class ucSnvtType : Button
    {
        public ucSnvtType()
        {
            InitializeComponent();
        }
    }
}
