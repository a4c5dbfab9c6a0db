// Stand-in for XLabs.Ioc (XLabs 2.0): the service container that the app resolves its platform services from.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    /// <summary>Holds one instance per service type; the host registers them and hands the container to Resolver.</summary>
    public class SimpleContainer : IResolver
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public SimpleContainer Register<T>(T service) where T : class
        {
            _services[typeof(T)] = service;
            return this;
        }

        public IResolver GetResolver()
        {
            return this;
        }

        /// <summary>An unregistered type gives null.</summary>
        public T Resolve<T>() where T : class
        {
            object service;
            return _services.TryGetValue(typeof(T), out service) ? (T)service : null;
        }
    }

    public static class Resolver
    {
        private static IResolver _resolver;

        public static void SetResolver(IResolver resolver)
        {
            _resolver = resolver;
        }

        public static T Resolve<T>() where T : class
        {
            if (_resolver == null)
                throw new InvalidOperationException("Resolver.SetResolver has not been called");
            return _resolver.Resolve<T>();
        }
    }
}
