/*
 * Lets the user view and edit the 64 bits of the device's UCPTlmoOptions configuration value, one
 * check box per bit, and writes the value back only when Save is clicked. After construction,
 * initialize must be called with the device. It reads the value through GetConfigValue, then
 * builds a labelled check box for each bit. Each check box name carries its bit number, which
 * chk_Checked reads back to update the in-memory value. b_Click combines the bits and stores them
 * under the same key and device arguments used for the read.
 */
using System;
using System.Windows.Controls;
using System.Windows;


namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for nciOptions.xaml
    /// </summary>
    public partial class nciOptions : UserControl
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        private WELVOBEX.cQ1Device device;

        private WELVOBEX.cCommon cmn;
        private WELVOBEX.cSNVT_State_64BitString UCPTlmoOptions;
        private WELVOBEX.cLnsCommon lns;

        public nciOptions()
        {
            cmn = new WELVOBEX.cCommon();
            cmnLns = new com.DradaDor.Lon.cCommon();
            lns = new WELVOBEX.cLnsCommon();
            InitializeComponent();

        }

        /// <summary>
        /// Must run before any click handler fires, because device and UCPTlmoOptions stay null
        /// until it does.
        /// </summary>
        public void initialize(ref WELVOBEX.cQ1Device q1Device)
        {
            device = q1Device;
            UCPTlmoOptions = new WELVOBEX.cSNVT_State_64BitString(cmnLns.GetConfigValue("UCPTlmoOptions", ref device.AppDevice, lns.ProgramIdToLonmarkName(device.ProgramID).ToString()));

            // Bits are 1-based while the loop index is 0-based, and grid rows start at 1. For
            // example, I = 0 gives the label "Bit 1", the check box "_1" and row 1.
            for (int I = 0; I < 64; I++)
            {
                Label lblBit = new Label();
                lblBit.Content = "Bit " + (I + 1).ToString();
                gdMain.Children.Add(lblBit);
                lblBit.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                Grid.SetRow(lblBit, I + 1);
                Grid.SetColumn(lblBit, 0);






                CheckBox chk = new CheckBox();
                // The "_" prefix is needed because a WPF element name cannot start with a digit.
                // chk_Checked strips it to recover the bit number, so the two must stay in step.
                chk.Name = "_" + (I + 1).ToString();
                chk.IsChecked = UCPTlmoOptions.GetBit(I + 1);
                chk.Click += new RoutedEventHandler(chk_Checked);
                gdMain.Children.Add(chk);
                chk.VerticalAlignment = System.Windows.VerticalAlignment.Center;


                Grid.SetRow(chk, I + 1);
                Grid.SetColumn(chk, 1);
            }




            Button b = new Button();
            b.Content = "Save";
            b.Click += new RoutedEventHandler(b_Click);
            gdMain.Children.Add(b);
            Grid.SetRow(b, 66);
            Grid.SetColumn(b, 1);
        }

        private void chk_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            // For example, the name "_17" becomes 17, so SetBit(17, state) changes only the
            // in-memory value until Save.
            UCPTlmoOptions.SetBit(Convert.ToInt32(chk.Name.TrimStart(new char[] { '_' })), chk.IsChecked.Value);
        }

        private void b_Click(object sender, RoutedEventArgs e)
        {
            cmnLns.SetConfigValue("UCPTlmoOptions", ref device.AppDevice, lns.ProgramIdToLonmarkName(device.ProgramID).ToString(), UCPTlmoOptions.CombineArray());
        }








    }
}
