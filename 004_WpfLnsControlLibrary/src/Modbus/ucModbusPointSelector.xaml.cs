/*
 * Builds the Modbus point assignment screen: on its first load while the parent dock window is
 * selected it makes the device's Modbus points, if no other screen has, and adds one assignment
 * row for each. The rows share the device's point list and its point selector, and a row's Index
 * is the point's position in that list. Clicking a row's details button highlights that row and
 * fills the details view beside the list; clicking the same row again hides the view.
 */
namespace WpfLnsControlLibrary.Modbus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using WELVOBEX;
    using WpfLnsControlLibrary.CustomControls;
    using WpfLnsControlLibrary.CustomControls.CustomWindows;
    using WpfLnsControlLibrary.Modbus.ModbusPoints;

    /// <summary>
    /// Interaction logic for ucModbusPointSelector.xaml: one assignment row per Modbus point
    /// (nviModbus_), with the point's register details beside the list.
    /// </summary>
    public partial class ucModbusPointSelector : UserControl
    {
        public string ID = "ModbusPoints";
        public string DisplayName = "Modbus Points";
        cQ1Device device;
        System.Windows.Shapes.Rectangle[] backGrounds = new System.Windows.Shapes.Rectangle[2];

        public ucModbusPointSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the rows once, on the first load while the parent dock window is selected. The
        /// device's points are made here unless another screen made them already, and the
        /// assignment selector is made from them.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Once the device is set, later loads, such as reselecting the dock window, add no
            // more rows.
            if (device != null) return;
            DevComponents.WpfDock.DockWindow myDockWindow = this.Parent as DevComponents.WpfDock.DockWindow;
            // Returning here leaves device null, so a later load while the window is selected
            // still builds the rows.
            if (myDockWindow == null || !myDockWindow.IsSelected) return;

            device = new cCommon().GetActiveQ1Device(this);
            if (device == null) return;
            CustomProgressWindow refBox = new CustomProgressWindow().Show("Making Modbus Points");
            // The build is queued on the dispatcher, so it runs after this handler returns and
            // while the progress window is open.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // Points already on the device are reused, so screens sharing the device keep
                    // one list and one numbering.
                    if (device.ModbusPoints == null)
                    {
                        // Numbered 1, 2, 3… in the order the variables are listed, as in
                        // ucModbusNvOutputs.
                        int nvoc = 0;
                        List<cModbusPoint> points = new List<cModbusPoint>();
                        foreach (com.DradaDor.Lon.cLnsVariable lv in device.LnsStringCommon.LnsNetworkVariables.ToList())
                        {
                            if (lv.ProgrammaticName.Contains("nviModbus_"))
                            {
                                // The pre-increment numbers the first match 1: with three
                                // nviModbus_ variables the points are 1, 2 and 3.
                                points.Add(new cModbusPoint(device, ++nvoc));
                            }
                        }
                        device.ModbusPoints = points;
                    }
                    if (device.PublicModbusPointSelector == null)
                    {
                        device.PublicModbusPointSelector = new cModbusPointSelector(ref device);
                    }
                    // Row i is given index i, so btnDetails_Click can find its point as
                    // ModbusPoints[i].
                    for (int i = 0; i < device.ModbusPoints.Count; i++)
                    {
                        ucAssignment assignment = new ucAssignment();
                        if (i == 0)
                        { assignment.ShowBorder = false; }
                        assignment.DetailFunctionCall = btnDetails_Click;
                        assignment.Initialize(IO_TYPE.MODBUS_POINT, i);
                        pickGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        pickGrid.Children.Add(assignment);
                        // The row just added is the last one, so its index is Count - 1: the third
                        // row goes in row 2.
                        Grid.SetRow(assignment, pickGrid.RowDefinitions.Count - 1);
                        // This draws the row above any child left at the default z-index of 0.
                        Panel.SetZIndex(assignment, 1);
                        assignment.UserControl_Loaded(null, null);
                    }
                }
                catch (Exception ex)
                {
                    device.UpdateEvents("Modbus points creation error " + ex.Message, true);
                }
                // This sits after the try/catch, so the progress window closes on success and on
                // error.
                refBox.Close();
            }));
        }

        /// <summary>
        /// Shows the clicked point's details; clicking the point already shown hides them.
        /// </summary>
        public bool btnDetails_Click(object sender)
        {
            // The old highlight is removed before either branch, so hiding the details also clears
            // the row highlight.
            pickGrid.Children.Remove(backGrounds[0]);
            cModbusPoint point = device.ModbusPoints[(sender as ucAssignment).Index];
            // A second click on the point already shown works as a toggle and hides the view.
            if (pointDetailsView.DataContext == point && pointDetailsView.Visibility == Visibility.Visible)
            {
                pointDetailsView.Visibility = Visibility.Collapsed;
                pointDetailsView.DataContext = null;
                return true;
            }
            // Only the clicked row gets the new highlight, and it is kept so the next click can
            // remove it.
            backGrounds[0] = new cBackgrounds().AddGridBackGround(pickGrid, Grid.GetRow((ucAssignment)sender), 1, 0, 1);
            pointDetailsView.Initialize(point);
            return true;
        }
    }
}
