// Stand-in for HandyControl's TabControl and TabItem (HandyControl.Controls), written from this program's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using HandyControl.Data;

namespace HandyControl.Controls
{
    /// <summary>Tabs of hc:TabItem, with a close button when ShowCloseButton.</summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        public static readonly DependencyProperty ShowCloseButtonProperty = DependencyProperty.Register(
            "ShowCloseButton", typeof(bool), typeof(TabControl), new PropertyMetadata(false));

        public bool ShowCloseButton
        {
            get => (bool)GetValue(ShowCloseButtonProperty);
            set => SetValue(ShowCloseButtonProperty, value);
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is TabItem;

        protected override DependencyObject GetContainerForItemOverride() => new TabItem();
    }

    /// <summary>
    /// Its close button raises Closing (cancelable) then Closed, both with the tab's item (the view, when the
    /// tabs come from ItemsSource) as source; a tab added directly to Items is then removed.
    /// </summary>
    public class TabItem : System.Windows.Controls.TabItem
    {
        public static readonly RoutedEvent ClosingEvent = EventManager.RegisterRoutedEvent(
            "Closing", RoutingStrategy.Bubble, typeof(EventHandler<CancelRoutedEventArgs>), typeof(TabItem));

        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent(
            "Closed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TabItem));

        static TabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabItem), new FrameworkPropertyMetadata(typeof(TabItem)));
        }

        public event EventHandler<CancelRoutedEventArgs> Closing
        {
            add => AddHandler(ClosingEvent, value);
            remove => RemoveHandler(ClosingEvent, value);
        }

        public event RoutedEventHandler Closed
        {
            add => AddHandler(ClosedEvent, value);
            remove => RemoveHandler(ClosedEvent, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Close") is Button close) close.Click += (s, e) => Close();
        }

        public void Close()
        {
            var owner = ItemsControl.ItemsControlFromItemContainer(this);
            var item = owner?.ItemContainerGenerator.ItemFromContainer(this) ?? this;
            var closing = new CancelRoutedEventArgs(ClosingEvent, item);
            RaiseEvent(closing);
            if (closing.Cancel) return;
            RaiseEvent(new RoutedEventArgs(ClosedEvent, item));
            if (owner != null && owner.ItemsSource == null) owner.Items.Remove(item);
        }
    }
}
