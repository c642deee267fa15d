/*
 * Tab view models expose a settable Title plus Prism's KeepAlive member.
 */
using Prism.Regions;

namespace TorviTro.Core.Models
{
    /// <summary>
    /// 选项卡视图模型：标题显示在选项卡头，KeepAlive 让切换后的选项卡留在区域中
    /// </summary>
    public interface ITabItemModel : IRegionMemberLifetime
    {
        string Title { get; set; }
    }
}
