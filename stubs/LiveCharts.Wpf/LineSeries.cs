// Stand-in for the LiveCharts.Wpf package (not served here): only the members Veldevel uses.
// A line series: its title, its values and how it would be drawn.
using System.Collections;

namespace LiveCharts.Wpf
{
    public class LineSeries : ISeriesView
    {
        public string Title { get; set; }

        /// <summary>Takes a ChartValues&lt;T&gt;.</summary>
        public IList Values { get; set; }

        public bool DataLabels { get; set; }

        /// <summary>0: straight lines, 1: smooth lines.</summary>
        public double LineSmoothness { get; set; }
    }
}
