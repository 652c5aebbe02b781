// Stand-in for Microsoft.AppCenter.Analytics (not served): events are written to the app's Serilog log instead of
// being sent.
using System.Collections.Generic;
using System.Linq;
using Serilog;

namespace Microsoft.AppCenter.Analytics
{
	public static class Analytics
	{
		public static void TrackEvent(string name, IDictionary<string, string> properties = null)
		{
			var text = properties == null ? string.Empty : string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
			Log.Information("AppCenter event {EventName} {EventProperties}", name, text);
		}
	}
}
