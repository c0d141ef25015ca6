/*
 * A WPF panel that shows one device's option board. Initialize must run first: it stores the
 * device and a zero-based index, sets the header label, sets up the assignment selector and binds
 * the panel to the device's board. The click handlers then use the stored device to open the
 * type-changer and heartbeat dialogs or to zero the pressure sensor.
 */
using WELVOBEX;
using System;
using System.Windows;
using WpfLnsControlLibrary.CustomControls;
using System.Windows.Controls;
using WpfLnsControlLibrary.Inputs;
namespace WpfLnsControlLibrary.OptionBoard
{
    /// <summary>
    ///     Interaction logic for ucOptionBoard.xaml
    /// </summary>
    public partial class ucOptionBoard
    {
        /// <summary>
        /// Set by Initialize; the click handlers read it, so they depend on Initialize having run.
        /// </summary>
        public cQ1Device device;

        public int indexId;

        public ucOptionBoard()
        {
            InitializeComponent();
        }

        public void Initialize(ref cQ1Device q1Device, int uiId, bool loadUp, bool usedAsDetail)
        {
            // Hidden while the controls are filled in; both exits of the method set it back to
            // Visible.
            Visibility = Visibility.Hidden;
            try
             {
                device = q1Device;
                // Stored zero-based: uiId 3 gives indexId 2, and the detail label adds one back to
                // show "3".
                indexId = uiId - 1;
                if (!usedAsDetail)
                    try
                    {
                        // If device is null, reading device.Name throws, and the catch below shows
                        // the error text instead.
                        lblDeviceName.Content = "Device: " + device.Name + "   Channel: " + device.Channel;
                    }
                    catch (Exception)
                    {
                        lblDeviceName.Content = "ERROR: Device is NULL";
                    }
                else
                    lblDeviceName.Content = "Details for Option Board " + (indexId + 1);
            }

                catch
            {
                
            }
            // The selector receives the zero-based index, not uiId.
            AssignmentSelector.Initialize(IO_TYPE.OPTION_BOARD, indexId);
            AssignmentSelector.txtLabelContainter.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            
            // A null device has no board to bind; the panel is shown with the label set above.
            if (device == null)
            {
                Visibility = Visibility.Visible;
                return;
            }
            // Bindings in the XAML resolve against the board, not the device.
            DataContext = device.PhysicalOptionBoard;

            // A property cannot be passed by ref in C#, so the board is copied into a local first.
            cOptionBoardDataModel optionBoard = device.PhysicalOptionBoard;
            this.ucSnvtNameChanger.Initialize(ref device, ref optionBoard);
            this.ucSnvtNameChanger.VarName = device.PhysicalOptionBoard.CondOutputName;
            Visibility = Visibility.Visible;
        }
        private void netVal_SnvtButtonClicked(object sender, EventArgs e)
        {
            if (device.PhysicalOptionBoard != null)
            {
                ucSnvtChanger snvtChanger = new ucSnvtChanger();
                snvtChanger.Initialize(ref device, device.PhysicalOptionBoard.CondOutputName);
                cNewWindow window = new cNewWindow();
                window.NewModalWindow(this, snvtChanger, "Network Variable Type Changer");
            }
        }

        private void btnChangeHrtBt_Click(object sender, EventArgs e)
        {
            // Copied into a local for the same reason: the control's constructor takes the board
            // by ref.
            cOptionBoardDataModel x = device.PhysicalOptionBoard;
            cNewWindow window = new cNewWindow();
            ucNetworkOutputHeartbeat_Throttle_COV ucControl = new ucNetworkOutputHeartbeat_Throttle_COV(ref x);
            window.NewModalWindow(this, ucControl, "Network Heartbeat");
        }

        private void calibrateBtn_Click(object sender, EventArgs e)
        {
            this.device.PhysicalOptionBoard.ZeroPressureSensor();
        }
    }
}
