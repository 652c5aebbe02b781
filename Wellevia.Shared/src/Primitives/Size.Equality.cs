/*
 * Gives Size value equality: two sizes are equal only when both width and height match, and the
 * hash mixes the same two fields, so equal sizes always hash alike.
 */
namespace Wellevia.Shared.Primitives
{
	using System;

	public partial struct Size
	{
		public Size(float width, float height)
		{
			this.width = width;
			this.height = height;
		}

		public bool Equals(Size other)
		{
			// float.Equals counts NaN as equal to NaN, so a size holding NaN still equals itself,
			// unlike with the float == operator.
			return this.width.Equals(other.width) && this.height.Equals(other.height);
		}

		public override bool Equals(object obj)
		{
			return obj is Size other && this.Equals(other);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(this.width, this.height);
		}

		public static bool operator ==(Size left, Size right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Size left, Size right)
		{
			return !left.Equals(right);
		}
	}
}
