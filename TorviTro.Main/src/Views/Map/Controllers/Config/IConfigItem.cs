namespace TorviTro.Main.Views.Map.Controllers.Config
{
    /// <summary>
    /// 读取配置时组合的子项：ShapeConfigBean 或 GroupConfigBean
    /// </summary>
    public interface IConfigItem
    {
    }
}
