/*
 * A content view that exposes a message type, a message and a second message line as bindable
 * properties for XAML binding. Its constructor builds the compiled XAML layout and logs any
 * failure instead of throwing.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageView : ContentView
    {
        /// <summary>
        /// Defaults to Informational, so a view with no type set still has a defined value.
        /// </summary>
        public static readonly BindableProperty MessageTypeProperty = BindableProperty.Create(
            propertyName: "MessageType",
            returnType: typeof(MessageTypes),
            declaringType: typeof(MessageView),
            defaultValue: MessageTypes.Informational);

        /// <summary>
        /// No default is given, so Message and MessageSecondLine read as null until set.
        /// </summary>
        public static readonly BindableProperty MessageProperty = BindableProperty.Create(
            propertyName: "Message",
            returnType: typeof(string),
            declaringType: typeof(MessageView));

        public static readonly BindableProperty MessageSecondLineProperty = BindableProperty.Create(
            propertyName: "MessageSecondLine",
            returnType: typeof(string),
            declaringType: typeof(MessageView));

        /// <summary>
        /// Wrappers use GetValue and SetValue so code and bindings share one stored value.
        /// </summary>
        public MessageTypes MessageType
        {
            get => (MessageTypes)GetValue(MessageTypeProperty);
            set => SetValue(MessageTypeProperty, value);
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public string MessageSecondLine
        {
            get => (string)GetValue(MessageSecondLineProperty);
            set => SetValue(MessageSecondLineProperty, value);
        }

        public MessageView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Failures from InitializeComponent are logged with type and method name and not
                // rethrown, so construction still completes.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
