/*
 * Builds the tile lists for a monitoring dashboard from an updater object handed to each
 * constructor. When that object has the expected type, each constructor adds one
 * ucEllalixMetroTile per monitored unit. Each tile gets a title, a color, an icon, the setup
 * control type in AppType and a MonitoredValues template of comma-separated "Label: {Property}"
 * pairs. Device tiles also keep their device object in updater.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WpfLnsControlLibrary.AppWidgets.RotationController;
using WpfLnsControlLibrary.AppWidgets.StageControl;
using WpfLnsControlLibrary.CustomControls;
using DevComponents.WPF.Metro;
using System.Windows.Media.Imaging;

namespace WpfLnsControlLibrary.Monitoring
{
    public class RotationTileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        /// <summary>
        /// An argument that is not a RotationControllerWidgetV2Updater leaves the collection empty.
        /// Otherwise the first tile is the controller tile, which gets no updater, followed by one
        /// tile per rotation device in list order.
        /// </summary>
        public RotationTileCollection(object updater) {
            if (updater is RotationControllerWidgetV2Updater)
            {
                MetroTileColor[] rc_color = new MetroTileColor[] {MetroTileColor.Green1, MetroTileColor.GreenDarkVine, MetroTileColor.Amber, MetroTileColor.Orange1, MetroTileColor.Orange2,MetroTileColor.Red1, MetroTileColor.RaspberryRose, MetroTileColor.Yellow};
                this.Add(new ucEllalixMetroTile
                {
                    Title = "Rotation Controller",
                    TileColor = MetroTileColor.Cyan,
                    MonitoredValues = "Occ: {nviOccCmd},{RotationOrder}",
                    ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/Stop-Clock.png", UriKind.Relative)),
                    AppType = typeof(AppWidgets.RotationController.ucRotationCntSetup),
                    Width = 200
                });

                // ctr counts devices from 1, so device n takes rc_color[n-1]; for example, the
                // third device gets Amber.
                int ctr = 1;
                // ToList iterates a copy of the device list taken at this point.
                foreach (var device in (updater as RotationControllerWidgetV2Updater).RotationDeviceList.ToList())
                {                    
                    // Doubled braces in an interpolated string emit single braces, so the tile
                    // receives placeholders such as {UnitCmd} as literal text.
                    var monitoredValues = $"Command: {{UnitCmd}},Run Time: {{RunTime}},Lock Status: {{LockStatus}}";                    
                    this.Add(new ucEllalixMetroTile
                    {
                        Title = device.UnitName,
                        TileColor = rc_color[ctr-1],
                        MonitoredValues = monitoredValues,
                        ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/PowerOff.png", UriKind.Relative)),
                        AppType = typeof(AppWidgets.RotationController.ucRotateDeviceSetup),
                        updater = device
                    });
                    ctr++;
                }
            }
        }
    }

    public class StageControlTileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public StageControlTileCollection(object updater) {
            // Any other argument, including a single updater rather than a list, leaves the
            // collection empty.
            if (updater is List<StageControllerWidgetV2Updater>)
            {
                // Four colors, taken in turn, so a fifth stage starts again at the first.
                MetroTileColor[] sc_color = new MetroTileColor[] { MetroTileColor.Green1, MetroTileColor.Orange1, MetroTileColor.Yellow, (MetroTileColor)6};
                int ctr = 1;
                foreach (var device in (updater as List<StageControllerWidgetV2Updater>).ToList())
                {
                    var activeOccPropName = "ActiveOccupancy";
                    var ProcVarPropName = "ProcVar";
                    // Triple braces emit a literal brace around the interpolated name, so the text
                    // becomes "Occupancy: {ActiveOccupancy},Process Var: {ProcVar^1},…".
                    var monitoredValues = $"Occupancy: {{{activeOccPropName}}},Process Var: {{{ProcVarPropName}^1}},Setpoint: {{Setpoint^1}}, Output: {{PidOutput^1}}";
                    this.Add(new ucEllalixMetroTile()
                    {
                        Title = device.StageName,
                        TileColor = sc_color[(ctr - 1) % sc_color.Length],
                        MonitoredValues = monitoredValues ,
                        ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/Meter-02.png", UriKind.Relative)),
                        AppType = typeof(ucStageControl),
                        updater = device
                    });
                    ctr++;
                }
            }
        }
    }

}
