using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Backs a popup with up to two buttons, each described by a tap command, a visibility flag and
    /// a label. All six values are stored through GetValue/SetValue, so views bound to them get
    /// property-change notices when a value is set.
    /// </summary>
    public class PopupViewModel : BasePopupViewModel
    {
        /// <summary>
        /// The TwoWay default means a view binding to this property also writes back to the view
        /// model without naming a mode. No default value is given, so the command stays null until
        /// a caller or binding assigns one.
        /// </summary>
        public static readonly BindableProperty PopupButton1TapCommandProperty = BindableProperty.Create(
           nameof(PopupButton1TapCommand), typeof(ICommand), typeof(PopupViewModel),
           defaultBindingMode: BindingMode.TwoWay);

        public ICommand PopupButton1TapCommand
        {
            get { return (ICommand)GetValue(PopupButton1TapCommandProperty); }
            set { SetValue(PopupButton1TapCommandProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so button 1 stays hidden until a caller sets it to true.
        /// </summary>
        public static readonly BindableProperty PopupButton1IsVisibleProperty = BindableProperty.Create(
           nameof(PopupButton1IsVisible), typeof(bool), typeof(BasePageViewModel),
           defaultValue: false,
           defaultBindingMode: BindingMode.TwoWay);

        public bool PopupButton1IsVisible
        {
            get { return (bool)GetValue(PopupButton1IsVisibleProperty); }
            set { SetValue(PopupButton1IsVisibleProperty, value); }
        }

        /// <summary>
        /// No default is given, so the label is null until it is set.
        /// </summary>
        public static readonly BindableProperty PopupButton1TextProperty = BindableProperty.Create(
           nameof(PopupButton1Text), typeof(string), typeof(BasePageViewModel),
           defaultBindingMode: BindingMode.TwoWay);

        public string PopupButton1Text
        {
            get { return (string)GetValue(PopupButton1TextProperty); }
            set { SetValue(PopupButton1TextProperty, value); }
        }


        /// <summary>
        /// Button 2 follows the same pattern as button 1, with its own TwoWay command that is null
        /// until assigned.
        /// </summary>
        public static readonly BindableProperty PopupButton2TapCommandProperty = BindableProperty.Create(
           nameof(PopupButton2TapCommand), typeof(ICommand), typeof(PopupViewModel),
           defaultBindingMode: BindingMode.TwoWay);

        public ICommand PopupButton2TapCommand
        {
            get { return (ICommand)GetValue(PopupButton2TapCommandProperty); }
            set { SetValue(PopupButton2TapCommandProperty, value); }
        }

        /// <summary>
        /// Also hidden by default, so a popup that needs two buttons must set both visibility
        /// flags.
        /// </summary>
        public static readonly BindableProperty PopupButton2IsVisibleProperty = BindableProperty.Create(
           nameof(PopupButton2IsVisible), typeof(bool), typeof(BasePageViewModel),
           defaultValue: false,
           defaultBindingMode: BindingMode.TwoWay);

        public bool PopupButton2IsVisible
        {
            get { return (bool)GetValue(PopupButton2IsVisibleProperty); }
            set { SetValue(PopupButton2IsVisibleProperty, value); }
        }

        public static readonly BindableProperty PopupButton2TextProperty = BindableProperty.Create(
           nameof(PopupButton2Text), typeof(string), typeof(BasePageViewModel),
           defaultBindingMode: BindingMode.TwoWay);

        public string PopupButton2Text
        {
            get { return (string)GetValue(PopupButton2TextProperty); }
            set { SetValue(PopupButton2TextProperty, value); }
        }

        /// <summary>
        /// Starts with every value at its registered default: both buttons hidden, and all commands
        /// and labels null.
        /// </summary>
        public PopupViewModel()
        {
        }


    }
}
