// Stand-in for MvvmCross's Mac platform (not served): finds the view of a view model by name:
// XxxViewModel is shown by the class XxxView or XxxViewController of the view assemblies.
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
                }
            }
        }

        /// <summary>The view class for the view model type (its base types tried in turn), or null.</summary>
        public Type FindViewFor(Type viewModelType)
        {
            for (var type = viewModelType; type != null && type != typeof(object); type = type.BaseType)
            {
                var name = type.Name;
                var tick = name.IndexOf('`');
                if (tick >= 0)
                    name = name.Substring(0, tick);
                if (!name.EndsWith("ViewModel", StringComparison.Ordinal))
                    continue;
                var viewName = name.Substring(0, name.Length - "Model".Length);
                if (_viewsByName.TryGetValue(viewName, out var view) || _viewsByName.TryGetValue(viewName + "Controller", out view))
                    return view;
            }
            return null;
        }
    }
}
