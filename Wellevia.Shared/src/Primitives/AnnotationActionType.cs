/*
 * Annotation actions with explicit values: None is 0 and NavigateToPage is 1.
 */
namespace Wellevia.Shared.Primitives
{
	public enum AnnotationActionType
	{
		None = 0,
		NavigateToPage = 1,
	}
}
