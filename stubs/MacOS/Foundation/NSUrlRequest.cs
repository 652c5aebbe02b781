// Stand-in for Foundation (macOS host, not available here): NSUrlRequest, a request for a URL.
using System;

namespace Foundation
{
	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest(NSUrl url) { Url = url; }

		public NSUrl Url { get; }
	}
}
