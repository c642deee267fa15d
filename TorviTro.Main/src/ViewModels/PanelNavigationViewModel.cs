/*
 * Drives the side menu of the main window. SelectCmd takes a menu tag and asks Prism to navigate
 * MainTabRegion to the view registered under that name. The request carries a parameter named
 * param set to true. SwitchItemCommand receives HandyControl side-menu switch events.
 */
using HandyControl.Controls;
using HandyControl.Data;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using TorviTro.Core.Constant;

namespace TorviTro.Main.ViewModels
{
    /// <summary>
    /// 主窗口中侧边栏区域的视图模型
    /// </summary>
    public class PanelNavigationViewModel : BindableBase
    {
        private readonly IRegionManager _regionManager;
        private readonly IContainerProvider _provider;
        private readonly IContainerExtension _container;

        /// <summary>
        /// 导航栏标题
        /// </summary>
        private string _title = "星辰科技";
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public DelegateCommand<FunctionEventArgs<object>> SwitchItemCommand { get; set; }
        public DelegateCommand<string> SelectCmd { set; get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PanelNavigationViewModel(IRegionManager regionManager, IContainerProvider containerProvider, IContainerExtension container)
        {
            _regionManager = regionManager;
            _provider = containerProvider;
            _container = container;

            SwitchItemCommand = new DelegateCommand<FunctionEventArgs<object>>(OnSwitchItem);
            SelectCmd = new DelegateCommand<string>(Select);
        }

        private void OnSwitchItem(FunctionEventArgs<object> e)
        {
            // Only events whose Info is a SideMenuItem get past this check.
            if (e.Info is not SideMenuItem item) return;
        }

        /// <summary>
        /// 选择导航菜单
        /// 注意：此处可采用菜单项Tag绑定数据
        /// </summary>
        private void Select(string tag)
        {
            // A command fired without a CommandParameter passes null here, which opens the
            // Overview view.
            Navigate(tag ?? "Overview");
        }

        /// <summary>
        /// 导航到选项卡
        /// </summary>
        private void Navigate(string navigatePath)
        {
            if (navigatePath == null) return;

            var parameters = new NavigationParameters
            {
                { "param", true }
            };

            // The tag must match a view name registered with Prism's container. RequestNavigate
            // reuses an existing tab whose view model answers true from IsNavigationTarget instead
            // of creating another.
            _regionManager.RequestNavigate(RegionNames.MainTabRegion, navigatePath, parameters);
        }
    }
}
