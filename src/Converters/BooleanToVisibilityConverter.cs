/*
 * Maps a bool binding to Visibility and back; a converter parameter of exactly "Collapsed" inverts
 * the mapping both ways, and null counts as true or Visible.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Data;
using Microsoft.Devices;

namespace PhilipsRemoteControl.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string param = (string)parameter;
            // A non-bool value throws on the cast. Example: false with parameter "Collapsed"
            // returns Visible.
            if (value == null || ((bool)value == true))
            {
                return param == "Collapsed" ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                return param == "Collapsed" ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string param = (string)parameter;
            // Reverses Convert: Visible or null gives true, or false when the parameter is
            // "Collapsed".
            if (value == null || (Visibility)value == Visibility.Visible)
            {
                return param != "Collapsed";
            }
            else
            {
                return param == "Collapsed";
            }
        }

        #endregion

    }
}
