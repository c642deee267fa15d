// Stand-in for LiveCharts' CartesianChart (LiveCharts.Wpf), written from this program's calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using LiveCharts.Configurations;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Draws its Series on a canvas over Y grid lines labelled by the first AxisY and X labels from the first AxisX,
    /// and redraws when the values, labels or size change. Series and axes share the chart's DataContext.
    /// </summary>
    public class CartesianChart : UserControl
    {
        private static readonly Brush[] Palette = { Brushes.DodgerBlue, Brushes.OrangeRed, Brushes.SeaGreen, Brushes.MediumPurple };
        private readonly Canvas _canvas = new Canvas { ClipToBounds = true };
        private bool _pending;

        public CartesianChart()
        {
            Content = _canvas;
            MinHeight = 80;
            Series.CollectionChanged += OnItemsChanged;
            AxisX.CollectionChanged += OnItemsChanged;
            AxisY.CollectionChanged += OnItemsChanged;
            SizeChanged += (s, e) => Invalidate();
        }

        public SeriesCollection Series { get; } = new SeriesCollection();

        public AxesCollection AxisX { get; } = new AxesCollection();

        public AxesCollection AxisY { get; } = new AxesCollection();

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.NewItems ?? new object[0])
            {
                if (item is Series series) series.Chart = this;
                if (item is Axis axis) axis.Chart = this;
                ((FrameworkElement)item).SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
            }
            Invalidate();
        }

        internal void Invalidate()
        {
            if (_pending) return;
            _pending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(Draw));
        }

        private static List<Point> Points(Series series)
        {
            var mapper = series.Configuration as IPointMapper;
            var points = new List<Point>();
            var index = 0;
            foreach (var value in series.Values ?? new object[0])
            {
                points.Add(mapper?.Map(value, index) ?? new Point(index, Convert.ToDouble(value)));
                index++;
            }
            return points;
        }

        /// <summary>
        /// Each pass clears the canvas and redraws it at once, with no animation and no hover
        /// tooltip, unlike LiveCharts' chart, which animates changes and shows a tooltip by
        /// default.
        /// </summary>
        private void Draw()
        {
            _pending = false;
            _canvas.Children.Clear();
            const double left = 48, right = 12, top = 8, bottom = 24;
            double width = ActualWidth - left - right, height = ActualHeight - top - bottom;
            if (width <= 0 || height <= 0) return;
            var lines = Series.Select(Points).ToList();
            var all = lines.SelectMany(p => p).ToList();
            var axisX = AxisX.FirstOrDefault();
            var axisY = AxisY.FirstOrDefault();
            double minX = all.Count > 0 ? all.Min(p => p.X) : 0, maxX = all.Count > 0 ? all.Max(p => p.X) : 1;
            double minY = axisY != null && !double.IsNaN(axisY.MinValue) ? axisY.MinValue : all.Count > 0 ? all.Min(p => p.Y) : 0;
            double maxY = axisY != null && !double.IsNaN(axisY.MaxValue) ? axisY.MaxValue : all.Count > 0 ? all.Max(p => p.Y) : 1;
            if (maxX <= minX) maxX = minX + 1;
            if (maxY <= minY) maxY = minY + 1;
            Point At(Point p) => new Point(left + (p.X - minX) / (maxX - minX) * width, top + height - (p.Y - minY) / (maxY - minY) * height);

            for (var i = 0; i <= 4; i++)
            {
                var value = minY + i * (maxY - minY) / 4;
                var y = At(new Point(minX, value)).Y;
                _canvas.Children.Add(new Line { X1 = left, X2 = left + width, Y1 = y, Y2 = y, Stroke = Brushes.Gainsboro });
                Label(axisY?.LabelFormatter?.Invoke(value) ?? value.ToString("0.##"), 2, y - 8);
            }
            var step = Math.Max(1, (int)Math.Ceiling((maxX - minX) / 6));
            for (var x = Math.Ceiling(minX); x <= maxX; x += step)
            {
                var labels = axisX?.Labels;
                var text = labels != null && x >= 0 && x < labels.Count ? labels[(int)x] : axisX?.LabelFormatter?.Invoke(x) ?? x.ToString("0.##");
                Label(text, At(new Point(x, minY)).X - 20, top + height + 4);
            }
            for (var i = 0; i < lines.Count; i++)
            {
                var points = new PointCollection(lines[i].Select(At));
                var brush = Palette[i % Palette.Length];
                // Each series is drawn as straight segments with no fill below. LiveCharts'
                // LineSeries smooths the line and shades the area under it by default.
                _canvas.Children.Add(new Polyline { Points = points, Stroke = brush, StrokeThickness = 2 });
                var size = Series[i].PointGeometrySize;
                if (size <= 0) continue;
                foreach (var point in points)
                {
                    var dot = new Ellipse { Width = size, Height = size, Fill = Brushes.White, Stroke = brush, StrokeThickness = 1.5 };
                    Canvas.SetLeft(dot, point.X - size / 2);
                    Canvas.SetTop(dot, point.Y - size / 2);
                    _canvas.Children.Add(dot);
                }
            }
        }

        private void Label(string text, double x, double y)
        {
            var block = new TextBlock { Text = text, FontSize = 10, Foreground = Brushes.DimGray };
            Canvas.SetLeft(block, x);
            Canvas.SetTop(block, y);
            _canvas.Children.Add(block);
        }
    }
}
