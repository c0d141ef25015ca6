using System;
using System.Windows.Controls;
using WELVOBEX;

namespace WpfLnsControlLibrary.DigitalOutput
{
    public partial class ucDOv2 : UserControl
    {
        #region private variables
        public cQ1Device device;
        #endregion
        #region public vars
        public int id = -1;
        #endregion

        public ucDOv2()
        {
            InitializeComponent();
            doType.ComboBoxItems = new cDoDataModel(null, 0).DoSignalTypeList;
        }

        #region helpers
        /// <summary>
        /// Zero-based position of this output in PhysicalDigitalOutputs: id 1 is element 0. With
        /// the default id of -1 it is -2, so every lookup through it throws.
        /// </summary>
        private int index
        {
            get { return (id - 1); }
        }
        #endregion

        #region data processing
        /// <summary>
        /// Any failure, including an id outside the output list, is swallowed here and leaves the
        /// control partly set up.
        /// </summary>
        public void Initialize(ref cQ1Device q1Device, int id, bool loadUp, bool usedAsDetail)
        {
            try
            {
                device = q1Device;
                this.id = id;
                // The bindings read from the output's data model, so this must be set before the
                // output's name is queued for updates.
                this.DataContext = q1Device.PhysicalDigitalOutputs[index];

                txtSnvtName.Initialize(ref q1Device, q1Device.PhysicalDigitalOutputs[index]);
                device.LnsStringCommon.AddToUpdateList(q1Device.PhysicalDigitalOutputs[index].ProgramaticOutputName);
                if (!usedAsDetail)
                {
                    try
                    {
                        lblDeviceName.Content = "Device: " + q1Device.Name + "   Channel: " + q1Device.Channel;
                    }
                    catch (Exception)
                    {
                        lblDeviceName.Content = "ERROR: Device is NULL";
                    }
                }
                else
                {
                    lblDeviceName.Content = "Details for DO" + id;
                }
                // Only outputs marked IsNBIS also queue their input name for updates.
                if (q1Device.PhysicalDigitalOutputs[index].IsNBIS)
                {
                    device.LnsStringCommon.AddToUpdateList(q1Device.PhysicalDigitalOutputs[index].ProgramaticInputName);
                }
            }
            catch { }
        }
        #endregion
        #region event handling
        private void btnChangeHrtBt_Click(object sender, EventArgs e)
        {
            // Takes the same zero-based index as the index property: id 1 is output 0.
            new cNewWindow().NewModalWindow(this, new HeartbeatControls.ucNetworkInputOutputHeartbeat_Throttle(ref this.device, IO_TYPE.DIGITAL_OUT, this.id - 1), "Network Management");
        }
        #endregion

    }
}
