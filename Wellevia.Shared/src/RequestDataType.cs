/*
 * Request parts: Query is 0, Headers is 1 and Body is 2.
 */
namespace Wellevia.Shared
{
	public enum RequestDataType
	{
		Query,
		Headers,
		Body
	}
}
