/*
 * Creates a network named from the text box through the networks collection of MainWindow.LCA,
 * which is captured at construction. The network's media location is C:\Lm\DB\ plus the name. An
 * empty name is refused, and so is a name whose directory already exists. The window closes only
 * after Add succeeds.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Echelon.LNS.Interop;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for AddNetwork.xaml
    /// </summary>
    public partial class AddNetwork : Window
    {
        private LcaNetworks networksCollection;

        public AddNetwork()
        {
            networksCollection = MainWindow.LCA.Networks;
            InitializeComponent();
        }

        private void btnAddNewNetwork_Click(object sender, RoutedEventArgs e)
        {
            String networkName = txtNetworkName.Text;

            if (networkName == "")
            {
                MessageBox.Show("Enter Network Name first");
                return;
            }

            // For example, "Plant" gives C:\Lm\DB\Plant.
            String mediaLocation = "C:\\Lm\\DB\\" + networkName;

            // Errors from checking the directory, such as characters not allowed in a path, are
            // swallowed. Add is still attempted, and any failure then comes from Add.
            try
            {
                DirectoryInfo db = new DirectoryInfo(mediaLocation);

                if (db.Exists)
                {
                    MessageBox.Show("The directory: " + mediaLocation + " Already exists. Network with this name may already exist, try Importing instead.");
                    return;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                networksCollection.Add(networkName, mediaLocation, true);
                MessageBox.Show("Network successfully added");
                // On failure the window stays open with the name still entered.
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }


    }
}
