/*
 * A check box for one occupancy sensor slot, picked by OccSenIndex. On Loaded it looks up the
 * active device and widget updater and binds the box to that slot's list entry. Checking it
 * publishes a sixteen-slot int array through OccSelect, and any int array assigned to OccSelect
 * sets the box from this control's slot.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_Lighting.RelayGroup
{
    /// <summary>
    /// Interaction logic for ucOccSensorSelect.xaml
    /// </summary>
    public partial class ucOccSensorSelect : UserControl
    {
        WELVOBEX.cQ1Device device;
        EnOceanControllerWidgetV2Updater updater;

        public ucOccSensorSelect()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty OccSelectProperty =
            DependencyProperty.Register("OccSelect", typeof(object), typeof(ucOccSensorSelect),
            new UIPropertyMetadata(null, InvertSelectPropertyCallback));

        public object OccSelect
        {
            get
            {
                return this.GetValue(OccSelectProperty);
            }
            set
            {
                this.SetValue(OccSelectProperty, value);
            }
        }

        /// <summary>
        /// Runs on each OccSelect change; values that are not int arrays are ignored.
        /// </summary>
        private static void InvertSelectPropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucOccSensorSelect occSel = (ucOccSensorSelect)controlInstance;
            try
            {
                if (args.NewValue is int[])
                {
                    int[] occSelect = (int[])args.NewValue;
                    // With OccSenIndex 2 and {-1,-1,1,...} the box is checked; a 0 or -1 in slot 2
                    // unchecks it.
                    occSel.inUse.IsChecked = occSelect[occSel.OccSenIndex] == 1;
                }
            }
            catch
            {
                // An index past the end of the array lands here and clears the box.
                occSel.inUse.IsChecked = false;
            }
        }

        public int OccSenIndex { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup is retried on later Loaded events only while device is still null.
            if (device == null)
            {
                try
                {
                    device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                    updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;
                    // A throw here leaves the remaining DataContexts unset, with no error shown.
                    inUse.DataContext = updater.EnOceanLightOccSenList[OccSenIndex];
                    rootBorder.DataContext = device;
                }
                catch
                {
                }
            }
        }

        private void inUse_Checked(object sender, RoutedEventArgs e)
        {
            int[] occSelect = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            // Only this control's slot is 0 or 1; the others stay -1, and an index of 16 or more
            // throws here.
            occSelect[OccSenIndex] = inUse.IsChecked.Value ? 1 : 0;
            // Assigning the property runs the callback above, which writes the same state back to
            // the box.
            OccSelect = occSelect;
        }
    }
}
