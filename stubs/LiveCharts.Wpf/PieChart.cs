// Stand-in for the LiveCharts.Wpf package, which NuGet does not serve here: only the members FileClassify calls.
// No chart is drawn: each series is shown as its title and its values in text.
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts.Wpf
{
    public class PieSeries
    {
        public IEnumerable Values { get; set; }

        public string Title { get; set; }

        public bool DataLabels { get; set; }
    }

    public class PieChart : StackPanel
    {
        private SeriesCollection series;

        public LegendLocation LegendLocation { get; set; }

        public bool Hoverable { get; set; }

        public SeriesCollection Series
        {
            get => series;
            set
            {
                series = value;
                Children.Clear();
                foreach (var s in series)
                {
                    Children.Add(new TextBlock
                    {
                        Text = s.Title + ": " + string.Join(", ", s.Values.Cast<object>()),
                        Margin = new Thickness(0, 2, 0, 2),
                        HorizontalAlignment = HorizontalAlignment.Center,
                    });
                }
            }
        }
    }
}
