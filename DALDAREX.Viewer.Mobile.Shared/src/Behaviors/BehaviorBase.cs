/*
 * Gives a Xamarin.Forms behavior a typed handle on the element it is attached to, and keeps the
 * behavior's BindingContext equal to that element's so bindings on the behavior reach the same
 * view model. Attaching stores the element and subscribes to its context changes; detaching undoes
 * both.
 */
using System;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;

            // A null context is skipped here; a later assignment arrives through the event.
            if (bindable.BindingContext != null) {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        void OnBindingContextChanged(object sender, EventArgs e) =>
            OnBindingContextChanged();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
