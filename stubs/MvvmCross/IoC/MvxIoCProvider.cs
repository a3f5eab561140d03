// Stand-in for MvvmCross (IoC): a working container with type, singleton and lazy-singleton registrations,
// resolving and constructor injection (the constructor with the most resolvable parameters wins; a concrete
// class that was never registered is built the same way).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Exceptions;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        void RegisterType<TInterface>() where TInterface : class;
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message) : base(message) { }
        public MvxIoCResolveException(Exception inner, string message) : base(inner, message) { }
    }

    public class MvxIoCProvider : IMvxIoCProvider
    {
        private static readonly object InstanceLock = new object();

        private static MvxIoCProvider _instance;

        /// <summary>The container Mvx.IoCProvider hands out; created on first use if setup has not made one yet.</summary>
        public static MvxIoCProvider Instance
        {
            get
            {
                // Reading this creates an empty container if none exists yet. In MvvmCross the
                // provider's Instance stays null until Initialize has made one.
                lock (InstanceLock) return _instance ?? (_instance = new MvxIoCProvider());
            }
        }

        /// <summary>Creates a new, empty container and makes it the one Mvx.IoCProvider hands out.</summary>
        public static MvxIoCProvider Initialize()
        {
            // Each call replaces the container with a new empty one and drops all earlier
            // registrations. MvvmCross's Initialize returns the existing provider when one was
            // already made.
            lock (InstanceLock) return _instance = new MvxIoCProvider();
        }

        private abstract class Registration
        {
            public abstract object Get(MvxIoCProvider ioc);
        }

        private sealed class TypeRegistration : Registration
        {
            private readonly Type _type;
            public TypeRegistration(Type type) => _type = type;
            public override object Get(MvxIoCProvider ioc) => ioc.IoCConstruct(_type);
        }

        private sealed class SingletonRegistration : Registration
        {
            private readonly object _lock = new object();
            private Func<object> _factory;
            private object _instance;
            private bool _building;

            public SingletonRegistration(object instance) => _instance = instance;
            public SingletonRegistration(Func<object> factory) => _factory = factory;

            public override object Get(MvxIoCProvider ioc)
            {
                lock (_lock)
                {
                    if (_factory == null) return _instance;
                    if (_building) throw new MvxIoCResolveException("Circular dependency while building a singleton");
                    _building = true;
                    try
                    {
                        _instance = _factory();
                        _factory = null;
                        return _instance;
                    }
                    finally
                    {
                        _building = false;
                    }
                }
            }
        }

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        public MvxIoCProvider()
        {
            RegisterSingleton<IMvxIoCProvider>(this);
        }

        private void Register(Type type, Registration registration)
        {
            lock (_registrations) _registrations[type] = registration;
        }

        private Registration Find(Type type)
        {
            lock (_registrations) return _registrations.TryGetValue(type, out var r) ? r : null;
        }

        public void RegisterType<TInterface>() where TInterface : class => RegisterType(typeof(TInterface), typeof(TInterface));

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom => RegisterType(typeof(TFrom), typeof(TTo));

        private void RegisterType(Type tFrom, Type tTo) => Register(tFrom, new TypeRegistration(tTo));

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => Register(typeof(TInterface), new SingletonRegistration(theObject));

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
            => Register(typeof(TInterface), new SingletonRegistration(() => theConstructor()));

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Register(typeof(TInterface), new SingletonRegistration(() => IoCConstruct(typeof(TType))));

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            var registration = Find(type);
            if (registration != null) return registration.Get(this);
            if (IsConstructible(type)) return IoCConstruct(type);
            throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}");
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = CanResolve(typeof(T)) ? (T)Resolve(typeof(T)) : null;
            return resolved != null;
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        /// <summary>
        /// A concrete class that was never registered also counts here, and Resolve builds it. In
        /// MvvmCross, CanResolve and Resolve look only at registrations, so such a type is not
        /// resolvable there.
        /// </summary>
        public bool CanResolve(Type type) => Find(type) != null || IsConstructible(type);

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public object IoCConstruct(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(CanFill));
            if (constructor == null)
                throw new MvxIoCResolveException($"Failed to construct {type.FullName}: no constructor whose parameters can all be resolved");

            var arguments = constructor.GetParameters()
                .Select(p => Find(p.ParameterType) == null && p.HasDefaultValue ? p.DefaultValue : ResolveParameter(type, p))
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                throw new MvxIoCResolveException(e.InnerException, $"Failed to construct {type.FullName}: {e.InnerException?.Message}");
            }
        }

        private object ResolveParameter(Type owner, ParameterInfo parameter)
        {
            try
            {
                return Resolve(parameter.ParameterType);
            }
            catch (MvxIoCResolveException e)
            {
                throw new MvxIoCResolveException(e, $"Failed to resolve parameter {parameter.Name} of type {parameter.ParameterType.FullName} when creating {owner.FullName}");
            }
        }

        private bool CanFill(ParameterInfo parameter) => CanResolve(parameter.ParameterType) || parameter.HasDefaultValue;

        private static bool IsConstructible(Type type)
            => type.IsClass && !type.IsAbstract && type != typeof(string) && !type.ContainsGenericParameters
               && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructors().Length > 0;
    }
}
