using System.Windows;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for Browser.xaml: the window that hosts the variable browser and binder.
    /// </summary>
    public partial class Browser : Window
    {
        public Browser()
        {
            InitializeComponent();
        }
    }
}
