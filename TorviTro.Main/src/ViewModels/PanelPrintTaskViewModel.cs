/*
 * View model for the print task tab, carrying only tab metadata. Because IsNavigationTarget always
 * returns true, repeat navigation to this view reuses the instance already in the region.
 */
using Prism.Regions;
using TorviTro.Core.Base;
using TorviTro.Core.Models;

namespace TorviTro.Main.ViewModels
{
    /// <summary>
    /// 打印任务面板的视图模型
    /// </summary>
    class PanelPrintTaskViewModel : RegionViewModelBase, ITabItemModel
    {
        public bool KeepAlive => true;
        public string? Title { get; set; } = "打印任务";
        public int TabItemIndex { get; } = int.MaxValue;
        public bool IsStartupTab { get; } = true;

        /// <summary>
        /// 打印试图
        /// </summary>
        public PanelPrintTaskViewModel(IRegionManager regionManager) : base(regionManager)
        {

        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
    }
}
