/*
 * Adds a subsystem with the typed name to the collection passed to initializeApp, which must be
 * called first. An empty name is ignored with no message. Success or the exception text is shown
 * in a message box, and the window stays open, so several subsystems can be added in turn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Echelon.LNS.Interop;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for AddSubsystem.xaml
    /// </summary>
    public partial class AddSubsystem : Window
    {
        private LcaSubsystems subsystemCollection;

        public AddSubsystem()
        {
            InitializeComponent();
        }

        public String initializeApp(ref LcaSubsystems subsystemCollection)
        {
            this.subsystemCollection = subsystemCollection;
            // Always returns an empty string.
            return "";
        }

        private void btnAddSubsystem_Click(object sender, RoutedEventArgs e)
        {
            if (txtSubsystemName.Text != "")
            {
                try
                {
                    subsystemCollection.Add(txtSubsystemName.Text);
                    MessageBox.Show("Successfully added subsystem");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
