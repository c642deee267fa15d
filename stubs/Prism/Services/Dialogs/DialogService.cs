// Stand-in for Prism's dialog service (Prism.Services.Dialogs), written from this program's calls.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Shows the view registered under the dialog's name in a modal window titled by its IDialogAware view model; the
    /// view model's RequestClose closes the window and the callback gets its result once the window is closed.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly IContainerProvider _container;

        public DialogService(IContainerProvider container)
        {
            _container = container;
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            var view = (FrameworkElement)_container.Resolve(typeof(object), name);
            if (view.DataContext == null)
                ViewModelLocationProvider.AutoWireViewModelChanged(view, (v, vm) => ((FrameworkElement)v).DataContext = vm);
            if (!(view.DataContext is IDialogAware aware))
                throw new InvalidOperationException($"The view model of dialog '{name}' must implement IDialogAware.");

            var window = new Window
            {
                Content = view, DataContext = aware, SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)));
            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
            if (owner != null && owner.IsVisible) window.Owner = owner;
            else window.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            IDialogResult result = null;
            Action<IDialogResult> close = r =>
            {
                result = r;
                window.Close();
            };
            aware.RequestClose += close;
            window.Closing += (s, e) => e.Cancel = !aware.CanCloseDialog();
            window.Closed += (s, e) =>
            {
                aware.RequestClose -= close;
                aware.OnDialogClosed();
                window.Content = null;
                callback?.Invoke(result ?? new DialogResult());
            };
            aware.OnDialogOpened(parameters ?? new DialogParameters());
            window.ShowDialog();
        }
    }
}
