/*
 * Fixed description of one row in the property panel. It holds the model property to bind, the
 * label text, and whether editing is forbidden even when the property has a setter.
 */
namespace TorviTroMap.Panels
{
    /// <summary>
    /// 属性面板显示的一项：模型属性名、显示名、是否只读
    /// </summary>
    public class FilterBean
    {
        public FilterBean(string name, string displayName, bool isReadOnly)
        {
            Name = name;
            DisplayName = displayName;
            IsReadOnly = isReadOnly;
        }

        public string Name { get; }

        public string DisplayName { get; }

        public bool IsReadOnly { get; }
    }
}
