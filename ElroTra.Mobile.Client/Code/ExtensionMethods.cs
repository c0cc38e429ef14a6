/*
 * Creates a ListView's ObservableCollection items source on first use and returns it; an items
 * source of another type makes the cast throw.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    public static class ExtensionMethods
    {
        public static ObservableCollection<T> ObservableItemsSource<T>(this ListView input)
        {
            if (input.ItemsSource == null)
                input.ItemsSource = new ObservableCollection<T>();

            return (ObservableCollection<T>)input.ItemsSource;
        }
    }
}
