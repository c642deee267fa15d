// Stand-in for HandyControl's event argument types (HandyControl.Data), written from this program's calls.
using System.Windows;

namespace HandyControl.Data
{
    /// <summary>A routed event carrying one value (Info): the search text, the selected menu item ...</summary>
    public class FunctionEventArgs<T> : RoutedEventArgs
    {
        public FunctionEventArgs(T info)
        {
            Info = info;
        }

        public FunctionEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public T Info { get; set; }
    }

    /// <summary>A routed event a handler can cancel (a tab about to close).</summary>
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public bool Cancel { get; set; }
    }

    public enum TitlePlacementType
    {
        Left,
        Top
    }
}
