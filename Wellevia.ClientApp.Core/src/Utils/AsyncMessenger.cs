/*
 * Routes messages to async handlers by the static type T: Subscribe stores a wrapper under
 * typeof(T), and Publish calls every wrapper stored under that type and awaits them together. One
 * lock guards the shared dictionary. Publish copies the handler list while holding the lock, so
 * handlers can subscribe or unsubscribe while a publish is still running.
 */
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Utils
{
	public class AsyncMessenger : IAsyncMessenger
	{
		private readonly object _lock = new object();
		readonly Dictionary<System.Type, List<System.Func<object, Task>>> subscribers = new Dictionary<System.Type, List<System.Func<object, Task>>>();

		public AsyncMessenger()
		{
		}

		public async Task Publish<T>(T message)
		{
			List<System.Func<object, Task>> handlers = null;

			lock (_lock)
			{
				// Lookup uses the compile-time T, so a message passed as its base type reaches
				// only the subscribers of that base type.
				if (subscribers.TryGetValue(typeof(T), out handlers))
					handlers = new List<System.Func<object, Task>>(handlers);
			}
			if (handlers == null)
				return;

			var tasks = new List<Task>();
			foreach (var handler in handlers)
				tasks.Add(handler(message));

			await Task.WhenAll(tasks);
		}

		public System.Action Subscribe<T>(System.Func<T, Task> handler)
		{
			var type = typeof(T);
			System.Func<object, Task> innerHandler = o => handler((T)o);

			lock (_lock)
			{
				List<System.Func<object, Task>> handlers;

				if (!subscribers.TryGetValue(type, out handlers))
				{
					handlers = new List<System.Func<object, Task>>();
					subscribers.Add(type, handlers);
				}
				handlers.Add(innerHandler);
			}

			// The returned action unsubscribes by removing the stored wrapper.
			return () =>
			{
				lock (_lock)
					subscribers[type].Remove(innerHandler);
			};
		}
	}
}
