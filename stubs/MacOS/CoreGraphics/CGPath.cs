// Stand-in for CoreGraphics (macOS host, not available here): CGPath, a path that records its points and bounding box.
using System;
using System.Collections.Generic;

namespace CoreGraphics
{
	public class CGPath : IDisposable
	{
		private readonly List<CGPoint> _points = new List<CGPoint>();

		public CGPath() { }

		public static CGPath EllipseFromRect(CGRect rect)
		{
			var path = new CGPath();
			path.AddEllipseInRect(rect);
			return path;
		}

		public static CGPath FromRect(CGRect rect)
		{
			var path = new CGPath();
			path.AddRect(rect);
			return path;
		}

		public bool IsEmpty => _points.Count == 0;
		public CGPoint CurrentPoint => _points.Count == 0 ? CGPoint.Empty : _points[_points.Count - 1];

		public void MoveToPoint(nfloat x, nfloat y) => _points.Add(new CGPoint(x, y));
		public void MoveToPoint(CGPoint point) => _points.Add(point);
		public void AddLineToPoint(nfloat x, nfloat y) => _points.Add(new CGPoint(x, y));
		public void AddLineToPoint(CGPoint point) => _points.Add(point);
		public void AddArcToPoint(nfloat x1, nfloat y1, nfloat x2, nfloat y2, nfloat radius)
		{
			_points.Add(new CGPoint(x1, y1));
			_points.Add(new CGPoint(x2, y2));
		}
		/// <summary>
		/// A rectangle keeps just two opposite corners and AddEllipseInRect reuses it, so an
		/// ellipse has no curve, unlike Core Graphics.
		/// </summary>
		public void AddRect(CGRect rect)
		{
			_points.Add(new CGPoint(rect.X, rect.Y));
			_points.Add(new CGPoint(rect.X + rect.Width, rect.Y + rect.Height));
		}
		public void AddEllipseInRect(CGRect rect) => AddRect(rect);
		public void CloseSubpath() { if (_points.Count > 0) _points.Add(_points[0]); }

		public void Dispose() { }
	}
}
