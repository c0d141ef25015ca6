using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_EoGateway
{
    /// <summary>
    /// Editor of an enumeration map: one box for each '^'-separated element. Save keeps the edited
    /// map in Value, sets NeedsSave when it differs from the map given, and closes the window.
    /// </summary>
    public partial class ucEnOceanEnumMap : UserControl
    {
        private string original;
        private List<TextBox> entries = new List<TextBox>();

        public bool NeedsSave;
        public string Value;

        public ucEnOceanEnumMap(string map)
        {
            InitializeComponent();
            original = map ?? string.Empty;
            Value = original;
            foreach (string element in original.Split('^'))
            {
                TextBox box = new TextBox() { Text = element };
                entries.Add(box);
                mapItems.Items.Add(box);
            }
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            Value = string.Join("^", entries.Select(t => t.Text));
            NeedsSave = Value != original;
            new WELVOBEX.cCommon().GetParentWindow(this).Close();
        }
    }
}
