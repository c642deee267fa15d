/*
 * Plain property bag held by the property panel: the Category attributes put String and Enum under
 * Category1 and Integer and Boolean under Category2, while the two alignment properties carry no
 * category.
 */
using System.ComponentModel;
using System.Windows;

namespace TorviTro.Main.Views.Map.Edit
{
    public class PropertyGridModel
    {
        [Category("Category1")]
        public string String { get; set; }

        [Category("Category2")]
        public int Integer { get; set; }

        [Category("Category2")]
        public bool Boolean { get; set; }

        [Category("Category1")]
        public Gender Enum { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
    }
}
