// Stand-in for HandyControl's SideMenu and SideMenuItem (HandyControl.Controls), written from this program's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HandyControl.Data;

namespace HandyControl.Controls
{
    /// <summary>A side menu of SideMenuItems; a click selects the item and raises SelectionChanged (Info: the item).</summary>
    public class SideMenu : ItemsControl
    {
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectionChanged", RoutingStrategy.Bubble, typeof(EventHandler<FunctionEventArgs<object>>), typeof(SideMenu));

        public event EventHandler<FunctionEventArgs<object>> SelectionChanged
        {
            add => AddHandler(SelectionChangedEvent, value);
            remove => RemoveHandler(SelectionChangedEvent, value);
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is SideMenuItem;

        protected override DependencyObject GetContainerForItemOverride() => new SideMenuItem();

        internal void Select(SideMenuItem selected)
        {
            Mark(this, selected);
            RaiseEvent(new FunctionEventArgs<object>(SelectionChangedEvent, this) { Info = selected });
        }

        private static void Mark(ItemsControl parent, SideMenuItem selected)
        {
            foreach (var item in parent.Items)
            {
                if (!(parent.ItemContainerGenerator.ContainerFromItem(item) is SideMenuItem container)) continue;
                container.IsSelected = container == selected;
                Mark(container, selected);
            }
        }
    }

    /// <summary>A menu entry (Header, sub-items); a click selects it and runs Command with CommandParameter.</summary>
    public class SideMenuItem : HeaderedItemsControl
    {
        static SideMenuItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SideMenuItem), new FrameworkPropertyMetadata(typeof(SideMenuItem)));
        }

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(SideMenuItem), new PropertyMetadata(false));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(SideMenuItem), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(SideMenuItem), new PropertyMetadata(null));

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is SideMenuItem;

        protected override DependencyObject GetContainerForItemOverride() => new SideMenuItem();

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (e.Handled) return;
            e.Handled = true;
            var parent = ItemsControlFromItemContainer(this);
            while (parent != null && !(parent is SideMenu)) parent = ItemsControlFromItemContainer(parent);
            (parent as SideMenu)?.Select(this);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }
}
