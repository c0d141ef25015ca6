using System.Windows;
using System.ComponentModel;
using DevComponents.WPF.Metro;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.DigitalOutput
{
    class ucDigitalOutMetroTile : ucEllalixMetroTile
    {
        #region public members
        public int IOIndex { get; set; }
        #endregion
        #region contructor
        public ucDigitalOutMetroTile(int ioIndex)
        {
            try
            {
                IOIndex = ioIndex;
                // Stays collapsed until the first value update shows it, so an output that never
                // reports stays hidden.
                Visibility = Visibility.Collapsed;
                Click += ucDigitalOutMetroTile_Click;
                Loaded += ucDigitalOutMetroTile_Loaded;
                TileColor = MetroTileColor.Orange;
            }
            catch { }
        }
        #endregion
        #region event handling
        private void ucDigitalOutMetroTile_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each change of the output's network variable repaints the tile. If this fails,
                // the failure is swallowed and the tile never updates or shows.
                device.LnsStringCommon.GetNetworkVariable(device.PhysicalDigitalOutputs[IOIndex].ProgramaticOutputName).PropertyChanged += ucDigitalOutMetroTile_ValueUpdated;
            }
            catch { }
        }
        private void ucDigitalOutMetroTile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new cCommon().GetUcGuiMain(this).OpenIODetail(IO_TYPE.DIGITAL_OUT, IOIndex);
            }
            catch { }
        }

        private void ucDigitalOutMetroTile_ValueUpdated(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // InvokeAsync queues the repaint on the tile's dispatcher, so Title and Content
                // are set on the UI thread whatever thread raised the change.
                Dispatcher.InvokeAsync(UpdateTheContent);
            }
            catch { }
        }
        #endregion
        #region helpers
        private void UpdateTheContent()
        {
            try
            {
                cDoDataModel output = device.PhysicalDigitalOutputs[IOIndex];
                if (output.IsAssigned)
                {
                    Title = device.PublicOutputSelector.ReturnAssignmentDisplayByOutputIndexAndType(IOIndex, IO_TYPE.DIGITAL_OUT, false);
                }
                else
                {
                    Title = output.NVOutputName;
                }
                Visibility = Visibility.Visible;
                // The error flag value shows the communication error text instead of a percentage.
                if (output.Value == ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                {
                    Content = ERROR_DISPLAY.DEV_COMM.ToString();
                    return;
                }
                // IOIndex is zero-based and the label is one-based. IOIndex 0 with value 50 gives
                // "DO-1  50%".
                Content = "DO-" + (IOIndex + 1) + "  " + output.Value.ToString() + "%";
            }
            catch { }
        }
        #endregion
    }
}
