using System;
using System.Collections.Generic;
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
        /// Keyed by the registered type. Registering the same type again replaces its resolver.
        /// </summary>
        private readonly Dictionary<Type, IResolver> _resolvers = new Dictionary<Type, IResolver>();
        /// <summary>
        /// Holds callbacks for types that have no resolver yet. See CallbackWhenRegistered.
        /// </summary>
        private readonly Dictionary<Type, List<Action>> _waiters = new Dictionary<Type, List<Action>>();
        private readonly Dictionary<Type, bool> _circularTypeDetection = new Dictionary<Type, bool>();
        /// <summary>
        /// Guards _resolvers and _waiters. The callbacks in InternalSetResolver run after this lock
        /// is released.
        /// </summary>
        private readonly object _lockObject = new object();
        private readonly IMvxIocOptions _options;
        private readonly IMvxPropertyInjector _propertyInjector;
        private Scope _scope;

        protected CustomIoCContainer(IMvxIocOptions options)
        {
            this._options = options;
            // PropertyInjectorType needs a public parameterless constructor. If that type does not
            // implement IMvxPropertyInjector, the cast yields null and InjectProperties throws.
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
        /// Registers a transient type: the resolver reports DynamicPerResolve.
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
            this.InternalSetResolver(typeof(TInterface), new FuncConstructingResolver(() => constructor()));
        }

        public void RegisterType(Type t, Func<object> constructor)
        {
            this.InternalSetResolver(t, new FuncConstructingResolver((Func<object>)(() => constructor())));
        }

        /// <summary>
        /// An open generic definition skips the assignability check, and only interfaceType reaches
        /// its resolver. That resolver gets its type arguments through SetGenericTypeParameters.
        /// </summary>
        public void RegisterType(Type interfaceType, Type constructType)
        {
            if (interfaceType.GetTypeInfo().IsGenericTypeDefinition)
            {
                this.InternalSetResolver(interfaceType, new ConstructingOpenGenericResolver(interfaceType, (IMvxIoCProvider)this));
            }
            else
            {
                // Throws before InternalSetResolver runs, so a mismatched pair leaves any earlier
                // registration in place.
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
            // Follows the same rules as RegisterType(Type, Type), but with Scoped lifetime.
            if (interfaceType.GetTypeInfo().IsGenericTypeDefinition)
            {
                this.InternalSetResolver(interfaceType, new ConstructingScopedOpenGenericResolver(interfaceType, (IMvxIoCProvider)this));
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
            this.RegisterSingleton(typeof(TInterface), (object)theObject);
        }

        public void RegisterSingleton(Type interfaceType, object theObject)
        {
            // IsInstanceOfType returns false for null, so a null instance also throws here.
            if (!interfaceType.IsInstanceOfType(theObject))
                throw new InvalidOperationException(string.Format("Type {0} is not assignable from the object",
                    (object)interfaceType.FullName));
            this.InternalSetResolver(interfaceType, new SingletonResolver(theObject));
        }

        /// <summary>
        /// RegisterSingleton by constructor method
        /// </summary>
        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            // Only the delegate is stored. theConstructor is not invoked at registration.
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
            // The extension RegisterScoped<TInterface>(Func) forwards here.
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
        /// Otherwise it waits until InternalSetResolver registers that type.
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
        /// Clears the resolvers only. Queued waiters stay, and they fire on the next registration
        /// of their type.
        /// </summary>
        public void CleanAllResolvers()
        {
            lock (this._lockObject)
                this._resolvers.Clear();
        }

        protected virtual void InjectProperties(object toReturn)
        {
            this._propertyInjector.Inject(toReturn);
        }

        /// <summary>
        /// The resolver is stored under the lock, but waiters run outside it so they can call back
        /// into the container.
        /// </summary>
        private void InternalSetResolver(Type interfaceType, IResolver resolver)
        {
            var flag = false;
            List<Action> actionList;
            lock (this._lockObject)
            {
                this._resolvers[interfaceType] = resolver;
                if (this._waiters.TryGetValue(interfaceType, out actionList))
                    flag = true;
            }

            // Waiters are never removed from _waiters, so each later registration of the same type
            // runs them again.
            if (!flag)
                return;
            foreach (var action in actionList)
                action();
        }

        public interface IResolver
        {
            ResolverType ResolveType { get; }

            object Resolve();

            /// <summary>
            /// Only the open generic resolvers keep these type arguments. The others ignore them.
            /// </summary>
            void SetGenericTypeParameters(Type[] genericTypeParameters);
        }

        /// <summary>
        /// A resolver whose instance is tied to a Scope rather than to the container.
        /// </summary>
        public interface IScopedResolver : IResolver
        {
            object Resolve(Scope scope);
        }

        public partial class ConstructingResolver : IResolver
        {
            private readonly Type _type;
            private readonly IMvxIoCProvider _parent;

            public ConstructingResolver(Type type, IMvxIoCProvider parent)
            {
                this._type = type;
                this._parent = parent;
            }

            public ResolverType ResolveType => ResolverType.DynamicPerResolve;

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        public partial class ConstructingOpenGenericResolver : IResolver
        {
            private readonly Type _genericTypeDefinition;
            private readonly IMvxIoCProvider _parent;
            /// <summary>
            /// Set through SetGenericTypeParameters. It stays null until that is called.
            /// </summary>
            private Type[] _genericTypeParameters;

            public ConstructingOpenGenericResolver(Type genericTypeDefinition, IMvxIoCProvider parent)
            {
                this._genericTypeDefinition = genericTypeDefinition;
                this._parent = parent;
            }

            public ResolverType ResolveType => ResolverType.DynamicPerResolve;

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
            private Scope _scope;
            private Object _theObject;

            public ConstructingScopedResolver(Type type, IMvxIoCProvider parent)
            {
                this._type = type;
                this._parent = parent;
            }

            public ResolverType ResolveType => ResolverType.Scoped;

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

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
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

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        public partial class SingletonResolver : IResolver
        {
            private readonly object _theObject;

            public SingletonResolver(object theObject)
            {
                this._theObject = theObject;
            }

            public ResolverType ResolveType => ResolverType.Singleton;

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

            public void SetGenericTypeParameters(Type[] genericTypeParameters)
            {
            }
        }

        /// <summary>
        /// The lifetime a resolver reports through ResolveType.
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
