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
		private readonly Stack<NSWindow> _modalWindows = new Stack<NSWindow>();

		public static bool CheckForIllegalCrossThreadCalls { get; set; }
		public static bool CheckForEventAndDelegateMismatches { get; set; }

		public static NSApplication SharedApplication {
			get {
				if (_shared == null)
					Interlocked.CompareExchange(ref _shared, new NSApplication(), null);
				return _shared;
			}
		}

		/// <summary>Readies the application on the calling thread, which becomes the main thread.</summary>
		public static void Init()
		{
			var app = SharedApplication;
			if (SynchronizationContext.Current == null)
				SynchronizationContext.SetSynchronizationContext(new MainLoopSynchronizationContext());
		}

		public static void EnsureUIThread()
		{
			if (CheckForIllegalCrossThreadCalls && NSRunLoop.Main.IsRunning && !NSRunLoop.IsMainThread)
				throw new InvalidOperationException("AppKit consistency error: you are calling a method that can only be invoked from the UI thread.");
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
			if (app.Delegate == null) {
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
		public virtual NSMenu MainMenu { get; set; }
		public virtual NSImage ApplicationIconImage { get; set; }
		public NSWindow MainWindow { get; internal set; }
		public NSWindow KeyWindow { get; internal set; }
		public NSWindow ModalWindow => _modalWindows.Count == 0 ? null : _modalWindows.Peek();
		public NSEvent CurrentEvent { get; internal set; }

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

		public virtual void Deactivate()
		{
			if (!Active)
				return;
			Delegate?.WillResignActive(NSNotification.FromName("NSApplicationWillResignActiveNotification", this));
			Active = false;
			Delegate?.DidResignActive(NSNotification.FromName("NSApplicationDidResignActiveNotification", this));
		}

		public virtual void Hide(NSObject sender)
		{
			if (Hidden)
				return;
			Delegate?.WillHide(NSNotification.FromName("NSApplicationWillHideNotification", this));
			Hidden = true;
			Delegate?.DidHide(NSNotification.FromName("NSApplicationDidHideNotification", this));
		}

		public virtual void Unhide(NSObject sender)
		{
			if (!Hidden)
				return;
			Delegate?.WillUnhide(NSNotification.FromName("NSApplicationWillUnhideNotification", this));
			Hidden = false;
			Delegate?.DidUnhide(NSNotification.FromName("NSApplicationDidUnhideNotification", this));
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

		/// <summary>Shows the window modally: runs the main loop's work until StopModal/AbortModal.</summary>
		public virtual nint RunModalForWindow(NSWindow theWindow)
		{
			_modalWindows.Push(theWindow);
			theWindow.MakeKeyAndOrderFront(this);
			_modalResponse = null;
			while (_modalResponse == null && theWindow.IsVisible) {
				NSRunLoop.Main.RunPending();
				Thread.Sleep(10);
			}
			_modalWindows.Pop();
			return _modalResponse ?? -1001;
		}
		private nint? _modalResponse;

		public virtual void StopModal() { StopModalWithCode(-1000); }
		public virtual void StopModalWithCode(nint returnCode) { _modalResponse = returnCode; }
		public virtual void AbortModal() { _modalResponse = -1001; }

		/// <summary>Dispatches an event: through the local monitors, then key events to the key window's first responder, mouse events to the view under the pointer.</summary>
		public virtual void SendEvent(NSEvent theEvent)
		{
			theEvent = NSEvent.RunLocalMonitors(theEvent);
			if (theEvent == null)
				return;
			CurrentEvent = theEvent;
			var window = theEvent.Window ?? KeyWindow;
			if (window == null)
				return;
			NSResponder target = theEvent.Type == NSEventType.KeyDown || theEvent.Type == NSEventType.KeyUp || theEvent.Type == NSEventType.FlagsChanged
				? window.FirstResponder ?? window
				: (NSResponder)window.ContentView?.HitTest(theEvent.LocationInWindow) ?? window;
			if (target is NSView hitView) {
				for (var view = hitView; view != null; view = view.Superview)
					foreach (var recognizer in view.GestureRecognizers) {
						if (!recognizer.Enabled)
							continue;
						switch (theEvent.Type) {
						case NSEventType.LeftMouseDown: recognizer.MouseDown(theEvent); break;
						case NSEventType.LeftMouseDragged: recognizer.MouseDragged(theEvent); break;
						case NSEventType.LeftMouseUp: recognizer.MouseUp(theEvent); break;
						case NSEventType.RightMouseDown: recognizer.RightMouseDown(theEvent); break;
						case NSEventType.OtherMouseDown: recognizer.OtherMouseDown(theEvent); break;
						}
					}
			}
			switch (theEvent.Type) {
			case NSEventType.LeftMouseDown: target.MouseDown(theEvent); break;
			case NSEventType.LeftMouseUp: target.MouseUp(theEvent); break;
			case NSEventType.LeftMouseDragged: target.MouseDragged(theEvent); break;
			case NSEventType.MouseMoved: target.MouseMoved(theEvent); break;
			case NSEventType.RightMouseDown: target.RightMouseDown(theEvent); break;
			case NSEventType.RightMouseUp: target.RightMouseUp(theEvent); break;
			case NSEventType.OtherMouseDown: target.OtherMouseDown(theEvent); break;
			case NSEventType.ScrollWheel: target.ScrollWheel(theEvent); break;
			case NSEventType.KeyDown: target.KeyDown(theEvent); break;
			case NSEventType.KeyUp: target.KeyUp(theEvent); break;
			case NSEventType.FlagsChanged: target.FlagsChanged(theEvent); break;
			case NSEventType.Magnify: target.MagnifyWithEvent(theEvent); break;
			}
		}

		public virtual void RegisterForRemoteNotifications() { }
		public virtual void RequestUserAttention(long requestType) { }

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
