/*
 * Builds one tile per unit ventilator from a List<UnitVentilatorWidgetV2Updater>. Each tile shows
 * the zone name, a cycled palette color and a fan image. Its template names occupancy, space
 * temperature and fan speed. The ventilator updater is attached with ucUNVentControl as its
 * AppType.
 */
using DevComponents.WPF.Metro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Linq;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.AppWidgets.UnitVentilator;

namespace WpfLnsControlLibrary.Monitoring
{
    public class UnitVentTileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public UnitVentTileCollection(object updater)
        {
            
            // Only a List<UnitVentilatorWidgetV2Updater> adds tiles; any other argument leaves the
            // collection empty.
            if (updater is List<UnitVentilatorWidgetV2Updater>)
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
                // ToList enumerates a copy, so the tile order is the list order at construction
                // time.
                foreach (var uv in (updater as List<UnitVentilatorWidgetV2Updater>).ToList()) {
                    var ActiveOccupancyName = nameof(uv.ActiveOccupancy);
                    var SpaceTempName = nameof(uv.SpaceTemp);
                    var FanSpeedName = nameof(uv.FanSpeed);

                    // Only the space temperature carries "^1" and a °F unit; occupancy and fan
                    // speed have neither.
                    var monitored_values = "Occupancy: {" + ActiveOccupancyName + "}" + ",Space Temp: {" + SpaceTempName + "^1}°F,Fan Speed: {" + FanSpeedName + "}";
				    // With eight colors, the seventeenth ventilator has i = 17, so index 16 % 8 =
				    // 0 gives Orange.
				    base.Add(new ucEllalixMetroTile
					{
						Title = uv.ZoneName,
						TileColor = ColorGroup[(i - 1) % ColorGroup.Length],
						MonitoredValues = monitored_values,
						ImageSource = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Table-Fan.png", UriKind.Relative)),
						AppType = typeof(ucUNVentControl),
						updater = uv
                    });
					i++;
			    }
            }
        }
    }
}
