/*
 * Builds a list of relay group rows for the active EnOcean controller and shows details for
 * whichever row is clicked. On first load inside a selected DockWindow, initialize is queued at
 * background priority. It reads the widget updater and Q1 device, then adds one
 * ucEnOceanAssignment row to pickGrid for each relay group function block. Each row calls back
 * into btnDetails_Click, which toggles detailsView between that block and hidden, and moves the
 * row highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using WpfLnsControlLibrary.EnOcean.EnOceanVars;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_Lighting.RelayGroup
{
    /// <summary>
    /// Interaction logic for ucEoRelayGroupBlocks.xaml
    /// </summary>
    public partial class ucEoRelayGroupBlocks : UserControl
    {
        /// <summary>
        /// Slot 0 holds the highlight rectangle for the currently selected row, so the next click
        /// can remove it from pickGrid.
        /// </summary>
        Rectangle[] backGrounds = new Rectangle[2];
        private WELVOBEX.cQ1Device device;
        private EnOceanControllerWidgetV2Updater updater;

        public string ID = "EnOceanRelayGroup";
        public string DisplayName = "Relay Groups";

        public ucEoRelayGroupBlocks()
        {
            InitializeComponent();
        }

        //first time loading
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // device is only set by initialize, so a null device means the rows have not been
            // built yet.
            if (device == null)
            {
                //wait until dock is focused to trigger
                if (this.Parent is DevComponents.WpfDock.DockWindow && ((DevComponents.WpfDock.DockWindow)this.Parent).IsSelected)
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        //initialize all the widgets
                        initialize();
                    }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        public void initialize()
        {
            // get updater
            updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
            device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
            this.DataContext = updater;

            // Without an EnOceanControllerWidgetV2Updater no rows are built and the control's
            // visibility is left unchanged.
            if (updater != null)
            {
                // Any exception while building rows is swallowed; rows added before the failure
                // stay, and the control is not made visible.
                try
                {
                    int index = 0;
                    foreach (var funcBlock in updater.EllalixEnOceanRelayGroupList)
                    {

                        ucEnOceanAssignment assignment = new ucEnOceanAssignment();
                        assignment.DetailFunctionCall = btnDetails_Click;
                        assignment.EnOceanFuncBlock = funcBlock;
                        // A new Auto-height row is appended per block, so rows follow list order.
                        this.pickGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        this.pickGrid.Children.Add(assignment);
                        // The row just added is the last one, so the third block gets row 2;
                        // Math.Max only matters if the count were zero.
                        Grid.SetRow(assignment, Math.Max(0, pickGrid.RowDefinitions.Count - 1));
                        Panel.SetZIndex(assignment, 1);
                        index += 1;
                    }
                    this.Visibility = Visibility.Visible;
                }
                catch { }
            }
        }

        /// <summary>
        /// The sender is expected to be a ucEnOceanAssignment whose block is an
        /// EllalixEnOceanRelayGroupFb; this always returns true.
        /// </summary>
        public bool btnDetails_Click(object sender)
        {
            //clear background
            this.pickGrid.Children.Remove(backGrounds[0]);
            // Clicking the row already shown hides the details and clears their context instead of
            // reloading.
            if (detailsView.DataContext == (sender as ucEnOceanAssignment).EnOceanFuncBlock && detailsView.Visibility == Visibility.Visible)
            {
                detailsView.Visibility = Visibility.Hidden;
                detailsView.DataContext = null;
                return true;
            }
            else
            {
                if (detailsView.Visibility != Visibility.Visible)
                    detailsView.Visibility = Visibility.Visible;

                // Reads the sender's grid row so the highlight lands on the clicked row.
                backGrounds[0] = new WELVOBEX.cBackgrounds().AddGridBackGround(pickGrid, Grid.GetRow(sender as ucEnOceanAssignment), 1, 0, 1);
                // update info
                ((sender as ucEnOceanAssignment).EnOceanFuncBlock as EllalixEnOceanRelayGroupFb).GetValues();
                //reset details ...
                detailsView.DataContext = (sender as ucEnOceanAssignment).EnOceanFuncBlock;
            }
            return true;
        }
    }
}
