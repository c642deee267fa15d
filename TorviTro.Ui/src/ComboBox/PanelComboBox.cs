/*
 * A WPF ComboBox that its constructor sets up to show ComboBoxItemBean.Text and to select by Key,
 * filled from a dictionary's values.
 */
using System.Collections.Generic;

namespace TorviTro.Ui.ComboBox
{
    /// <summary>
    /// 下拉框：显示 ComboBoxItemBean.Text，取值为 ComboBoxItemBean.Key
    /// </summary>
    public class PanelComboBox : System.Windows.Controls.ComboBox
    {
        public PanelComboBox()
        {
            DisplayMemberPath = nameof(ComboBoxItemBean.Text);
            SelectedValuePath = nameof(ComboBoxItemBean.Key);
        }

        /// <summary>
        /// 按字典顺序填充选项并选中第 index 项
        /// </summary>
        public void InitComBoBox(Dictionary<string, ComboBoxItemBean> items, int index)
        {
            // Items follow the dictionary's enumeration order, and a null dictionary clears the
            // list.
            ItemsSource = items?.Values;
            SelectedIndex = index;
        }

        /// <summary>
        /// 选中项的 Key，未选中时为 null
        /// </summary>
        public string GetValue()
        {
            return (SelectedItem as ComboBoxItemBean)?.Key;
        }
    }
}
