/*
 * Carries one volume reading's length, width and height as unparsed text.
 */
namespace TorviTro.Scan.Common.Bean
{
    /// <summary>
    /// 一次体积读数(长宽高)
    /// </summary>
    public class BeanBarcode
    {
        public string Length { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
    }
}
