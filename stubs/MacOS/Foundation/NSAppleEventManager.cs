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

		public void RemoveEventHandler(AEEventClass eventClass, AEEventID eventID) => _handlers.Remove((eventClass, eventID));

		/// <summary>Calls the handler registered for the event's class and id (its exported selector) on the main thread.</summary>
		public bool DispatchEvent(NSAppleEventDescriptor appleEvent)
		{
			if (!_handlers.TryGetValue((appleEvent.EventClass, appleEvent.EventID), out var h))
				return false;
			var method = h.Handler.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.GetCustomAttributes<ExportAttribute>().Any(e => e.Selector == h.Selector.Name));
			if (method == null)
				return false;
			var reply = new NSAppleEventDescriptor();
			h.Handler.InvokeOnMainThread(() => method.Invoke(h.Handler, new object[] { appleEvent, reply }));
			return true;
		}
	}
}
