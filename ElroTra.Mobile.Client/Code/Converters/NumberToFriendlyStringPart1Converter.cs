using System;
using System.Globalization;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// The number part of the short text: 1,234,567 gives 1.2.
    /// </summary>
    public class NumberToFriendlyStringPart1Converter : NumberToFriendlyStringConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Split(value, parameter as string, culture).Number;
        }
    }
}
