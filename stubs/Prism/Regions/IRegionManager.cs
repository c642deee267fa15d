// Stand-in for Prism's region interfaces (Prism.Regions), written from this program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);

        void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback,
            NavigationParameters navigationParameters);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegion
    {
        string Name { get; }

        ReadOnlyObservableCollection<object> Views { get; }

        ReadOnlyObservableCollection<object> ActiveViews { get; }

        IRegionManager Add(object view);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);

        void RequestNavigate(string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }
}
