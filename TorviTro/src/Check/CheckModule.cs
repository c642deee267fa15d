/*
 * Prism module for the check feature: the constructor keeps the injected region manager, and both
 * module hooks are empty, so loading the module registers no types and shows no views.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using TorviTro.Scan.Common.Bean;
using TorviTro.Scan.Common.Config;


namespace TorviTro.Check
{
    public class CheckModule : IModule
    {

        private readonly IRegionManager _regionManager;

        public CheckModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
