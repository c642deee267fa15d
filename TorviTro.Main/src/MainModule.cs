/*
 * Prism module for the main screen. Registration puts PanelMain in the content region and makes
 * seven views available for navigation by type name. Initialization then opens "Overview" in the
 * main tab region, attaches MonitorViewControl's JSON handler to the named network client, and
 * starts MapTaskManager.
 */
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using TorviTro.Core.Constant;
using TorviTro.Main.Views;
using TorviTro.Main.Views.Status.Tasks;
using TorviTro.Net.Tcp;

namespace TorviTro.Main
{
    public class MainModule : IModule
    {
        private readonly IRegionManager _regionManager;

        public MainModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The name "Overview" works because RegisterForNavigation<Overview>() registers under
            // the type name by default, and Prism runs RegisterTypes before OnInitialized.
            _regionManager.RequestNavigate(RegionNames.MainTabRegion, "Overview");

            // 节点消息（SystemInfo、PrintStatus、Notify）交给 MonitorViewControl，并开始定时查询
            NetClientUtil.Instance.GetJsonFactory()?.GetClient(NetClientUtil.ClientName)?.AddRecvEvent(MonitorViewControl.Instance.JsonClientHandler);
            // Runs even if the handler above was not attached, since the ?. chain stops quietly on
            // a null factory or client.
            MapTaskManager.Instance.Init();
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // PanelMain is shown automatically whenever ContentRegion is created.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(PanelMain));
            containerRegistry.RegisterForNavigation<Overview>();
            containerRegistry.RegisterForNavigation<PanelTest>();
            containerRegistry.RegisterForNavigation<PanelPrintTask>();
            containerRegistry.RegisterForNavigation<PanelPrintConfig>();
            containerRegistry.RegisterForNavigation<PanelPrintLog>();
            containerRegistry.RegisterForNavigation<PanelTemplate>();
            containerRegistry.RegisterForNavigation<PanelPrintStatus>();
        }
    }
}
