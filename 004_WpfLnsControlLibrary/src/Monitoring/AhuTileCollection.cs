/*
 * Builds the fixed tile set shown for an air-handling unit. The constructor reads UnitType from an
 * AhuWidgetV2Updater and uses it to choose only the first tile. SPACE_HEAT_OR_COOL and
 * EQ_TYPE_SLAVE units get a Terminal Load tile with space temperature and setpoints; every other
 * type gets a Zone Loads tile with zone averages. Both choices open ucTLoadV2. Seven further tiles
 * follow in a fixed order, so the collection always holds eight tiles, in the order of the Add
 * calls.
 */
namespace WpfLnsControlLibrary.Monitoring
{
    using System;
    using System.Collections.ObjectModel;
    using DevComponents.WPF.Metro;
    using WpfLnsControlLibrary.CustomControls;

    public class AhuTileCollection : ObservableCollection<ucEllalixMetroTile>
    {   
        public AhuTileCollection(Object updater)
        {
            // The updater must be an AhuWidgetV2Updater: for any other object, or null, the
            // as-cast yields null and reading UnitType throws a NullReferenceException.
            WELVOBEX.EQUIPMENT_TYPE eqType = (updater as AhuWidgetV2Updater).UnitType;
            // The check is an exact, case-sensitive string comparison on the Enum text.
            if (eqType.Enum == "SPACE_HEAT_OR_COOL" || eqType.Enum == "EQ_TYPE_SLAVE")
            {
                // Each MonitoredValues string is a comma-separated list of segments that mix label
                // text with braced names; those placeholders are filled in by the tile, not here.
                // Icons use relative URIs into this assembly's component resources.
                Add(new ucEllalixMetroTile
                {
                    Title = "Terminal Load",
                    TileColor = MetroTileColor.Blue,
                    MonitoredValues = "{nvoTerminalLoad^0}%,Space Temp: {nvoSpaceTemp^1}°F,Cooling Setpoint: {nvoEffectClSetPt^1}°F,Heating Setpoint: {nvoEffectHtSetPt}°F",
                    ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Gauge.png", UriKind.Relative)),
                    AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucTLoadV2),
                });
            }
            else
            {
                Add(new ucEllalixMetroTile
                {
                    Title = "Zone Loads",
                    TileColor = MetroTileColor.Blue,
                    MonitoredValues = "Cooling: {ZoneAvgCooling^1}%,Heating: {ZoneAvgHeating^1}%",
                    ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Instrument-Thermometer.png", UriKind.Relative)),
                    AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucTLoadV2),
                });
            }

            // Occupancy is the only tile here given a fixed width of 200; the others keep the
            // tile's default width.
            Add(new ucEllalixMetroTile { Title = "Occupancy", TileColor = MetroTileColor.Teal, MonitoredValues = "{nvoOccCmd}", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Sun.png", UriKind.Relative)), AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucOccV2), Width = 200 });
            Add(new ucEllalixMetroTile { Title = "Cooling", TileColor = MetroTileColor.LightBlue, MonitoredValues = "{nvoCoolOutput^1}%,Discharge Temp: {CoolingSupplyAirTemperature^1}°F", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Weather-Snow.png", UriKind.Relative)), AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucCoolV2) });
            Add(new ucEllalixMetroTile { Title = "Heating", TileColor = MetroTileColor.Red, MonitoredValues = "{nvoHeatOutput^1}%,Discharge Temp: {nvoDischAirTemp^1}°F", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Fire.png", UriKind.Relative)), AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucHeatV2) });
            Add(new ucEllalixMetroTile { Title = "Supply Fan", TileColor = MetroTileColor.Green, MonitoredValues = "{nvoFanSpeed}%", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Table-Fan.png", UriKind.Relative)), AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucFanV2) });
            // Return Fan reuses the Supply Fan icon but opens its own widget type.
            Add(new ucEllalixMetroTile { Title = "Return Fan", TileColor = MetroTileColor.Orange, MonitoredValues = "{nvoRetFanStatus}%", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Table-Fan.png", UriKind.Relative)), AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucRFanV2) });
            Add(new ucEllalixMetroTile { Title = "Humidity", TileColor = MetroTileColor.Yellow, MonitoredValues = "Space RH: {nvoSpaceRH^1}%,Dehumidification Active: {SpaceDeHumidifyEnabled},Humidification Active: {SpaceHumidifyEnabled}", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Humidity.png", UriKind.Relative)), AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucHumV2) });
            // Economizer reuses the Gauge icon of the Terminal Load tile.
            Add(new ucEllalixMetroTile { Title = "Economizer", TileColor = MetroTileColor.Purple, MonitoredValues = "OA Damper: {nvoOADamper^1}%,EA Damper: {nvoReliefDamper^1}%,RA Damper: {nvoRADamper^1}%", ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Gauge.png", UriKind.Relative)), AppType = typeof(WpfLnsControlLibrary.AppWidgets.ucEconV2) });
        }
    }
}
