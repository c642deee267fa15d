/*
 * Wraps one row dictionary as a dynamic object, so WPF bindings by key name read and write entries
 * and raise PropertyChanged for the written key. A missing key reads as null. The dictionary is
 * kept by reference, so writes show up in Data and in whatever else holds it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;

namespace TorviTro.Ui.DataGrid.Bean
{
    /// <summary>
    /// 表格行：把一行数据字典的键当作可绑定的动态属性（列按 key 绑定与排序）
    /// </summary>
    public class BindAbleDynamicDictionary : DynamicObject, INotifyPropertyChanged
    {
        public BindAbleDynamicDictionary(Dictionary<string, object> data)
        {
            Data = data;
        }

        public Dictionary<string, object> Data { get; }

        public object this[string key]
        {
            get => Data.TryGetValue(key, out var value) ? value : null;
            set
            {
                Data[key] = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(key));
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = this[binder.Name];
            // Always returns true, so reading a key the row lacks gives null instead of a binder
            // exception.
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            this[binder.Name] = value;
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return Data.Keys;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
