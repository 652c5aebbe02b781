/*
 * Adds constructors and value equality to Color: two colours are equal only when alpha, red, green
 * and blue all match.
 */
using System;

namespace Wellevia.Shared.Primitives
{
	public partial struct Color
	{
		/// <summary>
		/// Three channels make an opaque colour: alpha is 255.
		/// </summary>
		public Color(byte red, byte green, byte blue)
			: this(red, green, blue, 255)
		{
		}

		public Color(byte red, byte green, byte blue, byte alpha)
		{
			this.Alpha = alpha;
			this.Red = red;
			this.Green = green;
			this.Blue = blue;
		}

		public bool Equals(Color other)
		{
			// Alpha counts, so (1, 2, 3) equals (1, 2, 3, 255) but not (1, 2, 3, 254).
			return this.Alpha == other.Alpha && this.Red == other.Red && this.Green == other.Green && this.Blue == other.Blue;
		}

		public override bool Equals(object obj)
		{
			return obj is Color other && this.Equals(other);
		}

		public override int GetHashCode()
		{
			// Combines the four channels that Equals compares, so equal colours get equal hashes.
			return HashCode.Combine(this.Alpha, this.Red, this.Green, this.Blue);
		}

		public static bool operator ==(Color left, Color right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Color left, Color right)
		{
			return !left.Equals(right);
		}
	}
}
