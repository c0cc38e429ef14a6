/*
 * Unwraps the item from list selection or tap event args, so a command receives the item rather
 * than the args; one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// Selected or tapped item event args to the item.
    /// </summary>
    public class SelectedItemEventArgsToSelectedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Selection args are tried first, then tap args. A selection cleared to null, or any
            // other value, gives null.
            return (value as SelectedItemChangedEventArgs)?.SelectedItem ?? (value as ItemTappedEventArgs)?.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
