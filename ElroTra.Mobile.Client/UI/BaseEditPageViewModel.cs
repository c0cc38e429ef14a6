/*
 * Base for edit-page view models that hold a bindable Item and a working TemporaryItem, refilling
 * TemporaryItem from Item.Clone() whenever a PropertyChanged event names Item. The constructor
 * subscribes to the view model's own PropertyChanged event, and Dispose removes that subscription.
 */
using System;
using ElroTra.Mobile.Data.Helpers;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public abstract class BaseEditPageViewModel<T> : BasePageViewModel, IDisposable
    {
        public static readonly BindableProperty ItemProperty = BindableProperty.Create(nameof(Item), typeof(T), typeof(BaseEditPageViewModel<T>), default(T), BindingMode.OneWay);

        public T Item
        {
            get
            {
                return (T)GetValue(ItemProperty);
            }

            set
            {
                SetValue(ItemProperty, value);
            }
        }

        public static readonly BindableProperty TemporaryItemProperty = BindableProperty.Create(nameof(TemporaryItem), typeof(T), typeof(BaseEditPageViewModel<T>), default(T), BindingMode.OneWay);

        public T TemporaryItem
        {
            get
            {
                return (T)GetValue(TemporaryItemProperty);
            }

            set
            {
                SetValue(TemporaryItemProperty, value);
            }
        }

        public BaseEditPageViewModel() : base()
        {
            // Listening to its own event catches every Item assignment, whether from code or from
            // a binding, and routes it to ItemChanged.
            PropertyChanged += BaseEditViewModel_PropertyChanged;
        }

        void BaseEditViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Item))
            {
                ItemChanged();
            }
        }
        
        /// <summary>
        /// Overrides that skip the base call leave TemporaryItem as it was before Item changed.
        /// </summary>
        protected virtual void ItemChanged()
        {
            TemporaryItem = Item.Clone();
        }

        public void Dispose()
        {
            // Removes the handler added in the constructor, so later Item changes no longer
            // refresh TemporaryItem.
            PropertyChanged -= BaseEditViewModel_PropertyChanged;
        }
    }
}
