/*
 * Adds a fixed offset, given as the binding parameter, to a bound number; it converts one way
 * only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// The number plus the number given as parameter.
    /// </summary>
    public class AddNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is read with the invariant culture, so XAML text such as 2.5 parses
            // the same everywhere. For example, 3 gives 5.5, and a null value counts as 0.
            return System.Convert.ToDouble(value) + System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
