// Stand-in for the chart package UltimateXF (not served here): the chart data the app builds, and a
// bar chart view that shows its bars as a line of text, since there is no renderer.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace UltimateXF.Widget.Charts.Models
{
    /// <summary>
    /// Holds chart data and, unlike the real package's view, which draws bars, writes it as text:
    /// each ChartData change sets a label to every data set's label and x=y pairs, ignoring Colors.
    /// </summary>
    public class EntryChart
    {
        public EntryChart(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }
        public float Y { get; }
    }
}

namespace UltimateXF.Widget.Charts.Models.BarChart
{
    public interface IBarDataSet
    {
        string Label { get; }
        List<EntryChart> Entries { get; }
    }

    public class BarDataSet : IBarDataSet
    {
        public BarDataSet(List<EntryChart> entries, string label)
        {
            Entries = entries;
            Label = label;
        }

        public string Label { get; }
        public List<EntryChart> Entries { get; }
        public List<Color> Colors { get; set; }
    }

    public class BarChartData
    {
        public BarChartData(List<IBarDataSet> dataSets)
        {
            DataSets = dataSets;
        }

        public List<IBarDataSet> DataSets { get; }
    }
}

namespace UltimateXF.Widget.Charts
{
    using UltimateXF.Widget.Charts.Models.BarChart;

    public class BarChart : ContentView
    {
        public static readonly BindableProperty ChartDataProperty = BindableProperty.Create(
            nameof(ChartData), typeof(BarChartData), typeof(BarChart), null,
            propertyChanged: (b, o, n) => ((BarChart)b).Show((BarChartData)n));

        readonly Label _bars = new Label();

        public BarChart()
        {
            Content = _bars;
        }

        public BarChartData ChartData
        {
            get => (BarChartData)GetValue(ChartDataProperty);
            set => SetValue(ChartDataProperty, value);
        }

        void Show(BarChartData data)
        {
            _bars.Text = data == null ? string.Empty : string.Join(" | ", data.DataSets.Select(s =>
                s.Label + ": " + string.Join(" ", s.Entries.Select(e => e.X + "=" + e.Y))));
        }
    }
}
