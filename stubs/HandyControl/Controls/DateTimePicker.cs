// Stand-in for HandyControl's DateTimePicker (HandyControl.Controls), written from this program's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace HandyControl.Controls
{
    /// <summary>
    /// Shows SelectedDateTime in DateTimeFormat; typed text is read back on Enter or when focus leaves (empty: no
    /// selection); a double click opens a calendar to pick the day, keeping the time of day.
    /// </summary>
    public class DateTimePicker : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register(
            "SelectedDateTime", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DateTimePicker)d).ShowValue()));

        public static readonly DependencyProperty DateTimeFormatProperty = DependencyProperty.Register(
            "DateTimeFormat", typeof(string), typeof(DateTimePicker),
            new PropertyMetadata("yyyy-MM-dd HH:mm:ss", (d, e) => ((DateTimePicker)d).ShowValue()));

        private readonly Popup _popup;
        private bool _edited;

        public DateTimePicker()
        {
            var calendar = new Calendar();
            calendar.SelectedDatesChanged += (s, e) =>
            {
                if (calendar.SelectedDate is DateTime day) SelectedDateTime = day.Date + (SelectedDateTime?.TimeOfDay ?? TimeSpan.Zero);
                _popup.IsOpen = false;
            };
            _popup = new Popup { Child = calendar, PlacementTarget = this, StaysOpen = false };
        }

        public DateTime? SelectedDateTime
        {
            get => (DateTime?)GetValue(SelectedDateTimeProperty);
            set => SetValue(SelectedDateTimeProperty, value);
        }

        public string DateTimeFormat
        {
            get => (string)GetValue(DateTimeFormatProperty);
            set => SetValue(DateTimeFormatProperty, value);
        }

        private void ShowValue()
        {
            Text = SelectedDateTime?.ToString(DateTimeFormat) ?? "";
            _edited = false;
        }

        private void ReadText()
        {
            if (!_edited) return;
            if (string.IsNullOrWhiteSpace(Text)) SelectedDateTime = null;
            else if (DateTime.TryParse(Text, out var value)) SelectedDateTime = value;
            ShowValue();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            _edited = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter) ReadText();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            ReadText();
        }

        /// <summary>
        /// In this stub, a double click opens a calendar that picks only the day. HandyControl's
        /// DateTimePicker instead opens a dropdown with a calendar and a clock from its own button.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            _popup.IsOpen = true;
        }
    }
}
