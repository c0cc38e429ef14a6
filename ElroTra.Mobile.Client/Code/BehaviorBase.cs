/*
 * A generic Xamarin.Forms behavior base that remembers the element it is attached to and keeps the
 * behavior's own BindingContext matched to that element's. Attaching copies a non-null context and
 * subscribes to the element's BindingContextChanged event. The event handler forwards to the
 * OnBindingContextChanged override, which re-reads AssociatedObject.BindingContext. Detaching
 * unsubscribes and clears AssociatedObject, and each step logs exceptions through Logger instead
 * of letting them escape.
 */
using System;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            try
            {
                base.OnAttachedTo(bindable);
                AssociatedObject = bindable;

                // A null context is not copied, so the behavior keeps whatever context it already
                // had until the element raises BindingContextChanged.
                if (bindable.BindingContext != null)
                    BindingContext = bindable.BindingContext;

                bindable.BindingContextChanged += OnBindingContextChanged;
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }

        protected override void OnDetachingFrom(T bindable)
        {
            try
            {
                base.OnDetachingFrom(bindable);
                // The handler is removed before AssociatedObject is cleared; a later context
                // change on the element would otherwise reach OnBindingContextChanged and
                // dereference a null AssociatedObject.
                bindable.BindingContextChanged -= OnBindingContextChanged;
                AssociatedObject = null;
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                OnBindingContextChanged();
            }
            catch (Exception e2)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                System.Reflection.MethodBase.GetCurrentMethod().Name, e2);
            }
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();
                // If AssociatedObject is null here, the NullReferenceException is caught and
                // logged, and the context is left unchanged.
                BindingContext = AssociatedObject.BindingContext;
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }
    }
}
