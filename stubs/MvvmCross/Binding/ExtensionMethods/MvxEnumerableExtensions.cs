// Stand-in for MvvmCross (not served): helpers over untyped sequences (items sources).
using System.Collections;

namespace MvvmCross.Binding.ExtensionMethods
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable items)
        {
            if (items == null)
                return 0;
            if (items is ICollection collection)
                return collection.Count;
            var count = 0;
            foreach (var _ in items)
                count++;
            return count;
        }

        public static object ElementAt(this IEnumerable items, int position)
        {
            if (items is IList list)
                return list[position];
            var index = 0;
            foreach (var item in items)
            {
                if (index++ == position)
                    return item;
            }
            return null;
        }
    }
}
