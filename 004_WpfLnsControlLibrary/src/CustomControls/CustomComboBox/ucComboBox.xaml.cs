/*
 * Shows a tooltip beside the combo box holding a value read by reflection from a chosen property
 * of an item. When the drop-down opens, the tooltip shows the selected item's value. While the
 * mouse moves over a TextBlock, the item whose display property text matches that TextBlock
 * supplies the value. Closing the drop-down or changing the selection hides it. ToolTipMemberPath
 * and DisplayMemberPath must name public properties of the item objects, and one ToolTip instance
 * is shared by all the handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WpfLnsControlLibrary.CustomControls.CustomComboBox
{

    /// <summary>
    /// Interaction logic for ucComboBox.xaml
    /// </summary>
    public partial class ucComboBox : ComboBox
    {
        public ucComboBox()
        {
            InitializeComponent();

            // The tooltip opens 5 pixels to the right of the whole control, and because StaysOpen
            // is false it closes when the user clicks elsewhere.
            tooltip.PlacementTarget = this;
            tooltip.Placement = PlacementMode.Right;
            tooltip.HorizontalOffset = 5.0;
            tooltip.StaysOpen = false;

        }

        #region Dependency Properties
        public static readonly DependencyProperty ToolTipMemberPathProperty = DependencyProperty.Register("ToolTipMemberPath", typeof(string), typeof(ucDataPointControlComboBox), new UIPropertyMetadata(string.Empty));

        public string ToolTipMemberPath
        {
            get { return (string)GetValue(ToolTipMemberPathProperty); }
            set { SetValue(ToolTipMemberPathProperty, value); }
        }
        #endregion

        private ToolTip tooltip = new ToolTip();

        private void cbComboBx_DropDownOpened(object sender, System.EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;

            tooltip.IsOpen = false;

            if (cb.SelectedItem != null)
            {
                // If the item type has no property with that name, the tooltip still opens, with
                // empty content.
                var property = cb.SelectedItem.GetType().GetProperty(ToolTipMemberPath);
                tooltip.Content = property != null ? property.GetValue(cb.SelectedItem, null) : null;
                tooltip.IsOpen = true;

            }
        }

        private void cbComboBx_MouseMove(object sender, MouseEventArgs e)
        {
            // Items are matched by display text, so when two items share the same text the first
            // one in Items wins. Any exception, such as from a missing property or a null value,
            // is swallowed and leaves the tooltip as it was.
            if (e.Device.Target is TextBlock)
            {
                TextBlock itemText = (TextBlock)e.Device.Target;

                try
                {
                    foreach (var item in Items)
                    {
                        var displayText = item.GetType().GetProperty(this.DisplayMemberPath).GetValue(item, null);

                        if (itemText.Text == displayText.ToString())
                        {
                            tooltip.Content = item.GetType().GetProperty(ToolTipMemberPath).GetValue(item, null).ToString();
                            tooltip.IsOpen = true;
                            break;
                        }
                    }
                }
                catch
                { }

            }
            else
                tooltip.IsOpen = false;
        }

        private void cbComboBx_DropDownClosed(object sender, System.EventArgs e)
        {
            tooltip.IsOpen = false;
        }

        private void cbComboBx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            tooltip.IsOpen = false;
        }

    }
}
