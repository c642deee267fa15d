/*
 * View model for the overview tab shown in the main tab region. On construction it fills About
 * with the assembly name and version, then subscribes to GlobalEvent through the event aggregator.
 * Each publish of that event shows a Yes/No information box. IsNavigationTarget always returns
 * true, so Prism reuses this instance when the view is navigated to again.
 */
using System.Reflection;
using Prism.Events;
using Prism.Regions;
using TorviTro.Core.Base;
using TorviTro.Core.Events;
using TorviTro.Core.Models;
using HandyControl.Controls;

namespace TorviTro.Main.ViewModels
{
    public class OverviewViewModel : RegionViewModelBase, ITabItemModel
    {
        private readonly IRegionManager _region;
        private readonly IEventAggregator _ea;  //用于事件的发布订阅

        private string? _about;
        public string? About
        {
            get => _about;
            set => SetProperty(ref _about, value);
        }

        public bool KeepAlive => true;
        public string? Title { get; set; } = "概述";
        public int TabItemIndex { get; } = int.MaxValue;
        public bool IsStartupTab { get; } = true;

        public OverviewViewModel(IRegionManager regionManager, IEventAggregator ea) : base(regionManager)
        {
            _ea = ea;
            _region = regionManager;
            // GetExecutingAssembly is the assembly holding this class, so About shows this
            // module's name and version joined by a space, not the host executable's.
            About = Assembly.GetExecutingAssembly().GetName().Name + " " + Assembly.GetExecutingAssembly().GetName().Version;
        
            //订阅全局事件
            _ea.GetEvent<GlobalEvent>().Subscribe(GlobalMessageReceived);
        }
        
        //全局事件接收处理
        private void GlobalMessageReceived(object obj)
        {
            MessageBox.Show("内容","标题", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Information);
        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        
    }
}
