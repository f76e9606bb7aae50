// Stand-in for the LiveCharts package (not served here): only the members Veldevel uses.
// The chart values and the series collection that the sales-analysis screens fill.
using System.Collections;
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>The values of one series, filled with Add or a collection initializer.</summary>
    public class ChartValues<T> : ObservableCollection<T>
    {
    }

    /// <summary>What a series is to the chart: a title and its values.</summary>
    public interface ISeriesView
    {
        string Title { get; }
        IList Values { get; }
    }

    /// <summary>The series a chart shows (Add, Clear, Count).</summary>
    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }
}
