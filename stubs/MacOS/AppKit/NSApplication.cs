// Stand-in for AppKit (macOS host, not available here): NSApplication; Main creates the app delegate the program registers, calls its launch methods and runs the main loop on the calling thread until Terminate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Foundation;

namespace AppKit
{
	public class NSApplication : NSResponder
	{
		public static readonly NSString DidFinishLaunchingNotification = new NSString("NSApplicationDidFinishLaunchingNotification");
		public static readonly NSString WillTerminateNotification = new NSString("NSApplicationWillTerminateNotification");

		private static NSApplication _shared;
		private readonly List<NSWindow> _windows = new List<NSWindow>();

		public static NSApplication SharedApplication {
			get {
				if (_shared == null)
					Interlocked.CompareExchange(ref _shared, new NSApplication(), null);
				return _shared;
			}
		}

		/// <summary>An event of the user (a key, say): the application's local event monitors see it first.</summary>
		public virtual void SendEvent(NSEvent theEvent)
		{
			NSEvent.RunLocalMonitors(theEvent);
		}

		/// <summary>Readies the application on the calling thread, which becomes the main thread.</summary>
		public static void Init()
		{
			var app = SharedApplication;
			if (SynchronizationContext.Current == null)
				SynchronizationContext.SetSynchronizationContext(new MainLoopSynchronizationContext());
		}

		/// <summary>
		/// Creates the application delegate (the NSApplicationDelegate subclass of the assembly that calls Main), calls its
		/// launch methods and runs the main loop on the calling thread until Terminate.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void Main(string[] args)
		{
			Init();
			var app = SharedApplication;
			// Each run of Main launches the program afresh (a test process may run it more than once):
			// the windows, the event monitors and the delegate of an earlier run are dropped.
			lock (app._windows)
				app._windows.Clear();
			NSEvent.DropLocalMonitors();
			app.MainWindow = app.KeyWindow = null;
			app.Active = app.Hidden = false;
			app.Delegate = null;
			{
				var assembly = Assembly.GetCallingAssembly();
				var type = NibOutletLoader.LoadableTypes(assembly)
					.Where(t => typeof(NSApplicationDelegate).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
					.OrderBy(t => t.Name.EndsWith("AppDelegate") ? 0 : 1)
					.FirstOrDefault();
				if (type != null)
					app.Delegate = (NSApplicationDelegate)Activator.CreateInstance(type);
			}
			NSRunLoop.Main.Post(() => {
				app.Delegate?.WillFinishLaunching(NSNotification.FromName("NSApplicationWillFinishLaunchingNotification", app));
				app.Delegate?.DidFinishLaunching(NSNotification.FromName(DidFinishLaunchingNotification, app));
				NSNotificationCenter.DefaultCenter.PostNotificationName(DidFinishLaunchingNotification, app);
				app.Activate(true);
			});
			app.Running = true;
			try {
				NSRunLoop.Main.Run();
			} finally {
				app.Running = false;
			}
		}

		public virtual NSApplicationDelegate Delegate { get; set; }
		public bool Running { get; private set; }
		public bool Active { get; private set; }
		public bool IsActive => Active;
		public bool Hidden { get; private set; }
		public NSWindow MainWindow { get; internal set; }
		public virtual NSMenu MainMenu { get; set; }
		public NSWindow KeyWindow { get; internal set; }

		public virtual NSWindow[] Windows {
			get { lock (_windows) return _windows.ToArray(); }
		}

		internal void AddWindow(NSWindow window)
		{
			lock (_windows)
				if (!_windows.Contains(window))
					_windows.Add(window);
		}

		internal void RemoveWindow(NSWindow window)
		{
			lock (_windows)
				_windows.Remove(window);
			if (Running && Windows.Length == 0 && Delegate != null && Delegate.ApplicationShouldTerminateAfterLastWindowClosed(this))
				Terminate(this);
		}

		public virtual void Activate(bool ignoreOtherApps) { ActivateIgnoringOtherApps(ignoreOtherApps); }

		public virtual void ActivateIgnoringOtherApps(bool flag)
		{
			if (Active)
				return;
			Delegate?.WillBecomeActive(NSNotification.FromName("NSApplicationWillBecomeActiveNotification", this));
			Active = true;
			Delegate?.DidBecomeActive(NSNotification.FromName("NSApplicationDidBecomeActiveNotification", this));
		}

		public virtual void Hide(NSObject sender)
		{
			if (Hidden)
				return;
			Delegate?.WillHide(NSNotification.FromName("NSApplicationWillHideNotification", this));
			Hidden = true;
			Delegate?.DidHide(NSNotification.FromName("NSApplicationDidHideNotification", this));
		}

		/// <summary>Asks the delegate, tells it the app ends, and stops the main loop (Main returns).</summary>
		public virtual void Terminate(NSObject sender)
		{
			if (Delegate != null && Delegate.ApplicationShouldTerminate(this) == NSApplicationTerminateReply.Cancel)
				return;
			Delegate?.WillTerminate(NSNotification.FromName(WillTerminateNotification, this));
			NSNotificationCenter.DefaultCenter.PostNotificationName(WillTerminateNotification, this);
			NSRunLoop.Main.Stop();
		}


		/// <summary>Sends await continuations of the main thread back to the main loop.</summary>
		private sealed class MainLoopSynchronizationContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) { NSRunLoop.Main.Post(() => d(state)); }

			public override void Send(SendOrPostCallback d, object state)
			{
				if (NSRunLoop.IsMainThread)
					d(state);
				else
					SharedApplication.InvokeOnMainThread(() => d(state));
			}

			public override SynchronizationContext CreateCopy() => this;
		}
	}
}
