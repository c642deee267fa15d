namespace TorviTroMap.Common.Items.Link
{
    /// <summary>
    /// 连线图元
    /// </summary>
    public interface ILink
    {
    }
}
