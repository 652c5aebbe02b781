/*
 * Content format: JSON is 0 and the default, and XML is 1.
 */
namespace Wellevia.Shared
{
	public enum HttpContentType
	{
		JSON,
		XML,
	}
}
