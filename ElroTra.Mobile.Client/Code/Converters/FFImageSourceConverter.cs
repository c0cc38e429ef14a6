using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// An image URL or file name to an image source; empty gives no image.
    /// </summary>
    public class FFImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ImageSource source)
            {
                return source;
            }
            return value is string text && !string.IsNullOrWhiteSpace(text) ? (ImageSource)text : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
