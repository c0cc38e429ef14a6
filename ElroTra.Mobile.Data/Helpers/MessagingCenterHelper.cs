/*
 * Sends Xamarin.Forms MessagingCenter messages from one shared sender object, using an enum
 * member's name as the message string. Subscribers must therefore register with object as the
 * sender type and that same name.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Data.Helpers
{
    /// <summary>
    /// Each member's name is the message text, so renaming a member breaks subscribers that still
    /// use the old string.
    /// </summary>
    public enum MessagingCenterKeys
    {
        AppLaunched,
        CaptchaException,
        CorruptDatabase,
        ItemSaved,
        OAuthException,
        LandscapeOrPortrait,
        PortraitOnly,
        HideTabBar,
        ShowTabBar,
        Unauthorized
    }

    public static class MessagingCenterHelper
    {
        public static object MessagingObject { get; private set; } = new object();

        public static void SendMessage(MessagingCenterKeys key)
        {
            MessagingCenter.Send(MessagingObject, key.ToString());
        }

        public static void SendMessage<T>(MessagingCenterKeys key, T arg)
        {
            MessagingCenter.Send(MessagingObject, key.ToString(), arg);
        }
    }
}
