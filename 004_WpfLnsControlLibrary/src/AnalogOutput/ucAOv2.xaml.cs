/*
 * A WPF user control showing one physical analog output of a cQ1Device. Callers construct it and
 * then call Initialize with a 1-based id. Initialize binds the control to the output at id - 1,
 * registers that output's network variable names for updates and sets the header label. The
 * heartbeat button opens a modal window for the same output.
 */
using System;
using System.Windows.Controls;
using WELVOBEX;

namespace WpfLnsControlLibrary.AnalogOutput
{
    public partial class ucAOv2 : UserControl
    {
        #region private variables
        public cQ1Device device;
        #endregion
        #region public vars
        /// <summary>
        /// 1-based output number; it stays -1 until Initialize stores the caller's id.
        /// </summary>
        public int id = -1;
        #endregion

        public ucAOv2()
        {
            InitializeComponent();
            doType.ComboBoxItems = new cAoDataModel(null, 0).DoSignalTypeList;
        }

        #region helpers
        /// <summary>
        /// Converts the 1-based id to a zero-based list position, e.g. id 3 reads
        /// PhysicalAnalogOutputs[2].
        /// </summary>
        private int index
        {
            get { return (id - 1); }
        }
        #endregion

        #region data processing
        public void Initialize(ref cQ1Device q1Device, int id, bool loadUp, bool usedAsDetail)
        {
            try
            {
                device = q1Device;
                // Must be stored before the next line, because index is derived from this field.
                this.id = id;
                this.DataContext = q1Device.PhysicalAnalogOutputs[index];

                txtSnvtName.Initialize(ref q1Device, q1Device.PhysicalAnalogOutputs[index]);
                device.LnsStringCommon.AddToUpdateList(q1Device.PhysicalAnalogOutputs[index].ProgramaticOutputName);
                // A standalone view names the device and channel, while a detail view names only
                // the output, e.g. "Details for AO3".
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
                    lblDeviceName.Content = "Details for AO" + id;
                }
                // When IsNBIS is set, the output's ProgramaticInputName is registered for updates
                // as well as its output name.
                if (q1Device.PhysicalAnalogOutputs[index].IsNBIS)
                {
                    device.LnsStringCommon.AddToUpdateList(q1Device.PhysicalAnalogOutputs[index].ProgramaticInputName);
                }
            }
            catch { }
        }
        #endregion
        #region event handling
        private void btnChangeHrtBt_Click(object sender, EventArgs e)
        {
            // Passes id - 1, the same zero-based position as index, to the heartbeat and throttle
            // control.
            new cNewWindow().NewModalWindow(this, new HeartbeatControls.ucNetworkInputOutputHeartbeat_Throttle(ref this.device, IO_TYPE.ANALOG_OUT, this.id - 1), "Network Management");
        }
        #endregion

    }
}
