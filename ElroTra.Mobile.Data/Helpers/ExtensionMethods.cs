/*
 * Extension helpers that hash strings to GUIDs, format dates, unwrap exceptions, cut strings,
 * deep-copy objects through JSON, and edit ObservableCollection contents in place. The Reorder
 * family sorts a snapshot with LINQ and then moves items one at a time. Bound views therefore
 * receive Move notifications rather than a reset, and the collection instance stays the same.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;

namespace ElroTra.Mobile.Data.Helpers
{
    public static class ExtensionMethods
    {
        public static Guid ConvertToGuid(this string input)
        {
            using (var md5Hasher = MD5.Create())
            {
                // MD5 yields 16 bytes, exactly what the Guid constructor needs. Equal input gives
                // an equal GUID as long as Encoding.Default stays the same, and null input throws.
                var hashed = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));
                return new Guid(hashed);
            }
        }

        public static string ConvertToModifiedSinceUrlParameter(this DateTime date)
        {
            // One day is subtracted before formatting, so the parameter names the calendar day
            // before date and the time of day is dropped.
            return date.AddDays(-1).ToString("yyyy-MM-dd");
        }

        public static string GetUserMessage(this Exception error)
        {
            var lastError = error;
            // Follows InnerException down to the deepest exception and returns its message; error
            // itself must not be null.
            while (lastError.InnerException != null)
            {
                lastError = lastError.InnerException;
            }

            return lastError.Message;
        }

        public static int RemoveAll<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // Matches are copied to a list first because removing from coll while enumerating it
            // would throw InvalidOperationException.
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }

            return itemsToRemove.Count;
        }

        public static int RemoveAll<T>(this ObservableCollection<T> coll, IList<T> itemsToRemove)
        {
            foreach (var itemToRemove in itemsToRemove)
            {
                // Remove drops only the first equal item for each entry. The returned count is the
                // length of the list, whether or not each item was found.
                coll.Remove(itemToRemove);
            }

            return itemsToRemove.Count;
        }

        public static string TrySubstring(this string input, int length, bool addEllipsis)
        {
            if (input.Length <= length)
            {
                return input;
            }

            // Cuts without an ellipsis when asked to, or when length is under 3 and "..." would
            // not fit. For example, "abcdefgh" with length 6 and an ellipsis gives "abc...", six
            // characters in all.
            if (addEllipsis == false || length < 3)
            {
                return input.Substring(0, length);
            }

            return input.Substring(0, length - 3) + "...";
        }

        public static void AddRange<T>(this ObservableCollection<T> input, IList<T> range)
        {
            foreach (var item in range)
            {
                input.Add(item);
            }
        }

        public static T Clone<T>(this T source)
        {
            if (ReferenceEquals(source, null))
            {
                return default;
            }

            // Replace makes deserialization overwrite collections and objects built by
            // constructors rather than append to them.
            var deserializeSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            // The copy is deep because it goes through JSON, so only members that Json.NET
            // serializes are carried over.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), deserializeSettings);
        }
        public static void RemoveRange<T>(this ObservableCollection<T> input, IList<T> range)
        {
            foreach (var item in range)
            {
                input.Remove(item);
            }
        }

        public static void Reorder<T>(this ObservableCollection<T> input, Expression<Func<T, string>> orderBy)
        {
            // The sorted list is built before any Move, so later moves do not disturb it. For
            // example, [c, a, b] sorts to [a, b, c]. Step i=0 moves a from 1 to 0, giving [a, c,
            // b]; i=1 moves b from 2 to 1, giving [a, b, c]; i=2 leaves c in place.
            var sortedItems = input.ToList().AsQueryable().OrderBy(orderBy).ToList();

            for (int i = 0; i < sortedItems.Count(); i++)
            {
                input.Move(input.IndexOf(sortedItems[i]), i);
            }
        }

        public static void Reorder<T>(this ObservableCollection<T> input, Expression<Func<T, int>> orderBy)
        {
            // ToList runs the query to completion before the loop, so moving items does not
            // re-sort it.
            var sortedItems = input.AsQueryable().OrderBy(orderBy).ToList();

            for (int i = 0; i < sortedItems.Count(); i++)
            {
                input.Move(input.IndexOf(sortedItems[i]), i);
            }
        }

        public static void Reorder<T>(this ObservableCollection<T> input, Expression<Func<T, DateTime>> orderBy)
        {
            var sortedItems = input.AsQueryable().OrderBy(orderBy).ToList();

            for (int i = 0; i < sortedItems.Count(); i++)
            {
                input.Move(input.IndexOf(sortedItems[i]), i);
            }
        }

        public static void ReorderDescending<T>(this ObservableCollection<T> input, Expression<Func<T, string>> orderByDescending)
        {
            var sortedItems = input.AsQueryable().OrderByDescending(orderByDescending).ToList();
            for (int i = 0; i < sortedItems.Count(); i++)
            {
                input.Move(input.IndexOf(sortedItems[i]), i);
            }
        }

        public static void ReorderDescending<T>(this ObservableCollection<T> input, Expression<Func<T, int>> orderByDescending)
        {
            var sortedItems = input.AsQueryable().OrderByDescending(orderByDescending).ToList();
            for (int i = 0; i < sortedItems.Count(); i++)
            {
                input.Move(input.IndexOf(sortedItems[i]), i);
            }
        }

        public static void ReorderDescending<T>(this ObservableCollection<T> input, Expression<Func<T, DateTime>> orderByDescending)
        {
            var sortedItems = input.AsQueryable().OrderByDescending(orderByDescending).ToList();
            for (int i = 0; i < sortedItems.Count(); i++)
            {
                input.Move(input.IndexOf(sortedItems[i]), i);
            }
        }

        public static void ReorderDescendingThenByThenByDescending<T>(this ObservableCollection<T> input,
            Expression<Func<T, DateTime>> orderByDescending, 
            Expression<Func<T, string>> thenBy, 
            Expression<Func<T, DateTime>> thenByDescending)
        {
            // Sorts by the first date descending, breaks ties by the string ascending, and breaks
            // any remaining ties by the second date descending.
            var sortedItems = input.AsQueryable().OrderByDescending(orderByDescending).ThenBy(thenBy).ThenByDescending(thenByDescending).ToList();
            for (int i = 0; i < sortedItems.Count(); i++)
            {
                input.Move(input.IndexOf(sortedItems[i]), i);
            }
        }

        public static void Move<T>(this List<T> input, int oldIndex, int newIndex)
        {
            // newIndex counts positions after the item is removed, so moving index 0 to 2 in [a,
            // b, c, d] gives [b, c, a, d].
            var tmp = input[oldIndex];
            input.RemoveAt(oldIndex);
            input.Insert(newIndex, tmp);
        }
    }
}
