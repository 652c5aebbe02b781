/*
 * Annotation format version, where v1 is 0 and the default and v2 is 1.
 */
namespace Wellevia.Shared
{
	public enum AnnotationVersion
	{
		v1,
		v2
	}
}
