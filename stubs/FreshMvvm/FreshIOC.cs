// Stand-in for FreshMvvm's IoC container (FreshIOC / IFreshIOC): type, instance and named
// registrations, and construction with constructor arguments resolved from the container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FreshMvvm
{
    public interface IFreshIOC
    {
        void Register<RegisterType, RegisterImplementation>()
            where RegisterType : class where RegisterImplementation : class, RegisterType;
        void Register<RegisterType>(RegisterType instance) where RegisterType : class;
        void Register<RegisterType>(RegisterType instance, string name) where RegisterType : class;
        ResolveType Resolve<ResolveType>() where ResolveType : class;
        ResolveType Resolve<ResolveType>(string name) where ResolveType : class;
        object Resolve(Type resolveType);
        bool CanResolve<ResolveType>() where ResolveType : class;
        void Unregister<RegisterType>(string name);
    }

    /// <summary>
    /// FreshMvvm's built-in container reports a failed resolution with TinyIoC's
    /// TinyIoCResolutionException, not with this type.
    /// </summary>
    public class ResolutionException : Exception
    {
        public ResolutionException(Type type, string reason)
            : base($"Unable to resolve type: {type.FullName}. {reason}") { }
    }

    public static class FreshIOC
    {
        public static IFreshIOC Container { get; } = new FreshTinyIOCBuiltIn();
    }

    /// <summary>
    /// Interface or abstract registrations are shared singletons; concrete self-registrations make a
    /// new object per resolve. Unregistered concrete classes are built with their constructor
    /// arguments resolved; unregistered interfaces cannot be resolved.
    /// </summary>
    public class FreshTinyIOCBuiltIn : IFreshIOC
    {
        private sealed class Registration
        {
            public Type ImplementationType;
            public object Instance;
            public bool Singleton;
        }

        private readonly object _sync = new object();
        private readonly Dictionary<(Type, string), Registration> _registrations = new Dictionary<(Type, string), Registration>();

        public void Register<RegisterType, RegisterImplementation>()
            where RegisterType : class where RegisterImplementation : class, RegisterType
        {
            var singleton = typeof(RegisterType).IsInterface || typeof(RegisterType).IsAbstract;
            Add(typeof(RegisterType), "", new Registration { ImplementationType = typeof(RegisterImplementation), Singleton = singleton });
        }

        public void Register<RegisterType>(RegisterType instance) where RegisterType : class
            => Register(instance, "");

        public void Register<RegisterType>(RegisterType instance, string name) where RegisterType : class
            => Add(typeof(RegisterType), name, new Registration { Instance = instance, Singleton = true });

        public ResolveType Resolve<ResolveType>() where ResolveType : class => (ResolveType)Resolve(typeof(ResolveType), "");

        public ResolveType Resolve<ResolveType>(string name) where ResolveType : class => (ResolveType)Resolve(typeof(ResolveType), name);

        public object Resolve(Type resolveType) => Resolve(resolveType, "");

        public bool CanResolve<ResolveType>() where ResolveType : class => CanResolve(typeof(ResolveType), 0);

        public void Unregister<RegisterType>(string name)
        {
            lock (_sync)
                _registrations.Remove((typeof(RegisterType), name ?? ""));
        }

        private void Add(Type type, string name, Registration registration)
        {
            lock (_sync)
                _registrations[(type, name ?? "")] = registration;
        }

        private Registration Find(Type type, string name)
        {
            lock (_sync)
                return _registrations.TryGetValue((type, name ?? ""), out var registration) ? registration : null;
        }

        private object Resolve(Type type, string name, int depth = 0)
        {
            var registration = Find(type, name);
            if (registration == null)
            {
                if (!string.IsNullOrEmpty(name))
                    throw new ResolutionException(type, $"Nothing is registered under the name '{name}'.");
                return Construct(type, depth);
            }

            if (registration.Instance != null)
                return registration.Instance;

            var created = Construct(registration.ImplementationType, depth);
            if (registration.Singleton)
            {
                lock (_sync)
                {
                    if (registration.Instance != null)
                        return registration.Instance;
                    registration.Instance = created;
                }
            }
            return created;
        }

        private bool CanResolve(Type type, int depth)
        {
            if (Find(type, "") is Registration registration)
                return registration.Instance != null || CanConstruct(registration.ImplementationType, depth);
            return CanConstruct(type, depth);
        }

        private bool CanConstruct(Type type, int depth)
            => IsConstructable(type) && depth < 32 && Constructors(type).Any(c => Satisfiable(c, depth));

        private static bool IsConstructable(Type type)
            => type.IsClass && !type.IsAbstract && type != typeof(string) && !type.IsArray && !typeof(Delegate).IsAssignableFrom(type);

        private static IEnumerable<ConstructorInfo> Constructors(Type type)
            => type.GetConstructors().OrderByDescending(c => c.GetParameters().Length);

        private bool Satisfiable(ConstructorInfo constructor, int depth)
            => constructor.GetParameters().All(p => p.HasDefaultValue || CanResolve(p.ParameterType, depth + 1));

        /// <summary>
        /// Takes the constructor with the most parameters that the container can satisfy.
        /// </summary>
        private object Construct(Type type, int depth)
        {
            if (!IsConstructable(type))
                throw new ResolutionException(type, "It is not registered and cannot be constructed.");

            var constructor = Constructors(type).FirstOrDefault(c => Satisfiable(c, depth))
                ?? throw new ResolutionException(type, "No constructor has arguments the container can resolve.");

            var arguments = constructor.GetParameters()
                .Select(p => p.HasDefaultValue && !CanResolve(p.ParameterType, depth + 1) ? p.DefaultValue : Resolve(p.ParameterType, "", depth + 1))
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
