/*
 * Keeps the ordered list of selected items and tracks a Primary item. Each item's IsSelected is
 * updated when it joins or leaves, so the item redraws. Add keeps an existing primary, Set makes
 * the item primary, and Remove falls back to the first remaining item. Every change raises
 * PropertyChanged for Items. Calls that change nothing return early without notifying, except Set
 * on an item that is already primary, which still notifies.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TorviTroMap.Common.Items;

namespace TorviTroMap.Common
{
    /// <summary>
    /// MapView 的选中图元；Primary 是主选中项，每次变化发出 PropertyChanged
    /// </summary>
    public class Selection : INotifyPropertyChanged, IEnumerable<MapItem>
    {
        private readonly List<MapItem> _items = new List<MapItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        public MapItem Primary { get; private set; }

        public IReadOnlyList<MapItem> Items => _items;

        public int Count => _items.Count;

        public void Clear()
        {
            if (_items.Count == 0) return;
            // Each item is unflagged before the list is cleared, so no item is left showing as
            // selected.
            foreach (var item in _items) item.IsSelected = false;
            _items.Clear();
            Primary = null;
            OnChanged();
        }

        /// <summary>
        /// 设为主选中项（未选中时加入）
        /// </summary>
        public void Set(MapItem item)
        {
            if (!_items.Contains(item))
            {
                _items.Add(item);
                item.IsSelected = true;
            }
            Primary = item;
            OnChanged();
        }

        public void Add(MapItem item)
        {
            if (_items.Contains(item)) return;
            _items.Add(item);
            item.IsSelected = true;
            if (Primary == null) Primary = item;
            OnChanged();
        }

        public void Remove(MapItem item)
        {
            if (!_items.Remove(item)) return;
            item.IsSelected = false;
            // For example, if A, B and C are selected with A primary, removing A makes B primary.
            // Removing the last item sets Primary to null.
            if (Primary == item) Primary = _items.FirstOrDefault();
            OnChanged();
        }

        public IEnumerator<MapItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnChanged()
        {
            // Always names Items, even when only Primary moved, so listeners need to reread both.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Items)));
        }
    }
}
