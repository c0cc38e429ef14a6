/*
 * Moves an AbsoluteLayout child to its layout bounds in an animation whenever the named property
 * changes. The PropertyChanged subscription lasts from attach to detach.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// When the monitored proportional AbsoluteLayout bounds change, the element moves to them in
    /// an animation instead of jumping.
    /// </summary>
    public class VisualElementAnimateLayoutBehavior : Behavior<VisualElement>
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
                // Only elements whose parent is a VisualElement are moved, because the parent's
                // size turns the proportions into pixels.
                if (e.PropertyName == PropertyToMonitor && sender is VisualElement element && element.Parent is VisualElement parent)
                {
                    var bounds = AbsoluteLayout.GetLayoutBounds(element);
                    // For example, bounds (0, 0, 0.4, 1) in a 300 by 50 parent become (0, 0, 120,
                    // 50), reached in 500 ms with a cubic ease-out. The bounds are treated as
                    // proportional whatever the element's layout flags say.
                    await element.LayoutTo(new Rectangle(bounds.X * parent.Width, bounds.Y * parent.Height, bounds.Width * parent.Width, bounds.Height * parent.Height), 500, Easing.CubicOut);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
