/*
 * Builds the monitoring tiles for an air compressor. No tile sets AppType, so none carries a
 * widget type. Six tiles are always added. A Stage/Control Connection tile is inserted between
 * Compressor and Run Time only when the updater is an AirCompressorWidgetV2Updater whose device
 * has a ProgramVersion above 1. The pressure templates append UNIT_SYMBOL.PRESSURE_HIGH after each
 * value when the string is built.
 */
namespace WpfLnsControlLibrary.Monitoring
{
    using System;
    using System.Collections.ObjectModel;
    using DevComponents.WPF.Metro;
    using WpfLnsControlLibrary.CustomControls;

    public class AirCompressorTileCollection: ObservableCollection<ucEllalixMetroTile>
    {
        /// <summary>
        /// Unlike the air-handling-unit collection, this constructor does not depend on the updater
        /// for the five unconditional tiles, so a null or other updater still yields those tiles.
        /// </summary>
        public AirCompressorTileCollection(object updater)
        {
            Add(new ucEllalixMetroTile { Title = "Occupancy", TileColor = MetroTileColor.Teal, MonitoredValues = "{nvoOccCmd}", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Sun.png", UriKind.Relative)), AppType =null, Width = 200 });
            // The unit symbol is concatenated once, at construction, so it is fixed in the stored
            // string.
            Add(new ucEllalixMetroTile { Title = "Compressor Pressure", TileColor = MetroTileColor.Red, MonitoredValues = "Pressure: {nvoTankPressure}" + UNIT_SYMBOL.PRESSURE_HIGH + ",Setpoint: {nviTankSetpoint}" + UNIT_SYMBOL.PRESSURE_HIGH, ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Meter-02.png", UriKind.Relative)), AppType = null });
            Add(new ucEllalixMetroTile { Title = "Manifold Pressure", TileColor = MetroTileColor.Brown, MonitoredValues = "Pressure: {nvoMnfdPressure}" + UNIT_SYMBOL.PRESSURE_HIGH + ",Setpoint: {nviMnfdSetpoint}" + UNIT_SYMBOL.PRESSURE_HIGH, ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Meter-02.png", UriKind.Relative)), AppType = null });
            Add(new ucEllalixMetroTile { Title = "Compressor", TileColor = MetroTileColor.Yellow, MonitoredValues = "Enabled: {nvoEnabled},Speed: {nvoCompSpeed}", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/PowerOff.png", UriKind.Relative)), AppType = null, Width = 200 });
            // The as-check runs first and && short-circuits, so a null or other updater skips the
            // tile instead of throwing; a ProgramVersion of 1 skips it, while 2 adds it, giving
            // seven tiles.
            if ((updater as AirCompressorWidgetV2Updater != null) && (updater as AirCompressorWidgetV2Updater).device.ProgramVersion >1)
            {
                Add(new ucEllalixMetroTile { Title = "Stage/Control Connection", TileColor = MetroTileColor.Orange, MonitoredValues = "Disabled: {nvoDisconnect}", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/PowerOff.png", UriKind.Relative)), AppType = null, Width = 200 });
            }
            // Run Time is widened to 250, against 200 for the other fixed-width tiles.
            Add(new ucEllalixMetroTile { Title = "Run Time", TileColor = MetroTileColor.Green, MonitoredValues = "Run Time: {nvoRunHours},Loaded Time: {nvoLoadedHours}", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Stop-Clock.png", UriKind.Relative)), AppType = null, Width = 250 });
            Add(new ucEllalixMetroTile { Title = "Energy", TileColor = MetroTileColor.Blue, MonitoredValues = "kWh: {nvokWh}", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Power.png", UriKind.Relative)), AppType = null, Width = 200 });
        }
    }
}
