// Stand-in for AppKit nib loading (no nibs or storyboards exist here): fills each [Outlet] property (write-only ones too) with a new instance of its declared type, as loading the nib would.
using System;
using System.Linq;
using System.Reflection;
using Foundation;

namespace AppKit
{
	internal static class NibOutletLoader
	{
		/// <summary>
		/// Fills the empty outlets of <paramref name="owner"/>; outlet views are added to <paramref name="root"/> when given.
		/// The new objects get their own outlets filled (a few levels deep) and then AwakeFromNib, as the nib's objects would.
		/// Returns whether the owner has any outlet (that is, it would have had a nib).
		/// </summary>
		internal static bool FillOutlets(object owner, NSView root, int depth = 0)
		{
			var hasOutlets = false;
			var tabViews = new System.Collections.Generic.List<NSTabView>();
			var tabItems = new System.Collections.Generic.List<NSTabViewItem>();
			for (var type = owner.GetType(); type != null && type != typeof(NSObject); type = type.BaseType) {
				foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!property.IsDefined(typeof(OutletAttribute), true) || !property.CanWrite
						|| property.GetIndexParameters().Length > 0)
						continue;
					hasOutlets = true;
					// A write-only outlet is set as the nib sets it; one that can be read is left when it holds a value.
					var existing = property.CanRead ? property.GetValue(owner) : null;
					var instance = existing ?? Create(property.PropertyType);
					if (instance is NSTabView tabView)
						tabViews.Add(tabView);
					if (instance is NSTabViewItem tabItem)
						tabItems.Add(tabItem);
					if (existing != null || instance == null)
						continue;
					property.SetValue(owner, instance);
					if (root != null && instance is NSView view && !ReferenceEquals(view, root) && view.Superview == null)
						root.AddSubview(view);
					if (depth < 3 && instance is NSView nested)
						FillOutlets(nested, nested, depth + 1);
					(instance as NSResponder)?.AwakeFromNib();
				}
			}
			// The nib's tab items belong to its tab view, in the order the owner declares them, each
			// with its view.
			if (tabViews.Count == 1 && tabViews[0].Count == 0)
				foreach (var item in tabItems) {
					item.View ??= new NSView();
					tabViews[0].Add(item);
				}
			return hasOutlets;
		}

		static readonly System.Collections.Concurrent.ConcurrentDictionary<string, Type[]> _typesByName = new System.Collections.Concurrent.ConcurrentDictionary<string, Type[]>();

		/// <summary>The concrete class of that name (and kind) in the loaded assemblies, as a nib of that name would hold; null when none.</summary>
		internal static Type TypeNamed(string name, Func<Type, bool> kind) =>
			_typesByName.GetOrAdd(name, n => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(LoadableTypes)
				.Where(t => t.Name == n && !t.IsAbstract).ToArray())
				.FirstOrDefault(kind);

		/// <summary>The assembly's types that load (none for no assembly).</summary>
		internal static Type[] LoadableTypes(Assembly assembly)
		{
			if (assembly == null)
				return Type.EmptyTypes;
			try {
				return assembly.GetTypes();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where(t => t != null).ToArray();
			}
		}

		internal static object Create(Type type)
		{
			if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
				return null;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var ctors = type.GetConstructors(flags);
			try {
				var empty = ctors.FirstOrDefault(c => c.GetParameters().Length == 0);
				if (empty != null)
					return empty.Invoke(null);
				var coder = ctors.FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType == typeof(NSCoder));
				if (coder != null)
					return coder.Invoke(new object[] { new NSCoder() });
				var handle = ctors.FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType == typeof(IntPtr));
				if (handle != null)
					return handle.Invoke(new object[] { IntPtr.Zero });
			} catch (TargetInvocationException) {
			}
			return null;
		}
	}
}
