// Stand-in for CoreFoundation (macOS host, not available here): dispatch queues; the main queue is the main run loop, the others the thread pool.
using System;
using System.Threading;
using Foundation;

namespace CoreFoundation
{
	public class DispatchQueue
	{
		readonly bool _isMain;

		DispatchQueue(string label, bool isMain)
		{
			Label = label;
			_isMain = isMain;
		}

		public DispatchQueue(string label) : this(label, false) { }

		public static DispatchQueue MainQueue { get; } = new DispatchQueue("com.apple.main-thread", true);

		public static DispatchQueue DefaultGlobalQueue { get; } = new DispatchQueue("com.apple.root.default-qos", false);

		public string Label { get; }

		public void DispatchAsync(Action action)
		{
			if (_isMain && NSRunLoop.Main.IsRunning)
				NSRunLoop.Main.Post(action);
			else
				ThreadPool.QueueUserWorkItem(_ => action());
		}

		public void DispatchSync(Action action)
		{
			if (!_isMain || NSRunLoop.IsMainThread || !NSRunLoop.Main.IsRunning)
			{
				action();
				return;
			}
			using (var done = new ManualResetEventSlim())
			{
				NSRunLoop.Main.Post(() => { try { action(); } finally { done.Set(); } });
				done.Wait();
			}
		}
	}
}
