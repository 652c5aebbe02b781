// Stand-in for Foundation (macOS host, not available here): the root object; a managed handle, main-thread dispatch and key-value observing over properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using ObjCRuntime;

namespace Foundation
{
	[Register("NSObject", true)]
	public class NSObject : IDisposable, IEquatable<NSObject>
	{
		static long _nextHandle;
		static readonly Dictionary<nint, WeakReference<NSObject>> _objects = new Dictionary<nint, WeakReference<NSObject>>();

		readonly List<(NSObject Observer, string KeyPath, NSKeyValueObservingOptions Options, nint Context)> _observers =
			new List<(NSObject, string, NSKeyValueObservingOptions, nint)>();

		public static readonly NSString ChangeNewKey = new NSString("new");
		public static readonly NSString ChangeKindKey = new NSString("kind");

		public NSObject()
		{
			Handle = (nint)Interlocked.Increment(ref _nextHandle);
			lock (_objects)
				_objects[Handle] = new WeakReference<NSObject>(this);
		}

		protected NSObject(NSObjectFlag x) : this() { }

		protected internal NSObject(nint handle) : this(handle, false) { }

		/// <summary>
		/// The handle is ignored and a fresh one issued, so GetNSObject(handle) will not find this
		/// object, unlike the host, which wraps that native object.
		/// </summary>
		protected NSObject(nint handle, bool alloced) : this() { }

		public NSObject(NSCoder coder) : this() { }

		public nint Handle { get; private set; }

		public bool IsDisposed { get; private set; }

		public virtual string Description => GetType().Name;

		public static NSObject FromObject(object obj)
		{
			switch (obj)
			{
				case null: return null;
				case NSObject o: return o;
				case string s: return new NSString(s);
				case bool b: return NSNumber.FromBoolean(b);
				case int i: return NSNumber.FromInt32(i);
				case long l: return NSNumber.FromInt64(l);
				case float f: return NSNumber.FromFloat(f);
				case double d: return NSNumber.FromDouble(d);
				case Enum e: return NSNumber.FromInt64(Convert.ToInt64(e));
				default: return new NSObjectWrapper(obj);
			}
		}

		public static T GetNSObject<T>(nint handle) where T : NSObject => GetNSObject(handle) as T;

		public static NSObject GetNSObject(nint handle)
		{
			lock (_objects)
				return _objects.TryGetValue(handle, out var w) && w.TryGetTarget(out var o) ? o : null;
		}

		public void InvokeOnMainThread(Action action)
		{
			// Runs the action inline when the main run loop is not running; the host always runs
			// it on the main thread.
			if (NSRunLoop.IsMainThread || !NSRunLoop.Main.IsRunning)
			{
				action();
				return;
			}
			using (var done = new ManualResetEventSlim())
			{
				Exception error = null;
				NSRunLoop.Main.Post(() =>
				{
					try { action(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				});
				done.Wait();
				if (error != null)
					throw new TargetInvocationException(error);
			}
		}

		public void BeginInvokeOnMainThread(Action action)
		{
			// When the main loop is not running, the action goes to the thread pool; the host
			// always queues it on the main thread.
			if (NSRunLoop.Main.IsRunning)
				NSRunLoop.Main.Post(action);
			else
				ThreadPool.QueueUserWorkItem(_ => action());
		}

		public void InvokeOnMainThread(Selector sel, NSObject obj) => PerformSelector(sel, obj, true);

		public void BeginInvokeOnMainThread(Selector sel, NSObject obj) => PerformSelector(sel, obj, false);

		public void PerformSelectorOnMainThread(Selector sel, NSObject arg, bool wait) => PerformSelector(sel, arg, wait);

		void PerformSelector(Selector sel, NSObject arg, bool wait)
		{
			var method = FindSelector(sel.Name);
			if (method == null)
				throw new ObjCException($"unrecognized selector sent to instance: {sel.Name}");
			Action call = () => method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { arg });
			if (wait)
				InvokeOnMainThread(call);
			else
				BeginInvokeOnMainThread(call);
		}

		internal MethodInfo FindSelector(string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = GetType(); t != null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
				{
					if (m.GetCustomAttributes<ExportAttribute>().Any(e => e.Selector == name) || m.Name == name.TrimEnd(':'))
						return m;
				}
			}
			return null;
		}

		// Key-value coding over the managed properties (by [Export] name, else by property name).
		PropertyInfo FindProperty(string key)
		{
			var props = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return props.FirstOrDefault(p => p.GetCustomAttributes<ExportAttribute>().Any(e => e.Selector == key))
				?? props.FirstOrDefault(p => string.Equals(p.Name, key, StringComparison.OrdinalIgnoreCase));
		}

		public virtual NSObject ValueForKey(NSString key)
		{
			var p = FindProperty(key.ToString());
			if (p == null || !p.CanRead)
				throw new ObjCException($"this class is not key value coding-compliant for the key {key}");
			return FromObject(p.GetValue(this));
		}

		public virtual NSObject ValueForKeyPath(NSString keyPath)
		{
			NSObject current = this;
			foreach (var part in keyPath.ToString().Split('.'))
				current = current?.ValueForKey(new NSString(part));
			return current;
		}

		public void AddObserver(NSObject observer, NSString keyPath, NSKeyValueObservingOptions options, nint context)
		{
			lock (_observers)
				_observers.Add((observer, keyPath.ToString(), options, context));
			if (options.HasFlag(NSKeyValueObservingOptions.Initial))
				observer.ObserveValue(keyPath, this, ChangeFor(keyPath.ToString(), options), context);
		}

		public void AddObserver(NSObject observer, string keyPath, NSKeyValueObservingOptions options, nint context) =>
			AddObserver(observer, new NSString(keyPath), options, context);

		public void RemoveObserver(NSObject observer, NSString keyPath, nint context)
		{
			lock (_observers)
				_observers.RemoveAll(o => o.Observer == observer && o.KeyPath == keyPath.ToString() && o.Context == context);
		}

		public void RemoveObserver(NSObject observer, NSString keyPath)
		{
			lock (_observers)
				_observers.RemoveAll(o => o.Observer == observer && o.KeyPath == keyPath.ToString());
		}

		public void RemoveObserver(NSObject observer, string keyPath) => RemoveObserver(observer, new NSString(keyPath));

		public void RemoveObserver(NSObject observer, string keyPath, nint context) => RemoveObserver(observer, new NSString(keyPath), context);

		public virtual void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, nint context) { }

		public virtual void WillChangeValue(string forKey) { }

		/// <summary>Tells each observer of <paramref name="forKey"/> the key's new value.</summary>
		public virtual void DidChangeValue(string forKey)
		{
			List<(NSObject Observer, string KeyPath, NSKeyValueObservingOptions Options, nint Context)> targets;
			lock (_observers)
				targets = _observers.Where(o => o.KeyPath == forKey).ToList();
			foreach (var o in targets)
				o.Observer.ObserveValue(new NSString(forKey), this, ChangeFor(forKey, o.Options), o.Context);
		}

		/// <summary>
		/// Only the kind, always 1, and the New value are filled; Old and Prior are ignored and a
		/// null value is left out, where the host adds the old value and NSNull.
		/// </summary>
		NSDictionary ChangeFor(string keyPath, NSKeyValueObservingOptions options)
		{
			var change = new NSMutableDictionary();
			change[ChangeKindKey] = NSNumber.FromInt32(1);
			if (options.HasFlag(NSKeyValueObservingOptions.New))
			{
				NSObject value;
				try { value = ValueForKeyPath(new NSString(keyPath)); }
				catch (ObjCException) { value = null; }
				if (value != null)
					change[ChangeNewKey] = value;
			}
			return change;
		}

		/// <summary>
		/// A shallow clone that shares Handle and the observer list; the host's copy raises an
		/// exception unless the class adopts NSCopying.
		/// </summary>
		public virtual NSObject Copy() => (NSObject)MemberwiseClone();

		public virtual bool Equals(NSObject other) => ReferenceEquals(this, other);

		public override bool Equals(object obj) => obj is NSObject o && Equals(o);

		public override int GetHashCode() => Handle.GetHashCode();

		public override string ToString() => Description;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
				return;
			IsDisposed = true;
			lock (_objects)
				_objects.Remove(Handle);
		}

		/// <summary>Boxes a managed value that has no Foundation counterpart.</summary>
		sealed class NSObjectWrapper : NSObject
		{
			public NSObjectWrapper(object value) { Value = value; }

			public object Value { get; }

			public override string Description => Value?.ToString();
		}
	}
}
