// Stand-in for Prism's parameter bag (Prism.Common), written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Prism.Common
{
    /// <summary>Ordered key/value pairs; can be built from a query string such as "msg=text&amp;btn=1".</summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase()
        {
        }

        protected ParametersBase(string query)
        {
            if (string.IsNullOrWhiteSpace(query)) return;
            // TrimStart drops every leading '?', where Prism skips only the first one.
            foreach (var pair in query.TrimStart('?').Split('&'))
            {
                if (pair.Length == 0) continue;
                var i = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(i < 0 ? pair : pair.Substring(0, i));
                // A pair with no '=' becomes a key with an empty value here; Prism drops such a
                // pair.
                Add(key, i < 0 ? "" : Uri.UnescapeDataString(pair.Substring(i + 1)));
            }
        }

        public object this[string key] => TryGetValue(key, out object value) ? value : null;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool TryGetValue<T>(string key, out T value)
        {
            var i = _entries.FindIndex(e => e.Key == key);
            value = i < 0 ? default : Convert<T>(_entries[i].Value);
            return i >= 0;
        }

        /// <summary>The value converted to T (a query string value "1" reads as int 1); default when missing.</summary>
        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        private static T Convert<T>(object value)
        {
            if (value == null || value is T) return (T)value;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (value is string s) return (T)TypeDescriptor.GetConverter(type).ConvertFromInvariantString(s);
            return (T)System.Convert.ChangeType(value, type);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
