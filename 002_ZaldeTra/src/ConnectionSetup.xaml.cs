/*
 * Moves the current network's MyVNI device to a channel chosen from MainWindow.currentNetwork. In
 * quick-start mode the window closes as soon as it loads. The move runs inside one transaction as
 * PreMove then PostMove, each in its own session. The transaction is committed only after both
 * succeed, and any failure cancels it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Echelon.LNS.Interop;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for ConnectionSetup.xaml
    /// </summary>
    public partial class ConnectionSetup : Window
    {
        /// <summary>
        /// Set in the constructor and checked when the window loads.
        /// </summary>
        bool quickStart;

        public ConnectionSetup(bool isQuickStart)
        {
            InitializeComponent();
            quickStart = isQuickStart;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (quickStart)
            {
                // Closing here ends the window before any channels are read.
                this.Close();
                return;
            }

            try
            {
                LcaChannels channels = MainWindow.currentNetwork.Channels;
                LcaChannel channel = null;
                // Channels are read with indices 1 through Count, and each name is listed.
                for (int i = 1; i <= channels.Count; i++)
                {
                    channel = channels[i];
                    lstChannels.Items.Add(channel._Name);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.ToString());
            }
        }

        private void btnMoveNsd_Click(object sender, RoutedEventArgs e)
        {
            int rollbackCount = 0;

            if (lstChannels.SelectedItems.Count < 1)
            {
                MessageBox.Show("Select Channel first");
                return;
            }

            try
            {

                LcaChannels channels = MainWindow.currentNetwork.Channels;
                // The collection is indexed by the selected list item, which is the channel name
                // added at load.
                LcaChannel targetChannel = channels[lstChannels.SelectedItem];
                
                MainWindow.activeSystem.StartTransaction();
                MainWindow.activeSystem.BeginSession(1);
                LcaAppDevice nsd = MainWindow.currentNetwork.MyVNI;
                // PreMove runs in its own session, before PostMove in a second one. The order
                // PreMove, PostMove is required for the move.
                nsd.PreMove(targetChannel, null);
                MainWindow.activeSystem.EndSession(1);
                MainWindow.activeSystem.BeginSession(1);
                nsd.PostMove();
                MainWindow.activeSystem.EndSession(1);

                MainWindow.activeSystem.CommitTransaction();


                // The window closes only on success. After a failure it stays open.
                this.Close();
            }
            catch (Exception ex)
            {
                // Serves only as a failure flag, so it is at most 1.
                rollbackCount++;
                MessageBox.Show("Error: " + ex.ToString());
            }

            try
            {

                // After a failure the transaction is cancelled, so steps that already ran are
                // rolled back. Errors from this cancel are reported.
                if (rollbackCount > 0)
                    MainWindow.activeSystem.CancelTransaction();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.ToString());
            }
        }

        private void btnIgnore_Click(object sender, RoutedEventArgs e)
        {
            // Closes without moving anything.
            this.Close();
        }
    }
}
