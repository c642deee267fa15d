// Stand-in for Prism's application base (Prism), written from this program's calls.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace Prism
{
    /// <summary>
    /// On startup: builds the container (region manager, event aggregator, dialog service, module catalog),
    /// RegisterTypes, ConfigureModuleCatalog, CreateShell (its regions are made as its XAML loads), loads the
    /// modules in catalog order, then OnInitialized shows the shell.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container => ContainerLocator.Container;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = new Container();
            ContainerLocator.SetContainerExtension(container);
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) => container.Resolve(type));
            var catalog = CreateModuleCatalog();
            container.RegisterInstance(typeof(IModuleCatalog), catalog);
            container.RegisterSingleton(typeof(IRegionManager), typeof(RegionManager));
            container.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            container.RegisterSingleton(typeof(IDialogService), typeof(DialogService));
            RegisterTypes(container);
            ConfigureModuleCatalog(catalog);
            var shell = CreateShell();
            if (shell != null) InitializeShell(shell);
            ((ModuleCatalog)catalog).Run(container);
            OnInitialized();
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected virtual void InitializeShell(Window shell)
        {
            MainWindow = shell;
        }

        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
