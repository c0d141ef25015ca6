/*
 * Edits the resistance translation table of the device's first physical input. updateGUI splits
 * that input's TransTable on spaces into the resitance array and adds one ucDataPointControl per
 * entry. Each control is bound two-way through bindingResistance to its array element, so edits
 * land in the array. btnSave joins the array back with single spaces and writes it to TransTable.
 */
using WELVOBEX;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WpfLnsControlLibrary.CustomControls;
using WpfLnsControlLibrary.CustomControls.CustomButtons;

namespace WpfLnsControlLibrary
{
    /// <summary>
    /// Interaction logic for ucCustThermTable.xaml
    /// </summary>
    public partial class ucCustThermTable : UserControl
    {
        private com.DradaDor.Lon.cCommon cmnLns;
        /// <summary>
        /// Starts with 21 empty slots, but updateGUI replaces it with the split table, so its
        /// length follows the stored table.
        /// </summary>
        public string[] resitance;
        cQ1Device device;
        cCommon cmn;
        public ucCustThermTable()
        {
            cmn = new cCommon();
            cmnLns = new com.DradaDor.Lon.cCommon();

            resitance = new string[21];
            InitializeComponent();
            this.DataContext = this;

        }
        /// <summary>
        /// Binding source for the rows; DataContext is this control, so the path
        /// bindingResistance[i] indexes the array returned here.
        /// </summary>
        public System.Array bindingResistance
        {
            get
            {
                return resitance;
            }
        }

        public void Initialize(ref cQ1Device dev, int uiId)
        {
            device = dev;

            updateGUI();
        }
        private void updateGUI()
        {
            try
            {
                lblDeviceName.Content = "Custom resistance table";
            }
            catch (Exception)
            {
                lblDeviceName.Content = "ERROR: Device is NULL";
            }
            // The row count equals the number of space-separated tokens, and consecutive spaces
            // give empty entries.
            resitance = device.PhysicalInputs[0].TransTable.Split(' ');

            for (int i = 0; i < resitance.Length; i++)
            {
                ucDataPointControl resAtTemp = new ucDataPointControl();
                resAtTemp.MinValue = 0;
                resAtTemp.MaxValue = 32767;
                resAtTemp.Increment = 100;
                resAtTemp.Precision = 0;
                resAtTemp.SnvtType = "SNVT_res";
                resAtTemp.Label = "Resistance at " + LabelFunction(i);

                gdMainGrid.Children.Add(resAtTemp);
                Panel.SetZIndex(resAtTemp, 2);
                Grid.SetRow(resAtTemp, i + 1);
                Grid.SetColumn(resAtTemp, 0);
                
                // TwoWay writes edited values back into resitance[i], which btnSave_Click joins.
                Binding binding = new Binding("bindingResistance[" + i + "]");
                binding.Mode = BindingMode.TwoWay;
                resAtTemp.SetBinding(ucDataPointControl.ValueProperty, binding);
            }
        }
        /// <summary>
        /// Row temperatures are 5 degrees apart from -5 up to index 9 (40), then 10 apart: index 10
        /// is 50 and index 20 is 150. Non-metric inputs are converted to Fahrenheit, so -5 becomes
        /// 23 and 150 becomes 302.
        /// </summary>
        private string LabelFunction(int index)
        {
            int temperature = -5 + 5 * index;
            if (index > 9)
                temperature += (index - 9) * 5;
            if (!device.PhysicalInputs[0].IsMetric)
                temperature = (Convert.ToInt32((Convert.ToDouble(temperature) * 1.8) + 32));

            return temperature.ToString() + UNIT_SYMBOL.TEMPERATURE;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            device.PhysicalInputs[0].TransTable = string.Join(" ", resitance);
        }
    }
}
