/*
 * Copies any sequence into a new ObservableCollection and keeps the item order; a null sequence
 * gives null, not an empty collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BelvaRo.Extensions
{
    public static class CollectionExtension
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumerableList)
        {
            if (enumerableList == null) return null;
            var collection = new ObservableCollection<T>();
            foreach (var item in enumerableList)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
