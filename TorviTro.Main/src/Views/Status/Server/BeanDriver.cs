/*
 * Holds one drive's name, type and usage text plus a numeric Ratio, together with its table row
 * index. The constructor copies its arguments unchanged.
 */
namespace TorviTro.Main.Views.Status.Server
{
    /// <summary>
    /// 驱动器信息；Row 为其在表格中的行
    /// </summary>
    public class BeanDriver
    {
        public int Row { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Use { get; set; }
        public double Ratio { get; set; }

        public BeanDriver(int row, string name, string type, string use, double ratio)
        {
            Row = row;
            Name = name;
            Type = type;
            Use = use;
            Ratio = ratio;
        }
    }
}
