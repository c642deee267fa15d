namespace TorviTroMap.Common
{
    /// <summary>
    /// 连线修改前的状态，交给 IMapController.UpdateLink
    /// </summary>
    public class LinkInfo
    {
    }
}
