// Stand-in for AppKit (macOS host, not available here): a layout anchor of a view; the Constraint* methods make (inactive) NSLayoutConstraints.
using System;
using Foundation;

namespace AppKit
{
	public class NSLayoutAnchor<AnchorType> : NSObject where AnchorType : NSObject
	{
		internal NSLayoutAnchor(NSView item, NSLayoutAttribute attribute)
		{
			Item = item;
			Attribute = attribute;
		}

		internal NSView Item { get; }
		internal NSLayoutAttribute Attribute { get; }

		private NSLayoutConstraint Make(NSLayoutRelation relation, NSLayoutAnchor<AnchorType> anchor, nfloat constant)
			=> NSLayoutConstraint.Create(Item, Attribute, relation, anchor?.Item, anchor?.Attribute ?? NSLayoutAttribute.NoAttribute, 1, constant);

		public virtual NSLayoutConstraint ConstraintEqualToAnchor(NSLayoutAnchor<AnchorType> anchor) => Make(NSLayoutRelation.Equal, anchor, 0);
		public virtual NSLayoutConstraint ConstraintEqualToAnchor(NSLayoutAnchor<AnchorType> anchor, nfloat constant) => Make(NSLayoutRelation.Equal, anchor, constant);
		public NSLayoutConstraint ConstraintEqualTo(NSLayoutAnchor<AnchorType> anchor) => ConstraintEqualToAnchor(anchor);
		public NSLayoutConstraint ConstraintEqualTo(NSLayoutAnchor<AnchorType> anchor, nfloat constant) => ConstraintEqualToAnchor(anchor, constant);
	}
}
