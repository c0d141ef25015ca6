/*
 * Builds a grid of input rows for the active device and slides a detail panel open beside it when
 * a row is picked. initialize fetches the active device and adds one assignment control per active
 * UI slot at grid row i + 1. It also adds a border, bound to the device's BorderColor, that
 * follows the selected row. Each row's detail callback, btnDetails_Click, moves the highlight and
 * border to that row and passes the row to MakeDetail. MakeDetail reloads the shared detail
 * control and animates the holder's width between 0 and 420 over half a second. When changeing is
 * true, the panel closes and reopens instead, finished in CloseComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using DevComponents.WpfDock;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucInputSelector.xaml
    /// </summary>
    public partial class ucInputSelector : UserControl
    {
        /// <summary>
        /// Stays null until initialize finds an active device; the Loaded handler uses that null to
        /// decide whether initialization is still pending.
        /// </summary>
        private WELVOBEX.cQ1Device device;
        /// <summary>
        /// Only slot 0 is used: it holds the highlight of the currently selected row so it can be
        /// removed before the next one is drawn.
        /// </summary>
        private System.Windows.Shapes.Rectangle[] backGrounds = new System.Windows.Shapes.Rectangle[2];
        public string ID = "Inputs";
        public string DisplayName = "Hardware Inputs";
        private ucUIv2 detailUI = new ucUIv2();
        /// <summary>
        /// open animates detailHolder's width to 420 and close animates it to 0; open's completion
        /// runs an empty handler, close's runs CloseComplete.
        /// </summary>
        private DoubleAnimation open = new DoubleAnimation();
        private DoubleAnimation close = new DoubleAnimation();
        /// <summary>
        /// When true, selecting a row closes the panel and reopens it rather than only opening it.
        /// </summary>
        private bool changeing = false;
        private int inputID = 0;
        /// <summary>
        /// A single border reused for every selection; later selections only move it to another
        /// row.
        /// </summary>
        private Border selectedBorder = new Border();

        public ucInputSelector()
        {
            this.InitializeComponent();
            close.Completed += this.CloseComplete;
            open.Completed += this.LoadTheOutput;
            open.To = 420;
            close.To = 0;
            // No From value is set, so each animation starts from whatever width the holder has at
            // that moment.
            close.Duration = open.Duration = new Duration(TimeSpan.FromSeconds(.5));
            this.Loaded += this.UserControl_Loaded;

        }

        /// <summary>
        /// Initializes only when the device is not yet set and the control sits directly in a
        /// selected DockWindow; the call is queued at Background priority behind higher-priority
        /// dispatcher work.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                var parent_window = this.Parent as DockWindow;
                if (parent_window != null)
                {
                    if (parent_window.IsSelected == true)
                    {
                        this.Dispatcher.BeginInvoke((Action)(() => { this.initialize(); }), DispatcherPriority.Background);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize the UI with the active device.
        /// </summary>
        public void initialize()
        {
            WELVOBEX.cCommon cm = new WELVOBEX.cCommon();
            // If no active device comes back, nothing is built and device stays null.
            device = cm.GetActiveQ1Device(this);
            if (device != null)
            {
                WELVOBEX.cBackgrounds bg_c = new WELVOBEX.cBackgrounds();
                bg_c.PromoteGridChildrenZindex(this.gdMainGrid);
                // Row i + 1 leaves row 0 free; for ActiveUis {true, false, true} rows 1 and 3 are
                // filled. An exception for one slot is swallowed so the remaining slots still
                // load.
                for (int i = 0; i < device.ActiveUis.Length; i++)
                {
                    try
                    {
                        if (device.ActiveUis[i] == true)
                        {
                            var assignment = new CustomControls.ucAssignment();
                            // Lets each row call btnDetails_Click with itself as the sender.
                            assignment.DetailFunctionCall = new Func<object, bool>(this.btnDetails_Click);
                            assignment.Initialize(IO_TYPE.INPUT, i);
                            this.gdMainGrid.Children.Add(assignment);
                            Panel.SetZIndex(assignment, 2);
                            Grid.SetRow(assignment, i + 1);
                            Grid.SetColumn(assignment, 0);
                        }
                    }
                    catch
                    {
                    }
                }
                // Add the border
                detailsBorder.DataContext = selectedBorder.DataContext = device;
                selectedBorder.BorderThickness = new Thickness(0);
                this.gdMainGrid.Children.Add(selectedBorder);
                // Z-index 0 keeps the border beneath the assignment rows at Z-index 2.
                Panel.SetZIndex(selectedBorder, 0);
                Grid.SetRow(selectedBorder, 1);
                try { Grid.SetRowSpan(selectedBorder, 1); } catch { }
                Grid.SetColumn(selectedBorder, 0);
                try { Grid.SetColumnSpan(selectedBorder, 1); } catch { }
                // Bind My border to add the border color
                var bindColor = new System.Windows.Data.Binding("BorderColor");
                // The binding resolves against the device set as DataContext above, so the border
                // color follows the device's BorderColor.
                selectedBorder.SetBinding(Border.BorderBrushProperty, bindColor);
            }
        }


        /// <summary>
        /// Show the details of the selected input. Always returns true.
        /// </summary>
        public bool btnDetails_Click(object sender)
        {
            // remove the background
            this.gdMainGrid.Children.Remove(backGrounds[0]);
            //check the type of sender
            if (sender.GetType() == typeof(CustomControls.ucAssignment))
            {
                // The row comes from the clicked assignment control's grid row; highlight and
                // border move only when MakeDetail returns true, not when the same row is clicked
                // again to close the panel.
                if (MakeDetail(Grid.GetRow((CustomControls.ucAssignment)sender)))
                {
                    // Add background color
                    backGrounds[0] = new WELVOBEX.cBackgrounds().AddGridBackGround(this.gdMainGrid, Grid.GetRow((CustomControls.ucAssignment)sender), 1, 0, 1);
                    Grid.SetRow(selectedBorder, Grid.GetRow((CustomControls.ucAssignment)sender));
                    if (this.changeing == true)
                    {
                        ChangeOutput();
                    }
                }
            }
            else if (sender.GetType() == typeof(int))
            {
                // An int sender is treated directly as a grid row number; senders of any other
                // type change nothing beyond removing the old highlight.
                if (MakeDetail((int)sender))
                {
                    // Add background color
                    backGrounds[0] = new WELVOBEX.cBackgrounds().AddGridBackGround(this.gdMainGrid, (int)sender, 1, 0, 1);
                    Grid.SetRow(selectedBorder, (int)sender);
                    if (this.changeing == true)
                    {
                        ChangeOutput();
                    }
                }
            }
            return true;
        }

        // Make the detail UI
        private bool MakeDetail(int id)
        {
            // The detail control is removed and re-added on each call. When its indexId equals id
            // - 1, that row counts as already shown: the control stays removed, the panel closes
            // and false is returned.
            inputID = id;
            if (this.detailHolder.Children.Contains(this.detailUI))
            {
                this.detailHolder.Children.Remove(this.detailUI);
                if (((ucUIv2)this.detailUI).indexId == id - 1)
                {
                    DoAnimation(true);
                    return false;
                }
            }
            this.detailHolder.Children.Add(this.detailUI);
            this.detailUI.Initialize(ref device, id, true);
            // While changeing is set, opening is left to CloseComplete after the close animation
            // ends.
            if (this.changeing == false)
            {
                DoAnimation(false);
            }
            return true;
        }

        private void LoadTheOutput(object sender, EventArgs e)
        {
        }

        private void ChangeOutput()
        {
            // Only closes the panel; the reopen follows in CloseComplete once the width reaches 0.
            this.detailHolder.BeginAnimation(WidthProperty, close);
        }

        private void CloseComplete(object sender, EventArgs e)
        {
            // The flag is cleared after the reopen starts, so later selections open directly.
            if (this.changeing == true)
            {
                DoAnimation(false);
                this.changeing = false;
            }
        }

        private void DoAnimation(bool remove)
        {
            if (remove == false)
            {
                this.detailHolder.BeginAnimation(WidthProperty, open);
            }
            else
            {
                this.detailHolder.BeginAnimation(WidthProperty, close);
            }
        }

        /// <summary>
        /// Return the last good UI index when looping back around
        /// </summary>
        private int LastGoodUi()
        {
            // Returns the highest index of an active slot, or 0 when none is active; for {true,
            // true, false} it returns 1.
            int h = 0;
            for (int i = 0; i < device.ActiveUis.Length; i++)
            {
                if (device.ActiveUis[i] == true)
                {
                    h = i;
                }
            }
            return h;
        }
    }
}
