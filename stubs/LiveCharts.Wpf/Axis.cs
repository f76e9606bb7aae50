// Stand-in for the LiveCharts.Wpf package (not served here): only the members Veldevel uses.
// An axis of the chart: its labels, its label formatter and its separator.
using System;
using System.Collections.Generic;
using System.Windows;

namespace LiveCharts.Wpf
{
    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(
            "Labels", typeof(IList<string>), typeof(Axis));

        public static readonly DependencyProperty LabelFormatterProperty = DependencyProperty.Register(
            "LabelFormatter", typeof(Func<double, string>), typeof(Axis));

        /// <summary>The text under each point (bound to a string[]).</summary>
        public IList<string> Labels
        {
            get { return (IList<string>)GetValue(LabelsProperty); }
            set { SetValue(LabelsProperty, value); }
        }

        /// <summary>Turns a value into its label (bound to a Func&lt;double, string&gt;).</summary>
        public Func<double, string> LabelFormatter
        {
            get { return (Func<double, string>)GetValue(LabelFormatterProperty); }
            set { SetValue(LabelFormatterProperty, value); }
        }

        public Separator Separator { get; set; }
    }

    /// <summary>The axis separator; XAML sets its Step.</summary>
    public class Separator
    {
        public double Step { get; set; }
    }
}
