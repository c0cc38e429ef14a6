/*
 * Turns a bound HTML string into plain text through HtmlToTextHelper.ConvertHtml. A value that is
 * not a string reaches the helper as null. It converts one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// HTML (comment text) to plain text.
    /// </summary>
    public class HtmlToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return HtmlToTextHelper.ConvertHtml(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
