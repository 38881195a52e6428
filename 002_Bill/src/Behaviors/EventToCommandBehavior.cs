/*
 * Binds to a view's event by reflection. OnAttachedTo finds the event named EventName on the
 * view's runtime type, builds a delegate of that event's handler type pointing at OnEvent, and
 * subscribes it. OnDetachingFrom removes that same delegate. EventName must name an existing event
 * at attach time, or attaching throws.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Bill.Behaviors
{
    /// <summary>
    /// Runs Command when the view raises the event named EventName, with CommandParameter, or the
    /// event's arguments when no parameter is set.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        EventInfo _event;
        Delegate _handler;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _event = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"No event {EventName} on {bindable.GetType().Name}");
            // OnEvent takes (object, object), which lets it bind to handler types whose arguments
            // are reference types.
            _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // The stored _handler is removed because it is the instance that was added; if
            // attaching failed, _event is null and nothing is removed.
            _event?.RemoveEventHandler(bindable, _handler);
            base.OnDetachingFrom(bindable);
        }

        void OnEvent(object sender, object eventArgs)
        {
            var parameter = CommandParameter ?? eventArgs;
            // CanExecute is asked with the same parameter first. A null Command or a false answer
            // drops the event.
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }
}
