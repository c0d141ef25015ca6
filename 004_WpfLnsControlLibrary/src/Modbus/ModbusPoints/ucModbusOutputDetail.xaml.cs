/*
 * Detail panel for one cModbusOutputPoint. Initialize fills the Modbus point selector, binds the
 * panel to the point and adds the variable to the device's update list. The two click handlers
 * open modal editors for the variable's type and for its throttle and pulse times.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;
using System.Windows.Threading;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.Modbus.ModbusPoints
{
    /// <summary>
    /// Interaction logic for ucModbusOutputDetail.xaml
    /// </summary>
    public partial class ucModbusOutputDetail : System.Windows.Controls.UserControl
    {
        private cQ1Device device;

        public ucModbusOutputDetail()
        {
            InitializeComponent();
        }

        public void Initialize(cModbusOutputPoint displayPoint)
        {
            try
            {
                if(displayPoint != null)
                {
                    // The selector list is read once here, so Modbus points added later appear
                    // only after Initialize runs again.
                    this.mbPointBox.ComboBoxItemsReplace = displayPoint.ModbusPointEnumCollection;
                    this.DataContext = displayPoint;

                    // The point's device field is passed by ref, so the name changer may replace
                    // it; "NvName" is the property it edits on the point.
                    ucSnvtNameChanger.Initialize(ref (this.DataContext as cModbusOutputPoint).device, this.DataContext, "NvName");

                    displayPoint.device.LnsStringCommon.AddToUpdateList(displayPoint.ProgramaticName);

                    this.Visibility = System.Windows.Visibility.Visible;
                }
                
            }
            catch
            {
            
            }

        }

        private void netVal_SnvtButtonClicked(object sender, EventArgs e)
        {
            if (this.DataContext != null)
            {
                ucSnvtChanger sTypeChanger = new ucSnvtChanger();
                // Opens a modal editor for this point's variable type, passing the point's device
                // field by ref.
                sTypeChanger.Initialize(ref (this.DataContext as cModbusOutputPoint).device, (this.DataContext as cModbusOutputPoint).ProgramaticName, null, false);
                new cNewWindow().NewModalWindow(this, sTypeChanger, "Network Variable Type Changer");
            }
        }

        private void netVal_HeartbeatClick(object sender, EventArgs e)
        {
            // Hands over the point together with the property names "ThrottleTime" and
            // "PulseTime", so the dialog reads and writes those two properties by name.
            new cNewWindow().NewModalWindow(this, new Inputs.ucNetworkOutputHeartbeat_Throttle_COV(this.DataContext, (this.DataContext as cModbusOutputPoint).DisplayName, "ThrottleTime", "PulseTime"), "Network Heartbeat");
        }
    }
}
