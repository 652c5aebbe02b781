// Stand-in for Foundation (macOS host, not available here): routes Apple events (e.g. a URL opened with the app) to the registered handlers.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	public class NSAppleEventManager : NSObject
	{
		readonly Dictionary<(AEEventClass, AEEventID), (NSObject Handler, Selector Selector)> _handlers =
			new Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)>();

		public static NSAppleEventManager SharedAppleEventManager { get; } = new NSAppleEventManager();

		public void SetEventHandler(NSObject handler, Selector handleEventSelector, AEEventClass eventClass, AEEventID eventID) =>
			_handlers[(eventClass, eventID)] = (handler, handleEventSelector);

		/// <summary>
		/// Hands an event to the handler registered for its class and ID, as the system does when
		/// another program sends it (a link opened with the app); false when none is registered.
		/// </summary>
		public bool DispatchAppleEvent(NSAppleEventDescriptor appleEvent, NSAppleEventDescriptor reply)
		{
			if (!_handlers.TryGetValue((appleEvent.EventClass, appleEvent.EventID), out var target))
				return false;
			target.Handler.FindSelector(target.Selector.Name).Invoke(target.Handler, new object[] { appleEvent, reply });
			return true;
		}
	}
}
