/*
 * One chart point: an X label and a Y value parsed with the invariant culture, so "12.5" reads
 * alike in every locale.
 */
using System;
using System.Globalization;

namespace TorviTro.Main.Views.Status.Items.Chart
{
    public class InfoChart
    {
        public Guid Id { get; set; }
        public string X { get; set; }
        public double Y { get; set; }

        public InfoChart(string x, string y)
        {
            X = x;
            Y = double.Parse(y, CultureInfo.InvariantCulture);
        }
    }
}
