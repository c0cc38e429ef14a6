/*
 * Maps a selection flag to a checkbox image file; it converts one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// Selected or not to a checked or empty checkbox image.
    /// </summary>
    public class IsSelectedCheckboxImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true picks the checked image. False, null and any value that is not a
            // bool pick the blank one.
            return ImageSource.FromFile((value as bool?) == true ? "CheckboxChecked25" : "CheckboxBlank25");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
