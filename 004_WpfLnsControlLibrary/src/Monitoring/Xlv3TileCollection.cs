/*
 * Builds an observable list that holds a single Energy Information tile, which an items control
 * can bind to. The tile's monitored-values text names amp, volt and watt values, and its icon is
 * loaded from the Power image built into the library's resources.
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
    public class Xlv3TileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public Xlv3TileCollection(object updater)
        {
            this.Add(new ucEllalixMetroTile()
            {
                Title = "Energy Information",
                TileColor = DC.MetroTileColor.Yellow,
                MonitoredValues = "Amperage: {nvoAmps},Voltage: {nvoVolts}, Wattage: {nvoWatts}",
                ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/Power.png", UriKind.Relative)),
                AppType = typeof(ucOccV2),
            });

        }
    }
}
