/*
 * Builds one monitoring tile per air-compressor branch zone from a
 * List<AirCompZoneWidgetV2Updater>. Each tile shows the zone name, a color cycled from an
 * eight-color palette and a valve image. Its template names occupancy, branch pressure, setpoint
 * and valve command. The zone updater and ucAirCompBranch are attached to the tile.
 */
using DevComponents.WPF.Metro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Linq;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.AppWidgets.AirCompressor;

namespace WpfLnsControlLibrary.Monitoring
{
    public class AirCompZoneTileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public AirCompZoneTileCollection(object updater)
        {
            
            // Only an actual List<AirCompZoneWidgetV2Updater> adds tiles; any other type or null
            // leaves the collection empty.
            if (updater is List<AirCompZoneWidgetV2Updater>)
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
                // ToList iterates over a new list, so the tiles follow the zone order at
                // construction.
                foreach (var az in (updater as List<AirCompZoneWidgetV2Updater>).ToList())
                {
                    // These nameof results are property names, which the template places inside
                    // braces.
                    var ActiveOccupancyName = nameof(az.ActiveOccupancy);
                    var BranchPressureName = nameof(az.BranchPressure);
                    var BranchPressureSetpointName = nameof(az.BranchPressureSetpoint);
                    var BranchValveCmdName = nameof(az.BranchValveCmd);

                    var TileImage = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Valve.png", UriKind.Relative));

                    // Both pressure placeholders carry a "^1" suffix inside the braces, with "psi"
                    // written after the closing brace. Occupancy and valve command have no suffix.
                    var monitored_values = "Occupancy: {" + ActiveOccupancyName + "}" + ",Branch Pressure: {" + BranchPressureName + "^1}" + "psi,Branch Setpoint: {" + BranchPressureSetpointName + "^1}" + "psi,Valve Command: {" + BranchValveCmdName + "}";
                    // Color example: the tenth zone has i = 10, so index (10 - 1) % 8 = 1 gives
                    // LightBlue.
                    base.Add(new ucEllalixMetroTile
                    {
                        Title = az.ZoneName,
                        TileColor = ColorGroup[(i - 1) % ColorGroup.Length],
                        MonitoredValues = monitored_values,
                        ImageSource = TileImage,
                        AppType = typeof(ucAirCompBranch),
                        updater = az
                    });
                    i++;
                }
            }
        }
    }
}
