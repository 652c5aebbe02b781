// Stand-in for CoreGraphics (macOS host, not available here): an RGBA colour.
using System;

namespace CoreGraphics
{
	public class CGColor : IEquatable<CGColor>
	{
		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			Components = new[] { red, green, blue, alpha };
		}

		public CGColor(nfloat red, nfloat green, nfloat blue) : this(red, green, blue, 1) { }

		public CGColor(double red, double green, double blue, double alpha) : this((nfloat)red, (nfloat)green, (nfloat)blue, (nfloat)alpha) { }

		/// <summary>
		/// Gray colours get four RGBA components here; Core Graphics gives a gray colour two, gray
		/// and alpha.
		/// </summary>
		public CGColor(nfloat gray, nfloat alpha) : this(gray, gray, gray, alpha) { }

		public CGColor(CGColor source, nfloat alpha) : this(source.Components[0], source.Components[1], source.Components[2], alpha) { }

		public nfloat[] Components { get; }

		public nfloat Alpha => Components[3];

		public CGColor WithAlpha(nfloat alpha) => new CGColor(this, alpha);

		public bool Equals(CGColor other) => other != null && Components[0] == other.Components[0] && Components[1] == other.Components[1]
			&& Components[2] == other.Components[2] && Components[3] == other.Components[3];

		public override bool Equals(object obj) => Equals(obj as CGColor);

		public override int GetHashCode() => HashCode.Combine(Components[0], Components[1], Components[2], Components[3]);

		public override string ToString() => $"CGColor({Components[0]}, {Components[1]}, {Components[2]}, {Components[3]})";
	}
}
