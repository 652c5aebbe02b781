/*
 * Value type pairing an annotation action type with a string parameter.
 */
using System;

namespace Wellevia.Shared.Primitives
{
	public partial struct AnnotationAction : IEquatable<AnnotationAction>
	{
		public AnnotationActionType Type { get; set; }
		public string Parameter { get; set; }
	}
}
