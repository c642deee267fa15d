/*
 * A combo box entry pairing the stored value Key with its displayed Text; both can be changed.
 */
namespace TorviTro.Ui.ComboBox
{
    /// <summary>
    /// 下拉框的一项：Key 为值，Text 为显示文本
    /// </summary>
    public class ComboBoxItemBean
    {
        public ComboBoxItemBean(string key, string text)
        {
            Key = key;
            Text = text;
        }

        public string Key { get; set; }

        public string Text { get; set; }
    }
}
