using System;
using System.Globalization;
using ElroTra.Mobile.Services;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// A best-practice result to its icon: a green check for a pass, a yellow warning for a
    /// failure, none while unknown or when the check could not run.
    /// </summary>
    public class BestPracticeResultToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as BestPracticeResultsTypes?)
            {
                case BestPracticeResultsTypes.Success:
                    return ImageSource.FromFile("CheckCircleGreen");
                case BestPracticeResultsTypes.Failed:
                    return ImageSource.FromFile("WarningCircleYellow");
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
