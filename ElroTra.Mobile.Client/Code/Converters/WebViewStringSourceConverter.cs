/*
 * Wraps bound HTML text in an HtmlWebViewSource for a WebView binding; converting back is not
 * supported and throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// HTML text to a web view source.
    /// </summary>
    public class WebViewStringSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string gives a source whose Html is null, through the as cast.
            return new HtmlWebViewSource { Html = value as string };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
