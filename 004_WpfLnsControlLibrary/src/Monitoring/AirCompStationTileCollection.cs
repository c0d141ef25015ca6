/*
 * Builds one monitoring tile per air-compressor station, reading the stations from the
 * AirStationList of an AirCompressorMasterWidgetV2Updater. Each tile takes the station's ZoneName
 * as its title and a color from an eight-entry palette. It also gets a text template whose braces
 * hold station property names, the station object as its updater, and ucAirCompStation as its
 * AppType.
 */
using DevComponents.WPF.Metro;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Linq;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.AppWidgets.AirCompressor;

namespace WpfLnsControlLibrary.Monitoring
{
    public class AirCompStationTileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public AirCompStationTileCollection(object updater)
        {
            // The argument is typed object, so this check picks the only case that adds tiles; any
            // other updater, null included, leaves the collection empty.
            if (updater is AirCompressorMasterWidgetV2Updater)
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
                // ToList walks a copy of AirStationList, so tiles follow the station order at
                // construction; a null AirStationList makes ToList throw.
                foreach (var s in ((updater as AirCompressorMasterWidgetV2Updater).AirStationList).ToList())
                {
                    // nameof yields the property names, not their values, so the template refers
                    // to ScheduledOccupancy and the others by name, and renaming a property keeps
                    // the template in step.
                    var ScheduledOccupancyName = nameof(s.ScheduledOccupancy);
                    var IsoValveCmdName = nameof(s.IsoValveCmd);
                    var DisconnectStateName = nameof(s.DisconnectState);

                    var TileImage = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Train.png", UriKind.Relative));

                    var monitored_values = "Occupancy: {" + ScheduledOccupancyName + "}" + ",Connection State: {" + DisconnectStateName + "}" + ",Iso Valve: {" + IsoValveCmdName + "}";
                    // The color wraps every eight stations: the ninth station has i = 9, so index
                    // 8 % 8 = 0 gives Orange again.
                    base.Add(new ucEllalixMetroTile
                    {
                        Title = s.ZoneName,
                        TileColor = ColorGroup[(i - 1) % ColorGroup.Length],
                        MonitoredValues = monitored_values,
                        ImageSource = TileImage,
                        AppType = typeof(ucAirCompStation),
                        updater = s
                    });
                    i++;
                }
            }
        }
    }
}
