/*
 * Turns a date into a short age relative to now; it converts one way only, and a value that is not
 * a DateTime gives null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// A date to how long ago it was: 5m, 3h, 2d or 1y.
    /// </summary>
    public class TimespanToFriendlyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
            {
                return null;
            }
            // Both sides are compared in UTC, so local and UTC dates give the same age.
            // ToUniversalTime takes a date of unspecified kind as local.
            var age = DateTime.UtcNow - date.ToUniversalTime();
            if (age.TotalHours < 1)
            {
                // A future date gives negative minutes, which Math.Max floors at 0m.
                return Math.Max(0, (int)age.TotalMinutes) + "m";
            }
            if (age.TotalDays < 1)
            {
                return (int)age.TotalHours + "h";
            }
            // Years are whole 365-day blocks, so 800 days gives 2y and 400 days gives 1y.
            return age.TotalDays < 365 ? (int)age.TotalDays + "d" : (int)(age.TotalDays / 365) + "y";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
