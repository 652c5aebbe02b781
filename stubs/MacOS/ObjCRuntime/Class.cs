// Stand-in for ObjCRuntime (macOS host, not available here): a class object, looked up among the managed types by registered name.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
	public class Class
	{
		static readonly ConcurrentDictionary<Type, nint> _handles = new ConcurrentDictionary<Type, nint>();
		static long _next;

		public Class(Type type) { Type = type; }

		public Class(string name)
		{
			Type = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => GetName(t) == name);
		}

		public Type Type { get; }

		public string Name => Type == null ? null : GetName(Type);

		public nint Handle => Type == null ? 0 : GetHandle(Type);

		/// <summary>
		/// Handles are counters from 1 in order of first use, not native class pointers as on
		/// macOS.
		/// </summary>
		public static nint GetHandle(Type type) => _handles.GetOrAdd(type, _ => (nint)System.Threading.Interlocked.Increment(ref _next));

		static string GetName(Type t) => t.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? t.Name;
	}
}
