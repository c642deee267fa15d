/*
 * One action button's image path text and caption, used by PanelDataGrid to build a button in an
 * action column.
 */
namespace TorviTro.Ui.Tables.Bean
{
    /// <summary>
    /// 操作列的按钮：图片与文字
    /// </summary>
    public class ActionBean
    {
        public ActionBean(string image, string text)
        {
            Image = image;
            Text = text;
        }

        public string Image { get; set; }

        public string Text { get; set; }
    }
}
