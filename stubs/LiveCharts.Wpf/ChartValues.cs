// Stand-in for the LiveCharts.Wpf package, which NuGet does not serve here: only the members FileClassify calls.
using LiveCharts.Wpf;
using System.Collections.Generic;

namespace LiveCharts
{
    public class ChartValues<T> : List<T>
    {
    }

    public class SeriesCollection : List<PieSeries>
    {
    }

    public enum LegendLocation
    {
        None,
        Top,
        Right,
        Bottom,
        Left,
    }
}
