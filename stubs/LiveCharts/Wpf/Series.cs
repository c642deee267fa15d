// Stand-in for LiveCharts' WPF series and axes (LiveCharts.Wpf), written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows;

namespace LiveCharts.Wpf
{
    /// <summary>Values drawn by the chart; Configuration (a mapper from Mappers.Xy) gives each value its X and Y.</summary>
    public abstract class Series : FrameworkElement
    {
        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register(
            "Values", typeof(IEnumerable), typeof(Series), new PropertyMetadata(null, (d, e) =>
            {
                var series = (Series)d;
                if (e.OldValue is INotifyCollectionChanged old) old.CollectionChanged -= series.OnValuesChanged;
                if (e.NewValue is INotifyCollectionChanged now) now.CollectionChanged += series.OnValuesChanged;
                series.Changed(d, e);
            }));

        public static readonly DependencyProperty ConfigurationProperty = Register("Configuration", typeof(object), null);
        public static readonly DependencyProperty PointGeometrySizeProperty = Register("PointGeometrySize", typeof(double), 8d);

        internal CartesianChart Chart;

        /// <summary>
        /// Any IEnumerable is accepted here, so a plain list is drawn too. In LiveCharts, Values is
        /// typed IChartValues, such as ChartValues.
        /// </summary>
        public IEnumerable Values
        {
            get => (IEnumerable)GetValue(ValuesProperty);
            set => SetValue(ValuesProperty, value);
        }

        public object Configuration
        {
            get => GetValue(ConfigurationProperty);
            set => SetValue(ConfigurationProperty, value);
        }

        /// <summary>Diameter of the dot drawn at each point (0: none).</summary>
        public double PointGeometrySize
        {
            get => (double)GetValue(PointGeometrySizeProperty);
            set => SetValue(PointGeometrySizeProperty, value);
        }

        internal static DependencyProperty Register(string name, Type type, object value) =>
            DependencyProperty.Register(name, type, typeof(Series), new PropertyMetadata(value, (d, e) => ((Series)d).Changed(d, e)));

        private void OnValuesChanged(object sender, NotifyCollectionChangedEventArgs e) => Chart?.Invalidate();

        private void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) => Chart?.Invalidate();
    }

    /// <summary>The values joined by a line.</summary>
    public class LineSeries : Series
    {
    }

    /// <summary>An axis: Labels name the X positions 0, 1, ...; LabelFormatter writes the values; Min/MaxValue fix the range.</summary>
    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelsProperty = Register("Labels", typeof(IList<string>), null);
        public static readonly DependencyProperty LabelFormatterProperty = Register("LabelFormatter", typeof(Func<double, string>), null);
        public static readonly DependencyProperty MinValueProperty = Register("MinValue", typeof(double), double.NaN);
        public static readonly DependencyProperty MaxValueProperty = Register("MaxValue", typeof(double), double.NaN);

        internal CartesianChart Chart;

        public IList<string> Labels
        {
            get => (IList<string>)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }

        public Func<double, string> LabelFormatter
        {
            get => (Func<double, string>)GetValue(LabelFormatterProperty);
            set => SetValue(LabelFormatterProperty, value);
        }

        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        private static DependencyProperty Register(string name, Type type, object value) =>
            DependencyProperty.Register(name, type, typeof(Axis), new PropertyMetadata(value, (d, e) =>
            {
                var axis = (Axis)d;
                if (e.OldValue is INotifyCollectionChanged old) old.CollectionChanged -= axis.OnLabelsChanged;
                if (e.NewValue is INotifyCollectionChanged now) now.CollectionChanged += axis.OnLabelsChanged;
                axis.Chart?.Invalidate();
            }));

        private void OnLabelsChanged(object sender, NotifyCollectionChangedEventArgs e) => Chart?.Invalidate();
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
    }
}
