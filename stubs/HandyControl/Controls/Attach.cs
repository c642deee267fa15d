// Stand-in for HandyControl's attached properties TitleElement, InfoElement and IconElement (HandyControl.Controls),
// written from this program's calls. The templates in Themes/Generic.xaml show Title and Placeholder.
using System.Windows;
using System.Windows.Media;
using HandyControl.Data;

namespace HandyControl.Controls
{
    /// <summary>A title shown beside (Left) or above (Top) an input; TitleWidth is kept, the title is sized to its text.</summary>
    public static class TitleElement
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached(
            "Title", typeof(string), typeof(TitleElement), new PropertyMetadata(null));

        public static readonly DependencyProperty TitlePlacementProperty = DependencyProperty.RegisterAttached(
            "TitlePlacement", typeof(TitlePlacementType), typeof(TitleElement), new PropertyMetadata(TitlePlacementType.Top));

        public static readonly DependencyProperty TitleWidthProperty = DependencyProperty.RegisterAttached(
            "TitleWidth", typeof(GridLength), typeof(TitleElement), new PropertyMetadata(GridLength.Auto));

        public static void SetTitle(DependencyObject element, string value) => element.SetValue(TitleProperty, value);

        public static string GetTitle(DependencyObject element) => (string)element.GetValue(TitleProperty);

        public static void SetTitlePlacement(DependencyObject element, TitlePlacementType value) => element.SetValue(TitlePlacementProperty, value);

        public static TitlePlacementType GetTitlePlacement(DependencyObject element) => (TitlePlacementType)element.GetValue(TitlePlacementProperty);

        /// <summary>
        /// HandyControl also has getters such as GetTitleWidth, GetShowClearButton, GetGeometry,
        /// GetWidth and GetHeight, which this stub lacks; the values can still be read with
        /// GetValue.
        /// </summary>
        public static void SetTitleWidth(DependencyObject element, GridLength value) => element.SetValue(TitleWidthProperty, value);
    }

    /// <summary>Placeholder text shown while an input is empty; ShowClearButton is kept.</summary>
    public static class InfoElement
    {
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.RegisterAttached(
            "Placeholder", typeof(string), typeof(InfoElement), new PropertyMetadata(null));

        public static readonly DependencyProperty ShowClearButtonProperty = DependencyProperty.RegisterAttached(
            "ShowClearButton", typeof(bool), typeof(InfoElement), new PropertyMetadata(false));

        public static void SetPlaceholder(DependencyObject element, string value) => element.SetValue(PlaceholderProperty, value);

        public static string GetPlaceholder(DependencyObject element) => (string)element.GetValue(PlaceholderProperty);

        public static void SetShowClearButton(DependencyObject element, bool value) => element.SetValue(ShowClearButtonProperty, value);
    }

    /// <summary>An icon (geometry) and its size, read by a button style.</summary>
    public static class IconElement
    {
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.RegisterAttached(
            "Geometry", typeof(Geometry), typeof(IconElement), new PropertyMetadata(null));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached(
            "Width", typeof(double), typeof(IconElement), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty HeightProperty = DependencyProperty.RegisterAttached(
            "Height", typeof(double), typeof(IconElement), new PropertyMetadata(double.NaN));

        public static void SetGeometry(DependencyObject element, Geometry value) => element.SetValue(GeometryProperty, value);

        public static void SetWidth(DependencyObject element, double value) => element.SetValue(WidthProperty, value);

        public static void SetHeight(DependencyObject element, double value) => element.SetValue(HeightProperty, value);
    }
}
