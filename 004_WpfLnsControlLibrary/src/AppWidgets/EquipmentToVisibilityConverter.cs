using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WpfLnsControlLibrary.AppWidgets {
    /// <summary>
    /// Provides a binding converter for viewer create/delete/edit-tools
    /// visibility based on the equipment type usually used to filter
    /// master or slave only versions. No parameter for master, parameter
    /// "true" for slave.
    /// </summary>
    public class EquipmentToVisibilityConverter : IValueConverter {
        /// <summary>
        /// Non-null values of other types, including null, give Collapsed. Space heating or cooling
        /// and slave equipment count as slave types; parameter "true" shows only those, any other
        /// parameter shows only the rest.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value != null && value.GetType() == typeof(WELVOBEX.EQUIPMENT_TYPE)) {
                WELVOBEX.EQUIPMENT_TYPE ev = (WELVOBEX.EQUIPMENT_TYPE)value;
                // The cast throws when the parameter is a non-string object.
                if (parameter != null && (string)parameter == "true") {
                    return ev.Enum == "SPACE_HEAT_OR_COOL" || ev.Enum == "EQ_TYPE_SLAVE"
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                } else {
                    return ev.Enum == "SPACE_HEAT_OR_COOL" || ev.Enum == "EQ_TYPE_SLAVE"
                        ? Visibility.Collapsed
                        : Visibility.Visible;
                }
            } else {
                return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// One-way only; two-way bindings on this converter throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
