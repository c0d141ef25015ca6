/*
 * Builds the list of metro tiles for a multi-zone monitor. The collection is filled only when the
 * constructor receives a List<MultiZoneWidgetV2Updater>; for any other object it stays empty. The
 * first tile is a fixed occupancy tile with no AppType. One tile per zone updater follows, in list
 * order, and each of these carries its updater and names ucMzTLoad as the type to open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using WpfLnsControlLibrary.AppWidgets.MultiZone;
using WELVOBEX;
using WpfLnsControlLibrary.CustomControls;
using DevComponents.WPF.Metro;
using System.Windows.Media.Imaging;

namespace WpfLnsControlLibrary.Monitoring
{
    public class MultiZoneTileCollection:ObservableCollection<ucEllalixMetroTile>
    {
        public MultiZoneTileCollection(object updater)
        {
            if (updater is List<MultiZoneWidgetV2Updater>)
            {
                // Zone tiles take these colours in order. A ninth zone starts again from the first
                // colour.
                MetroTileColor[] colors = new MetroTileColor[] { MetroTileColor.Red, MetroTileColor.Lime, MetroTileColor.Yellow, 
                    MetroTileColor.Cyan, MetroTileColor.Pink, MetroTileColor.Gold, MetroTileColor.Magenta, MetroTileColor.Green };

                Add(new ucEllalixMetroTile()
                {
                    Title = "Occupancy",
                    TileColor = MetroTileColor.Blue,
                    MonitoredValues = "{nvoOccCmd_1}",
                    ImageSource = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Sun.png", UriKind.Relative)),
                    AppType = null,
                    Width = 200,
                });

                // One-based zone counter, used only to pick the tile colour: (i-1) turns it into
                // an array index, so zone 1 gets colors[0] and zone 8 gets colors[7].
                int i = 1;
                // ToList iterates over a copy, so the loop walks a snapshot of the list as it was
                // when the collection was built.
                foreach (MultiZoneWidgetV2Updater zoneUpdater in (updater as List<MultiZoneWidgetV2Updater>).ToList())
                {
                    string space_tempValue = "SpaceTemp";
                    string terminal_loadValue = "TerminalLoad";

                    // Every zone gets the same template text, Space Temp: {SpaceTemp^1}°F,Terminal
                    // Load: {TerminalLoad^1}%, whatever its position in the list.
                    string monitoredValues = "Space Temp: " + "{" + space_tempValue + "^" + 1 + "}°F,Terminal Load: " +
                                                                 "{" + terminal_loadValue + "^" + 1 + "}%";
                    
                    Add(new ucEllalixMetroTile()
                    {
                        Title = zoneUpdater.ZoneName,
                        TileColor = colors[(i-1) % colors.Length],
                        MonitoredValues = monitoredValues,
                        ImageSource = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Sun.png", UriKind.Relative)),
                        AppType = typeof(ucMzTLoad),
                        updater = zoneUpdater
                    });

                    i++;
                }
                
            }
        }
    }
}
