/*
 * One row of the output list. Initialize binds the row border to the device and the label to the
 * point, and keeps the point in OutputPoint. The details button hands the row back to its owner
 * through DetailFunctionCall, so the owner can read OutputPoint from it.
 */
using System;
using System.Windows;
using WELVOBEX;
using System.Windows.Threading;
using System.ComponentModel;

namespace WpfLnsControlLibrary.Modbus.ModbusPoints
{
    /// <summary>
    /// Interaction logic for ucModbusOutputList.xaml
    /// </summary>
    public partial class ucModbusOutputList : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        private cQ1Device device;

        public cModbusOutputPoint OutputPoint;

        public static readonly DependencyProperty detailButton = DependencyProperty.Register(
        "DetailFunctionCall", typeof(Func<Boolean>), typeof(ucModbusOutputList),
            new UIPropertyMetadata());

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Callback set by the owner. A click passes this row as the argument and ignores the
        /// returned bool; when the callback is unset, a click does nothing.
        /// </summary>
        public Func<object, Boolean> DetailFunctionCall;

        public int Index
        {
            get;
            set;
        }

        public ucModbusOutputList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both bindings are set before OutputPoint is stored, and any exception is swallowed.
        /// </summary>
        public void Initialize(cQ1Device dev, cModbusOutputPoint point)
        {
            try
            {
                this.device = dev;
                this.rootBorder.DataContext = device;

                this.txtLabel.DataContext = point;
                OutputPoint = point;
            }
            catch
            {

            }

        }

        private void btnDetails_Click(object sender, RoutedEventArgs e)
        {
            if (this.DetailFunctionCall != null)
            {
                this.DetailFunctionCall(this);
            }

        }
    }
}
