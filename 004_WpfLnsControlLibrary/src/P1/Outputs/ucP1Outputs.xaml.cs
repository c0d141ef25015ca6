/*
 * Builds a list of output points for the active device and lists them in pickGrid, one
 * ucAssignment row each. Nothing happens until a Loaded event arrives while the parent dock window
 * is selected. That event fetches the device and a widget updater, shows a progress window and
 * queues the build on the dispatcher. The build collects network variables whose programmatic name
 * contains "nvoValue_" into device.P1OutputPoints, sorts them by ID and adds one row per point.
 * Each row calls back into btnDetails_Click, which opens or closes the shared details view for the
 * point at that row's index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using WELVOBEX;
using com.DradaDor.Lon;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.CustomControls.CustomWindows;

namespace WpfLnsControlLibrary.P1.Outputs
{
    /// <summary>
    /// Interaction logic for ucP1Outputs.xaml
    /// </summary>
    public partial class ucP1Outputs : UserControl
    {
        public string DisplayName = "Network Outputs";
        public string ID = "P1Outputs";
        /// <summary>
        /// Null until the first successful load, and the null check at load time keeps the list and
        /// rows from being rebuilt.
        /// </summary>
        cQ1Device device;
        P1WidgetV2Updater updater;
        /// <summary>
        /// Only slot 0 is used, for the highlight behind the row whose details are open.
        /// </summary>
        Rectangle[] backGrounds = new Rectangle[2];

        public ucP1Outputs()
        {
            // Required to initialize variables
            InitializeComponent();


        }
        #region control handling


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {

                DevComponents.WpfDock.DockWindow myDockWindow = this.Parent as DevComponents.WpfDock.DockWindow;
                // When the dock window isn't selected the load does nothing, leaving device null
                // so a later load can retry.
                if (myDockWindow != null && myDockWindow.IsSelected && device == null)
                {
                    device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                    // A fresh list replaces any output points already stored on the device.
                    device.P1OutputPoints = new List<cP1Point>();
                    updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as P1WidgetV2Updater;
                    CustomProgressWindow refBox = new CustomProgressWindow().Show("Making Output Points");
                    this.Visibility = Visibility.Visible;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            // The inner try lets one variable that fails to become a point be
                            // skipped without stopping the rest.
                            foreach (cLnsVariable var in device.LnsStringCommon.LnsNetworkVariables.ToList())
                            {
                                try
                                {
                                    if (var.ProgrammaticName.Contains("nvoValue_"))
                                    {
                                        device.P1OutputPoints.Add(new cP1Point(ref device, var.ProgrammaticName));
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // Rows are numbered after this sort, so index i in a row always refers
                            // to P1OutputPoints[i].
                            device.P1OutputPoints = device.P1OutputPoints.OrderBy(x => x.ID).ToList();
                            for (int i = 0; i < device.P1OutputPoints.Count; i++)
                            {
                                ucAssignment Assignment = new ucAssignment();

                                // The first row has its border hidden; every later row keeps the
                                // default.
                                if (i == 0)
                                { Assignment.ShowBorder = false; }
                                Assignment.DetailFunctionCall = btnDetails_Click;
                                Assignment.Initialize(IO_TYPE.P1_OUTPUT_POINT, i);

                                pickGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                                pickGrid.Children.Add(Assignment);
                                // The new row is the last one, so its index is the row count minus
                                // one; for example, the third point gets row 2 if the markup
                                // defines no rows.
                                Grid.SetRow(Assignment, Math.Max(0, pickGrid.RowDefinitions.Count - 1));
                                Panel.SetZIndex(Assignment, 1);
                                Assignment.UserControl_Loaded(null, null);
                            }
                            refBox.Close();
                        }
                        catch
                        {
                            // Any exception ends the build at that point, and the progress window
                            // is closed here as well.
                            refBox.Close();
                        }
                    }));
                }
            }
        }



        #endregion

        #region Events
        /// <summary>
        /// A second click on the row whose point is already shown collapses the view and clears its
        /// data context. Any other click opens the view, highlights that row and loads its point.
        /// Always returns true.
        /// </summary>
        public bool btnDetails_Click(object sender)
        {
            // Resets the detail view
            pickGrid.Children.Remove(backGrounds[0]);
            if (pointDetailsView.Point == device.P1OutputPoints[(sender as ucAssignment).Index] && pointDetailsView.Visibility == Visibility.Visible)
            {
                pointDetailsView.Visibility = Visibility.Collapsed;
                pointDetailsView.DataContext = null;
                return true;
            }
            pointDetailsView.Visibility = Visibility.Visible;
            backGrounds[0] = new cBackgrounds().AddGridBackGround(pickGrid, Grid.GetRow((ucAssignment)sender), 1, 0, 1);

            pointDetailsView.Initialize(ref device, device.P1OutputPoints[(sender as ucAssignment).Index]);
            return true;
        }
        #endregion
    }
}
