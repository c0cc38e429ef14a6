/*
 * Turns any sequence into an ObservableCollection with its items in order, so a bound list sees
 * later changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElroTra.Mobile.Client
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }
    }
}
