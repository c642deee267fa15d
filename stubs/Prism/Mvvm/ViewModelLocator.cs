// Stand-in for Prism's ViewModelLocator / ViewModelLocationProvider (Prism.Mvvm), written from this program's calls.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>AutoWireViewModel="True" sets the view's DataContext at once (while InitializeComponent runs).</summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, (d, e) =>
            {
                if ((bool?)e.NewValue == true && d is FrameworkElement view)
                    ViewModelLocationProvider.AutoWireViewModelChanged(view, (v, vm) => ((FrameworkElement)v).DataContext = vm);
            }));

        public static bool? GetAutoWireViewModel(DependencyObject obj) => (bool?)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value) => obj.SetValue(AutoWireViewModelProperty, value);
    }

    /// <summary>Finds a view's view model: a registered type, else Views.X -> ViewModels.XViewModel in the view's assembly.</summary>
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> Registered = new Dictionary<string, Type>();
        private static Func<object, Type, object> _factory = (view, type) => Activator.CreateInstance(type, true);

        public static void SetDefaultViewModelFactory(Func<object, Type, object> factory) => _factory = factory;

        public static void Register(string viewTypeName, Type viewModelType) => Registered[viewTypeName] = viewModelType;

        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
        {
            var type = GetViewModelType(view.GetType());
            if (type != null) setDataContext(view, _factory(view, type));
        }

        private static Type GetViewModelType(Type viewType)
        {
            if (Registered.TryGetValue(viewType.ToString(), out var registered)) return registered;
            // Prism appends only "Model" to a view name ending in "View" (Views.MainView gives
            // ViewModels.MainViewModel); this stub always appends "ViewModel", giving
            // MainViewViewModel.
            return viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
        }
    }
}
