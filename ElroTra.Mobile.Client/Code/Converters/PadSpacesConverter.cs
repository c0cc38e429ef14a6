using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// Puts the number of spaces given as parameter on each side of the value, e.g. a rank badge.
    /// </summary>
    public class PadSpacesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var spaces = new string(' ', System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture));
            return spaces + value + spaces;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
