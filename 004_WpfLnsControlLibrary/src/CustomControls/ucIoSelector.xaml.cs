/*
 * User control that stores three caller-owned flag arrays via initialize and, on OK, writes a
 * fixed pattern into the first; initialize must run first.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.CustomControls
{
    /// <summary>
    /// ucIoSelector.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ucIoSelector : UserControl
    {
        bool[] UiArray;
        bool[] DoArray;
        bool[] AoArray;
        public ucIoSelector()
        {
            InitializeComponent();

        }
        public void initialize(ref bool[] UiArray, ref bool[] DoArray, ref bool[] AoArray)
        {
            this.UiArray = UiArray;
            this.DoArray = DoArray;
            this.AoArray = AoArray;
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Writes into the caller's own array, which needs at least 12 elements.
            new bool[]
            {
                true, true, true, true, true, true, true, false, false, false, false, false
            }.CopyTo(UiArray, 0);
        }
    }
}
