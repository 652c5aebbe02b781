// Stand-in for AppKit (macOS host, not available here): a tracking area keeps its rect, options and owner.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSTrackingArea : NSObject
	{
		public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo)
		{
			Rect = rect;
			Options = options;
			Owner = owner;
			UserInfo = userInfo;
		}

		public virtual CGRect Rect { get; }
		public virtual NSTrackingAreaOptions Options { get; }
		public virtual NSObject Owner { get; }
		public virtual NSDictionary UserInfo { get; }
	}
}
