/*
 * Adds a constructor and value equality to Rect, comparing left, top, right and bottom.
 */
namespace Wellevia.Shared.Primitives
{
	using System;

	public partial struct Rect
	{
		/// <summary>
		/// Takes the edges in left, top, right, bottom order, with no check that left is at most
		/// right or top at most bottom.
		/// </summary>
		public Rect(float left, float top, float right, float bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public bool Equals(Rect other)
		{
			// float.Equals, unlike ==, treats a NaN edge as equal to a NaN edge, so a Rect with
			// NaN still equals itself.
			return this.left.Equals(other.left) && this.top.Equals(other.top) && this.right.Equals(other.right) && this.bottom.Equals(other.bottom);
		}

		public override bool Equals(object obj)
		{
			return obj is Rect other && this.Equals(other);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(this.left, this.top, this.right, this.bottom);
		}

		public static bool operator ==(Rect left, Rect right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Rect left, Rect right)
		{
			return !left.Equals(right);
		}
	}
}
