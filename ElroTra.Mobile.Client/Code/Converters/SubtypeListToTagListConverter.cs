using System;
using System.Globalization;
using System.Collections;
using System.Linq;
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// A list of a Tag subtype (video tags, tag list tags) as Tag, read anew on each enumeration.
    /// </summary>
    public class SubtypeListToTagListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable)?.Cast<Tag>();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
