namespace TorviTroMap.Common.Beans
{
    /// <summary>
    /// 连线类型：本程序的模板不画连线
    /// </summary>
    public enum LinkType
    {
        None
    }
}
