/*
 * Adds a nine-value constructor and value equality to Matrix; two matrices are equal only when all
 * nine fields are equal.
 */
using System;

namespace Wellevia.Shared.Primitives
{
	public partial struct Matrix
	{
		/// <summary>
		/// Values are given by rows, in the order of the fields' summary.
		/// </summary>
		public Matrix(float scaleX, float skewX, float transX, float skewY, float scaleY, float transY, float pers0, float pers1, float pers2)
		{
			this.scaleX = scaleX;
			this.skewX = skewX;
			this.transX = transX;
			this.skewY = skewY;
			this.scaleY = scaleY;
			this.transY = transY;
			this.pers0 = pers0;
			this.pers1 = pers1;
			this.pers2 = pers2;
		}

		public bool Equals(Matrix other)
		{
			// float.Equals, unlike ==, treats NaN as equal to NaN, so a matrix holding NaN still
			// equals itself.
			return this.scaleX.Equals(other.scaleX) && this.skewX.Equals(other.skewX) && this.transX.Equals(other.transX)
				&& this.skewY.Equals(other.skewY) && this.scaleY.Equals(other.scaleY) && this.transY.Equals(other.transY)
				&& this.pers0.Equals(other.pers0) && this.pers1.Equals(other.pers1) && this.pers2.Equals(other.pers2);
		}

		public override bool Equals(object obj)
		{
			return obj is Matrix other && this.Equals(other);
		}

		public override int GetHashCode()
		{
			// A HashCode instance is used because HashCode.Combine takes at most eight values, and
			// there are nine fields.
			var hash = new HashCode();
			hash.Add(this.scaleX);
			hash.Add(this.skewX);
			hash.Add(this.transX);
			hash.Add(this.skewY);
			hash.Add(this.scaleY);
			hash.Add(this.transY);
			hash.Add(this.pers0);
			hash.Add(this.pers1);
			hash.Add(this.pers2);
			return hash.ToHashCode();
		}

		public static bool operator ==(Matrix left, Matrix right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Matrix left, Matrix right)
		{
			return !left.Equals(right);
		}
	}
}
