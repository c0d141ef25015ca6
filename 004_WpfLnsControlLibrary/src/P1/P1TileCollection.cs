namespace WpfLnsControlLibrary.Monitoring
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Media.Imaging;
    using DevComponents.WPF.Metro;
    using WpfLnsControlLibrary.CustomControls;
    using WpfLnsControlLibrary.P1;

    /// <summary>
    /// One tile per P1 point, inputs first, each showing the point's live value and opening its
    /// point list. Any updater that is not a P1WidgetV2Updater leaves the collection empty.
    /// </summary>
    public class P1TileCollection : ObservableCollection<ucEllalixMetroTile>
    {
        public P1TileCollection(object updater)
        {
            P1WidgetV2Updater p1 = updater as P1WidgetV2Updater;
            if (p1 == null) return;
            foreach (cP1Point point in p1.InputPoints)
            {
                AddTile(point, MetroTileColor.Blue, typeof(P1.Inputs.ucP1Inputs));
            }
            foreach (cP1Point point in p1.OutputPoints)
            {
                AddTile(point, MetroTileColor.Orange, typeof(P1.Outputs.ucP1Outputs));
            }
        }

        void AddTile(cP1Point point, MetroTileColor color, Type app)
        {
            Add(new ucEllalixMetroTile
            {
                Title = point.DisplayName,
                TileColor = color,
                MonitoredValues = "{" + point.ProgramaticName + "}",
                ImageSource = new BitmapImage(new Uri("/WpfLnsControlLibrary;component/images/Metro/Meter-02.png", UriKind.Relative)),
                AppType = app,
                Width = 200
            });
        }
    }
}
