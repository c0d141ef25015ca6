/*
 * Shows one Modbus point's details: Initialize fills the register combo boxes once, binds the
 * point as DataContext, sets up the name changer and queues the point's name for updates, then
 * makes the control visible. The SNVT button reads the point back from DataContext to open a modal
 * type changer for its device.
 */
using System;
using System.Windows.Controls;
using WpfLnsControlLibrary.CustomControls;
using WELVOBEX;

namespace WpfLnsControlLibrary.Modbus.ModbusPoints
{
    /// <summary>
    /// Interaction logic for ucModbusPointDetail.xaml
    /// </summary>
    public partial class ucModbusPointDetail : UserControl
    {
        public ucModbusPointDetail()
        {
            InitializeComponent();
        }

        public void Initialize(cModbusPoint displayPoint)
        {
            try
            {
                if (displayPoint != null)
                {
                    // Lists are filled only while the read box has none, so later points reuse the
                    // first point's lists.
                    if (regReadBox.ComboBoxItems == null || (regReadBox.ComboBoxItems as System.Windows.Controls.ItemCollection).Count == 0)
                    {
                        regReadBox.ComboBoxItems = displayPoint.ReadFunctionTypeEnumCollection;
                        regWriteBox.ComboBoxItems = displayPoint.WriteFunctionTypeEnumCollection;
                        regTypeBox.ComboBoxItems = displayPoint.RegTypeEnumCollection;
                    }
                    // Set first because the label and name changer read the point back from
                    // DataContext.
                    this.DataContext = displayPoint;
                    this.lblDeviceName.Content = "Details for " + (DataContext as cModbusPoint).DisplayName;
                    this.ucSnvtNameChanger.Initialize(ref (DataContext as cModbusPoint).device, DataContext, nameof(cModbusPoint.NvName));
                    displayPoint.device.LnsStringCommon.AddToUpdateList(displayPoint.ProgramaticName);
                    this.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing until Initialize has set a point.
        /// </summary>
        private void netVal_SnvtButtonClicked(object sender, EventArgs e)
        {
            if (this.DataContext != null)
            {
                ucSnvtChanger snvtchanger = new ucSnvtChanger();
                snvtchanger.Initialize(ref (DataContext as cModbusPoint).device, (DataContext as cModbusPoint).ProgramaticName, null, false);
                new cNewWindow().NewModalWindow(this, snvtchanger, "Network Variable Type Changer");
            }
        }
    }
}
