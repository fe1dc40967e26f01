// Stand-in for the chart control (see Chart.cs): the control itself and its plain painting.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control, ISupportInitialize
    {
        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public LegendCollection Legends { get; } = new LegendCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public AnnotationCollection Annotations { get; } = new AnnotationCollection();
        public NamedImagesCollection Images { get; } = new NamedImagesCollection();

        public void BeginInit() { }
        public void EndInit() { }

        #region 描画
        /// <summary>Maps axis values to pixels inside one plot rectangle.</summary>
        private sealed class Scale
        {
            public RectangleF Plot;
            public double XMin, XMax, YMin, YMax;
            public float X(double v) { return Plot.Left + (float)((v - XMin) / (XMax - XMin) * Plot.Width); }
            public float Y(double v) { return Plot.Bottom - (float)((v - YMin) / (YMax - YMin) * Plot.Height); }
        }

        /// <summary>
        /// No legend is painted here, unlike the library, which draws the legends in Legends with
        /// the series shown in them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            var whole = new RectangleF(0, 0, Width, Height);
            var scales = new Dictionary<ChartArea, Scale[]>();
            foreach (ChartArea area in ChartAreas)
            {
                RectangleF areaRect = area.Position.Within(whole);
                RectangleF plot = area.InnerPlotPosition.Auto
                    ? RectangleF.Inflate(areaRect, -areaRect.Width * 0.08f, -areaRect.Height * 0.12f)
                    : area.InnerPlotPosition.Within(areaRect);
                if (area.BackColor != Color.Empty)
                {
                    using (var b = new SolidBrush(area.BackColor)) g.FillRectangle(b, areaRect);
                }
                List<Series> series = Series.Where(s => s.ChartArea == null || s.ChartArea == area.Name || ChartAreas.Count == 1).ToList();
                Scale primary = MakeScale(plot, area.AxisX, area.AxisY, series.Where(s => s.YAxisType == AxisType.Primary));
                Scale secondary = MakeScale(plot, area.AxisX, area.AxisY2, series.Where(s => s.YAxisType == AxisType.Secondary));
                scales[area] = new[] { primary, secondary };
                g.SetClip(plot);
                foreach (Series s in series)
                {
                    DrawSeries(g, s, s.YAxisType == AxisType.Secondary ? secondary : primary);
                }
                g.ResetClip();
                DrawAxes(g, area, primary);
            }
            foreach (Annotation a in Annotations)
            {
                DrawAnnotation(g, a, whole, scales);
            }
        }

        private static Scale MakeScale(RectangleF plot, Axis x, Axis y, IEnumerable<Series> series)
        {
            var points = series.SelectMany(s => s.Points).ToList();
            var scale = new Scale { Plot = plot };
            scale.XMin = Limit(x.Minimum, points.Select(p => p.XValue), false);
            scale.XMax = Limit(x.Maximum, points.Select(p => p.XValue), true);
            scale.YMin = Limit(y.Minimum, points.Select(p => p.YValues[0]), false);
            scale.YMax = Limit(y.Maximum, points.Select(p => p.YValues[0]), true);
            if (scale.XMax <= scale.XMin) scale.XMax = scale.XMin + 1;
            if (scale.YMax <= scale.YMin) scale.YMax = scale.YMin + 1;
            return scale;
        }

        private static double Limit(double set, IEnumerable<double> values, bool max)
        {
            if (!double.IsNaN(set)) return set;
            var list = values.Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToList();
            if (list.Count == 0) return max ? 1 : 0;
            return max ? list.Max() : Math.Min(0, list.Min());
        }

        private Color SeriesColor(Series s, DataPoint p)
        {
            if (p.Color != Color.Empty) return p.Color;
            if (s.Color != Color.Empty) return s.Color;
            return Color.SteelBlue;
        }

        private void DrawSeries(Graphics g, Series s, Scale sc)
        {
            if (s.ChartType == SeriesChartType.Column)
            {
                double width;
                if (!double.TryParse(s["PointWidth"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out width)) width = 0.8;
                foreach (DataPoint p in s.Points)
                {
                    float left = sc.X(p.XValue - width / 2), right = sc.X(p.XValue + width / 2);
                    float top = sc.Y(p.YValues[0]), bottom = sc.Y(Math.Max(sc.YMin, Math.Min(0, sc.YMax)));
                    using (var b = new SolidBrush(SeriesColor(s, p)))
                    {
                        g.FillRectangle(b, left, Math.Min(top, bottom), Math.Max(1, right - left), Math.Max(1, Math.Abs(bottom - top)));
                    }
                }
            }
            else if (s.ChartType == SeriesChartType.StepLine)
            {
                for (int i = 1; i < s.Points.Count; i++)
                {
                    DataPoint a = s.Points[i - 1], b = s.Points[i];
                    using (var pen = new Pen(SeriesColor(s, b), 2))
                    {
                        g.DrawLine(pen, sc.X(a.XValue), sc.Y(a.YValues[0]), sc.X(b.XValue), sc.Y(a.YValues[0]));
                        g.DrawLine(pen, sc.X(b.XValue), sc.Y(a.YValues[0]), sc.X(b.XValue), sc.Y(b.YValues[0]));
                    }
                }
            }
            else
            {
                NamedImage image = Images.FirstOrDefault(i => i.Name == s.MarkerImage);
                foreach (DataPoint p in s.Points)
                {
                    float x = sc.X(p.XValue), y = sc.Y(p.YValues[0]);
                    if (image != null && image.Image != null)
                    {
                        g.DrawImage(image.Image, x - image.Image.Width / 2f, y - image.Image.Height / 2f);
                    }
                    else
                    {
                        using (var b = new SolidBrush(SeriesColor(s, p))) g.FillEllipse(b, x - 4, y - 4, 8, 8);
                    }
                    // Only the exact label "#VALY" shows text, the Y value. Any other label shows
                    // nothing, while the library expands keywords and draws plain label text.
                    if (s.Label == "#VALY")
                    {
                        using (var b = new SolidBrush(s.LabelForeColor))
                        {
                            g.DrawString(p.YValues[0].ToString("0.##"), Font, b, x + 5, y - Font.Height);
                        }
                    }
                }
            }
        }

        private void DrawAxes(Graphics g, ChartArea area, Scale sc)
        {
            using (var pen = new Pen(area.BorderColor == Color.Empty ? Color.Gray : area.BorderColor))
            {
                g.DrawRectangle(pen, sc.Plot.X, sc.Plot.Y, sc.Plot.Width, sc.Plot.Height);
            }
            using (var yBrush = new SolidBrush(area.AxisY.LabelStyle.ForeColor))
            using (var xBrush = new SolidBrush(area.AxisX.LabelStyle.ForeColor))
            {
                // Only custom labels are drawn on the Y axes, while the library also draws
                // automatic value labels.
                foreach (CustomLabel label in area.AxisY.CustomLabels)
                {
                    float y = sc.Y((label.FromPosition + label.ToPosition) / 2);
                    SizeF size = g.MeasureString(label.Text, Font);
                    g.DrawString(label.Text, Font, yBrush, sc.Plot.Left - size.Width - 2, y - size.Height / 2);
                }
                var xLabels = area.AxisX.CustomLabels.Select(l => Tuple.Create((l.FromPosition + l.ToPosition) / 2, l.Text)).ToList();
                // Automatic X labels appear only when Interval is above zero, while the library
                // picks an interval itself when it is 0.
                if (xLabels.Count == 0 && area.AxisX.LabelStyle.Enabled && area.AxisX.Interval > 0)
                {
                    bool seconds = area.AxisX.IntervalType == DateTimeIntervalType.Seconds;
                    double step = seconds ? area.AxisX.Interval / 86400.0 : area.AxisX.Interval;
                    for (double v = sc.XMin; v <= sc.XMax + step / 1000 && xLabels.Count < 100; v += step)
                    {
                        string text = seconds ? DateTime.FromOADate(v).ToString(string.IsNullOrEmpty(area.AxisX.LabelStyle.Format) ? "HH:mm:ss" : area.AxisX.LabelStyle.Format) : v.ToString("0.##");
                        xLabels.Add(Tuple.Create(v, text));
                    }
                }
                foreach (var label in xLabels)
                {
                    float x = sc.X(label.Item1);
                    SizeF size = g.MeasureString(label.Item2, Font);
                    // Only 90 and -90 turn the text, both clockwise, and any other angle draws it
                    // level. The library turns labels by any angle from -90 to 90.
                    if (area.AxisX.LabelStyle.Angle == 90 || area.AxisX.LabelStyle.Angle == -90)
                    {
                        var state = g.Save();
                        g.TranslateTransform(x + size.Height / 2, sc.Plot.Bottom + 2);
                        g.RotateTransform(90);
                        g.DrawString(label.Item2, Font, xBrush, 0, 0);
                        g.Restore(state);
                    }
                    else
                    {
                        g.DrawString(label.Item2, Font, xBrush, x - size.Width / 2, sc.Plot.Bottom + 2);
                    }
                }
            }
        }

        private void DrawAnnotation(Graphics g, Annotation a, RectangleF whole, Dictionary<ChartArea, Scale[]> scales)
        {
            RectangleF r;
            if (!a.IsSizeAlwaysRelative && a.AxisX != null && a.AxisY != null)
            {
                Scale sc = scales.Where(p => p.Key.AxisX == a.AxisX).Select(p => p.Value[0]).FirstOrDefault();
                if (sc == null) return;
                float x1 = sc.X(Zero(a.X)), x2 = sc.X(Zero(a.X) + Zero(a.Width));
                float y1 = sc.Y(Zero(a.Y)), y2 = sc.Y(Zero(a.Y) + Zero(a.Height));
                r = RectangleF.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
            }
            else
            {
                float x = whole.Width * (float)Zero(a.X) / 100f, y = whole.Height * (float)Zero(a.Y) / 100f;
                SizeF size = g.MeasureString(a.Text ?? "", Font);
                float w = double.IsNaN(a.Width) ? size.Width + 6 : whole.Width * (float)a.Width / 100f;
                float h = double.IsNaN(a.Height) ? size.Height + 4 : whole.Height * (float)a.Height / 100f;
                r = new RectangleF(x, y, w, h);
            }
            if (a is LineAnnotation)
            {
                using (var pen = new Pen(a.LineColor)) g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                return;
            }
            if (a.BackColor != Color.Empty)
            {
                using (var b = new SolidBrush(a.BackColor)) g.FillRectangle(b, r);
            }
            using (var pen = new Pen(a.LineColor)) g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
            using (var b = new SolidBrush(a.ForeColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.DrawString(a.Text ?? "", Font, b, r, format);
            }
        }

        private static double Zero(double v)
        {
            return double.IsNaN(v) ? 0 : v;
        }
        #endregion
    }
}
