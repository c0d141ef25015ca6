/*
 * Lists the occupancy sensor function blocks of the active lighting controller as selectable rows
 * and shows the details of the block that is picked. Loading defers setup to a background
 * dispatcher pass. That pass takes the active widget updater and device from cCommon, binds the
 * updater, and adds one ucEnOceanAssignment row per block. Each row calls back into
 * btnDetails_Click, which toggles the shared details view and moves a highlight background to the
 * clicked row.
 */
namespace WpfLnsControlLibrary.EnOcean.EnOceanVars.LightingController.OccSesnor
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using WELVOBEX;
    using DevComponents.WpfDock;
    using AlraRel;
    
    public partial class ucEoLightingOccupancyBlocks : UserControl
    {
		private System.Windows.Shapes.Rectangle[] backGrounds = new System.Windows.Shapes.Rectangle[2];
        private cQ1Device device = null;
        EnOceanControllerWidgetV2Updater updater;

        public string ID = "EnOceanLightingOccupancy";
        public string DisplayName = "Occupancy Sensors";

        public ucEoLightingOccupancyBlocks()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup runs only while no device is stored and the parent is a selected DockWindow.
            // Queuing it at Background priority runs it after higher-priority dispatcher work such
            // as layout and rendering.
            if (this.device == null)
            {
                DockWindow wd = this.Parent as DockWindow;

                if (wd != null && wd.IsSelected)
                {
                    Dispatcher.BeginInvoke(new Action(delegate
                    {
                        initialize();
                    }), DispatcherPriority.Background);
                }
            }
        }

        public void initialize()
        {
            this.updater = new cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
            this.device = new cCommon().GetActiveQ1Device(this);
            this.DataContext = this.updater;

            if (updater != null)
            {
                try
                {
                    // If the loop throws, the exception is swallowed and the control is not made
                    // visible. Rows added before the failure stay in the grid.
                    foreach (EnOceanOccSensorFb item in updater.EnOceanLightOccSenList)
                    {
                        ucEnOceanAssignment _ucNetw = new ucEnOceanAssignment();
                        _ucNetw.DetailFunctionCall = btnDetails_Click;
                        _ucNetw.EnOceanFuncBlock = item;
                        pickGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        pickGrid.Children.Add(_ucNetw);
                        // Places the control in the row that was just added. For example, the
                        // second block in a grid that started with no rows goes to row 1.
                        Grid.SetRow(_ucNetw, Math.Max(0, pickGrid.RowDefinitions.Count - 1));
                        Panel.SetZIndex(_ucNetw, 1);
                    }

                    this.Visibility = Visibility.Visible;
                }
                catch { }
            }
        }

        public bool btnDetails_Click(object sender)
        {
            // Clears the previous highlight before either branch runs. The sender must be a
            // ucEnOceanAssignment, or the casts below fail.
            pickGrid.Children.Remove(backGrounds[0]);

            // A click on the block that is already shown hides the view. Any other click shows the
            // view, highlights the clicked row, refreshes the block with GetValues and rebinds it.
            // Both paths return true.
            if (detailsView.gdMainGrid.DataContext == (sender as ucEnOceanAssignment).EnOceanFuncBlock && detailsView.Visibility == Visibility.Visible)
            {
                detailsView.Visibility = Visibility.Hidden;
                detailsView.DataContext = null;
                return true;
            }
            else
            {
                if (detailsView.Visibility != Visibility.Visible)
                {
                    detailsView.Visibility = Visibility.Visible;
                }

                backGrounds[0] = new cBackgrounds().AddGridBackGround(pickGrid, Grid.GetRow((ucEnOceanAssignment)sender), 1, 0, 1);

                ((sender as ucEnOceanAssignment).EnOceanFuncBlock as EnOceanOccSensorFb).GetValues();

                this.detailsView.gdMainGrid.DataContext = (sender as ucEnOceanAssignment).EnOceanFuncBlock;
                return true;
            }
        }
    }
}
