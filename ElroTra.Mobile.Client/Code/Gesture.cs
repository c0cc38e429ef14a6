/*
 * Setting TapCommand or SwipeDownCommand on a View adds, once per view, a recognizer bound to a
 * static relay command, with the view itself as the parameter. When the gesture fires, the relay
 * reads the view's current command (and, for taps, TapCommandParameter) and passes it to Run.
 * Because command and parameter are looked up only when the gesture fires, they may be set in
 * either order and replaced freely. The Get and Set pairs let XAML use these as attached
 * properties.
 */
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// Tap, long-press and swipe-down commands as attached properties. Taps and swipes go through
    /// Xamarin.Forms gesture recognizers that run the view's current command; the long-press
    /// command is only stored, for the platform to run on a long press.
    /// </summary>
    public static class Gesture
    {
        /// <summary>
        /// Only the tap and swipe-down command properties have change callbacks; the parameter and
        /// long-press properties just store values that are read when needed.
        /// </summary>
        public static readonly BindableProperty TapCommandProperty = BindableProperty.CreateAttached("TapCommand", typeof(ICommand), typeof(Gesture), null, propertyChanged: OnTapCommandChanged);
        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.CreateAttached("TapCommandParameter", typeof(object), typeof(Gesture), null);
        public static readonly BindableProperty LongPressCommandProperty = BindableProperty.CreateAttached("LongPressCommand", typeof(ICommand), typeof(Gesture), null);
        public static readonly BindableProperty LongPressCommandParameterProperty = BindableProperty.CreateAttached("LongPressCommandParameter", typeof(object), typeof(Gesture), null);
        public static readonly BindableProperty SwipeDownCommandProperty = BindableProperty.CreateAttached("SwipeDownCommand", typeof(ICommand), typeof(Gesture), null, propertyChanged: OnSwipeDownCommandChanged);

        /// <summary>
        /// The recognizers' command parameter is the view, so commands set to null and back (as
        /// the view models do while a command runs) need no new recognizer.
        /// </summary>
        private static readonly Command<View> TapRelay = new Command<View>(v => Run(GetTapCommand(v), GetTapCommandParameter(v)));
        /// <summary>
        /// Swipe-down commands always run with a null parameter, since there is no swipe parameter
        /// property.
        /// </summary>
        private static readonly Command<View> SwipeDownRelay = new Command<View>(v => Run(GetSwipeDownCommand(v), null));

        public static ICommand GetTapCommand(BindableObject view) => (ICommand)view.GetValue(TapCommandProperty);
        public static void SetTapCommand(BindableObject view, ICommand value) => view.SetValue(TapCommandProperty, value);
        public static object GetTapCommandParameter(BindableObject view) => view.GetValue(TapCommandParameterProperty);
        public static void SetTapCommandParameter(BindableObject view, object value) => view.SetValue(TapCommandParameterProperty, value);
        public static ICommand GetLongPressCommand(BindableObject view) => (ICommand)view.GetValue(LongPressCommandProperty);
        public static void SetLongPressCommand(BindableObject view, ICommand value) => view.SetValue(LongPressCommandProperty, value);
        public static object GetLongPressCommandParameter(BindableObject view) => view.GetValue(LongPressCommandParameterProperty);
        public static void SetLongPressCommandParameter(BindableObject view, object value) => view.SetValue(LongPressCommandParameterProperty, value);
        public static ICommand GetSwipeDownCommand(BindableObject view) => (ICommand)view.GetValue(SwipeDownCommandProperty);
        public static void SetSwipeDownCommand(BindableObject view, ICommand value) => view.SetValue(SwipeDownCommandProperty, value);

        /// <summary>
        /// Runs on every change, including a change to null. The Any check keeps at most one relay
        /// recognizer per view, so rebinding never stacks recognizers. A null command leaves the
        /// recognizer in place, and Run then skips it.
        /// </summary>
        private static void OnTapCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A bindable that is not a View keeps the value but gets no recognizer.
            if (bindable is View view && !view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(g => g.Command == TapRelay))
            {
                view.GestureRecognizers.Add(new TapGestureRecognizer { Command = TapRelay, CommandParameter = view });
            }
        }

        /// <summary>
        /// Same one-recognizer rule as for taps; the recognizer reacts only to downward swipes.
        /// </summary>
        private static void OnSwipeDownCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is View view && !view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Any(g => g.Command == SwipeDownRelay))
            {
                view.GestureRecognizers.Add(new SwipeGestureRecognizer { Direction = SwipeDirection.Down, Command = SwipeDownRelay, CommandParameter = view });
            }
        }

        /// <summary>
        /// A null command, or one whose CanExecute is false for the parameter, is skipped without
        /// error, for example while a view model has set its command to null.
        /// </summary>
        private static void Run(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
