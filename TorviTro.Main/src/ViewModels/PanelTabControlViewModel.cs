/*
 * Handles closing of tabs in the main tab control. The Closed command removes the closed view from
 * MainTabRegion so Prism stops tracking it. Both commands are created on first access and then
 * cached in their fields.
 */
using HandyControl.Data;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using TorviTro.Core.Constant;
using System.Windows;

namespace TorviTro.Main.ViewModels
{
    public class PanelTabControlViewModel : BindableBase
    {
        private readonly IRegionManager _region;

        private DelegateCommand<HandyControl.Data.CancelRoutedEventArgs> _closingCmd;
        public DelegateCommand<HandyControl.Data.CancelRoutedEventArgs> ClosingCmd =>
            _closingCmd ?? (_closingCmd = new DelegateCommand<HandyControl.Data.CancelRoutedEventArgs>(Closing));

        private DelegateCommand<RoutedEventArgs> _closedCmd;
        public DelegateCommand<RoutedEventArgs> ClosedCmd =>
            _closedCmd ?? (_closedCmd = new DelegateCommand<RoutedEventArgs>(Closed));

        public PanelTabControlViewModel(IRegionManager regionManager)
        {
            _region = regionManager;
        }

        void Closing(HandyControl.Data.CancelRoutedEventArgs args)
        {

        }

        void Closed(RoutedEventArgs args)
        {
            // The indexer looks up MainTabRegion by name, so that region must be registered when a
            // tab closes. Deactivate runs before Remove so the view leaves the active set first; a
            // null OriginalSource skips both steps.
            var region = _region.Regions[RegionNames.MainTabRegion];
            if (args.OriginalSource != null)
            {
                region.Deactivate(args.OriginalSource);
                region.Remove(args.OriginalSource);
            }
        }
    }
}
