using System;
using System.Globalization;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// The suffix of the short text: 1,234,567 gives M.
    /// </summary>
    public class NumberToFriendlyStringPart2Converter : NumberToFriendlyStringConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Split(value, parameter as string, culture).Suffix;
        }
    }
}
