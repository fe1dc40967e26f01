// Stand-in for the chart control of System.Windows.Forms.DataVisualization, whose Mono build
// throws NotImplementedException in most of its members. It holds only the types and members the
// console calls, keeps every value the program sets so it can be read back, and paints a plain
// picture of it: plot areas from the axis minimum and maximum, columns, step lines, point
// markers, custom labels and annotations.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Only three of the library's many chart types, and their numbers differ from the library's
    /// enumeration.
    /// </summary>
    public enum SeriesChartType { Point, StepLine, Column }
    /// <summary>
    /// Only None, while the library also has marker shapes such as Circle and Square.
    /// </summary>
    public enum MarkerStyle { None }
    public enum ChartDashStyle { NotSet, Solid }
    public enum DateTimeIntervalType { Auto, Seconds }
    public enum ScrollBarButtonStyles { None = 0, All = 3 }
    public enum AxisType { Primary, Secondary }
    public enum ChartValueType { Auto, DateTime }

    /// <summary>
    /// It has no lookup by name, unlike the library's collection, where Series["name"] finds an
    /// element.
    /// </summary>
    public class ChartNamedElementCollection<T> : Collection<T>
    {
    }

    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea> { }
    public class LegendCollection : ChartNamedElementCollection<Legend> { }
    public class SeriesCollection : ChartNamedElementCollection<Series> { }
    public class AnnotationCollection : Collection<Annotation> { }
    public class NamedImagesCollection : Collection<NamedImage> { }
    public class StripLinesCollection : Collection<StripLine> { }

    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; } = 100;
        public float Height { get; set; } = 100;

        internal RectangleF Within(RectangleF outer)
        {
            if (Auto) return outer;
            return new RectangleF(outer.X + outer.Width * X / 100f, outer.Y + outer.Height * Y / 100f,
                outer.Width * Width / 100f, outer.Height * Height / 100f);
        }
    }

    public class LabelStyle
    {
        public Color ForeColor { get; set; } = Color.Black;
        public int Angle { get; set; }
        public bool Enabled { get; set; } = true;
        public string Format { get; set; } = "";
    }

    public class Grid
    {
        public Color LineColor { get; set; } = Color.Black;
        public bool Enabled { get; set; } = true;
        public double Interval { get; set; } = double.NaN;
        public double IntervalOffset { get; set; }
    }

    public class TickMark : Grid { }

    public class CustomLabel
    {
        public double FromPosition { get; set; }
        public double ToPosition { get; set; }
        public string Text { get; set; }
    }

    public class CustomLabelsCollection : Collection<CustomLabel>
    {
        public CustomLabel Add(double fromPosition, double toPosition, string text)
        {
            var label = new CustomLabel { FromPosition = fromPosition, ToPosition = toPosition, Text = text };
            Add(label);
            return label;
        }
    }

    public class AxisScaleView
    {
        public double Position { get; set; } = double.NaN;
        public double Size { get; set; } = double.NaN;
        public DateTimeIntervalType SizeType { get; set; }
        public double SmallScrollSize { get; set; } = double.NaN;
        public DateTimeIntervalType SmallScrollSizeType { get; set; }
        public double SmallScrollMinSize { get; set; } = 1;
        public DateTimeIntervalType SmallScrollMinSizeType { get; set; }
        public double MinSize { get; set; } = double.NaN;
        public DateTimeIntervalType MinSizeType { get; set; }
    }

    public class AxisScrollBar
    {
        public bool Enabled { get; set; } = true;
        public double Size { get; set; } = 14;
        public ScrollBarButtonStyles ButtonStyle { get; set; } = ScrollBarButtonStyles.All;
        public bool IsPositionedInside { get; set; } = true;
        public Color ButtonColor { get; set; } = Color.Empty;
    }

    public class StripLine
    {
        public double Interval { get; set; }
        public Color BorderColor { get; set; } = Color.Empty;
    }

    public class Axis
    {
        public Color LineColor { get; set; } = Color.Black;
        public Color TitleForeColor { get; set; } = Color.Black;
        public LabelStyle LabelStyle { get; set; } = new LabelStyle();
        /// <summary>
        /// The grid and tick-mark settings are only stored: this stub never draws grid lines or
        /// tick marks, while the library draws the major grid and tick marks by default.
        /// </summary>
        public Grid MajorGrid { get; set; } = new Grid();
        public Grid MinorGrid { get; set; } = new Grid { Enabled = false };
        public TickMark MajorTickMark { get; set; } = new TickMark();
        public TickMark MinorTickMark { get; set; } = new TickMark { Enabled = false };
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public CustomLabelsCollection CustomLabels { get; } = new CustomLabelsCollection();
        /// <summary>
        /// The scale view and scroll bar are only stored; this stub offers no zooming or scrolling,
        /// unlike the library.
        /// </summary>
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
        public StripLinesCollection StripLines { get; } = new StripLinesCollection();
    }

    public class ChartArea
    {
        public string Name { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Black;
        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.NotSet;
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Axis AxisY2 { get; } = new Axis();
        public ElementPosition Position { get; } = new ElementPosition();
        public ElementPosition InnerPlotPosition { get; } = new ElementPosition();
    }

    public class Legend
    {
        public string Name { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Black;
        public StringAlignment Alignment { get; set; }
    }

    public class NamedImage
    {
        public NamedImage(string name, Image image)
        {
            Name = name;
            Image = image;
        }
        public string Name { get; set; }
        public Image Image { get; set; }
    }

    public class DataPoint
    {
        public DataPoint(double xValue, double[] yValues)
        {
            XValue = xValue;
            YValues = yValues;
        }
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public Color Color { get; set; } = Color.Empty;
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>Adds a point whose Y values are the given values (X left at 0).</summary>
        public int Add(params double[] y)
        {
            Add(new DataPoint(0, y));
            return Count - 1;
        }

        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, new[] { yValue }));
            return Count - 1;
        }
    }

    public class Series
    {
        private readonly Dictionary<string, string> _custom = new Dictionary<string, string>();

        public string Name { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public MarkerStyle MarkerStyle { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public Color Color { get; set; } = Color.Empty;
        public AxisType XAxisType { get; set; }
        public AxisType YAxisType { get; set; }
        public ChartValueType XValueType { get; set; }
        public string MarkerImage { get; set; } = "";
        public string Label { get; set; } = "";
        public Color LabelForeColor { get; set; } = Color.Black;
        public DataPointCollection Points { get; } = new DataPointCollection();

        /// <summary>Custom properties such as "PointWidth".</summary>
        public string this[string name]
        {
            get { string v; return _custom.TryGetValue(name, out v) ? v : null; }
            set { _custom[name] = value; }
        }
    }

    public abstract class Annotation
    {
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.Empty;
        public Color LineColor { get; set; } = Color.Black;
        public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;
        public double X { get; set; } = double.NaN;
        public double Y { get; set; } = double.NaN;
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Axis AxisX { get; set; }
        public Axis AxisY { get; set; }
        public bool IsSizeAlwaysRelative { get; set; } = true;
        public virtual string Text { get; set; } = "";
    }

    public class RectangleAnnotation : Annotation { }

    public class LineAnnotation : Annotation { }
}
