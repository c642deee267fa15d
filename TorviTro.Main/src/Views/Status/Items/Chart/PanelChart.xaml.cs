/*
 * Shows a rolling chart of at most 30 points. Update appends a point and its x label together, and
 * the oldest pair is dropped once 30 are present. The control is its own DataContext, so bindings
 * resolve to these properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using LiveCharts;
using LiveCharts.Configurations;
using TorviTroCommon.Common.Common;

namespace TorviTro.Main.Views.Status.Items.Chart
{
    /// <summary>
    /// PanelChart.xaml 的交互逻辑
    /// </summary>
    public partial class PanelChart : UserControl
    {
        public ChartValues<InfoChart> Results { get; set; }

        public ObservableCollection<string> Labels { get; set; }

        public Func<double, string> MillionFormatter { get; set; }
        public object Mapper { get; set; }

        public PanelChart()
        {
            InitializeComponent();
            // Each point is plotted at its position in Results on the X axis, so the x strings
            // serve only as labels, and at its Y value on the Y axis.
            Mapper = Mappers.Xy<InfoChart>()
                .X((info, index) => index)
                .Y(info => info.Y);
            // Formats an axis value with no decimals and a percent sign; for example, 42.6 becomes
            // "43%".
            MillionFormatter = value => value.ToString("f0") + "%";
            Results = new ChartValues<InfoChart>();
            Labels = new ObservableCollection<string>();
            DataContext = this;
        }

        public void Update(string x, string y)
        {
            if (Results.Count > 30)
            {
                Results = (ChartValues<InfoChart>)Results.Skip(Math.Max(0, Results.Count - 30));
            }


            // Results and Labels are changed only inside this OnUiThread call and always in pairs,
            // so the label at each index matches the point at that index.
            Execute.OnUiThread(() =>
            {
                // At exactly 30 points, the oldest point and its label go first; for example,
                // adding a 31st value leaves indices 1 to 30, shifted down to 0 to 29.
                if (Results.Count == 30)
                {
                    Results.RemoveAt(0);
                    Labels.RemoveAt(0);
                }

                Results.Add(new InfoChart(x, y));
                Labels.Add(x);
            }, false);
        }
    }
}
