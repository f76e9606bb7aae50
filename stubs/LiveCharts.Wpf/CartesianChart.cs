// Stand-in for the LiveCharts.Wpf package (not served here): only the members Veldevel uses.
// A chart that keeps its series and axes and draws nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts.Wpf
{
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            "Series", typeof(SeriesCollection), typeof(CartesianChart));

        public CartesianChart()
        {
            AxisX.CollectionChanged += Axes_CollectionChanged;
            AxisY.CollectionChanged += Axes_CollectionChanged;
        }

        /// <summary>The lines shown (bound to the screen's Series).</summary>
        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        /// <summary>Filled from XAML: &lt;lvc:CartesianChart.AxisX&gt;&lt;lvc:Axis .../&gt;.</summary>
        public ObservableCollection<Axis> AxisX { get; } = new ObservableCollection<Axis>();

        public ObservableCollection<Axis> AxisY { get; } = new ObservableCollection<Axis>();

        // The axes are logical children, so their bindings see the chart's DataContext.
        protected override IEnumerator LogicalChildren
        {
            get { return AxisX.Concat(AxisY).GetEnumerator(); }
        }

        private void Axes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Axis axis in e.OldItems) RemoveLogicalChild(axis);
            }
            if (e.NewItems != null)
            {
                foreach (Axis axis in e.NewItems) AddLogicalChild(axis);
            }
        }
    }
}
