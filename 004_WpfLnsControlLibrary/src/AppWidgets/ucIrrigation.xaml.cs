/*
 * Edits twelve irrigation zone run times and a soil-moisture maximum setpoint stored as
 * configuration properties on the active device. The first Loaded event inside a selected dock
 * window runs initialize. It looks up the device, builds one label and input per zone in the grid,
 * and reads the current values. Refresh re-reads the values and Save writes every input back. The
 * shutdown input is found by scanning the device's input assignments, and is re-read after the
 * input selector dialog closes.
 */
using DevComponents.WpfEditors;
using DevComponents.WpfDock;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace WpfLnsControlLibrary.AppWidgets
{
    /// <summary>
    /// Interaction logic for ucIrrigation.xaml
    /// </summary>
    public partial class ucIrrigation : UserControl
    {
        public string ID = "Irrigation";
        public string DisplayName = "Irrigation Points";
        /// <summary>
        /// Null until initialize runs; Loaded uses the null as its not-yet-initialized test.
        /// </summary>
        public WELVOBEX.cQ1Device device;
        WELVOBEX.cCommon cmn = new WELVOBEX.cCommon();
        com.DradaDor.Lon.cCommon cmnLns = new com.DradaDor.Lon.cCommon();

        /// <summary>
        /// Twelve inputs created before InitializeComponent; entry i holds the run time of zone i +
        /// 1.
        /// </summary>
        IntegerInput[] iiArray;

        public ucIrrigation()
        {
            iiArray = new IntegerInput[] { new IntegerInput(), new IntegerInput(), new IntegerInput(), new IntegerInput(), new IntegerInput(), new IntegerInput(), 
            new IntegerInput(), new IntegerInput(), new IntegerInput(), new IntegerInput(), new IntegerInput(), new IntegerInput()};
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                var dockWindow = Parent as DevComponents.WpfDock.DockWindow;
                if (dockWindow != null && dockWindow.IsSelected)
                {
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        initialize();
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        /// <summary>
        /// Loaded calls this only while device is null; each call also adds the twelve inputs to
        /// the grid through MakeDisplay.
        /// </summary>
        public void initialize()
        {
            device = cmn.GetActiveQ1Device(this);
            lblDeviceName.Content = "Device: " + device.Name + ", Channel: " + device.Channel;
            MakeDisplay();
            updateGUI();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            updateGUI();
        }

        public void updateGUI()
        {
            btnSave.IsEnabled = true;
            RefreshVariable();
            RefreshIO();
        }

        private void RefreshIO()
        {
            try
            {
                txtInput.Text = string.Empty;
                // The first entry equal to E_SHUTDOWN wins and is shown one-based, so a match at
                // position 2 reads "Input 3". No match leaves the text empty, which then becomes
                // Not Assigned. An exception leaves the box cleared.
                for (int i = 0; i < device.PublicInputSelector.InputAsignmentArray.Count; i++)
                {
                    if(device.PublicInputSelector.InputAsignmentArray[i] == UCPTinputAssignment.E_SHUTDOWN.ToString())
                    {
                        txtInput.Text = "Input " + (i + 1);
                        break;
                    }
                }
                if(txtInput.Text == string.Empty)
                {
                    txtInput.Text = "Not Assigned";
                }
            }
            catch { }
        }

        private void RefreshVariable()
        {
            for (int i = 0; i < iiArray.Length; i++)
            {
                string raw = null;
                try
                {
                    // Zone i reads SCPTdriveTime from nvoZone(i+1). The text is parsed as a double
                    // in the current culture and rounded to the nearest integer, so "12.6" shows
                    // 13.
                    raw = cmnLns.GetConfigValue(ref device.AppDevice, "SCPTdriveTime", "nvoZone" + (i + 1).ToString());
                    iiArray[i].Value = Convert.ToInt32(Convert.ToDouble(raw));
                }
                catch 
                {
                    iiArray[i].Value = 0;
                    // A raw value that failed to convert is shown in a message box; if the read
                    // itself threw, raw is still null and only the 0 remains.
                    if (raw != null)
                    {
                        MessageBox.Show(raw);
                    }
                }
            }
            try
            {
                iiMoistureSetpoint.Value = Convert.ToDouble(cmnLns.GetConfigValue(ref device.AppDevice, "SCPTmaxSetpoint", "nvoSoilMoisture"));
            }
            catch
            {
                iiMoistureSetpoint.Value = 0;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Each zone is written in its own try, so one failed write does not stop the rest;
            // failures give no feedback.
            for (int i = 0; i < iiArray.Length; i++)
            {
                try
                {
                    cmnLns.SetConfigValue(ref device.AppDevice, iiArray[i].Value.ToString(), "SCPTdriveTime", "nvoZone" + (i + 1).ToString());
                }
                catch
                {
                }
            }
            try
            {
                cmnLns.SetConfigValue(ref device.AppDevice, iiMoistureSetpoint.Value.ToString(), "SCPTmaxSetpoint", "nvoSoilMoisture");
            }
            catch
            {
            }
        }

        private void MakeDisplay()
        {
            for (int i = 0; i < iiArray.Length; i++)
            {
                Label lblSplitter = new Label();
                lblSplitter.Content = "Zone " + (i + 1).ToString() + " Run Time(min)";
                lblSplitter.HorizontalAlignment = HorizontalAlignment.Center;
                lblSplitter.FontWeight = FontWeights.Bold;
                lblSplitter.FontSize = 10;
                gdMainGrid.Children.Add(lblSplitter);
                Panel.SetZIndex(lblSplitter, 2);
                // Zones fill rows 4 to 15, with the label in column 0 and the input in column 1.
                Grid.SetRow(lblSplitter, i + 4);
                Grid.SetColumn(lblSplitter, 0);
                Grid.SetColumnSpan(lblSplitter, 1);

                // Run time is limited to 0–6500 minutes; per the tooltip, 0 frees the output as a
                // spare.
                iiArray[i].MaxValue = 6500;
                iiArray[i].MinValue = 0;
                iiArray[i].Width = 65;
                iiArray[i].HorizontalAlignment = HorizontalAlignment.Left;
                iiArray[i].ToolTip = "This is the amount of minutes the sprinkler zone will run when cycled on. 0 minutes will allow the output to be used as a spare output.";
                gdMainGrid.Children.Add(iiArray[i]);
                Panel.SetZIndex(iiArray[i], 2);
                Grid.SetRow(iiArray[i], i + 4);
                Grid.SetColumn(iiArray[i], 1);
                Grid.SetColumnSpan(iiArray[i], 1);
            }
        }

        private void btnInputSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ucInputSelector inputSelect = new ucInputSelector();
                WELVOBEX.cNewWindow newWind = new WELVOBEX.cNewWindow();
                newWind.NewModalWindow(this, inputSelect, "Input Selector");
                // Re-reads the input assignments once NewModalWindow returns, so a changed
                // shutdown input shows.
                RefreshIO();
            }
            catch { }
        }
    }
}
