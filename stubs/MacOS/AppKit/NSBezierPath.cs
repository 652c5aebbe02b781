// Stand-in for AppKit (macOS host, not available here): a path that records its bounds; filling and stroking draw nothing.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSBezierPath : NSObject
	{
		private CGRect? _bounds;

		public NSBezierPath() { }

		public static NSBezierPath FromRect(CGRect rect) { var path = new NSBezierPath(); path.AppendPathWithRect(rect); return path; }
		public static NSBezierPath FromOvalInRect(CGRect rect) { var path = new NSBezierPath(); path.AppendPathWithOvalInRect(rect); return path; }
		/// <summary>
		/// The radii are ignored, so the path is the plain rectangle; AppKit rounds the corners,
		/// though its bounds stay the same.
		/// </summary>
		public static NSBezierPath FromRoundedRect(CGRect rect, nfloat xRadius, nfloat yRadius) => FromRect(rect);
		public static void FillRect(CGRect rect) { }

		public virtual nfloat LineWidth { get; set; } = 1;
		public virtual bool IsEmpty => _bounds == null;
		public virtual CGRect Bounds => _bounds ?? new CGRect(0, 0, 0, 0);
		/// <summary>The path as a Core Graphics path (its bounding rectangle here).</summary>
		public CGPath CGPath => CoreGraphics.CGPath.FromRect(Bounds);
		public CGPoint CurrentPoint { get; private set; }

		private void Include(CGPoint point)
		{
			var b = _bounds ?? new CGRect(point.X, point.Y, 0, 0);
			var minX = Math.Min((double)b.X, (double)point.X);
			var minY = Math.Min((double)b.Y, (double)point.Y);
			var maxX = Math.Max((double)(b.X + b.Width), (double)point.X);
			var maxY = Math.Max((double)(b.Y + b.Height), (double)point.Y);
			_bounds = new CGRect(minX, minY, maxX - minX, maxY - minY);
			CurrentPoint = point;
		}

		public virtual void MoveTo(CGPoint point) { Include(point); }
		/// <summary>
		/// With no current point this only extends the bounds here, while AppKit raises an
		/// exception.
		/// </summary>
		public virtual void LineTo(CGPoint point) { Include(point); }
		public virtual void AppendPathWithRect(CGRect rect)
		{
			Include(rect.Location);
			Include(new CGPoint(rect.X + rect.Width, rect.Y + rect.Height));
		}
		public virtual void AppendPathWithOvalInRect(CGRect rect) { AppendPathWithRect(rect); }
		public virtual void ClosePath() { }
		public virtual void Fill() { }
		public virtual void Stroke() { }
	}
}
