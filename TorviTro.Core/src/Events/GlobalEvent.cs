using Prism.Events;

namespace TorviTro.Core.Events
{
    /// <summary>
    /// 全局事件，载荷任意
    /// </summary>
    public class GlobalEvent : PubSubEvent<object>
    {
    }
}
