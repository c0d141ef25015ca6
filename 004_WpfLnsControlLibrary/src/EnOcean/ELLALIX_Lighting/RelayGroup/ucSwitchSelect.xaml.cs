/*
 * A check box for one switch slot, picked by SwitchIndex, plus a lock image tied to the same slot.
 * On Loaded it resolves the active device and widget updater, then binds both the box and the
 * image to that slot's entry in the switch list. Checking it publishes a sixteen-slot int array
 * through SwitchtSelect, and any int array assigned to SwitchtSelect updates the box from this
 * control's slot.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_Lighting.RelayGroup
{
    /// <summary>
    /// Interaction logic for ucSwitchSelect.xaml
    /// </summary>
    public partial class ucSwitchSelect : UserControl
    {
        WELVOBEX.cQ1Device device;
        EnOceanControllerWidgetV2Updater updater;

        public ucSwitchSelect()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SwitchtSelectProperty =
            DependencyProperty.Register("SwitchtSelect", typeof(object), typeof(ucSwitchSelect),
            new UIPropertyMetadata(null, InvertSelectPropertyCallback));

        public object SwitchtSelect
        {
            get
            {
                return this.GetValue(SwitchtSelectProperty);
            }
            set
            {
                this.SetValue(SwitchtSelectProperty, value);
            }
        }

        /// <summary>
        /// Runs on each SwitchtSelect change; values that are not int arrays leave the box
        /// untouched.
        /// </summary>
        private static void InvertSelectPropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucSwitchSelect swSel = (ucSwitchSelect)controlInstance;
            try
            {
                if (args.NewValue is int[])
                {
                    int[] swSelect = (int[])args.NewValue;
                    // With SwitchIndex 0 and {1,-1,...} the box is checked; any other number in
                    // slot 0 unchecks it.
                    swSel.inUse.IsChecked = swSelect[swSel.SwitchIndex] == 1;
                }
            }
            catch
            {
                // Reached when SwitchIndex falls outside the array, which clears the box.
                swSel.inUse.IsChecked = false;
            }
        }

        public int SwitchIndex { get; set; }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // While device remains null, each later Loaded repeats the lookup.
            if (device == null)
            {
                try
                {
                    device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                    updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
                    // If the updater is not the expected type or the index is outside the list,
                    // the exception is swallowed and later bindings are skipped.
                    inUse.DataContext = updater.EnOceanLightSwitchList[SwitchIndex];
                    lockImg.DataContext = updater.EnOceanLightSwitchList[SwitchIndex];
                    rootBorder.DataContext = device;
                }
                catch
                {
                }
            }
        }

        private void inUse_Checked(object sender, RoutedEventArgs e)
        {
            int[] swSelect = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            // Every slot except this control's stays -1; a SwitchIndex of 16 or more throws here.
            swSelect[SwitchIndex] = inUse.IsChecked.Value ? 1 : 0;
            // The assignment triggers the callback above, which sets the box to the state it
            // already has.
            SwitchtSelect = swSelect;
        }
    }
}
