// Stand-in for AppKit (macOS host, not available here): a width or height anchor; constant and multiplier constraints.
using System;
namespace AppKit
{
	public class NSLayoutDimension : NSLayoutAnchor<NSLayoutDimension>
	{
		internal NSLayoutDimension(NSView item, NSLayoutAttribute attribute) : base(item, attribute) { }

		public virtual NSLayoutConstraint ConstraintEqualToConstant(nfloat c) => NSLayoutConstraint.Create(Item, Attribute, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, c);
		public virtual NSLayoutConstraint ConstraintLessThanOrEqualToConstant(nfloat c) => NSLayoutConstraint.Create(Item, Attribute, NSLayoutRelation.LessThanOrEqual, null, NSLayoutAttribute.NoAttribute, 1, c);
		public virtual NSLayoutConstraint ConstraintEqualToAnchor(NSLayoutDimension anchor, nfloat multiplier, nfloat constant)
			=> NSLayoutConstraint.Create(Item, Attribute, NSLayoutRelation.Equal, anchor?.Item, anchor?.Attribute ?? NSLayoutAttribute.NoAttribute, multiplier, constant);
		public NSLayoutConstraint ConstraintEqualTo(nfloat c) => ConstraintEqualToConstant(c);
	}
}
