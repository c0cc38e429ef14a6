/*
 * Animates a label when a numeric property of its binding context increases. On each binding
 * context change, the PropertyChanged subscription moves to the new item and that item's value is
 * recorded as the baseline. When the property rises, the label is tinted and its FormattedText
 * counts from the old value to the new one in ten steps. FormattedText is then cleared, so the
 * Text binding shows again.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// When the named number property of the row's item grows, the label is highlighted and counts
    /// up from the old value to the new one. The steps are shown through FormattedText, so the
    /// label's Text binding stays in place.
    /// </summary>
    public class LabelHighlightAndStepOnChangeBehavior : Behavior<Label>
    {
        private Label _label;
        private INotifyPropertyChanged _item;
        private double? _lastValue;

        public string Property { get; set; }

        protected override void OnAttachedTo(Label bindable)
        {
            base.OnAttachedTo(bindable);
            _label = bindable;
            bindable.BindingContextChanged += Label_BindingContextChanged;
            // Called once here so that a binding context set before attaching is subscribed and
            // its baseline is read.
            Label_BindingContextChanged(bindable, EventArgs.Empty);
        }

        protected override void OnDetachingFrom(Label bindable)
        {
            bindable.BindingContextChanged -= Label_BindingContextChanged;
            if (_item != null)
            {
                _item.PropertyChanged -= Item_PropertyChanged;
            }
            _item = null;
            _label = null;
            base.OnDetachingFrom(bindable);
        }

        private void Label_BindingContextChanged(object sender, EventArgs e)
        {
            if (_item != null)
            {
                _item.PropertyChanged -= Item_PropertyChanged;
            }
            _item = _label.BindingContext as INotifyPropertyChanged;
            // Reading the baseline here stops a new row's first change from counting up from the
            // previous item's value.
            _lastValue = ReadValue();
            if (_item != null)
            {
                _item.PropertyChanged += Item_PropertyChanged;
            }
        }

        private double? ReadValue()
        {
            var value = _item?.GetType().GetProperty(Property)?.GetValue(_item);
            return value == null ? null : Convert.ToDouble(value);
        }

        private async void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The sender check drops late events from an item that has already been swapped
                // out.
                if (e.PropertyName != Property || sender != _item)
                {
                    return;
                }

                var start = _lastValue;
                var end = ReadValue();
                // The baseline moves on every change, decreases included, so a drop followed by a
                // rise animates only the rise.
                _lastValue = end;
                if (start == null || end == null || end <= start)
                {
                    return;
                }

                var label = _label;
                var background = label.BackgroundColor;
                label.BackgroundColor = Color.FromHex("#FFF59D");
                for (int step = 1; step <= 10; step++)
                {
                    // For example, 100 to 200 shows 110, 120 and so on up to 200, one step every
                    // 50 ms, for about half a second in all.
                    label.FormattedText = (start.Value + (end.Value - start.Value) * step / 10).ToString("N0");
                    await Task.Delay(50);
                }
                label.FormattedText = null;
                label.BackgroundColor = background;
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
