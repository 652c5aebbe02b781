/*
 * Keeps a map from registered types to resolver objects and builds requested instances.
 * Registrations are per resolve, per scope or singleton, and open generic definitions can serve
 * their closed types. A request goes through TryResolve, then FindResolver, then the resolver.
 * Constructing resolvers call back into IoCConstruct, which resolves constructor parameters
 * through TryResolve again, so nested resolution re-enters the same lock on the same thread.
 * Scoped resolvers are handed the scope most recently made by CreateScope. Callbacks waiting on a
 * type run once InternalSetResolver registers it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MvvmCross.Base;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    /// Custom IoC container with scoped resolvers
    /// </summary>
    public partial class CustomIoCContainer
        : MvxSingleton<IMvxIoCProvider>, IIoCScopeProvider, IMvxIoCProvider
    {
        private static readonly ResolverType? ResolverTypeNoneSpecified;
        /// <summary>
        /// One resolver per registered type. An open generic definition is stored under the
        /// definition itself, for example IRepository&lt;&gt;, and FindResolver falls back to it
        /// for closed types.
        /// </summary>
        private readonly Dictionary<Type, IResolver> _resolvers = new Dictionary<Type, IResolver>();
        /// <summary>
        /// Callbacks queued by CallbackWhenRegistered for types that had no resolver yet, keyed by
        /// that type.
        /// </summary>
        private readonly Dictionary<Type, List<Action>> _waiters = new Dictionary<Type, List<Action>>();
        /// <summary>
        /// Types whose construction is in progress on the current call chain. A repeated key means
        /// the type depends on itself, directly or indirectly.
        /// </summary>
        private readonly Dictionary<Type, bool> _circularTypeDetection = new Dictionary<Type, bool>();
        /// <summary>
        /// Guards the dictionaries and _scope. It is a Monitor lock, which is re-entrant, so
        /// IoCConstruct can resolve its parameters through TryResolve on the same thread without
        /// deadlocking.
        /// </summary>
        private readonly object _lockObject = new object();
        private readonly IMvxIocOptions _options;
        private readonly IMvxPropertyInjector _propertyInjector;
        /// <summary>
        /// Scope handed to scoped resolvers. It is null until CreateScope is first called, and then
        /// scoped instances are cached but added to no scope.
        /// </summary>
        private Scope _scope;

        protected CustomIoCContainer(IMvxIocOptions options)
        {
            this._options = options;
            // The injector type is created by reflection, so it needs a public parameterless
            // constructor. The `as` cast leaves the field null if the type does not implement
            // IMvxPropertyInjector.
            this._propertyInjector = Activator.CreateInstance(this._options.PropertyInjectorType) as IMvxPropertyInjector;
        }

        protected object LockObject
        {
            get
            {
                return this._lockObject;
            }
        }

        protected IMvxIocOptions Options
        {
            get
            {
                return this._options;
            }
        }

        /// <summary>
        /// Every resolve builds a fresh TToConstruct through IoCConstruct, with constructor and
        /// property injection.
        /// </summary>
        public void RegisterType<TInterface, TToConstruct>() where TInterface : class where TToConstruct : class, TInterface
        {
            this.InternalSetResolver(typeof(TInterface), new ConstructingResolver(typeof(TToConstruct), (IMvxIoCProvider)this));
        }

        /// <summary>
        /// Create registration for type with scoped lifetime
        /// </summary>
        public void RegisterScoped<TInterface, TToConstruct>() where TInterface : class where TToConstruct : class, TInterface
        {
            this.InternalSetResolver(typeof(TInterface), new ConstructingScopedResolver(typeof(TToConstruct), (IMvxIoCProvider)this));
        }

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            // The delegate runs on every resolve, so this registration is per resolve, not a
            // singleton.
            this.InternalSetResolver(typeof(TInterface), new FuncConstructingResolver(() => constructor()));
        }

        public void RegisterType(Type t, Func<object> constructor)
        {
            this.InternalSetResolver(t, new FuncConstructingResolver((Func<object>)(() => constructor())));
        }

        /// <summary>
        /// An open generic definition skips the assignability check, and constructType is what its
        /// resolver builds. That resolver gets its type arguments through SetGenericTypeParameters.
        /// </summary>
        public void RegisterType(Type interfaceType, Type constructType)
        {
            // An open definition such as IRepository<> cannot be checked with IsAssignableFrom, so
            // the check is skipped and constructType is expected to be a matching definition such
            // as Repository<>.
            if (interfaceType.GetTypeInfo().IsGenericTypeDefinition)
            {
                this.InternalSetResolver(interfaceType, new ConstructingOpenGenericResolver(constructType, (IMvxIoCProvider)this));
            }
            else
            {
                // Closed registrations are checked up front. For example, registering IList
                // against string throws here instead of failing later at resolve time.
                if (!interfaceType.IsAssignableFrom(constructType))
                    throw new InvalidOperationException(string.Format("{0} is not assignable from {1}",
                        new object[] { interfaceType.FullName, constructType.FullName }));
                this.InternalSetResolver(interfaceType, new ConstructingResolver(constructType, (IMvxIoCProvider)this));
            }
        }

        /// <summary>
        /// Create registration for interface with scoped lifetime
        /// </summary>
        public void RegisterScoped(Type interfaceType, Type constructType)
        {
            if (interfaceType.GetTypeInfo().IsGenericTypeDefinition)
            {
                this.InternalSetResolver(interfaceType, new ConstructingScopedOpenGenericResolver(constructType, (IMvxIoCProvider)this));
            }
            else
            {
                if (!interfaceType.IsAssignableFrom(constructType))
                    throw new InvalidOperationException(string.Format("{0} is not assignable from {1}",
                        new object[] { interfaceType.FullName, constructType.FullName }));
                this.InternalSetResolver(interfaceType, new ConstructingScopedResolver(constructType, (IMvxIoCProvider)this));
            }
        }

        /// <summary>
        /// Register an instance
        /// </summary>
        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            this.RegisterSingleton(typeof(TInterface), theObject);
        }

        public void RegisterSingleton(Type interfaceType, object theObject)
        {
            // IsInstanceOfType returns false for null, so a null object is rejected with this
            // exception as well.
            if (!interfaceType.IsInstanceOfType(theObject))
                throw new InvalidOperationException(string.Format("Type {0} is not assignable from the object",
                    interfaceType.FullName));
            this.InternalSetResolver(interfaceType, new SingletonResolver(theObject));
        }

        /// <summary>
        /// RegisterSingleton by constructor method
        /// </summary>
        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            // The constructor delegate is deferred until the first resolve, and its result is then
            // reused.
            this.InternalSetResolver(typeof(TInterface), new ConstructingSingletonResolver(() => theConstructor()));
        }

        public void RegisterSingleton(Type interfaceType, Func<object> theConstructor)
        {
            this.InternalSetResolver(interfaceType, new ConstructingSingletonResolver(() => theConstructor()));
        }

        /// <summary>
        /// RegisterScoped by constructor method with scoped lifetime
        /// </summary>
        public void RegisterSscoped<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            // Each scope gets one instance from the delegate. The name is kept as RegisterSscoped,
            // and the extension method RegisterScoped<TInterface>(Func) calls it under that name.
            this.InternalSetResolver(typeof(TInterface), new FuncConstructingScopedResolver(() => theConstructor()));
        }

        public void RegisterScoped(Type interfaceType, Func<object> theConstructor)
        {
            this.InternalSetResolver(interfaceType, new FuncConstructingScopedResolver(() => theConstructor()));
        }

        public void CallbackWhenRegistered<T>(Action action)
        {
            this.CallbackWhenRegistered(typeof(T), action);
        }

        /// <summary>
        /// If the type is already registered, the action runs at once while the lock is held.
        /// Otherwise it is queued, and InternalSetResolver runs it after the lock is released.
        /// </summary>
        public void CallbackWhenRegistered(Type type, Action action)
        {
            lock (this._lockObject)
            {
                if (this._resolvers.ContainsKey(type))
                {
                    action();
                }
                else
                {
                    List<Action> actionList;
                    if (!this._waiters.TryGetValue(type, out actionList))
                    {
                        actionList = new List<Action>();
                        this._waiters[type] = actionList;
                    }

                    actionList.Add(action);
                }
            }
        }

        /// <summary>
        /// Only resolvers are removed. Callbacks queued in _waiters stay in place.
        /// </summary>
        public void CleanAllResolvers()
        {
            lock (this._lockObject)
                this._resolvers.Clear();
        }

        public bool CanResolve<T>() where T : class
        {
            return this.CanResolve(typeof(T));
        }

        /// <summary>
        /// Lookup goes through FindResolver, so a closed generic type counts as resolvable when
        /// only its open definition is registered.
        /// </summary>
        public bool CanResolve(Type type)
        {
            lock (this._lockObject)
                return this.FindResolver(type) != null;
        }

        public T Resolve<T>() where T : class
        {
            return (T)this.Resolve(typeof(T));
        }

        /// <summary>
        /// Wraps TryResolve and turns a missing registration into an MvxIoCResolveException. Errors
        /// thrown while constructing propagate unchanged.
        /// </summary>
        public object Resolve(Type type)
        {
            object resolved;
            if (!this.TryResolve(type, out resolved))
                throw new MvxIoCResolveException(string.Format("Failed to resolve type {0}", type.FullName));
            return resolved;
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            object item;
            var found = this.TryResolve(typeof(T), out item);
            // If the resolved object is not a T, found can still be true while resolved is null.
            resolved = item as T;
            return found;
        }

        /// <summary>
        /// A scoped resolver hands out the instance of the scope made last by CreateScope.
        /// </summary>
        public bool TryResolve(Type type, out object resolved)
        {
            lock (this._lockObject)
            {
                var resolver = this.FindResolver(type);
                if (resolver == null)
                {
                    resolved = null;
                    return false;
                }

                // Scoped resolvers receive the container's current scope, and all others use their
                // plain Resolve.
                var scopedResolver = resolver as IScopedResolver;
                resolved = scopedResolver != null ? scopedResolver.Resolve(this._scope) : resolver.Resolve();
                return true;
            }
        }

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be resolved (or have
        /// a default value), then injects the properties of the new object.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            lock (this._lockObject)
            {
                // Example: A needs B and B needs A. Resolving A enters IoCConstruct(A), then B,
                // then TryResolve(A), and the second IoCConstruct(A) finds A already marked and
                // throws here.
                if (this._circularTypeDetection.ContainsKey(type))
                    throw new MvxIoCResolveException(string.Format("Circular reference found while constructing {0}", type.FullName));
                this._circularTypeDetection[type] = true;
                try
                {
                    // Constructors are ordered from most to fewest parameters. OrderByDescending
                    // is stable, so constructors with the same count keep the order reflection
                    // returned them in.
                    var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                        .OrderByDescending(c => c.GetParameters().Length);
                    foreach (var constructor in constructors)
                    {
                        object[] arguments;
                        // A constructor whose parameters cannot all be supplied is skipped in
                        // favour of the next, shorter one. An exception thrown while resolving a
                        // parameter is not caught here and ends the whole construction.
                        if (!this.TryGetArguments(constructor, out arguments))
                            continue;

                        // Property injection happens only after the constructor has returned, so
                        // injected properties are not yet set inside the constructor.
                        var toReturn = constructor.Invoke(arguments);
                        this.InjectProperties(toReturn);
                        return toReturn;
                    }

                    throw new MvxIoCResolveException(string.Format("Failed to construct {0}: no public constructor whose parameters can all be resolved", type.FullName));
                }
                catch (TargetInvocationException exception)
                {
                    // Reflection wraps exceptions thrown by the constructor body, and the inner
                    // exception is passed on as the cause.
                    throw new MvxIoCResolveException(string.Format("Failed to construct {0}", type.FullName), exception.InnerException);
                }
                finally
                {
                    // The mark is removed even when construction fails, so a later attempt for the
                    // same type is not reported as circular.
                    this._circularTypeDetection.Remove(type);
                }
            }
        }

        /// <summary>
        /// Fills arguments by parameter position. Example: for (IFoo foo, int retries = 3), with
        /// IFoo registered and int not, the result is [resolved foo, 3] and true. Without the
        /// default value it returns false.
        /// </summary>
        private bool TryGetArguments(ConstructorInfo constructor, out object[] arguments)
        {
            var parameters = constructor.GetParameters();
            arguments = new object[parameters.Length];
            foreach (var parameter in parameters)
            {
                // TryResolve sets the array slot to null when it fails, and the default-value
                // branch below then overwrites it.
                if (this.TryResolve(parameter.ParameterType, out arguments[parameter.Position]))
                    continue;
                if (!parameter.HasDefaultValue)
                    return false;
                arguments[parameter.Position] = parameter.DefaultValue;
            }

            return true;
        }

        /// <summary>
        /// Scoped registrations hand out new instances from here on; the instances of the earlier
        /// scope go when that scope is disposed.
        /// </summary>
        public IIoCScope CreateScope()
        {
            // The new scope replaces the container's current one under the lock. Earlier scopes
            // are not tracked here.
            var scope = new Scope();
            lock (this._lockObject)
                this._scope = scope;
            return scope;
        }

        /// <summary>
        /// Virtual so that derived containers can change or skip property injection after
        /// construction.
        /// </summary>
        protected virtual void InjectProperties(object toReturn)
        {
            this._propertyInjector.Inject(toReturn);
        }

        /// <summary>
        /// A closed generic type without its own registration falls back to the resolver of its
        /// generic definition, which gets the type arguments. Call under the lock.
        /// </summary>
        private IResolver FindResolver(Type type)
        {
            // An exact registration always wins over the open generic fallback.
            IResolver resolver;
            if (this._resolvers.TryGetValue(type, out resolver))
                return resolver;
            if (!type.GetTypeInfo().IsGenericType || !this._resolvers.TryGetValue(type.GetGenericTypeDefinition(), out resolver))
                return null;
            // The resolver instance is shared by all closed types of its definition. Its type
            // arguments are overwritten on each lookup and read right away in Resolve, before any
            // nested construction.
            resolver.SetGenericTypeParameters(type.GetGenericArguments());
            return resolver;
        }

        /// <summary>
        /// A new registration for the same type replaces the earlier resolver.
        /// </summary>
        private void InternalSetResolver(Type interfaceType, IResolver resolver)
        {
            var hasWaiters = false;
            List<Action> waiters;
            lock (this._lockObject)
            {
                this._resolvers[interfaceType] = resolver;
                // The waiter list is read under the lock, but the callbacks run after it is
                // released, so a callback can register or resolve without holding the lock.
                if (this._waiters.TryGetValue(interfaceType, out waiters))
                    hasWaiters = true;
            }

            if (!hasWaiters)
                return;
            foreach (var action in waiters)
                action();
        }

        /// <summary>
        /// ResolveType reports the lifetime. SetGenericTypeParameters matters only to open generic
        /// resolvers, and the others ignore it.
        /// </summary>
        public interface IResolver
        {
            ResolverType ResolveType { get; }

            object Resolve();

            void SetGenericTypeParameters(Type[] genericTypeParameters);
        }

        /// <summary>
        /// Resolvers implementing this get the container's current scope from TryResolve instead of
        /// calling the parameterless Resolve.
        /// </summary>
        public interface IScopedResolver : IResolver
        {
            object Resolve(Scope scope);
        }

        public partial class ConstructingResolver : IResolver
        {
            /// <summary>
            /// Builds a new instance of _type on every resolve through the parent's IoCConstruct.
            /// </summary>
            private readonly Type _type;
            private readonly IMvxIoCProvider _parent;

            public ConstructingResolver(Type type, IMvxIoCProvider parent)
            {
                this._type = type;
                this._parent = parent;
            }

            public ResolverType ResolveType => ResolverType.DynamicPerResolve;

            public object Resolve()
            {
                return this._parent.IoCConstruct(this._type);
            }

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        public partial class ConstructingOpenGenericResolver : IResolver
        {
            private readonly Type _genericTypeDefinition;
            private readonly IMvxIoCProvider _parent;
            private Type[] _genericTypeParameters;

            public ConstructingOpenGenericResolver(Type genericTypeDefinition, IMvxIoCProvider parent)
            {
                this._genericTypeDefinition = genericTypeDefinition;
                this._parent = parent;
            }

            public ResolverType ResolveType => ResolverType.DynamicPerResolve;

            public object Resolve()
            {
                // Depends on SetGenericTypeParameters having been called first. FindResolver does
                // this before returning the resolver, for example with [User] for
                // IRepository<User>, which produces Repository<User>.
                return this._parent.IoCConstruct(this._genericTypeDefinition.MakeGenericType(this._genericTypeParameters));
            }

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
                this._genericTypeParameters = genericTypeParameters;
            }
        }

        /// <summary>
        /// Scoped resoler implementation
        /// </summary>
        public partial class ConstructingScopedResolver : IScopedResolver
        {
            private readonly object _syncObject = new object();
            private readonly Type _type;
            private readonly IMvxIoCProvider _parent;
            /// <summary>
            /// Scope in which _theObject was created, compared by reference against the scope
            /// passed to Resolve.
            /// </summary>
            private Scope _scope;
            private Object _theObject;

            public ConstructingScopedResolver(Type type, IMvxIoCProvider parent)
            {
                this._type = type;
                this._parent = parent;
            }

            public ResolverType ResolveType => ResolverType.Scoped;

            public object Resolve()
            {
                // Without a scope argument, the resolver reuses the scope it last saw, so it
                // returns the cached instance if one exists.
                return this.Resolve(this._scope);
            }

            /// <summary>
            /// One instance per scope: a new scope gets a new instance, which the scope disposes.
            /// </summary>
            public object Resolve(Scope scope)
            {
                lock (this._syncObject)
                {
                    // Example: resolving in scope S1 builds X1 and adds it to S1. Further resolves
                    // in S1 return X1. After CreateScope makes S2, the next resolve builds X2.
                    if (this._theObject == null || this._scope != scope)
                    {
                        this._theObject = this._parent.IoCConstruct(this._type);
                        this._scope = scope;
                        // When scope is null, the instance is cached but added to no scope.
                        scope?.Add(this._theObject);
                    }

                    return this._theObject;
                }
            }

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        /// <summary>
        /// Scoped resolver implementation with open generic arguments
        /// </summary>
        public partial class ConstructingScopedOpenGenericResolver : IScopedResolver
        {
            private readonly object _syncObject = new object();
            private readonly Type _genericTypeDefinition;
            private readonly IMvxIoCProvider _parent;
            private Type[] _genericTypeParameters;
            private Dictionary<Type, object> _cache;
            private Scope _scope;

            public ConstructingScopedOpenGenericResolver(Type genericTypeDefinition, IMvxIoCProvider parent)
            {
                this._genericTypeDefinition = genericTypeDefinition;
                this._parent = parent;
            }

            public ResolverType ResolveType => ResolverType.Scoped;

            public object Resolve()
            {
                return this.Resolve(this._scope);
            }

            /// <summary>
            /// One instance per closed type and scope; a new scope starts an empty cache.
            /// </summary>
            public object Resolve(Scope scope)
            {
                lock (this._syncObject)
                {
                    // A new scope discards the whole cache, so every closed type is built again in
                    // that scope.
                    if (this._cache == null || this._scope != scope)
                    {
                        this._cache = new Dictionary<Type, object>();
                        this._scope = scope;
                    }

                    // The closed type comes from the arguments FindResolver set. For example,
                    // IRepository<User> and IRepository<Order> get separate cached instances
                    // within one scope.
                    var closedType = this._genericTypeDefinition.MakeGenericType(this._genericTypeParameters);
                    object theObject;
                    if (!this._cache.TryGetValue(closedType, out theObject))
                    {
                        theObject = this._parent.IoCConstruct(closedType);
                        this._cache[closedType] = theObject;
                        scope?.Add(theObject);
                    }

                    return theObject;
                }
            }

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
                this._genericTypeParameters = genericTypeParameters;
            }
        }

        public partial class FuncConstructingResolver : IResolver
        {
            private readonly Func<object> _constructor;

            public FuncConstructingResolver(Func<object> constructor)
            {
                this._constructor = constructor;
            }

            public ResolverType ResolveType => ResolverType.DynamicPerResolve;

            public object Resolve()
            {
                // The delegate runs on every resolve.
                return this._constructor();
            }

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        /// <summary>
        /// Scoped resolver
        /// </summary>
        public partial class FuncConstructingScopedResolver : IScopedResolver
        {
            private readonly object _syncObject = new object();
            private readonly Func<object> _constructor;
            private Object _theObject;
            private Scope _scope;

            public FuncConstructingScopedResolver(Func<object> theConstructor)
            {
                this._constructor = theConstructor;
            }

            public ResolverType ResolveType => ResolverType.Scoped;

            public object Resolve()
            {
                return this.Resolve(this._scope);
            }

            public object Resolve(Scope scope)
            {
                lock (this._syncObject)
                {
                    if (this._theObject == null || this._scope != scope)
                    {
                        // The delegate runs once per scope, including a null scope, and again
                        // whenever the scope changes.
                        this._theObject = this._constructor();
                        this._scope = scope;
                        scope?.Add(this._theObject);
                    }

                    return this._theObject;
                }
            }

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        public partial class SingletonResolver : IResolver
        {
            /// <summary>
            /// Holds the object given at registration and returns that same reference on every
            /// resolve.
            /// </summary>
            private readonly object _theObject;

            public SingletonResolver(object theObject)
            {
                this._theObject = theObject;
            }

            public ResolverType ResolveType => ResolverType.Singleton;

            public object Resolve()
            {
                return this._theObject;
            }

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        public partial class ConstructingSingletonResolver : IResolver
        {
            private readonly object _syncObject = new object();
            private readonly Func<object> _constructor;
            private object _theObject;

            public ConstructingSingletonResolver(Func<object> theConstructor)
            {
                this._constructor = theConstructor;
            }

            public ResolverType ResolveType => ResolverType.Singleton;

            /// <summary>
            /// The constructor runs on the first resolve only.
            /// </summary>
            public object Resolve()
            {
                // If the delegate returns null, nothing is cached and the delegate runs again on
                // the next resolve.
                lock (this._syncObject)
                    return this._theObject ?? (this._theObject = this._constructor());
            }

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        /// <summary>
        /// Lifetime reported by each resolver. Unknown is not returned by any resolver in this
        /// container.
        /// </summary>
        public enum ResolverType
        {
            DynamicPerResolve,
            Singleton,
            Scoped,
            Unknown,
        }
    }
}
