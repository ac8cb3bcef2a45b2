// Stand-in for the Microcharts package, which is not served here: the chart model that the prices
// page fills. There is no renderer here, so nothing is drawn.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// One point of a chart.
    /// </summary>
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public SKColor Color { get; set; }
    }

    public enum PointMode
    {
        None,
    }

    public enum LineMode
    {
        Straight,
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; } = new List<Entry>();

        public float Margin { get; set; }

        public SKColor BackgroundColor { get; set; }

        public float LabelTextSize { get; set; }
    }

    public class LineChart : Chart
    {
        public PointMode PointMode { get; set; }

        public LineMode LineMode { get; set; }
    }
}
