/*
 * Stores the kind of link to draw next. It is LinkType.None until SetLinkType changes it.
 */
using TorviTroMap.Common.Beans;

namespace TorviTroMap.Common.Tools.impl
{
    /// <summary>
    /// 连线工具：记录要画的连线类型
    /// </summary>
    public class LinkTool
    {
        public LinkType LinkType { get; private set; } = LinkType.None;

        public void SetLinkType(LinkType linkType)
        {
            LinkType = linkType;
        }
    }
}
