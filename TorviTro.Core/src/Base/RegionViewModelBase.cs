/*
 * Base view model for Prism region views. It keeps the region manager for subclasses to navigate
 * with and by default reuses the existing instance as the navigation target. Its navigation hooks
 * are empty, for subclasses to override.
 */
using Prism.Mvvm;
using Prism.Regions;

namespace TorviTro.Core.Base
{
    /// <summary>
    /// 区域视图的视图模型基类，参与区域导航
    /// </summary>
    public class RegionViewModelBase : BindableBase, INavigationAware
    {
        protected IRegionManager RegionManager { get; }

        public RegionViewModelBase(IRegionManager regionManager)
        {
            RegionManager = regionManager;
        }

        /// <summary>
        /// 是否复用当前实例作为导航目标
        /// </summary>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
