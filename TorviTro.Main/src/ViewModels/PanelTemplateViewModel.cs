/*
 * View model for the template configuration tab. It forwards toolbar actions to the map editor
 * through Broadcast instead of calling it directly. OperatorCommand publishes its string argument
 * under MapRadioButtonChecked and ButtonClickCommand under MapButtonClick, so the receiving side
 * decides what each string means. Both commands are built on first access and cached. ZoomGrid
 * starts at 1 and raises change notification through SetProperty.
 */
using Prism.Commands;
using Prism.Regions;
using TorviTro.Core.Base;
using TorviTro.Core.Models;
using TorviTroCommon.Common.Utils;

namespace TorviTro.Main.ViewModels
{
    /// <summary>
    /// 模版配置面板的视图模型
    /// </summary>
    class PanelTemplateViewModel : RegionViewModelBase, ITabItemModel
    {
        public bool KeepAlive => true;
        public string? Title { get; set; } = "模板配置";
        public int TabItemIndex { get; } = int.MaxValue;
        public bool IsStartupTab { get; } = true;

        private int _zoomGrid = 1;
        public int ZoomGrid
        {
            get => _zoomGrid;
            set => SetProperty(ref _zoomGrid, value);
        }

        private DelegateCommand<string> _operatorCommand;
        public DelegateCommand<string> OperatorCommand =>
            _operatorCommand ?? (_operatorCommand = new DelegateCommand<string>(Operator));

        private void Operator(string args)
        {
            // The argument is passed on unchanged, including null when no CommandParameter is
            // bound.
            Broadcast.PushBroadcast("MapRadioButtonChecked", args);
        }

        private DelegateCommand<string> _buttonClickCmd;
        public DelegateCommand<string> ButtonClickCommand =>
            _buttonClickCmd ?? (_buttonClickCmd = new DelegateCommand<string>(ButtonClick));

        private void ButtonClick(string args)
        {
            Broadcast.PushBroadcast("MapButtonClick", args);
        }

        /// <summary>
        /// 模版配置试图
        /// </summary>
        public PanelTemplateViewModel(IRegionManager regionManager) : base(regionManager)
        {

        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
    }
}
