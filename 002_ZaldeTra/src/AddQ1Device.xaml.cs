using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Echelon.LNS.Interop;

namespace ZaldeTra
{
    /// <summary>
    /// Interaction logic for AddQ1Device.xaml
    /// </summary>
    public partial class AddQ1Device : Window
    {

        private LcaChannel channel;

        public AddQ1Device()
        {
            InitializeComponent();
        }

        internal void initializeApp(ref LcaSystem activeSystem, ref LcaChannel channel)
        {
            // Only the channel is kept; activeSystem is accepted but not stored.
            this.channel = channel;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loadDeviceTemplates();
        }

        private void loadDeviceTemplates() 
        {
            // The template list arrives as one '^'-separated string; RemoveEmptyEntries drops
            // blanks from leading, trailing or doubled separators.
            String[] deviceTemplates = MainWindow.lonHook.GetDeviceTemplates().Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (String deviceTemplate in deviceTemplates)
            {
                // Remove the NINT DT
                if (!deviceTemplate.Contains("LNS Network Interface"))
                    cboDeviceTemplates.Items.Add(deviceTemplate);
            }
        }

        private void cboDeviceTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }


    }
}
