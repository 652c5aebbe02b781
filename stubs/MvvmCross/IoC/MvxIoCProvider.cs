// Stand-in for MvvmCross (not served): a working IoC container with transient, singleton, lazy
// singleton, factory and open generic registrations, and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Base;

namespace MvvmCross.IoC
{
    public class MvxIoCProvider : MvxSingleton<IMvxIoCProvider>, IMvxIoCProvider
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<Type, object>> _resolvers = new Dictionary<Type, Func<Type, object>>();
        private readonly Dictionary<Type, List<Action>> _waiters = new Dictionary<Type, List<Action>>();
        private readonly IMvxPropertyInjector _propertyInjector;

        [ThreadStatic]
        private static HashSet<Type> _constructing;

        public MvxIoCProvider(IMvxIocOptions options = null)
        {
            var injectorType = (options ?? new MvxIocOptions()).PropertyInjectorType;
            if (injectorType != null)
                _propertyInjector = (IMvxPropertyInjector)Activator.CreateInstance(injectorType);
        }

        /// <summary>Creates the container unless one already exists, and returns the current one.</summary>
        public static IMvxIoCProvider Initialize(IMvxIocOptions options = null)
        {
            return Instance ?? new MvxIoCProvider(options);
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type) => FindResolver(type) != null;

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            var resolver = FindResolver(type)
                ?? throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}: it is not registered");
            return resolver(type);
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var service);
            resolved = service as T;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            var resolver = FindResolver(type);
            resolved = resolver?.Invoke(type);
            return resolver != null;
        }

        public object IoCConstruct(Type type)
        {
            _constructing = _constructing ?? new HashSet<Type>();
            if (!_constructing.Add(type))
                throw new MvxIoCResolveException($"Circular dependency while constructing {type.FullName}");
            try
            {
                var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                    .OrderByDescending(c => c.GetParameters().Length);
                string failure = null;
                foreach (var constructor in constructors)
                {
                    var parameters = constructor.GetParameters();
                    var arguments = new object[parameters.Length];
                    var missing = parameters.FirstOrDefault(p => !TryGetArgument(p, out arguments[p.Position]));
                    if (missing != null)
                    {
                        failure = failure ?? $"Failed to construct {type.FullName}: parameter {missing.Name} of type {missing.ParameterType.FullName} cannot be resolved";
                        continue;
                    }
                    var created = constructor.Invoke(arguments);
                    // Properties are injected after every construction whenever the options name
                    // an injector type, and the default options here name one. MvvmCross itself
                    // also creates the injector by default, but it skips injection unless its
                    // property injector options turn it on, which they don't by default.
                    _propertyInjector?.Inject(created);
                    return created;
                }
                throw new MvxIoCResolveException(failure ?? $"{type.FullName} has no public constructor");
            }
            catch (TargetInvocationException exception)
            {
                throw new MvxIoCResolveException($"Constructor of {type.FullName} threw: {exception.InnerException?.Message}", exception.InnerException);
            }
            finally
            {
                _constructing.Remove(type);
            }
        }

        public void RegisterType<TInterface, TToConstruct>() where TInterface : class where TToConstruct : class, TInterface
        {
            RegisterType(typeof(TInterface), typeof(TToConstruct));
        }

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            SetResolver(typeof(TInterface), _ => constructor());
        }

        public void RegisterType(Type t, Func<object> constructor)
        {
            SetResolver(t, _ => constructor());
        }

        public void RegisterType(Type interfaceType, Type constructType)
        {
            if (interfaceType.IsGenericTypeDefinition)
            {
                SetResolver(interfaceType, requested => IoCConstruct(constructType.MakeGenericType(requested.GetGenericArguments())));
                return;
            }
            if (!interfaceType.IsAssignableFrom(constructType))
                throw new InvalidOperationException($"{interfaceType.FullName} is not assignable from {constructType.FullName}");
            SetResolver(interfaceType, _ => IoCConstruct(constructType));
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), theObject);
        }

        public void RegisterSingleton(Type interfaceType, object theObject)
        {
            if (!interfaceType.IsInstanceOfType(theObject))
                throw new InvalidOperationException($"Type {interfaceType.FullName} is not assignable from the object");
            SetResolver(interfaceType, _ => theObject);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), () => theConstructor());
        }

        public void RegisterSingleton(Type interfaceType, Func<object> theConstructor)
        {
            var sync = new object();
            object instance = null;
            SetResolver(interfaceType, _ =>
            {
                lock (sync)
                    return instance ?? (instance = theConstructor());
            });
        }

        public void CallbackWhenRegistered<T>(Action action)
        {
            CallbackWhenRegistered(typeof(T), action);
        }

        public void CallbackWhenRegistered(Type type, Action action)
        {
            lock (_lock)
            {
                if (!_resolvers.ContainsKey(type))
                {
                    if (!_waiters.TryGetValue(type, out var actions))
                        _waiters[type] = actions = new List<Action>();
                    actions.Add(action);
                    return;
                }
            }
            action();
        }

        private bool TryGetArgument(ParameterInfo parameter, out object argument)
        {
            if (TryResolve(parameter.ParameterType, out argument))
                return true;
            argument = parameter.HasDefaultValue ? parameter.DefaultValue : null;
            return parameter.HasDefaultValue;
        }

        private Func<Type, object> FindResolver(Type type)
        {
            lock (_lock)
            {
                if (_resolvers.TryGetValue(type, out var resolver))
                    return resolver;
                if (type.IsGenericType && _resolvers.TryGetValue(type.GetGenericTypeDefinition(), out resolver))
                    return resolver;
                return null;
            }
        }

        private void SetResolver(Type type, Func<Type, object> resolver)
        {
            List<Action> waiters;
            lock (_lock)
            {
                _resolvers[type] = resolver;
                if (_waiters.TryGetValue(type, out waiters))
                    _waiters.Remove(type);
            }
            waiters?.ForEach(action => action());
        }
    }
}
