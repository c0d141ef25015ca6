/*
 * Builds one tile per BTU meter from a List<BtuMeterWidgetV2Updater>, labelled with the meter's
 * zone name and shown with a gauge image. Its template names the Btu, SupplyTemp, ReturnTemp and
 * Flow properties. The meter updater is attached to the tile with ucBtuMeter as its AppType.
 */
using DevComponents.WPF.Metro;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Collections.Generic;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.AppWidgets.BtuMeter;

namespace WpfLnsControlLibrary.Monitoring
{
    public class BtuTileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public BtuTileCollection(object updater)
        {
            // Only a List<BtuMeterWidgetV2Updater> adds tiles; any other argument, null included,
            // leaves the collection empty.
            if (updater is List<BtuMeterWidgetV2Updater>)
            {
                var ColorGroup = new MetroTileColor[] { 
                        MetroTileColor.Orange, 
                        MetroTileColor.LightBlue,
                        MetroTileColor.Sienna,
                        MetroTileColor.Gray,
                        MetroTileColor.Purple,
                        MetroTileColor.Yellow, 
                        MetroTileColor.Green,
                        MetroTileColor.Olive,
                    };
                var i = 1;
                foreach (var bu in (updater as List<BtuMeterWidgetV2Updater>).ToList())
                {
                    // nameof yields property names, so the template text tracks these properties
                    // through renames.
                    var BtuName = nameof(bu.Btu);
                    var SupplyTempName = nameof(bu.SupplyTemp);
                    var ReturnTempName = nameof(bu.ReturnTemp);
                    var FlowName = nameof(bu.Flow);
                    // All four placeholders carry "^1" inside the braces. The temperatures are
                    // followed by °F and flow by gpm, while the BTUH value has no unit after it.
                    var monitored_values = "BTUH: {"+ BtuName + "^1" + "},Supply Temp: {"+ SupplyTempName + "^1" + "}°F,Return Temp: {"+ ReturnTempName + "^1" + "}°F,Flow: {"+ FlowName + "^1" + "}gpm";

                    // Each tile gets its own BitmapImage. The color cycles every eight meters, so
                    // the eighth meter has index 7 and Olive, and the ninth returns to Orange.
                    base.Add(new ucEllalixMetroTile
                    {
                        Title = bu.ZoneName,
                        TileColor = ColorGroup[(i - 1) % ColorGroup.Length],
                        MonitoredValues = monitored_values,
                        ImageSource = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Gauge.png", UriKind.Relative)),
                        AppType = typeof(ucBtuMeter),
                        updater = bu
                    });
                    i++;
                }
            }
        }
    }
}
