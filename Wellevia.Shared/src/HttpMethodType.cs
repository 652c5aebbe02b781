/*
 * HTTP methods: Get is 0, Head is 1, Post is 2, Put is 3 and Delete is 4.
 */
namespace Wellevia.Shared
{
	public enum HttpMethodType
	{
		Get,
		Head,
		Post,
		Put,
		Delete
	}
}
