/*
 * Lists the active Q1 device's digital and analog outputs as rows of assignment controls and shows
 * a detail panel for the chosen row. Digital outputs fill rows from 1 upward, and analog outputs
 * follow after every digital slot. Clicking a row's detail button calls btnDetails_Click, which
 * loads the matching DO or AO editor into detailHolder, moves the highlight background and
 * selection border to that row, and slides the panel open by animating its width. Clicking the
 * same row again closes the panel.
 */
namespace WpfLnsControlLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using WELVOBEX;

    public partial class ucOutputSelector : System.Windows.Controls.UserControl
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        #region Main
        public ucOutputSelector()
        {
            this.cmn = new cCommon();
            this.cmnLns = new com.DradaDor.Lon.cCommon();
            this.detailDo = new WpfLnsControlLibrary.DigitalOutput.ucDOv2();
            this.detailAo = new WpfLnsControlLibrary.AnalogOutput.ucAOv2();
            // Only slot 0 is used, to hold the highlight rectangle of the selected row.
            this.backGrounds = new Rectangle[2];
            this.open = new DoubleAnimation();
            this.close = new DoubleAnimation();
            this.selectedBorder = new Border();

            this.InitializeComponent();

            // The close animation's completion drives the reopen step when the panel is switching
            // between outputs.
            this.close.Completed += new EventHandler(this.CloseComplete);
            // The detail panel slides between 0 and 450 units wide in 0.4 seconds in either
            // direction.
            this.open.To = 450;
            this.close.To = 0;
            this.close.Duration = this.open.Duration = new Duration(TimeSpan.FromSeconds(.4));
            
            this.Loaded += new RoutedEventHandler(this.UserControl_Loaded);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.device == null)
            {
                DevComponents.WpfDock.DockWindow dw = this.Parent as DevComponents.WpfDock.DockWindow;
                if (dw != null && dw.IsSelected)
                {
                    this.Dispatcher.BeginInvoke(new Action(() => initialize()), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        public void initialize()
        {
            device = new cCommon().GetActiveQ1Device(this);
            // With no active device the grid gets no rows and no selection border.
            if (this.device != null)
            {
                #region AddDO's
                // Rows are kept for every slot, active or not, so grid row i + 1 always matches
                // output index i. A failing row is skipped without stopping the rest.
                for (int i = 0; i < this.device.ActiveDos.Length; i++)
                {
                    try
                    {
                        if (this.device.ActiveDos[i])
                        {
                            WpfLnsControlLibrary.CustomControls.ucAssignment nuc = new WpfLnsControlLibrary.CustomControls.ucAssignment();
                            // Each row reports its detail button through this callback, passing
                            // itself as sender.
                            nuc.DetailFunctionCall = new Func<object, bool>(this.btnDetails_Click);
                            nuc.Initialize(IO_TYPE.DIGITAL_OUT, i);

                            this.gdMainGrid.Children.Add(nuc);
                            Panel.SetZIndex(nuc, 2);
                            Grid.SetRow(nuc, i + 1);
                            Grid.SetColumn(nuc, 0);
                        }
                    }
                    catch { }
                }
                #endregion
                #region AddAO's
                for (int i = 0; i < this.device.ActiveAos.Length; i++)
                {
                    try
                    {
                        if (this.device.ActiveAos[i])
                        {
                            WpfLnsControlLibrary.CustomControls.ucAssignment nuc = new WpfLnsControlLibrary.CustomControls.ucAssignment();
                            nuc.DetailFunctionCall = new Func<object, bool>(this.btnDetails_Click);
                            nuc.Initialize(IO_TYPE.ANALOG_OUT, i);

                            this.gdMainGrid.Children.Add(nuc);
                            Panel.SetZIndex(nuc, 2);
                            // Analog rows are offset past all digital slots, so with 8 digital
                            // slots analog output 2 lands on grid row 11.
                            Grid.SetRow(nuc, i + 1 + this.device.ActiveDos.Length);
                            Grid.SetColumn(nuc, 0);
                        }
                    }
                    catch { }
                }
                #endregion
                #region Selector border & details
                // The border's brush comes from the device's BorderColor through this DataContext.
                this.detailsBorder.DataContext = this.selectedBorder.DataContext = this.device;
                this.selectedBorder.BorderThickness = new Thickness(0);
                this.gdMainGrid.Children.Add(this.selectedBorder);
                // Z-index 0 keeps the border under the assignment rows, which use z-index 2.
                Panel.SetZIndex(this.selectedBorder, 0);
                Grid.SetRow(this.selectedBorder, 1);
                try { Grid.SetRowSpan(this.selectedBorder, 1); }
                catch { }
                Grid.SetColumn(this.selectedBorder, 0);
                try { Grid.SetColumnSpan(this.selectedBorder, 1); }
                catch { }

                Binding bind = new Binding("BorderColor");
                this.selectedBorder.SetBinding(System.Windows.Controls.Border.BorderBrushProperty, bind);
                #endregion
            }
        }
        #endregion

        #region Properties
        public String ID = "Outputs";
        public String DisplayName = "Hardware Outputs";

        WELVOBEX.cQ1Device device;
        cCommon cmn;
        WpfLnsControlLibrary.DigitalOutput.ucDOv2 detailDo;
        WpfLnsControlLibrary.AnalogOutput.ucAOv2 detailAo;
        Rectangle[] backGrounds;

        DoubleAnimation open;
        DoubleAnimation close;

        bool changeing = false;

        int outputID;

        Border selectedBorder;
        #endregion

        #region Functions
        /// <summary>
        /// Accepts either an ucAssignment, whose grid row is used, or a row number given directly;
        /// any other sender does nothing. The old highlight is always removed first, so closing the
        /// panel also clears it. Always returns true.
        /// </summary>
        public bool btnDetails_Click(Object sender)
        {
            this.gdMainGrid.Children.Remove(this.backGrounds[0]);
            if (sender.GetType() == typeof(WpfLnsControlLibrary.CustomControls.ucAssignment))
            {
                // MakeDetail returns false when the same row was clicked again, so the highlight
                // and border stay unplaced.
                if (this.MakeDetail(Grid.GetRow((WpfLnsControlLibrary.CustomControls.ucAssignment)sender)))
                {
                    this.backGrounds[0] = new cBackgrounds().AddGridBackGround(this.gdMainGrid, Grid.GetRow((WpfLnsControlLibrary.CustomControls.ucAssignment)sender), 1, 0, 1);
                    Grid.SetRow(this.selectedBorder, Grid.GetRow((WpfLnsControlLibrary.CustomControls.ucAssignment)sender));
                    if (this.changeing)
                        this.ChangeOutput();
                }
            }
            else if (sender.GetType() == typeof(int))
            {
                if (this.MakeDetail((int)sender))
                {
                    this.backGrounds[0] = new cBackgrounds().AddGridBackGround(this.gdMainGrid, (int)sender, 1, 0, 1);
                    Grid.SetRow(this.selectedBorder, (int)sender);
                    if (this.changeing)
                        this.ChangeOutput();
                }
            }
            return true;
        }

        /// <summary>
        /// Works as a toggle: whichever editor is showing is removed first, and if it already
        /// showed this row the panel closes and false is returned. Otherwise the editor for the
        /// row's type is loaded and the panel opens.
        /// </summary>
        private bool MakeDetail(int id)
        {
            outputID = id;
            if (detailHolder.Children.Contains(detailDo))
            {
                detailHolder.Children.Remove(detailDo);
                if (detailDo.id == id)
                {
                    this.DoAnimation(true);
                    return false;
                }
            }
            else if (detailHolder.Children.Contains(detailAo))
            {
                detailHolder.Children.Remove(detailAo);
                if (detailAo.id == id - this.device.ActiveDos.Length)
                {
                    this.DoAnimation(true);
                    return false;
                }
            }
            // Rows up to the count of digital slots get the digital editor. Higher rows get the
            // analog editor with the digital slot count taken away from the row number.
            if (id <= this.device.ActiveDos.Length)
            {
                detailHolder.Children.Add(detailDo);
                this.detailDo.Initialize(ref this.device, id, false, true);
                // While switching outputs the panel is not opened here; CloseComplete reopens it
                // after the close animation ends.
                if (!changeing)
                    this.DoAnimation(false);
            }
            else
            {
                detailHolder.Children.Add(detailAo);
                this.detailAo.Initialize(ref this.device, id - this.device.ActiveDos.Length, false, true);
                if (!changeing)
                    this.DoAnimation(false);
            }
            return true;
        }

        /// <summary>
        /// Starts closing the panel. When that ends, CloseComplete opens it again with the new
        /// editor.
        /// </summary>
        private void ChangeOutput()
        {
            this.detailHolder.BeginAnimation(WidthProperty, this.close);
        }
        #endregion

        #region Animations
        /// <summary>
        /// Fires after every close animation, but only reopens the panel and clears changeing while
        /// a switch is in progress.
        /// </summary>
        private void CloseComplete(Object sender, EventArgs e)
        {
            if (this.changeing)
            {
                this.DoAnimation(false);
                this.changeing = false;
            }
        }

        /// <summary>
        /// Both animations change Width on the same panel, so starting one replaces any that is
        /// still running.
        /// </summary>
        private void DoAnimation(Boolean remove)
        {
            if (remove)
                this.detailHolder.BeginAnimation(WidthProperty, this.close);
            else
                this.detailHolder.BeginAnimation(WidthProperty, this.open);
        }
        #endregion
    }
}
