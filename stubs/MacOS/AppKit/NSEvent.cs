// Stand-in for AppKit (macOS host, not available here): an input event holding the values it was made with; local monitors see the events sent through NSApplication.SendEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSEventType : ulong
	{
		LeftMouseDown = 1, LeftMouseUp = 2, RightMouseDown = 3, RightMouseUp = 4, MouseMoved = 5, LeftMouseDragged = 6,
		MouseEntered = 8, MouseExited = 9, KeyDown = 10, KeyUp = 11, FlagsChanged = 12, ScrollWheel = 22, OtherMouseDown = 25, Magnify = 30
	}

	[Flags]
	public enum NSEventMask : ulong
	{
		LeftMouseDown = 1UL << 1, LeftMouseUp = 1UL << 2, RightMouseDown = 1UL << 3, MouseMoved = 1UL << 5, LeftMouseDragged = 1UL << 6,
		KeyDown = 1UL << 10, KeyUp = 1UL << 11, FlagsChanged = 1UL << 12, ScrollWheel = 1UL << 22, AnyEvent = ulong.MaxValue
	}

	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlphaShiftKeyMask = 1 << 16, ShiftKeyMask = 1 << 17, ControlKeyMask = 1 << 18, AlternateKeyMask = 1 << 19, CommandKeyMask = 1 << 20,
	}

	public class NSEvent : NSObject
	{
		private static readonly List<(NSEventMask Mask, Func<NSEvent, NSEvent> Handler)> _localMonitors = new List<(NSEventMask, Func<NSEvent, NSEvent>)>();

		public NSEvent() { }
		public NSEvent(IntPtr handle) : base(handle) { }

		public virtual NSEventType Type { get; set; }
		public virtual CGPoint LocationInWindow { get; set; }
		public virtual NSWindow Window { get; set; }
		public virtual NSEventModifierMask ModifierFlags { get; set; }
		public virtual ushort KeyCode { get; set; }
		public virtual nint ClickCount { get; set; } = 1;
		public virtual nfloat DeltaX { get; set; }
		public virtual nfloat DeltaY { get; set; }
		public virtual nfloat ScrollingDeltaX { get; set; }
		public virtual nfloat ScrollingDeltaY { get; set; }
		public virtual bool HasPreciseScrollingDeltas { get; set; }
		public virtual nfloat Magnification { get; set; }
		public virtual double Timestamp { get; set; }


		/// <summary>Registers a handler for the application's events of <paramref name="mask"/>; returns the monitor to remove.</summary>
		public static NSObject AddLocalMonitorForEventsMatchingMask(NSEventMask mask, Func<NSEvent, NSEvent> handler)
		{
			var monitor = new Monitor(mask, handler);
			lock (_localMonitors)
				_localMonitors.Add((mask, handler));
			return monitor;
		}

		/// <summary>The event goes through the local monitors of its type, each handing on what it returns, until one takes it (returns null).</summary>
		internal static void RunLocalMonitors(NSEvent theEvent)
		{
			List<(NSEventMask Mask, Func<NSEvent, NSEvent> Handler)> monitors;
			lock (_localMonitors)
				monitors = _localMonitors.ToList();
			foreach (var monitor in monitors.Where(monitor => ((ulong)monitor.Mask & (1UL << (int)theEvent.Type)) != 0))
			{
				theEvent = monitor.Handler(theEvent);
				if (theEvent == null)
					return;
			}
		}

		/// <summary>The local monitors of an earlier run of the program go with it.</summary>
		internal static void DropLocalMonitors()
		{
			lock (_localMonitors)
				_localMonitors.Clear();
		}

		public static void RemoveMonitor(NSObject eventMonitor)
		{
			if (eventMonitor is Monitor monitor)
				lock (_localMonitors)
					_localMonitors.Remove((monitor.Mask, monitor.Handler));
		}

		private sealed class Monitor : NSObject
		{
			public Monitor(NSEventMask mask, Func<NSEvent, NSEvent> handler) { Mask = mask; Handler = handler; }
			public NSEventMask Mask { get; }
			public Func<NSEvent, NSEvent> Handler { get; }
		}
	}
}
