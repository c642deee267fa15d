// Stand-in for the dependency injection container behind Prism (Prism.Ioc), written from this program's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Prism.Ioc
{
    /// <summary>
    /// Builds objects with constructor injection: the public constructor with the most parameters is used and each
    /// parameter is resolved in turn. Unregistered concrete types are built on demand.
    /// </summary>
    public class Container : IContainerExtension
    {
        private readonly Dictionary<(Type, string), Func<object>> _map = new Dictionary<(Type, string), Func<object>>();

        public Container()
        {
            RegisterInstance(typeof(IContainerProvider), this);
            RegisterInstance(typeof(IContainerRegistry), this);
            RegisterInstance(typeof(IContainerExtension), this);
        }

        public IContainerRegistry Register(Type from, Type to, string name = null)
        {
            _map[(from, name)] = () => Create(to);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            object instance = null;
            var sync = new object();
            _map[(from, null)] = () =>
            {
                lock (sync)
                {
                    return instance ??= Create(to);
                }
            };
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _map[(type, null)] = () => instance;
            return this;
        }

        public object Resolve(Type type) => Resolve(type, null);

        public object Resolve(Type type, string name)
        {
            if (_map.TryGetValue((type, name), out var factory)) return factory();
            if (name != null) throw new InvalidOperationException($"Nothing is registered under the name '{name}' for {type}.");
            return Create(type);
        }

        private object Create(Type type)
        {
            if (type.IsInterface || type.IsAbstract) throw new InvalidOperationException($"{type} is not registered.");
            var ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null) return Activator.CreateInstance(type, true);
            var args = ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return ctor.Invoke(args);
        }
    }
}
