// Stand-in for Prism's regions and their control adapters (Prism.Regions), written from this program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Prism.Regions
{
    /// <summary>A ContentControl shows the one active view, a Selector lists the views and selects it, an ItemsControl shows all.</summary>
    public class Region : IRegion, IRegionNavigationService
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly ObservableCollection<object> _active = new ObservableCollection<object>();
        private readonly RegionManager _manager;
        private readonly bool _single = true;

        public Region(string name, RegionManager manager, DependencyObject host)
        {
            Name = name;
            _manager = manager;
            Views = new ReadOnlyObservableCollection<object>(_views);
            ActiveViews = new ReadOnlyObservableCollection<object>(_active);
            switch (host)
            {
                case ContentControl content:
                    _active.CollectionChanged += (s, e) => content.Content = _active.FirstOrDefault();
                    break;
                case Selector selector:
                    selector.ItemsSource = _views;
                    _active.CollectionChanged += (s, e) => selector.SelectedItem = _active.FirstOrDefault();
                    selector.SelectionChanged += (s, e) =>
                    {
                        if (e.OriginalSource != selector) return;
                        foreach (var view in e.AddedItems) Activate(view);
                    };
                    break;
                case ItemsControl items:
                    items.ItemsSource = _views;
                    _single = false;
                    break;
                default:
                    throw new InvalidOperationException($"A region can't be held by {host.GetType()}.");
            }
        }

        public string Name { get; }

        public ReadOnlyObservableCollection<object> Views { get; }

        public ReadOnlyObservableCollection<object> ActiveViews { get; }

        IRegion IRegionNavigationService.Region => this;

        public IRegionManager Add(object view)
        {
            // Prism throws when the view is already in the region; this stub ignores a second add.
            if (_views.Contains(view)) return _manager;
            _views.Add(view);
            if (!_single || _active.Count == 0) Activate(view);
            return _manager;
        }

        public void Remove(object view)
        {
            // Prism throws for a view not in the region, both here and in Activate; this stub
            // ignores it.
            _active.Remove(view);
            _views.Remove(view);
        }

        public void Activate(object view)
        {
            if (_active.Contains(view) || !_views.Contains(view)) return;
            if (_single)
            {
                foreach (var old in _active.ToList()) Deactivate(old);
            }
            _active.Add(view);
        }

        /// <summary>A view whose IRegionMemberLifetime.KeepAlive is false leaves the region here.</summary>
        public void Deactivate(object view)
        {
            // Prism throws for a view not in the region, and always in an all-active
            // (ItemsControl) region; this stub only deactivates an active view.
            if (!_active.Remove(view)) return;
            if (!Both<IRegionMemberLifetime>(view).All(l => l.KeepAlive)) _views.Remove(view);
        }

        /// <summary>
        /// Calls OnNavigatedFrom of the active views, activates the view of that type name that IsNavigationTarget
        /// (else builds the one registered under the name) and calls its OnNavigatedTo.
        /// </summary>
        public void RequestNavigate(string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            var context = new NavigationContext(this, new Uri(target, UriKind.RelativeOrAbsolute), navigationParameters);
            try
            {
                foreach (var view in _active.ToList()) Both<INavigationAware>(view).ToList().ForEach(n => n.OnNavigatedFrom(context));
                // Prism matches on the target's path only; this stub compares the whole target, so
                // "ViewA?id=1" matches no view and goes to CreateView.
                var next = _views.FirstOrDefault(v => (v.GetType().Name == target || v.GetType().FullName == target)
                                                      && Both<INavigationAware>(v).All(n => n.IsNavigationTarget(context)))
                           ?? _manager.CreateView(target);
                Add(next);
                Activate(next);
                Both<INavigationAware>(next).ToList().ForEach(n => n.OnNavigatedTo(context));
                Report(navigationCallback, new NavigationResult(context, true));
            }
            catch (Exception ex)
            {
                Report(navigationCallback, new NavigationResult(context, ex));
            }
        }

        internal static void Report(Action<NavigationResult> callback, NavigationResult result)
        {
            if (result.Error != null) Trace.WriteLine("Navigation failed: " + result.Error);
            callback?.Invoke(result);
        }

        /// <summary>The view and its view model (DataContext), where they are T.</summary>
        private static IEnumerable<T> Both<T>(object view) where T : class
        {
            if (view is T v) yield return v;
            if ((view as FrameworkElement)?.DataContext is T vm && !ReferenceEquals(vm, view)) yield return vm;
        }
    }
}
