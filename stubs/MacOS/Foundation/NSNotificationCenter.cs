// Stand-in for Foundation (macOS host, not available here): delivers posted notifications to the observers registered for their name and sender.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSNotificationCenter : NSObject
	{
		readonly List<Observer> _observers = new List<Observer>();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject)
		{
			var observer = new Observer(aName?.ToString(), notify, fromObject);
			lock (_observers)
				_observers.Add(observer);
			return observer;
		}

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify) => AddObserver(aName, notify, null);

		public NSObject AddObserver(string aName, Action<NSNotification> notify, NSObject fromObject = null) =>
			AddObserver(aName == null ? null : new NSString(aName), notify, fromObject);

		public void RemoveObserver(NSObject observer)
		{
			lock (_observers)
				_observers.RemoveAll(o => o == observer);
		}

		public void PostNotification(NSNotification notification)
		{
			List<Observer> targets;
			lock (_observers)
				targets = _observers.Where(o => (o.Name == null || o.Name == notification.Name)
					&& (o.From == null || ReferenceEquals(o.From, notification.Object))).ToList();
			foreach (var o in targets)
				o.Notify(notification);
		}

		public void PostNotificationName(string aName, NSObject anObject) =>
			PostNotification(new NSNotification(new NSString(aName), anObject, null));

		public void PostNotificationName(string aName, NSObject anObject, NSDictionary aUserInfo) =>
			PostNotification(new NSNotification(new NSString(aName), anObject, aUserInfo));

		sealed class Observer : NSObject
		{
			public Observer(string name, Action<NSNotification> notify, NSObject from)
			{
				Name = name;
				Notify = notify;
				From = from;
			}

			public string Name { get; }
			public Action<NSNotification> Notify { get; }
			public NSObject From { get; }
		}
	}
}
