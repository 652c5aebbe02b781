// Stand-in for MvvmCross (not served): the named converters. A class XxxValueConverter or
// XxxConverter with a public parameterless constructor is found as "Xxx" (and by its class name);
// MvvmCross's own MvxXxxValueConverter also as "Xxx".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Base;

namespace MvvmCross.Converters
{
    public class MvxValueConverterRegistry : MvxSingleton<IMvxValueConverterRegistry>, IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (_converters)
                _converters[name] = converter;
        }

        public void AddOrOverwriteFrom(Assembly assembly)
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
            foreach (var type in types.Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract
                && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null))
            {
                IMvxValueConverter converter;
                try
                {
                    converter = (IMvxValueConverter)Activator.CreateInstance(type);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }
                AddOrOverwrite(type.Name, converter);
                foreach (var suffix in new[] { "ValueConverter", "Converter" })
                {
                    if (type.Name.EndsWith(suffix, StringComparison.Ordinal) && type.Name.Length > suffix.Length)
                    {
                        var name = type.Name.Substring(0, type.Name.Length - suffix.Length);
                        AddOrOverwrite(name, converter);
                        if (name.StartsWith("Mvx", StringComparison.Ordinal) && name.Length > 3)
                            AddOrOverwrite(name.Substring(3), converter);
                        break;
                    }
                }
            }
        }

        public IMvxValueConverter Find(string name)
        {
            lock (_converters)
                return name != null && _converters.TryGetValue(name, out var converter) ? converter : null;
        }
    }
}
