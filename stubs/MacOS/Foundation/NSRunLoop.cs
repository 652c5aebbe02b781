// Stand-in for Foundation (macOS host, not available here): the main run loop, a queue of work drained on the thread that runs it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Foundation
{
	public class NSRunLoop : NSObject
	{
		static readonly NSRunLoop _main = new NSRunLoop();
		// The run whose code posts the work: what an ended run posts later goes with it, as with the process that ran it.
		static readonly AsyncLocal<object> _run = new AsyncLocal<object>();
		readonly BlockingCollection<(Action Action, object Run)> _queue = new BlockingCollection<(Action, object)>();
		volatile bool _stopped;

		public static NSRunLoop Main => _main;

		/// <summary>The thread that runs the main loop (the first thread that touched it until Run is called).</summary>
		public static Thread MainThread { get; private set; } = Thread.CurrentThread;

		public static bool IsMainThread => Thread.CurrentThread == MainThread;

		public bool IsRunning { get; private set; }

		/// <summary>Queues work for the loop's thread.</summary>
		public void Post(Action action)
		{
			if (action != null)
				_queue.Add((action, _run.Value));
		}

		/// <summary>Runs queued work on the calling thread until Stop (or until the work throws).</summary>
		public void Run()
		{
			MainThread = Thread.CurrentThread;
			var run = _run.Value = new object();
			_stopped = false;
			IsRunning = true;
			try
			{
				while (!_stopped)
				{
					if (_queue.TryTake(out var work, 50) && (work.Run == null || work.Run == run))
						work.Action();
				}
			}
			finally
			{
				IsRunning = false;
				// Work still queued when the loop ends goes with it, as with the process that ran it.
				while (_queue.TryTake(out _))
				{
				}
			}
		}

		public void Stop()
		{
			_stopped = true;
			_queue.Add((() => { }, null));
		}
	}
}
