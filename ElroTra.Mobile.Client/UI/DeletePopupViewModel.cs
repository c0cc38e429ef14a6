/*
 * Holds the state a popup view binds to: a main and a secondary line of text, two buttons each
 * described by a command, a label and a visibility flag, and a flag for a single centered button.
 * Every value is stored as a Xamarin.Forms bindable property. A caller fills the properties after
 * construction, and views bound to them update through the property-changed notifications that
 * SetValue raises.
 */
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class DeletePopupViewModel : BasePopupViewModel
    {
        /// <summary>
        /// No default is given, so this text and the secondary text start as null until a caller
        /// assigns them.
        /// </summary>
        public static readonly BindableProperty MainTextProperty = BindableProperty.Create(nameof(MainText), typeof(string), typeof(BasePageViewModel));
        public string MainText
        {
            get { return (string)GetValue(MainTextProperty); }
            set { SetValue(MainTextProperty, value); }
        }
        public static readonly BindableProperty SecondaryTextProperty = BindableProperty.Create(nameof(SecondaryText), typeof(string), typeof(BasePageViewModel));
        public string SecondaryText
        {
            get { return (string)GetValue(SecondaryTextProperty); }
            set { SetValue(SecondaryTextProperty, value); }
        }
        /// <summary>
        /// No default is given, so the first button's command stays null until a caller assigns
        /// one.
        /// </summary>
        public static readonly BindableProperty PopupButton1TapCommandProperty = BindableProperty.Create(nameof(PopupButton1TapCommand), typeof(ICommand), typeof(DeletePopupViewModel));
        public ICommand PopupButton1TapCommand
        {
            get { return (ICommand)GetValue(PopupButton1TapCommandProperty); }
            set { SetValue(PopupButton1TapCommandProperty, value); }
        }
        /// <summary>
        /// Defaults to false, so the first button stays hidden until a caller turns it on; its text
        /// and command are separate properties that must be set on their own.
        /// </summary>
        public static readonly BindableProperty PopupButton1IsVisibleProperty = BindableProperty.Create(nameof(PopupButton1IsVisible), typeof(bool), typeof(BasePageViewModel), defaultValue: false);
        public bool PopupButton1IsVisible
        {
            get { return (bool)GetValue(PopupButton1IsVisibleProperty); }
            set { SetValue(PopupButton1IsVisibleProperty, value); }
        }
        public static readonly BindableProperty PopupButton1TextProperty = BindableProperty.Create(nameof(PopupButton1Text), typeof(string), typeof(BasePageViewModel), defaultValue: null);
        public string PopupButton1Text
        {
            get { return (string)GetValue(PopupButton1TextProperty); }
            set { SetValue(PopupButton1TextProperty, value); }
        }

        /// <summary>
        /// Follows the same pattern as the first button: null until assigned.
        /// </summary>
        public static readonly BindableProperty PopupButton2TapCommandProperty = BindableProperty.Create(nameof(PopupButton2TapCommand), typeof(ICommand), typeof(DeletePopupViewModel));
        public ICommand PopupButton2TapCommand
        {
            get { return (ICommand)GetValue(PopupButton2TapCommandProperty); }
            set { SetValue(PopupButton2TapCommandProperty, value); }
        }
        /// <summary>
        /// Also false by default, so the second button is hidden unless enabled.
        /// </summary>
        public static readonly BindableProperty PopupButton2IsVisibleProperty = BindableProperty.Create(nameof(PopupButton2IsVisible), typeof(bool), typeof(BasePageViewModel), defaultValue: false);
        public bool PopupButton2IsVisible
        {
            get { return (bool)GetValue(PopupButton2IsVisibleProperty); }
            set { SetValue(PopupButton2IsVisibleProperty, value); }
        }
        public static readonly BindableProperty PopupButton2TextProperty = BindableProperty.Create(nameof(PopupButton2Text), typeof(string), typeof(BasePageViewModel), defaultValue: null);
        public string PopupButton2Text
        {
            get { return (string)GetValue(PopupButton2TextProperty); }
            set { SetValue(PopupButton2TextProperty, value); }
        }

        /// <summary>
        /// False by default, and nothing here ties it to the two button flags, so keeping the
        /// single-button and two-button layouts consistent is left to the caller.
        /// </summary>
        public static readonly BindableProperty CenterSingleBtnIsVisibleProperty = BindableProperty.Create(nameof(CenterSingleBtnIsVisible), typeof(bool), typeof(BasePageViewModel), defaultValue: false);
        public bool CenterSingleBtnIsVisible
        {
            get { return (bool)GetValue(CenterSingleBtnIsVisibleProperty); }
            set { SetValue(CenterSingleBtnIsVisibleProperty, value); }
        }

        /// <summary>
        /// Adds no setup of its own, so a new popup starts with null texts and no visible buttons.
        /// </summary>
        public DeletePopupViewModel()
        {
        }

    }
}
