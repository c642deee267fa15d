// Stand-in for LiveCharts' ChartValues and SeriesCollection (LiveCharts), written from this program's calls.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>The points of a series; the chart redraws when they change.</summary>
    public class ChartValues<T> : ObservableCollection<T>
    {
    }

    public class SeriesCollection : ObservableCollection<Wpf.Series>
    {
    }
}
