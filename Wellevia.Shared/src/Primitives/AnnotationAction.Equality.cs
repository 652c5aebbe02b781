/*
 * Gives AnnotationAction value equality: two actions are equal when their types match and their
 * parameters are equal as ordinal strings, with two null parameters counting as equal.
 */
using System;

namespace Wellevia.Shared.Primitives
{
	public partial struct AnnotationAction
	{
		public AnnotationAction(AnnotationActionType type, string parameter)
		{
			this.Type = type;
			this.Parameter = parameter;
		}

		public bool Equals(AnnotationAction other)
		{
			return this.Type == other.Type && string.Equals(this.Parameter, other.Parameter);
		}

		public override bool Equals(object obj)
		{
			return obj is AnnotationAction other && this.Equals(other);
		}

		public override int GetHashCode()
		{
			// Hashes the same two fields that Equals compares, so equal actions hash alike.
			return HashCode.Combine(this.Type, this.Parameter);
		}

		public static bool operator ==(AnnotationAction left, AnnotationAction right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(AnnotationAction left, AnnotationAction right)
		{
			return !left.Equals(right);
		}
	}
}
