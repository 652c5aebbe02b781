/*
 * Print scaling basis: Content is 0 and the default, and Annotation is 1.
 */
namespace Wellevia.Shared
{
	public enum PrintScaleMode
	{
		Content,
		Annotation
	}
}
