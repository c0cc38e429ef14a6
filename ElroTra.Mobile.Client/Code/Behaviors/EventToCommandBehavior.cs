/*
 * Wires any event of a view, chosen by name when the behavior attaches, to a bindable command.
 * OnAttachedTo finds the event by reflection, builds a delegate of that event's own handler type
 * pointing at OnEvent, and subscribes it. OnEvent hands the event args to the command.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// Runs Command with the event args each time the named event of the element fires.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private EventInfo _eventInfo;
        private Delegate _handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            try
            {
                // EventName is read only here, so changing it after attaching has no effect. An
                // unknown name gives a null event, the next line then throws, and the catch only
                // logs.
                _eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
                _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_eventInfo.EventHandlerType, this);
                _eventInfo.AddEventHandler(bindable, _handler);
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // The null check covers an attach that failed. The stored delegate is kept because
            // removal needs the same instance that was added.
            _eventInfo?.RemoveEventHandler(bindable, _handler);
            base.OnDetachingFrom(bindable);
        }

        private void OnEvent(object sender, EventArgs e)
        {
            if (Command != null && Command.CanExecute(e))
            {
                Command.Execute(e);
            }
        }
    }
}
