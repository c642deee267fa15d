// Stand-in for HandyControl's TextBox and SearchBar (HandyControl.Controls), written from this program's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HandyControl.Data;

namespace HandyControl.Controls
{
    /// <summary>A text box showing TitleElement.Title and InfoElement.Placeholder (template in Themes/Generic.xaml).</summary>
    public class TextBox : System.Windows.Controls.TextBox
    {
        static TextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(typeof(TextBox)));
        }
    }

    /// <summary>A text box raising SearchStarted (Info: the text) on Enter, or on every change when IsRealTime.</summary>
    public class SearchBar : TextBox
    {
        public static readonly RoutedEvent SearchStartedEvent = EventManager.RegisterRoutedEvent(
            "SearchStarted", RoutingStrategy.Bubble, typeof(EventHandler<FunctionEventArgs<string>>), typeof(SearchBar));

        public event EventHandler<FunctionEventArgs<string>> SearchStarted
        {
            add => AddHandler(SearchStartedEvent, value);
            remove => RemoveHandler(SearchStartedEvent, value);
        }

        public bool IsRealTime { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter) Search();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (IsRealTime) Search();
        }

        private void Search() => RaiseEvent(new FunctionEventArgs<string>(SearchStartedEvent, this) { Info = Text });
    }
}
