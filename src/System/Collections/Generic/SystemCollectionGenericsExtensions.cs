/*
 * Returns the list element at index, or the type's default when the list is null or the index is
 * at or past Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic
{
    public static class SystemCollectionGenericsExtensions
    {
        public static TItem GetOrDefault<TItem>(this IList<TItem> list, int index)
        {
            if (list == null || index >= list.Count)
            {
                return default;
            }

            return list[index];
        }
    }
}
