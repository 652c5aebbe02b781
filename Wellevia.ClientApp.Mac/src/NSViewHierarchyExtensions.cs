using System.Collections.Generic;
using System.Linq;
using AppKit;

namespace Wellevia.ClientApp.Mac
{
    /// <summary>
    /// Finds views of a given type above or below a view in its hierarchy.
    /// </summary>
    public static class NSViewHierarchyExtensions
    {
        /// <summary>
        /// Every view below the given one (children first, then their children) that is a T.
        /// </summary>
        public static IEnumerable<T> SubviewsOfType<T>(this NSView view) where T : NSView
        {
            var pending = new Queue<NSView>(view.Subviews);
            while (pending.Count > 0)
            {
                var subview = pending.Dequeue();
                if (subview is T match)
                    yield return match;
                foreach (var child in subview.Subviews)
                    pending.Enqueue(child);
            }
        }

        /// <summary>
        /// The view itself when it is a T, else the nearest T below it; null when there is none.
        /// </summary>
        public static T ViewWithType<T>(this NSView view) where T : NSView
        {
            return view as T ?? view.SubviewsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The nearest view above the given one that is a T; null when there is none.
        /// </summary>
        public static T SuperviewOfType<T>(this NSView view) where T : NSView
        {
            for (var superview = view.Superview; superview != null; superview = superview.Superview)
            {
                if (superview is T match)
                    return match;
            }
            return null;
        }
    }
}
