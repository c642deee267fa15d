/*
 * Holds one disk's name, read and write figures, and volume as display strings, together with the
 * table row it belongs to. The constructor only copies its arguments.
 */
namespace TorviTro.Main.Views.Status.Server
{
    /// <summary>
    /// 磁盘信息；Row 为其在表格中的行
    /// </summary>
    public class BeanDisk
    {
        public int Row { get; set; }
        public string Name { get; set; }
        public string Read { get; set; }
        public string Write { get; set; }
        public string Volume { get; set; }

        public BeanDisk(int row, string name, string read, string write, string volume)
        {
            Row = row;
            Name = name;
            Read = read;
            Write = write;
            Volume = volume;
        }
    }
}
