/*
 * Builds the fixed set of dashboard tiles for one monitoring view as an observable list of tile
 * controls, so an items control bound to it shows them in the order they are added here. Each tile
 * is set up completely in the constructor with a title, a colour, a monitored-values text, an icon
 * from the library's own resources and, for all but the first tile, a linked widget type.
 */
using WpfLnsControlLibrary.AppWidgets;
using WpfLnsControlLibrary.AppWidgets.HHW;
using WpfLnsControlLibrary.CustomControls;
using DC = DevComponents.WPF.Metro;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace WpfLnsControlLibrary.Monitoring
{
    public class ChwTileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public ChwTileCollection(object updater)
        {
            // Each icon path uses the relative pack URI form /Assembly;component/path, so the
            // image has to be built as a resource into WpfLnsControlLibrary. This first tile sets
            // no AppType.
            this.Add(new ucEllalixMetroTile()
            {
                Title = "Water Temperature",
                TileColor = DC.MetroTileColor.Blue,
                MonitoredValues = "Supply: {nvoSupplyTemp^1}°F,Return: {nvoReturnTemp^1}°F",
                ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/Instrument-Thermometer.png", UriKind.Relative)),
            });

            //Add other buttons
            this.Add(new ucEllalixMetroTile()
            {
                Title = "Chillers",
                TileColor = DC.MetroTileColor.Magenta,
                MonitoredValues = "Chiller 1: {nvoBoiler1Cmd},Chiller 2: {nvoBoiler2Cmd}",
                ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/Fire.png", UriKind.Relative)),
                AppType = typeof(ucBoilers),
            });

            this.Add(new ucEllalixMetroTile()
            {
                Title = "Secondary Pumps",
                TileColor = DC.MetroTileColor.Lime,
                MonitoredValues = "Pump 1: {nvoPump1Cmd},Pump 2: {nvoPump2Cmd}",
                ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/Water-Pump.png", UriKind.Relative)),
                AppType = typeof(ucSecPumps),
            });


            // Only this tile sets an explicit Width, of 200. The other tiles keep the control's
            // default width.
            this.Add(new ucEllalixMetroTile()
            {
                Title = "Occupancy",
                TileColor = DC.MetroTileColor.Yellow,
                MonitoredValues = "{nvoOccCmd}",
                ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/Sun.png", UriKind.Relative)),
                AppType = typeof(ucOccV2),
                Width = 200
            });

        }
    }
}
