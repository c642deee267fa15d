// Stand-in for Prism's modules and module catalogs (Prism.Modularity), written from this program's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public class ModuleInfo
    {
        public ModuleInfo(string moduleName, string moduleType)
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
        }

        public string ModuleName { get; set; }

        /// <summary>Assembly-qualified type name of the IModule.</summary>
        public string ModuleType { get; set; }

        /// <summary>Path of the assembly file to load the module from (null: load by ModuleType).</summary>
        public string Ref { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        IModuleCatalog AddModule(ModuleInfo moduleInfo);
    }

    /// <summary>Modules in the order they were added; each loads once.</summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules => _modules;

        public IModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            if (_modules.All(m => m.ModuleType != moduleInfo.ModuleType)) _modules.Add(moduleInfo);
            return this;
        }

        /// <summary>Loads each module type, builds it from the container, then calls RegisterTypes and OnInitialized.</summary>
        internal void Run(IContainerExtension container)
        {
            foreach (var info in _modules.ToList())
            {
                var type = info.Ref == null
                    ? Type.GetType(info.ModuleType, true)
                    : Assembly.LoadFrom(info.Ref).GetType(info.ModuleType.Split(',')[0].Trim(), true);
                var module = (IModule)container.Resolve(type);
                module.RegisterTypes(container);
                module.OnInitialized(container);
            }
        }
    }

    public static class ModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog) where T : IModule =>
            catalog.AddModule(new ModuleInfo(typeof(T).Name, typeof(T).AssemblyQualifiedName));
    }
}
