/*
 * View model for the test print tab. The constructor sets About to a fixed label, and SetProperty
 * raises the change so bindings show it. IsNavigationTarget returns true, so Prism reuses the one
 * instance on repeat navigation.
 */
using Prism.Regions;
using TorviTro.Core.Base;
using TorviTro.Core.Models;

namespace TorviTro.Main.ViewModels
{
    /// <summary>
    /// 测试打印面板的视图模型
    /// </summary>
    class PanelTestViewModel : RegionViewModelBase, ITabItemModel
    {
        #region Declaration

        private string? _about;
        public string? About
        {
            get => _about;
            set => SetProperty(ref _about, value);
        }

        #endregion

        public bool KeepAlive => true;
        public string? Title { get; set; } = "测试";
        public int TabItemIndex { get; } = int.MaxValue;
        public bool IsStartupTab { get; } = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PanelTestViewModel(IRegionManager regionManager) : base(regionManager)
        {
            About = "测试";
        }


        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

    }
}
