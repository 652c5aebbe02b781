// Stand-in for CoreGraphics (macOS host, not available here): a point.
using System;

namespace CoreGraphics
{
	public struct CGPoint : System.IEquatable<CGPoint>
	{
		public static readonly CGPoint Empty;

		public nfloat X { get; set; }
		public nfloat Y { get; set; }

		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }
		public CGPoint(float x, float y) { X = x; Y = y; }
		public CGPoint(CGPoint point) { X = point.X; Y = point.Y; }

		public bool IsEmpty => X == 0 && Y == 0;

		public static CGPoint Add(CGPoint pt, CGSize sz) => new CGPoint(pt.X + sz.Width, pt.Y + sz.Height);
		public static CGPoint Subtract(CGPoint pt, CGSize sz) => new CGPoint(pt.X - sz.Width, pt.Y - sz.Height);
		public static CGPoint operator +(CGPoint pt, CGSize sz) => Add(pt, sz);
		public static CGPoint operator -(CGPoint pt, CGSize sz) => Subtract(pt, sz);
		public static bool operator ==(CGPoint a, CGPoint b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(CGPoint a, CGPoint b) => !(a == b);

		public bool Equals(CGPoint other) => this == other;
		public override bool Equals(object obj) => obj is CGPoint p && this == p;
		public override int GetHashCode() => System.HashCode.Combine(X, Y);
		public override string ToString() => $"{{X={X}, Y={Y}}}";
	}
}
