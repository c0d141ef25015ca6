/*
 * A radio-button picker for a lux sensor. It shows one "None" button, then one button per sensor
 * in the active widget updater's lux sensor list. Each button sits in a top-bordered Border whose
 * brush follows the device's BorderColor. LuxSelect and SelectedIndex use the same offset: -1
 * means None and 0 upward indexes the sensor list, so button i stands for i-1. Setting LuxSelect
 * checks the matching button, and checking a button writes its position back into LuxSelect.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_Lighting.RelayGroup
{
    /// <summary>
    /// Interaction logic for ucLuxSensorSelect.xaml
    /// </summary>
    public partial class ucLuxSensorSelect : UserControl
    {
        /// <summary>
        /// device also serves as the flag that the buttons have been built.
        /// </summary>
        WELVOBEX.cQ1Device device;
        EnOceanControllerWidgetV2Updater updater;

        /// <summary>
        /// The default of -2 maps to rbList[-1], which throws in the setter and is ignored, so no
        /// button is checked and SelectedIndex reads -1.
        /// </summary>
        public static readonly DependencyProperty LuxSelectProperty =
            DependencyProperty.Register("LuxSelect", typeof(int), typeof(ucLuxSensorSelect), new UIPropertyMetadata(-2, new PropertyChangedCallback(SelectPropertyCallback)));

        /// <summary>
        /// The list order matches the order in buttonPanel, with the None button at position 0.
        /// </summary>
        List<RadioButton> rbList = new List<RadioButton>();

        public ucLuxSensorSelect()
        {
            InitializeComponent();
        }

        public int LuxSelect
        {
            get { return (int)GetValue(LuxSelectProperty); }
            set { SetValue(LuxSelectProperty, value); }
        }


        private static void SelectPropertyCallback(DependencyObject controlInstance, DependencyPropertyChangedEventArgs args)
        {
            ucLuxSensorSelect instance = (ucLuxSensorSelect)controlInstance;
            try
            {
                // The setter swallows an out-of-range index, so a value set before the buttons
                // exist is applied when Loaded builds them.
                instance.SelectedIndex = (int)args.NewValue;
            }
            catch
            {
            }
        }
        public int SelectedIndex
        {
            get
            { 
                try
                {
                    // The first checked button decides the result. For example, with button i = 2
                    // checked this returns 1, the second sensor. If no button is checked, or
                    // IsChecked is null and throws, the result is -1, the same as None.
                    for(int i = 0; i < rbList.Count; i++)
                    {
                        if(rbList[i].IsChecked.Value)
                        {
                            return i-1;
                        }
                    }
                }
                catch
                {
                }
                return -1;
            }
            set
            {
                try
                {
                    // A value of 0 checks rbList[1], the first sensor. An out-of-range value
                    // throws and is ignored, leaving the current check unchanged.
                    rbList[value + 1].IsChecked = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// Every read creates a new button, hooks its Checked handler and appends it to rbList, so
        /// each read adds one more entry.
        /// </summary>
        RadioButton newRb
        {
            get
            {
                RadioButton rb = new RadioButton()
                {
                    GroupName = "Grp1",
                    Margin = new Thickness(0, 3, 3, 0),

                };
                rb.Checked += LuxSensorSelected;
                rbList.Add(rb);
                return rb;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (device == null)
            {
                try
                {
                    device = new WELVOBEX.cCommon().GetActiveQ1Device(this);
                    updater = new WELVOBEX.cCommon().GetActiveWidgetUpdater(this) as EnOceanControllerWidgetV2Updater;


                    RadioButton rbXNone = newRb;
                    rbXNone.Content = "None";
                    buttonPanel.Children.Add(MakeBorder(rbXNone));

                    foreach (EnOceanLuxSensorFb sen in updater.EnOceanLightLuxSenList)
                    {
                        RadioButton rb = newRb;
                        SetDisplayNameBinding(sen, rb);
                        buttonPanel.Children.Add(MakeBorder(rb));
                    }

                    // Checking a button here raises LuxSensorSelected, which writes the same value
                    // back into LuxSelect.
                    SelectedIndex = LuxSelect;
                }
                catch
                {
                }
            }
        }

        private Border MakeBorder(RadioButton child)
        {
            // Only the top edge is drawn, one unit thick, which separates each button from the one
            // above.
            Border b = new Border() { BorderThickness = new Thickness(0, 1, 0, 0) };
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            // The border brush tracks the device's BorderColor one way.
            binding.Source = device;
            binding.Path = new System.Windows.PropertyPath("BorderColor");
            binding.Mode = System.Windows.Data.BindingMode.OneWay;
            binding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            b.SetBinding(Border.BorderBrushProperty, binding);
            b.Child = child;
            return b;
        }

        private void SetDisplayNameBinding(EnOceanLuxSensorFb source, RadioButton rb)
        {
            System.Windows.Data.Binding b = new System.Windows.Data.Binding();
            b.Source = source;
            b.Path = new System.Windows.PropertyPath("DisplayName");
            b.Mode = System.Windows.Data.BindingMode.OneWay;
            b.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            // The button label tracks the sensor's DisplayName.
            rb.SetBinding(ContentControl.ContentProperty, b);          
        }


        private void LuxSensorSelected(object sender, RoutedEventArgs e)
        {
            // Writing LuxSelect re-enters SelectPropertyCallback, which checks the button that is
            // already checked.
            this.LuxSelect = this.SelectedIndex;
        }
    }
}
