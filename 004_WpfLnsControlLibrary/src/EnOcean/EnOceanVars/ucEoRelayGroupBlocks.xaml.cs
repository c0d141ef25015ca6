namespace WpfLnsControlLibrary.EnOcean.EnOceanVars
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using WELVOBEX;
    using DevComponents.WpfDock;

    /// <summary>
    /// The lighting controller's relay groups, one row each, with the settings of the picked one.
    /// </summary>
    public partial class ucEoRelayGroupBlocks : UserControl
    {
        private System.Windows.Shapes.Rectangle[] backGrounds = new System.Windows.Shapes.Rectangle[2];
        private cQ1Device device = null;
        EnOceanControllerWidgetV2Updater updater;

        public string ID = "EnOceanLightingRelayGroup";
        public string DisplayName = "Relay Groups";

        public ucEoRelayGroupBlocks()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs only while no device is set and the hosting dock window is selected. Background
        /// priority defers the build until layout is done.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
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

        /// <summary>
        /// Does not fill EnOceanRelayGroupList. An empty list gives no rows, but the control is
        /// still shown.
        /// </summary>
        public void initialize()
        {
            this.updater = new cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
            this.device = new cCommon().GetActiveQ1Device(this);
            this.DataContext = this.updater;

            if (updater != null)
            {
                try
                {
                    // Every call adds rows, so running initialize twice would show each group
                    // twice.
                    foreach (EnOceanRelayGroupFb item in updater.EnOceanRelayGroupList)
                    {
                        ucEnOceanAssignment _ucNetw = new ucEnOceanAssignment();
                        _ucNetw.DetailFunctionCall = btnDetails_Click;
                        _ucNetw.EnOceanFuncBlock = item;
                        pickGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        pickGrid.Children.Add(_ucNetw);
                        Grid.SetRow(_ucNetw, Math.Max(0, pickGrid.RowDefinitions.Count - 1));
                        // Keeps the row above children left at z-index 0.
                        Panel.SetZIndex(_ucNetw, 1);
                    }

                    this.Visibility = Visibility.Visible;
                }
                catch { }
            }
        }

        public bool btnDetails_Click(object sender)
        {
            // The previous highlight goes on every click, including the one that closes the panel.
            pickGrid.Children.Remove(backGrounds[0]);

            // Picking the block already shown closes the details panel.
            if (detailsView.gdMainGrid.DataContext == (sender as ucEnOceanAssignment).EnOceanFuncBlock && detailsView.Visibility == Visibility.Visible)
            {
                detailsView.Visibility = Visibility.Hidden;
                detailsView.gdMainGrid.DataContext = null;
                return true;
            }

            detailsView.Visibility = Visibility.Visible;
            backGrounds[0] = new cBackgrounds().AddGridBackGround(pickGrid, Grid.GetRow((ucEnOceanAssignment)sender), 1, 0, 1);

            EnOceanRelayGroupFb block = (sender as ucEnOceanAssignment).EnOceanFuncBlock as EnOceanRelayGroupFb;
            // The group reads its values before it becomes the DataContext, so the details panel
            // binds loaded values.
            block.GetValues();
            this.detailsView.gdMainGrid.DataContext = block;
            // Always returns true.
            return true;
        }
    }
}
