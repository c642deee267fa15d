// Stand-in for Prism's RegionManager (Prism.Regions), written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Prism.Ioc;

namespace Prism.Regions
{
    /// <summary>
    /// Holds the regions by name. A region is made as soon as RegionManager.RegionName is set on a ContentControl,
    /// Selector (TabControl) or ItemsControl; views registered for that name are built and added then.
    /// </summary>
    public class RegionManager : IRegionManager, IRegionCollection
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, (d, e) =>
            {
                if (e.NewValue is string name && ContainerLocator.Container?.Resolve(typeof(IRegionManager)) is RegionManager manager)
                    manager.CreateRegion(name, d);
            }));

        public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

        private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();
        private readonly Dictionary<string, List<Type>> _registered = new Dictionary<string, List<Type>>();
        private readonly IContainerProvider _container;

        public RegionManager(IContainerProvider container)
        {
            _container = container;
        }

        public IRegionCollection Regions => this;

        public IRegion this[string regionName] => _regions.TryGetValue(regionName, out var region)
            ? region
            : throw new KeyNotFoundException($"The region '{regionName}' does not exist.");

        public bool ContainsRegionWithName(string regionName) => _regions.ContainsKey(regionName);

        public IEnumerator<IRegion> GetEnumerator() => _regions.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void CreateRegion(string name, DependencyObject host)
        {
            var region = new Region(name, this, host);
            _regions[name] = region;
            if (!_registered.TryGetValue(name, out var types)) return;
            foreach (var type in types) region.Add(_container.Resolve(type));
        }

        /// <summary>The view is shown in the region now if it exists, and whenever a region of that name is made.</summary>
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!_registered.TryGetValue(regionName, out var types)) _registered[regionName] = types = new List<Type>();
            types.Add(viewType);
            if (_regions.TryGetValue(regionName, out var region)) region.Add(_container.Resolve(viewType));
            return this;
        }

        /// <summary>Builds a view registered for navigation under that name.</summary>
        internal object CreateView(string name) => _container.Resolve(typeof(object), name);

        public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, source, null, null);

        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters) =>
            RequestNavigate(regionName, source, null, navigationParameters);

        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback,
            NavigationParameters navigationParameters)
        {
            if (_regions.TryGetValue(regionName, out var region))
            {
                region.RequestNavigate(source, navigationCallback, navigationParameters);
                return;
            }
            Region.Report(navigationCallback, new NavigationResult(null,
                new KeyNotFoundException($"The region '{regionName}' does not exist.")));
        }
    }
}
