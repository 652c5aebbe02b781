// Stand-in for CoreGraphics (macOS host, not available here): a rectangle (origin at bottom-left, as on the host).
using System;

namespace CoreGraphics
{
	public struct CGRect : IEquatable<CGRect>
	{
		public static readonly CGRect Empty;
		public static readonly CGRect Null = new CGRect(nfloat.PositiveInfinity, nfloat.PositiveInfinity, 0, 0);

		public CGPoint Location { get; set; }
		public CGSize Size { get; set; }

		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
		{
			Location = new CGPoint(x, y);
			Size = new CGSize(width, height);
		}

		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(float x, float y, float width, float height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(int x, int y, int width, int height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }

		public nfloat X { get => Location.X; set => Location = new CGPoint(value, Location.Y); }
		public nfloat Y { get => Location.Y; set => Location = new CGPoint(Location.X, value); }
		public nfloat Width { get => Size.Width; set => Size = new CGSize(value, Size.Height); }
		public nfloat Height { get => Size.Height; set => Size = new CGSize(Size.Width, value); }

		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;
		public nfloat MinX => Width < 0 ? X + Width : X;
		public nfloat MinY => Height < 0 ? Y + Height : Y;
		public nfloat MaxX => Width < 0 ? X : X + Width;
		public nfloat MaxY => Height < 0 ? Y : Y + Height;
		public nfloat MidX => X + Width / 2;
		public nfloat MidY => Y + Height / 2;

		public nfloat GetMinX() => MinX;
		public nfloat GetMinY() => MinY;
		public nfloat GetMaxX() => MaxX;
		public nfloat GetMaxY() => MaxY;
		public nfloat GetMidX() => MidX;
		public nfloat GetMidY() => MidY;

		public bool IsEmpty => Width <= 0 || Height <= 0;

		public bool Contains(CGPoint pt) => pt.X >= MinX && pt.X < MaxX && pt.Y >= MinY && pt.Y < MaxY;
		public bool Contains(nfloat x, nfloat y) => Contains(new CGPoint(x, y));
		public bool Contains(CGRect r) => r.MinX >= MinX && r.MaxX <= MaxX && r.MinY >= MinY && r.MaxY <= MaxY;

		public bool IntersectsWith(CGRect r) => r.MinX < MaxX && MinX < r.MaxX && r.MinY < MaxY && MinY < r.MaxY;

		public static CGRect Intersect(CGRect a, CGRect b)
		{
			if (!a.IntersectsWith(b))
				return Empty;
			var x = Max(a.MinX, b.MinX);
			var y = Max(a.MinY, b.MinY);
			return new CGRect(x, y, Min(a.MaxX, b.MaxX) - x, Min(a.MaxY, b.MaxY) - y);
		}

		public void Intersect(CGRect r) => this = Intersect(this, r);

		public static CGRect Union(CGRect a, CGRect b)
		{
			var x = Min(a.MinX, b.MinX);
			var y = Min(a.MinY, b.MinY);
			return new CGRect(x, y, Max(a.MaxX, b.MaxX) - x, Max(a.MaxY, b.MaxY) - y);
		}

		public static CGRect Inflate(CGRect r, nfloat x, nfloat y) => new CGRect(r.X - x, r.Y - y, r.Width + 2 * x, r.Height + 2 * y);
		public void Inflate(nfloat x, nfloat y) => this = Inflate(this, x, y);
		public void Inflate(CGSize size) => Inflate(size.Width, size.Height);

		public void Offset(nfloat dx, nfloat dy) => Location = new CGPoint(X + dx, Y + dy);
		public void Offset(CGPoint pos) => Offset(pos.X, pos.Y);

		/// <summary>Fills the rectangle in the current graphics context (nothing is drawn here).</summary>
		public void Fill(CGBlendMode blendMode) { }

		static nfloat Min(nfloat a, nfloat b) => a < b ? a : b;
		static nfloat Max(nfloat a, nfloat b) => a > b ? a : b;

		public static bool operator ==(CGRect a, CGRect b) => a.Location == b.Location && a.Size == b.Size;
		public static bool operator !=(CGRect a, CGRect b) => !(a == b);

		public bool Equals(CGRect other) => this == other;
		public override bool Equals(object obj) => obj is CGRect r && this == r;
		public override int GetHashCode() => HashCode.Combine(Location, Size);
		public override string ToString() => $"{{X={X},Y={Y},Width={Width},Height={Height}}}";
	}
}
