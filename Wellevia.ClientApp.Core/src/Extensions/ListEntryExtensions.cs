/*
 * Sets row flags on a sequence of list entries so a view can style its first and last rows, and
 * adds a ForEach for any sequence.
 */
using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Extensions
{
    public static class ListEntryExtensions
    {
        public static void MarkFirst<T>(this IEnumerable<T> list) where T : IListEntry
        {
            int i = 0;
            IListEntry previous = null;
            // Example with entries A, B, C: A gets IsFirst, B loses IsFirst, C clears B's
            // IsLastRow, and C gets IsLastRow after the loop. A lone entry never gets IsLastRow.
            foreach (var item in list)
            {
                if (i == 0)
                {
                    item.IsFirst = true;
                    item.IsLastRow = false;
                    i++;
                    continue;
                }

                item.IsFirst = false;
                if (previous != null)
                {
                    previous.IsLastRow = false;
                }
                previous = item;
                i++;
            }
            
            // Last entry added
            if (previous != null)
                previous.IsLastRow = true;
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }
    }
}
