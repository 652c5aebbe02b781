// Stand-in for Foundation (macOS host, not available here): an Apple event or one of its parameters.
using System.Collections.Generic;

namespace Foundation
{
	public class NSAppleEventDescriptor : NSObject
	{
		readonly Dictionary<uint, NSAppleEventDescriptor> _params = new Dictionary<uint, NSAppleEventDescriptor>();

		public NSAppleEventDescriptor() { }

		public NSAppleEventDescriptor(AEEventClass eventClass, AEEventID eventId)
		{
			EventClass = eventClass;
			EventID = eventId;
		}

		public AEEventClass EventClass { get; }

		public AEEventID EventID { get; }

		/// <summary>
		/// Set only by FromString; the host also coerces other text-typed descriptors to a string.
		/// </summary>
		public string StringValue { get; private set; }

		public NSAppleEventDescriptor ParamDescriptorForKeyword(uint keyword) => _params.TryGetValue(keyword, out var d) ? d : null;

		public static NSAppleEventDescriptor FromString(string value) => new NSAppleEventDescriptor { StringValue = value };

		public void SetParamDescriptorforKeyword(NSAppleEventDescriptor descriptor, uint keyword) => _params[keyword] = descriptor;
	}
}
