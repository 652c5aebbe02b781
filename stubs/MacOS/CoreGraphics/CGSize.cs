// Stand-in for CoreGraphics (macOS host, not available here): a width and height.
using System;

namespace CoreGraphics
{
	public struct CGSize : System.IEquatable<CGSize>
	{
		public static readonly CGSize Empty;

		public nfloat Width { get; set; }
		public nfloat Height { get; set; }

		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
		public CGSize(float width, float height) { Width = width; Height = height; }
		public CGSize(CGSize size) { Width = size.Width; Height = size.Height; }

		public bool IsEmpty => Width == 0 && Height == 0;

		public CGPoint ToPoint() => new CGPoint(Width, Height);

		public static CGSize operator +(CGSize a, CGSize b) => new CGSize(a.Width + b.Width, a.Height + b.Height);
		public static CGSize operator -(CGSize a, CGSize b) => new CGSize(a.Width - b.Width, a.Height - b.Height);
		public static bool operator ==(CGSize a, CGSize b) => a.Width == b.Width && a.Height == b.Height;
		public static bool operator !=(CGSize a, CGSize b) => !(a == b);
		public static explicit operator CGPoint(CGSize size) => new CGPoint(size.Width, size.Height);

		public bool Equals(CGSize other) => this == other;
		public override bool Equals(object obj) => obj is CGSize s && this == s;
		public override int GetHashCode() => System.HashCode.Combine(Width, Height);
		public override string ToString() => $"{{Width={Width}, Height={Height}}}";
	}
}
