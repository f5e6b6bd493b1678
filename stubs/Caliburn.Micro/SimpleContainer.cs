// Stand-in for Caliburn.Micro.SimpleContainer (Caliburn.Micro, whose served Core 5.x has another
// API): the container that the bootstrapper configures and IoC resolves from. A service is
// registered as an instance, a singleton (built once, on first request), a per-request type (built
// on every request) or a handler (called on every request); a later registration of a service
// replaces the earlier one. A type is built through its public constructor with the most
// parameters, each resolved from the container; a parameter with no registration gets its default
// value (null for a service). A service with no registration resolves to null.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Caliburn.Micro
{
    public class SimpleContainer
    {
        private readonly Dictionary<Type, Func<SimpleContainer, object>> handlers =
            new Dictionary<Type, Func<SimpleContainer, object>>();

        public void Instance<TService>(TService instance) =>
            Register(typeof(TService), _ => instance);

        public void Singleton<TImplementation>() => Singleton<TImplementation, TImplementation>();

        public void Singleton<TService, TImplementation>() where TImplementation : TService
        {
            object instance = null;
            bool built = false;
            Register(typeof(TService), container =>
            {
                lock (handlers)
                {
                    if (!built)
                    {
                        instance = container.BuildInstance(typeof(TImplementation));
                        built = true;
                    }
                    return instance;
                }
            });
        }

        public void PerRequest<TService, TImplementation>() where TImplementation : TService =>
            Register(typeof(TService), container => container.BuildInstance(typeof(TImplementation)));

        public void Handler<TService>(Func<SimpleContainer, object> handler) =>
            Register(typeof(TService), handler);

        public TService GetInstance<TService>() => (TService)GetInstance(typeof(TService), null);

        // No service is registered under a key here, so the key plays no part.
        public object GetInstance(Type service, string key)
        {
            Func<SimpleContainer, object> handler;
            lock (handlers)
                handlers.TryGetValue(service, out handler);
            return handler?.Invoke(this);
        }

        private void Register(Type service, Func<SimpleContainer, object> handler)
        {
            lock (handlers)
                handlers[service] = handler;
        }

        private object BuildInstance(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                return Activator.CreateInstance(type);
            var arguments = constructor.GetParameters().Select(ResolveArgument).ToArray();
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

        private object ResolveArgument(ParameterInfo parameter)
        {
            var value = GetInstance(parameter.ParameterType, null);
            if (value != null)
                return value;
            if (parameter.HasDefaultValue)
                return parameter.DefaultValue;
            return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }
    }
}
