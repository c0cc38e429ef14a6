/*
 * Makes an element show and then fade whenever the named property changes. The PropertyChanged
 * subscription is kept only while the behavior is attached.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// Each change of the monitored property shows the element, then fades it out.
    /// </summary>
    public class VisualElementFadeOutBehavior : Behavior<VisualElement>
    {
        public string PropertyToMonitor { get; set; }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += Element_PropertyChanged;
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.PropertyChanged -= Element_PropertyChanged;
            base.OnDetachingFrom(bindable);
        }

        private async void Element_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == PropertyToMonitor)
                {
                    var element = (VisualElement)sender;
                    // Cancelling stops a fade that is already running, so a change that arrives
                    // mid-fade brings the element back to full opacity at once.
                    ViewExtensions.CancelAnimations(element);
                    element.Opacity = 1;
                    // The element stays fully visible for 3 seconds and then fades over 1 second.
                    // It ends at opacity 0 and is not hidden.
                    await Task.Delay(3000);
                    await element.FadeTo(0, 1000);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
