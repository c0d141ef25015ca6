/*
 * Builds preconfigured DevComponents dock windows and ribbon bars for the rest of the GUI, and
 * each call returns a new control that the caller places in a dock site or ribbon. The two config
 * windows derive their Name from the id. The IO window and the ribbon pieces use the given id as
 * it is, so those ids have to be usable as element names.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

using System.Windows.Controls;

using DevComponents.WpfDock;
using DevComponents.WpfRibbon;

using System.Windows.Media.Effects;
using WpfLnsControlLibrary.GUI;


using WELVOBEX;



namespace WpfLnsControlLibrary.GUI
{
    class cGuiItemMaker
    {
        public cGuiItemMaker()
        {
        }

        public DockWindow CreateIODockWindow(string header, string id)
        {

            // Floats by default at position (100, 50) with a 420 by 550 size, and top and bottom
            // docking are turned off.
            DockWindow ioDoc = new DockWindow
            {
                Header = header,
                Name = id,
                CanClose = true,
                CanDockTop = false,
                CanDockBottom = false,
                CanFloat = true,
                FloatingRect = new Rect(100, 50, 420, 550),
                AutoClose = true
            };

            return ioDoc;
        }

        public DockWindow CreateConfigDockWindow(string id)
        {

            DockWindow dwConfig = new DockWindow
            {
                Header = id,
                Name = "dw" + id.Replace(" ", string.Empty),
                CanClose = true,
                CanDockTop = false,
                CanDockBottom = false,
                CanFloat = true,
                AutoClose = true,
                FloatingRect = new Rect(100, 50, 400, 700),
                TabToolTip = id + " App"
            };

            return dwConfig;
        }

        public DockWindow CreateConfigDocumentWindow(string id)
        {

            // Closing, floating and docking on all four sides are turned off, so the window stays
            // where the dock site puts it; cMonitoringCreater uses this for its monitoring
            // screens.
            DockWindow dwConfig = new DockWindow
            {
                Header = id,
                Name = "dw" + id.Replace(" ", string.Empty),
                CanClose = false,
                CanDockTop = false,
                CanDockBottom = false,
                CanFloat = false,
                CanDockLeft = false,
                CanDockRight = false
            };

            return dwConfig;
        }


        public RibbonBar CreateRibbonBarComponate(string id, string header, System.Windows.RoutedEventHandler clickHandler)
        {
            // Passes null as whatToOpen, so the button's DataContext stays null.
            return CreateRibbonBarComponate(id, header, clickHandler, null);
        }

        public RibbonBar CreateRibbonBarComponate(string id, string header, System.Windows.RoutedEventHandler clickHandler, Type whatToOpen)
        {

            RibbonBar rb = new RibbonBar
            {
                Name = "ribbonBar" + id, Header = header, DialogLauncherVisible = Visibility.Collapsed,
            };

            ButtonPanel bp = new ButtonPanel();
            ButtonDropDown bdd = new ButtonDropDown
            {
                Name = "btnShow" + id,
                Header = "Hide/Show",
                Image = ShowImage(),
                Padding = new Thickness(0)
            };

            // The Type to open travels on the button as its DataContext, where the click handler
            // can reach it through the sender.
            bdd.DataContext = whatToOpen;
            bdd.Click += clickHandler;
            bp.Children.Add(bdd);
            rb.Items.Add(bp);

            return rb;
        }

        public Image DownloadImage()
        {
            return new Image
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Height = 20,
                Width = 20,
                Source = new BitmapImage(new Uri(@"../images/Download.png", UriKind.Relative))
            };
        }

        /// <summary>
        /// Builds a new Image on every call, since one WPF element cannot sit under two parents at
        /// once.
        /// </summary>
        public Image ShowImage()
        {
            return new Image
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Height = 20,
                Width = 20,
                Source = new BitmapImage(new Uri(@"../images/View.png", UriKind.Relative))
            };
        }
    }
}
