// Stand-in for AppKit (macOS host, not available here): a layout constraint keeps its items, attributes, constant and activity; no layout is solved.
using System;
using Foundation;

namespace AppKit
{
	public class NSLayoutConstraint : NSObject
	{
		private bool _active;

		public NSLayoutConstraint() { }
		public NSLayoutConstraint(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSLayoutConstraint(NSCoder coder) : this() { }

		public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant)
			=> new NSLayoutConstraint {
				FirstItem = view1, FirstAttribute = attribute1, Relation = relation, SecondItem = view2, SecondAttribute = attribute2,
				Multiplier = multiplier, Constant = constant
			};

		public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, nfloat multiplier, nfloat constant)
			=> Create(view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);

		public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation)
			=> Create(view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, 1, 0);

		public static void ActivateConstraints(NSLayoutConstraint[] constraints) { foreach (var constraint in constraints) constraint.Active = true; }

		public virtual NSObject FirstItem { get; private set; }
		public virtual NSLayoutAttribute FirstAttribute { get; private set; }
		public virtual NSLayoutRelation Relation { get; private set; }
		public virtual NSObject SecondItem { get; private set; }
		public virtual NSLayoutAttribute SecondAttribute { get; private set; }
		public virtual nfloat Multiplier { get; private set; } = 1;
		public virtual nfloat Constant { get; set; }
		public virtual string Identifier { get; set; }

		/// <summary>Activating adds the constraint to the closest common ancestor of its views (the first view when alone), as AppKit does.</summary>
		public virtual bool Active {
			get => _active;
			set {
				if (_active == value)
					return;
				_active = value;
				var owner = CommonAncestor(FirstItem as NSView, SecondItem as NSView);
				if (owner == null)
					return;
				if (value)
					owner.AddConstraint(this);
				else
					owner.RemoveConstraint(this);
			}
		}

		private static NSView CommonAncestor(NSView first, NSView second)
		{
			if (first == null || second == null)
				return first ?? second;
			for (var view = first; view != null; view = view.Superview)
				if (second.IsDescendantOf(view))
					return view;
			// Views with no common ancestor give the first view here, while AppKit throws when
			// such a constraint is activated.
			return first;
		}
	}
}
