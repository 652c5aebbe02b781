using AppKit;
using System.Collections.Generic;
using System.Linq;

namespace Cirrious.FluentLayouts.Mac
{
    public static class FluentLayoutExtensions
    {
        /// <summary>
        /// Applies to direct subviews only; nested views keep their current setting.
        /// </summary>
        public static void SubviewsDoNotTranslateAutoresizingMaskIntoConstraints(this NSView view)
        {
            foreach (var subview in view.Subviews)
            {
                subview.TranslatesAutoresizingMaskIntoConstraints = false;
            }
        }

        public static NSViewAndLayoutAttribute Width(this NSView view)
        {
            return new NSViewAndLayoutAttribute(view, NSLayoutAttribute.Width);
        }

        /// <summary>
        /// The view's vertical centre, to be placed within another view.
        /// </summary>
        public static NSViewAndLayoutAttribute CenterYWithin(this NSView view)
        {
            return new NSViewAndLayoutAttribute(view, NSLayoutAttribute.CenterY);
        }

        /// <summary>
        /// The view's height equals its superview's, so it never reaches out of it.
        /// </summary>
        public static FluentLayout HeightWithin(this NSView view)
        {
            return new FluentLayout(view, NSLayoutAttribute.Height, NSLayoutRelation.Equal, view.Superview, NSLayoutAttribute.Height, 1, 0);
        }

        public static void AddConstraints(this NSView view, params FluentLayout[] fluentLayouts)
        {
            // AsEnumerable binds this to the IEnumerable overload; passing the array as is would
            // call this method again.
            view.AddConstraints(fluentLayouts.AsEnumerable());
        }

        /// <summary>
        /// Layouts for which NeedsToUpdateConstraints is false are skipped and never added.
        /// </summary>
        public static void AddConstraints(this NSView view, System.Collections.Generic.IEnumerable<FluentLayout> fluentLayouts)
        {
            // check for those constraints which need updates in the original library
            view.AddConstraints(fluentLayouts.Where(x => x.NeedsToUpdateConstraints())
                         .Select(x => x.NSLayoutConstraints()).ToArray());
        }

        public static void RemoveConstraints(this NSView view, params FluentLayout[] fluentLayouts)
        {
            view.RemoveConstraints(fluentLayouts.AsEnumerable());
        }

        public static void RemoveConstraints(this NSView view, System.Collections.Generic.IEnumerable<FluentLayout> fluentLayouts)
        {
            // check for those constraints which need updates in the original library
            foreach (var fronstraint in fluentLayouts.Where(x => x.NeedsToUpdateConstraints())
                                                     .Select(x => x.NSLayoutConstraints()))
            {
                // Removal uses the same filter as adding, so skipped layouts are not removed
                // either.
                view.RemoveConstraint(fronstraint);
            }
        }
    }
}
