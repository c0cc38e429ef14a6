using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// A 0-100 score (text) to proportional AbsoluteLayout bounds whose width is the score's share.
    /// </summary>
    public class ScoreToBarWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double.TryParse(value as string, NumberStyles.Any, CultureInfo.InvariantCulture, out var score);
            return new Rectangle(0, 0, Math.Max(0, Math.Min(score, 100)) / 100, 1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
