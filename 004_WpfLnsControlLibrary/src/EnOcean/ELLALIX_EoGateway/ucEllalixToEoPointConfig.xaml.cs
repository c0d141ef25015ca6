using System;
using System.Windows;
using System.Windows.Controls;
using WELVOBEX;

namespace WpfLnsControlLibrary.EnOcean.ELLALIX_EoGateway
{
    /// <summary>
    /// One point row of a transfer block; its data context is the block's point. A choice that
    /// differs from what the point holds is handed on through DataFieldUpdated, and the point shows
    /// it once written.
    /// </summary>
    public partial class ucEllalixToEoPointConfig : UserControl
    {
        public event EventHandler DataFieldUpdated;

        public static readonly DependencyProperty SensorIndexProperty =
            DependencyProperty.Register("SensorIndex", typeof(int), typeof(ucEllalixToEoPointConfig), new PropertyMetadata(0));

        public int SensorIndex
        {
            get { return (int)GetValue(SensorIndexProperty); }
            set { SetValue(SensorIndexProperty, value); }
        }

        public ucEllalixToEoPointConfig()
        {
            InitializeComponent();
        }

        private void OnDataFieldUpdated(int deviceIndex, EnOceanDatafield dataField)
        {
            if (DataFieldUpdated != null)
            {
                DataFieldUpdated(this, new EoDataFieldEventArg() { DeviceIndex = deviceIndex, DataField = dataField });
            }
        }

        private void cbDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EoTransferWidgetUpdater.EoTransferPoint point = DataContext as EoTransferWidgetUpdater.EoTransferPoint;
            GENERIC_ENUM dev = cbDevice.SelectedItem as GENERIC_ENUM;
            if (point == null || dev == null || dev == point.SelectedEoDevice)
            {
                return;
            }
            // A newly picked device starts with no field.
            OnDataFieldUpdated(Convert.ToInt32(dev.EnumString), new EnOceanDatafield() { Description = "Not Used", ForceOff = true });
        }

        private void cbDataField_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EoTransferWidgetUpdater.EoTransferPoint point = DataContext as EoTransferWidgetUpdater.EoTransferPoint;
            EnOceanDatafield field = cbDataField.SelectedItem as EnOceanDatafield;
            if (point == null || field == null || field == point.SelectedDataField)
            {
                return;
            }
            OnDataFieldUpdated(Convert.ToInt32(point.SelectedEoDevice.EnumString), field);
        }
    }
}
