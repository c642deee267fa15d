/*
 * Prism module that registers the login service as one shared instance and shows the login panel
 * in the content region. Prism calls RegisterTypes before OnInitialized, so the view is attached
 * to the region before the navigation request is made.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using TorviTro.Core.Constant;
using TorviTro.Login.Service;
using TorviTro.Login.Service.Impl;
using TorviTro.Login.Views;

namespace TorviTro.Login
{
    public class LoginModule : IModule
    {
        private readonly IRegionManager _regionManager;

        public LoginModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The target is named by the view's type name through nameof, so renaming the class
            // keeps this string in step.
            _regionManager.RequestNavigate(RegionNames.ContentRegion, nameof(PanelLogin));
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Every resolve of ILoginService returns the same LoginService instance.
            containerRegistry.RegisterSingleton<ILoginService, LoginService>();
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(PanelLogin));
        }
    }
}
