using System;
using AppKit;
using Foundation;

namespace Cirrious.FluentLayouts.Mac
{
    /// <summary>
    /// One layout rule, "view.attribute relation secondItem.secondAttribute * multiplier + constant",
    /// turned into its NSLayoutConstraint on demand; the same constraint is returned every time, so
    /// what was added can be removed again.
    /// </summary>
    public class FluentLayout
    {
        private NSLayoutConstraint _constraint;

        public FluentLayout(NSView view, NSLayoutAttribute attribute, NSLayoutRelation relation, NSObject secondItem, NSLayoutAttribute secondAttribute, nfloat multiplier, nfloat constant)
        {
            View = view;
            Attribute = attribute;
            Relation = relation;
            SecondItem = secondItem;
            SecondAttribute = secondAttribute;
            Multiplier = multiplier;
            Constant = constant;
        }

        public FluentLayout(NSView view, NSLayoutAttribute attribute, NSLayoutRelation relation, nfloat constant)
            : this(view, attribute, relation, null, NSLayoutAttribute.NoAttribute, 1, constant)
        {
        }

        public NSView View { get; }
        public NSLayoutAttribute Attribute { get; }
        public NSLayoutRelation Relation { get; }
        public NSObject SecondItem { get; }
        public NSLayoutAttribute SecondAttribute { get; }
        public nfloat Multiplier { get; }

        private nfloat _constant;
        public nfloat Constant
        {
            get => _constant;
            set
            {
                _constant = value;
                if (_constraint != null)
                    _constraint.Constant = value;
            }
        }

        /// <summary>
        /// The same rule against the other view's width.
        /// </summary>
        public FluentLayout WidthOf(NSView view)
        {
            return new FluentLayout(View, Attribute, Relation, view, NSLayoutAttribute.Width, Multiplier, Constant);
        }

        /// <summary>
        /// A rule without a view has nothing to constrain.
        /// </summary>
        public bool NeedsToUpdateConstraints() => View != null;

        public NSLayoutConstraint NSLayoutConstraints()
        {
            return _constraint ??= NSLayoutConstraint.Create(View, Attribute, Relation, SecondItem, SecondAttribute, Multiplier, Constant);
        }
    }
}
