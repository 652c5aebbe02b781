// Stand-in for MvvmCross's Mac platform (not served): finds the view of a view model by name
// (XxxViewModel is shown by the class XxxView, XxxViewController or Xxx of the view assemblies), or by
// the view model type a view declares in its [MvxViewFor]. A view model with no view
// of its own has none: its base types' views are not used.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppKit;

namespace MvvmCross.Platforms.Mac.Views
{
    public class MvxViewLookup
    {
        private readonly Dictionary<string, Type> _viewsByName = new Dictionary<string, Type>();
        private readonly Dictionary<Type, Type> _viewsByViewModel = new Dictionary<Type, Type>();

        public void AddAssemblies(IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies.Where(a => a != null).Distinct())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException exception)
                {
                    types = exception.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types.Where(t => !t.IsAbstract && !t.ContainsGenericParameters
                    && (typeof(NSViewController).IsAssignableFrom(t) || typeof(NSView).IsAssignableFrom(t))))
                {
                    if (!_viewsByName.ContainsKey(type.Name) || typeof(NSViewController).IsAssignableFrom(type))
                        _viewsByName[type.Name] = type;
                    var declared = type.GetCustomAttribute<MvvmCross.Views.MvxViewForAttribute>()?.ViewModel;
                    if (declared != null && !_viewsByViewModel.ContainsKey(declared))
                        _viewsByViewModel[declared] = type;
                }
            }
        }

        /// <summary>The view class of the view model type itself (by name, else by the view model its view declares), or null.</summary>
        public Type FindViewFor(Type viewModelType)
        {
            var name = viewModelType.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0)
                name = name.Substring(0, tick);
            if (name.EndsWith("ViewModel", StringComparison.Ordinal))
            {
                var viewName = name.Substring(0, name.Length - "Model".Length);
                // XxxView, XxxViewController, or a view named Xxx with no View postfix.
                if (_viewsByName.TryGetValue(viewName, out var view) || _viewsByName.TryGetValue(viewName + "Controller", out view)
                    || _viewsByName.TryGetValue(viewName.Substring(0, viewName.Length - "View".Length), out view))
                    return view;
            }
            return _viewsByViewModel.TryGetValue(viewModelType, out var declaredView) ? declaredView : null;
        }
    }
}
