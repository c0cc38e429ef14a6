/*
 * Shortens a number for display. Split converts it to double and either applies a format given as
 * the parameter, or divides by a billion, million or thousand and adds a B, M or K suffix. Convert
 * joins the two parts, and subclasses override it to return one part, so a view can style them
 * apart.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// A number to short text: 1,234,567 gives 1.2M, 45,600 gives 45.6K, below a thousand N0. A
    /// format given as the parameter is used for every value instead (N0: 1,284).
    /// </summary>
    public class NumberToFriendlyStringConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var parts = Split(value, parameter as string, culture);
            return parts.Number + parts.Suffix;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected static (string Number, string Suffix) Split(object value, string format, CultureInfo culture)
        {
            // Null becomes 0, and numeric text is parsed with the current culture rather than the
            // culture passed in.
            var number = System.Convert.ToDouble(value);
            if (format != null)
            {
                return (number.ToString(format, culture), "");
            }
            // The absolute value picks the scale, so negatives shorten too: -45,600 gives -45.6K.
            var size = Math.Abs(number);
            if (size >= 1e9)
            {
                // The format 0.# keeps at most one decimal and drops a trailing zero, so
                // 2,000,000,000 gives 2B and 1,234,567,890 gives 1.2B.
                return ((number / 1e9).ToString("0.#", culture), "B");
            }
            if (size >= 1e6)
            {
                return ((number / 1e6).ToString("0.#", culture), "M");
            }
            if (size >= 1e3)
            {
                return ((number / 1e3).ToString("0.#", culture), "K");
            }
            return (number.ToString("N0", culture), "");
        }
    }
}
