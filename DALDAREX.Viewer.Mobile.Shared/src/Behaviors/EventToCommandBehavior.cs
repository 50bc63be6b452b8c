/*
 * Forms behavior that, when attached, finds the event named by EventName on the view's runtime
 * type by reflection and subscribes OnEvent to it. Detaching removes that same delegate. Each
 * firing runs the bound Command with a null parameter.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Behaviors
{
    /// <summary>
    /// Runs Command when the named event of the view fires, for views such as Picker that have no
    /// command of their own.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        /// <summary>
        /// Stored on attach so that detach removes exactly the delegate that was added.
        /// </summary>
        Delegate handler;
        EventInfo eventInfo;

        public string EventName { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            // Binds OnEvent(object, EventArgs) to the event's own handler type. This works for
            // handler types whose argument derives from EventArgs.
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)));
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            eventInfo.RemoveEventHandler(bindable, handler);
            base.OnDetachingFrom(bindable);
        }

        void OnEvent(object sender, EventArgs e)
        {
            // Nothing runs when Command is unset or CanExecute(null) is false, and the event's own
            // arguments are never passed on.
            if (Command?.CanExecute(null) == true)
            {
                Command.Execute(null);
            }
        }
    }
}
