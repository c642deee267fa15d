/*
 * Prism view model for the main route view; it only keeps the injected region manager and exposes
 * no properties or commands of its own.
 */
using Prism.Mvvm;
using Prism.Regions;

namespace TorviTro.Main.ViewModels
{
    /// <summary>
    /// 主窗口中的路线视图的视图模型
    /// </summary>
    /// <remarks>实现 Panel 导航</remarks>
    public class PanelMainViewModel : BindableBase
    {
        private readonly IRegionManager _region;

        /// <summary>通过依赖注入实例化视图模型类</summary>
        /// <param name="regionManager">区域管理器</param>
        public PanelMainViewModel(IRegionManager regionManager)
        {
            _region = regionManager;
        }
    }
}
