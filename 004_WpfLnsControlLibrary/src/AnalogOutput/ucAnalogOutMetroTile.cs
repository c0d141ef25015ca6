/*
 * A metro tile showing the live value of one analog output, addressed by the zero-based IOIndex.
 * It starts collapsed. Once loaded, it subscribes to PropertyChanged on the output's network
 * variable. Each change queues UpdateTheContent on the UI thread, which sets the title, makes the
 * tile visible and shows either the value or a communication-error text. Clicking the tile opens
 * the detail view for that output.
 */
using System.Windows;
using System.ComponentModel;
using DevComponents.WPF.Metro;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.AnalogOutput
{
    class ucAnalogOutMetroTile : ucEllalixMetroTile
    {
        #region public members
        public int IOIndex { get; set; }
        #endregion
        #region contructor
        public ucAnalogOutMetroTile(int ioIndex)
        {
            try
            {
                IOIndex = ioIndex;
                // Stays hidden until the first value update reaches UpdateTheContent, so an output
                // that never reports a value is never shown.
                Visibility = Visibility.Collapsed;
                Click += ucInputMetroTile_Click;
                Loaded += ucInputMetroTile_Loaded;
                TileColor = MetroTileColor.GreenDark;
            }
            catch { }
        }
        #endregion
        #region event handling
        private void ucInputMetroTile_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Subscribes when the tile is loaded, so the inherited device and its network
                // variable must already be available at that point.
                device.LnsStringCommon.GetNetworkVariable(device.PhysicalAnalogOutputs[IOIndex].ProgramaticOutputName).PropertyChanged += ucInputMetroTile_ValueUpdated;
            }
            catch { }
        }
        private void ucInputMetroTile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new cCommon().GetUcGuiMain(this).OpenIODetail(IO_TYPE.ANALOG_OUT, IOIndex);
            }
            catch { }
        }

        private void ucInputMetroTile_ValueUpdated(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Queues the refresh on the tile's Dispatcher, so Title, Content and Visibility
                // are set on the thread that owns the tile, whichever thread raised the event.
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
                // An assigned output shows its assignment text from the device's output selector,
                // and an unassigned one shows its raw network variable name.
                if (device.PhysicalAnalogOutputs[IOIndex].IsAssigned)
                {
                    Title = device.PublicOutputSelector.ReturnAssignmentDisplayByOutputIndexAndType(IOIndex, IO_TYPE.ANALOG_OUT, false);
                }
                else
                {
                    Title = device.PhysicalAnalogOutputs[IOIndex].NVOutputName;
                }
                Visibility = Visibility.Visible;
                // A value equal to the error flag number counts as no valid reading, so the tile
                // shows the DEV_COMM text instead of a percentage.
                if (device.PhysicalAnalogOutputs[IOIndex].Value == ERROR_DISPLAY.ERROR_FLAG_NUMBER.Value)
                {
                    Content = ERROR_DISPLAY.DEV_COMM.ToString();
                    return;
                }
                // Labels the tile 1-based, e.g. IOIndex 0 with value 42 gives "AO-1  42%".
                Content = "AO-" + (IOIndex + 1) + "  " + device.PhysicalAnalogOutputs[IOIndex].Value.ToString() + "%";
            }
            catch { }
        }
        #endregion
    }
}
