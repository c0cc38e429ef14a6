/*
 * Picks the icon file for a message's type; it converts one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// The message type to its icon.
    /// </summary>
    public class MessageTypeToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Error gets the yellow warning and Upgrade gets the unlocked icon. Every other type
            // falls to the green check, and so do null and any value that is not a MessageTypes.
            switch (value as MessageTypes?)
            {
                case MessageTypes.Error:
                    return ImageSource.FromFile("WarningCircleYellow");
                case MessageTypes.Upgrade:
                    return ImageSource.FromFile("Unlocked");
                default:
                    return ImageSource.FromFile("CheckCircleGreen");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
