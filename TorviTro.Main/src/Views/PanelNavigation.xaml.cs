/*
 * Filters and sorts the side navigation menu. The search bar stores a keyword and reapplies a
 * header filter to MenuNavigation, while a toggle button adds or clears a name sort on the menu
 * stored in its Tag.
 */
using System.ComponentModel;
using System.Windows.Controls;
using HandyControl.Controls;
using HandyControl.Data;

namespace TorviTro.Main.Views
{
    public partial class PanelNavigation
    {
        private string _searchKey;


        public PanelNavigation()
        {
            InitializeComponent();
        }

        private void SearchBar_OnSearchStarted(object sender, FunctionEventArgs<string> e)
        {
            // The keyword is kept in a field because the filter predicate reads it each time an
            // item is tested.
            _searchKey = e.Info;
            FilterItems();
        }

        private void ButtonAscending_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // 排序应用于子菜单
            if (sender is System.Windows.Controls.Primitives.ToggleButton menuButton && menuButton.Tag is ItemsControl menu)
            {
                if (menuButton.IsChecked == true)
                {
                    // Sorts by each item's "Name" property; unchecking clears every sort
                    // description on that menu, not only this one.
                    menu.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
                else
                {
                    menu.Items.SortDescriptions.Clear();
                }
            }
        }

        /// <summary>
        /// Assigning Filter makes the view test every item again; Contains(string) is ordinal and
        /// case-sensitive, and items without a SideMenuItem header are hidden while a keyword is
        /// set.
        /// </summary>
        private void FilterItems()
        {
            // 只显示标题包含搜索关键字的菜单项，关键字为空时全部显示
            MenuNavigation.Items.Filter = item => string.IsNullOrEmpty(_searchKey)
                || (item as SideMenuItem)?.Header?.ToString()?.Contains(_searchKey) == true;
        }
    }
}
