/*
 * Adds one application device to a channel using a template chosen in a combo box. initializeApp
 * must supply the system and channel before the add button is used. The combo is filled on load
 * from MainWindow.lonHook's template list, leaving out entries containing "LNS Network Interface".
 * The new device can be passed straight to a DeviceCommission dialog, together with the same
 * system and a LonAppDevice that describes it.
 */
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

        /// <summary>
        /// Set by initializeApp and read only in btnAddDevice_Click.
        /// </summary>
        private LcaSystem activeSystem;
        private LcaChannel channel;

        public AddQ1Device()
        {
            InitializeComponent();
        }

        internal void initializeApp(ref LcaSystem activeSystem, ref LcaChannel channel)
        {
            this.activeSystem = activeSystem;
            this.channel = channel;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loadDeviceTemplates();
        }

        private void loadDeviceTemplates() 
        {
            // GetDeviceTemplates returns names joined by '^', and empty entries are dropped, so
            // "A^^B^" gives A and B.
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

        /// <summary>
        /// Adds a device of the chosen template on the channel through AddDevice's add path, into
        /// the first subsystem other than "ALL" and "Discovered", named after the template with the
        /// first free number. With Load or Commission checked, the commission window then takes the
        /// new device (service pin, load, commission).
        /// </summary>
        private void btnAddDevice_Click(object sender, RoutedEventArgs e)
        {
            if (cboDeviceTemplates.SelectedItem == null)
            {
                MessageBox.Show("Select DeviceTemplate");
                return;
            }

            try
            {
                LcaSubsystem subsystem = null;
                LcaSubsystems subsystems = activeSystem.Subsystems;
                // The collection is read with indices 1 through Count, and the loop stops at the
                // first subsystem that qualifies.
                for (int i = 1; i <= subsystems.Count && subsystem == null; i++)
                {
                    if (subsystems[i]._Name != "ALL" && subsystems[i]._Name != "Discovered")
                        subsystem = subsystems[i];
                }
                if (subsystem == null)
                    subsystem = subsystems.Add("Subsystem_1");

                string templateName = cboDeviceTemplates.SelectedItem.ToString();
                LcaAppDevices devices = subsystem.AppDevices;
                // Finds the lowest free suffix in this subsystem only. With Temp_1 and Temp_3
                // present, n moves from 1 to 2 and the name is Temp_2.
                int n = 1;
                // Enumerable.Range(1, 0) is empty, so in a subsystem with no devices n stays 1.
                while (Enumerable.Range(1, devices.Count).Any(i => devices[i]._Name == templateName + "_" + n))
                    n++;

                LcaDeviceTemplate template = activeSystem.TemplateLibrary.DeviceTemplates[templateName];
                LcaAppDevice device = AddDevice.AddNewDevice(devices, templateName + "_" + n, template, channel);

                if (chkLoad.IsChecked == true || chkCommission.IsChecked == true)
                {
                    // Carries the device's name, channel name and program ID for the commission
                    // window.
                    LonAppDevice appD = new LonAppDevice() { Name = device._Name, Channel = channel._Name, ProgramId = device.ProgramId };
                    DeviceCommission dc = new DeviceCommission();
                    dc.initializeApp(ref activeSystem, ref MainWindow.LCA, ref device, ref appD);
                    // Commission-after-load is ticked only when both boxes are checked. With just
                    // one checked, it is unticked.
                    dc.chkCommissionAfterLoad.IsChecked = (chkLoad.IsChecked == true && chkCommission.IsChecked == true);
                    dc.ShowDialog();
                }
                else
                {
                    MessageBox.Show("Device added successfully: " + device._Name);
                }
                // The window closes after the dialog returns or the message is shown. On an
                // exception it stays open.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }


    }
}
