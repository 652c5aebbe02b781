// Stand-in for Foundation (macOS host, not available here): the native HTTP handler; hands on to .NET's HttpClientHandler.
using System.Net.Http;

namespace Foundation
{
	public class NSUrlSessionHandler : HttpClientHandler
	{
		public NSUrlSessionHandler() { }
	}
}
