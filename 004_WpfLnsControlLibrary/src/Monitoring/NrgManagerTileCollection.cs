/*
 * Builds a fixed set of eight energy-manager tiles: a clock, a power tile and six stage tiles. The
 * templates name points directly as literal strings rather than through nameof. Only the clock
 * tile receives the updater, and no tile sets an AppType.
 */
using DevComponents.WPF.Metro;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using WpfLnsControlLibrary.CustomControls;

namespace WpfLnsControlLibrary.Monitoring
{
    public class NrgManagerTileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public NrgManagerTileCollection(object updater)
        {
            // The six colors match the six stages exactly. The loop indexes 0 through 5, so adding
            // a stage without a seventh color would throw IndexOutOfRangeException.
            MetroTileColor[] ColorGroup = new MetroTileColor[]
			{
				MetroTileColor.Red,
				MetroTileColor.LightBlue,
				MetroTileColor.Gray,
				MetroTileColor.Yellow,
				MetroTileColor.Green,
				MetroTileColor.Olive
			}; //6

			// This is the only tile given the updater argument and an explicit width of 200.
			base.Add(new ucEllalixMetroTile
			{
				Title = "Time",
				TileColor = MetroTileColor.Magenta,
				MonitoredValues = "{Time}",
				ImageSource = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Clock.png", UriKind.Relative)),
                AppType = null,
                Width = 200,
                updater = updater
			});

			// The text of UNIT_SYMBOL.WATTS.ToString() is placed after each closing brace, for
			// both demand and total.
			base.Add(new ucEllalixMetroTile
			{
				Title = "Power",
				TileColor = MetroTileColor.Orange,
                MonitoredValues = "Demand: {nvoPwrDemand}" + UNIT_SYMBOL.WATTS.ToString() +  ",Total: {nvoTotalPwrWh}" + UNIT_SYMBOL.WATTS.ToString(),
				ImageSource = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Gauge.png", UriKind.Relative)),
                AppType = null
			});

            // Stage i maps to point nvoShedding_Li; for example, stage 3 shows "Output:
            // {nvoShedding_L3}" in color index 2, which is Gray.
            for (var i = 1; i < 7; i++) 
            {
                base.Add(new ucEllalixMetroTile
                {
                    Title = "Stage " + i.ToString(),
                    TileColor = ColorGroup[i - 1],
                    MonitoredValues = "Output: {nvoShedding_L" + i.ToString() + "}",
                    ImageSource = new BitmapImage(new Uri(@"/WpfLnsControlLibrary;component/images/Metro/Meter-02.png", UriKind.Relative)),
                    AppType = null
                });
            }
        }
    }
}
