/*
 * Sets up the chartSpeAna chart as a dark column chart with 33 columns, fixed axis ranges,
 * hand-placed tick labels and caption and bracket annotations. The layout depends on
 * GLOBAL.i_UiModeType. In UI_MODE_JA_JP mode the columns split into three colour bands with three
 * brackets and an extra caption; otherwise they split into two bands with one bracket. Annotations
 * tied to the axes are measured in axis units, so brackets and captions line up with column
 * indices. The two unanchored captions are measured in percent of the chart. Every column starts
 * at Y 0, so the chart shows only its frame until point values change.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace WX_CT200_Console
{
    public partial class NewMainView : Form
    {
        /// <summary>
        /// 图表渲染
        /// </summary>
        public void initChartSpeAna()
        {
            // The palette is background #1D1D1F with grey #A6A6A6 for axes, labels, ticks and the
            // area border. The caption boxes below reuse the background colour so that only their
            // text shows.
            chartSpeAna.BackColor = ColorTranslator.FromHtml("#1D1D1F");
            chartSpeAna.ChartAreas[0].BackColor = ColorTranslator.FromHtml("#1D1D1F");
            chartSpeAna.ChartAreas[0].AxisX.LineColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisX.LabelStyle.ForeColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisX.MajorGrid.LineColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisX.MajorTickMark.LineColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisX.TitleForeColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisY.LineColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisY.LabelStyle.ForeColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisY.MajorGrid.LineColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisY.MajorTickMark.LineColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].AxisY.TitleForeColor = ColorTranslator.FromHtml("#A6A6A6");
            chartSpeAna.ChartAreas[0].BorderDashStyle = ChartDashStyle.Solid;
            chartSpeAna.ChartAreas[0].BorderColor = ColorTranslator.FromHtml("#A6A6A6");
            //横坐标网格线 是否显示
            chartSpeAna.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            //X轴标注是否成90度垂直显示
            //设置X轴显示时垂直(左倾斜)显示
            chartSpeAna.ChartAreas[0].AxisX.LabelStyle.Angle = 90;

            // With a range of -0.5 to 32.5 and interval 1, each of the 33 columns at x = 0..32
            // gets half a unit on each side. Column edges therefore fall on .5 values, which is
            // where the custom labels below are centred.
            chartSpeAna.ChartAreas[0].AxisX.Minimum = -0.5;
            chartSpeAna.ChartAreas[0].AxisX.Maximum = 32.5;
            chartSpeAna.ChartAreas[0].AxisX.Interval = 1;
            chartSpeAna.ChartAreas[0].AxisX.IntervalOffset = 0;
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)//用于指定使用频段显示模式(0:国内频段模式，1:英制频段模式)
            {
                // CustomLabels.Add(from, to, text) centres text between from and to, so with to =
                // -1 each label lands at (from - 1) / 2. From 0 gives -0.5, the left edge of
                // column 0, and 36 gives 17.5, between columns 17 and 18. From 54 gives 26.5,
                // between 26 and 27, and 66 gives 32.5, the right edge of column 32. These are the
                // colour band edges set on the series at the end.
                chartSpeAna.ChartAreas[0].AxisX.CustomLabels.Add(0, -1, "1850");
                chartSpeAna.ChartAreas[0].AxisX.CustomLabels.Add(9*4, -1, "1880");
                chartSpeAna.ChartAreas[0].AxisX.CustomLabels.Add(9*6, -1, "1895");
                chartSpeAna.ChartAreas[0].AxisX.CustomLabels.Add(9*7+3, -1, "1905");
            }
            else
            {
                // The same (from - 1) / 2 placement applies: 0 gives -0.5, 10 gives 4.5 (between
                // columns 4 and 5, the band split below) and 66 gives 32.5.
                chartSpeAna.ChartAreas[0].AxisX.CustomLabels.Add(0, -1, "1920");
                chartSpeAna.ChartAreas[0].AxisX.CustomLabels.Add(9 * 1+1, -1, "1930");
                chartSpeAna.ChartAreas[0].AxisX.CustomLabels.Add(9 * 7+3, -1, "1977");
            }
            
            // Each Y label spans 0 to its first argument, so it sits at half that value. For
            // example, 20 centres "10" at 10 and 120 centres "60" at 60, which puts every label on
            // the 10-unit grid between the minimum and maximum.
            chartSpeAna.ChartAreas[0].AxisY.Minimum = 10;
            chartSpeAna.ChartAreas[0].AxisY.Maximum = 60;
            chartSpeAna.ChartAreas[0].AxisY.Interval = 10;
            chartSpeAna.ChartAreas[0].AxisY.CustomLabels.Add(20, 0.0, "10");
            chartSpeAna.ChartAreas[0].AxisY.CustomLabels.Add(40, 0.0, "20");
            chartSpeAna.ChartAreas[0].AxisY.CustomLabels.Add(60, 0.0, "30");
            chartSpeAna.ChartAreas[0].AxisY.CustomLabels.Add(80, 0.0, "40");
            chartSpeAna.ChartAreas[0].AxisY.CustomLabels.Add(100, 0.0, "50");
            chartSpeAna.ChartAreas[0].AxisY.CustomLabels.Add(120, 0.0, "60");

            // Positions are percentages. The chart area fills the whole chart, and the inner plot
            // covers 4..96 across and 10..80 down. That leaves a top strip for the RSSI caption
            // and the bottom fifth for the rotated X labels, the frequency caption and the bracket
            // lines.
            chartSpeAna.ChartAreas[0].Position.Auto = false;
            chartSpeAna.ChartAreas[0].Position.Width = 100;
            chartSpeAna.ChartAreas[0].Position.Height = 100;
            chartSpeAna.ChartAreas[0].Position.X = 0;
            chartSpeAna.ChartAreas[0].Position.Y = 0;

            chartSpeAna.ChartAreas[0].InnerPlotPosition.Auto = false;
            chartSpeAna.ChartAreas[0].InnerPlotPosition.Width = 92;
            chartSpeAna.ChartAreas[0].InnerPlotPosition.Height = 70;
            chartSpeAna.ChartAreas[0].InnerPlotPosition.X = 4;
            chartSpeAna.ChartAreas[0].InnerPlotPosition.Y = 10;

            //文字说明框
            RectangleAnnotation rectangleAnnotation1 = new RectangleAnnotation();
            //设置注解文字颜色
            rectangleAnnotation1.ForeColor = ColorTranslator.FromHtml("#A6A6A6");
            //设置注解背景颜色
            rectangleAnnotation1.BackColor = ColorTranslator.FromHtml("#1D1D1F");
            //设置注解边框颜色
            rectangleAnnotation1.LineColor = ColorTranslator.FromHtml("#1D1D1F");
            // No axes are assigned to this annotation, so X and Y are chart percentages. 92, 90
            // places it in the bottom-right corner, below the plot, which ends at 80.
            rectangleAnnotation1.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            rectangleAnnotation1.X = 92;
            rectangleAnnotation1.Y = 90;
            rectangleAnnotation1.Text = Properties.Resources.WordID_FrequencyMHz;
            chartSpeAna.Annotations.Add(rectangleAnnotation1);

            //文字说明框
            RectangleAnnotation rectangleAnnotation2 = new RectangleAnnotation();
            //设置注解文字颜色
            rectangleAnnotation2.ForeColor = ColorTranslator.FromHtml("#A6A6A6");

            //设置注解背景颜色
            rectangleAnnotation2.BackColor = ColorTranslator.FromHtml("#1D1D1F");
            //设置注解边框颜色
            rectangleAnnotation2.LineColor = ColorTranslator.FromHtml("#1D1D1F");
            rectangleAnnotation2.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 0, 0 is the top-left corner, above the plot top at 10.
            rectangleAnnotation2.X = 0;
            rectangleAnnotation2.Y = 0;
            rectangleAnnotation2.Text = Properties.Resources.WordID_ReceiveRSSI;
            chartSpeAna.Annotations.Add(rectangleAnnotation2);

            //线条
            LineAnnotation lineAnnotation0;
            RectangleAnnotation rectangleAnnotation3;
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)//用于指定使用频段显示模式(0:国内频段模式，1:英制频段模式)
            {
                // Anchored to both axes with IsSizeAlwaysRelative false, so X, Y, Width and Height
                // are axis units. The line runs flat (Height 0) from column 0 to 17 at Y 6.5,
                // below the Y minimum of 10, so it sits under the columns rather than across them.
                lineAnnotation0 = new LineAnnotation();
                //设置线条颜色
                lineAnnotation0.LineColor = ColorTranslator.FromHtml("#A6A6A6");
                lineAnnotation0.AxisX = chartSpeAna.ChartAreas[0].AxisX;
                lineAnnotation0.AxisY = chartSpeAna.ChartAreas[0].AxisY;
                lineAnnotation0.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
                lineAnnotation0.IsSizeAlwaysRelative = false;
                lineAnnotation0.X = 0;
                lineAnnotation0.Width = 17;
                lineAnnotation0.Y = 6.5;
                lineAnnotation0.Height = 0;
                chartSpeAna.Annotations.Add(lineAnnotation0);

                //文字说明框
                rectangleAnnotation3 = new RectangleAnnotation();
                //设置注解文字颜色
                rectangleAnnotation3.ForeColor = ColorTranslator.FromHtml("#A6A6A6");
                //设置注解背景颜色
                rectangleAnnotation3.BackColor = ColorTranslator.FromHtml("#1D1D1F");
                //设置注解边框颜色
                rectangleAnnotation3.LineColor = ColorTranslator.FromHtml("#1D1D1F");
                rectangleAnnotation3.AxisX = chartSpeAna.ChartAreas[0].AxisX;
                rectangleAnnotation3.AxisY = chartSpeAna.ChartAreas[0].AxisY;
                rectangleAnnotation3.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
                rectangleAnnotation3.IsSizeAlwaysRelative = false;
                // X 5.5 with Width 6 covers 5.5..11.5, centred at 8.5, the middle of the 0..17
                // line. Y 8.5 with Height -4 spans down to 4.5 and centres on the line's 6.5. The
                // caption therefore sits on the line, and its background-coloured box hides the
                // line behind the text.
                rectangleAnnotation3.X = 5.5;
                rectangleAnnotation3.Width = 6;
                rectangleAnnotation3.Y = 8.5;
                rectangleAnnotation3.Height = -4;
                rectangleAnnotation3.Text = Properties.Resources.WordID_MobilePhoneBaseStation;
                chartSpeAna.Annotations.Add(rectangleAnnotation3);
            }

            //线条
            LineAnnotation lineAnnotation1 = new LineAnnotation();
            //设置线条颜色
            lineAnnotation1.LineColor = ColorTranslator.FromHtml("#A6A6A6");

            lineAnnotation1.AxisX = chartSpeAna.ChartAreas[0].AxisX;
            lineAnnotation1.AxisY = chartSpeAna.ChartAreas[0].AxisY;
            lineAnnotation1.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            lineAnnotation1.IsSizeAlwaysRelative = false;

            // In JA_JP mode the bracket covers columns 27..32, otherwise columns 0..4. These are
            // exactly the columns coloured #99D9EA at the end.
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)//用于指定使用频段显示模式(0:国内频段模式，1:英制频段模式)
            {
                lineAnnotation1.X = 27;
                lineAnnotation1.Width = 5;
            }
            else 
            {
                lineAnnotation1.X = 0;
                lineAnnotation1.Width = 4;
            }
            lineAnnotation1.Y = 6.5;
            lineAnnotation1.Height = 0;
            chartSpeAna.Annotations.Add(lineAnnotation1);

            //文字说明框
            RectangleAnnotation rectangleAnnotation4 = new RectangleAnnotation();
            //设置注解文字颜色
            rectangleAnnotation4.ForeColor = ColorTranslator.FromHtml("#A6A6A6");

            //设置注解背景颜色
            rectangleAnnotation4.BackColor = ColorTranslator.FromHtml("#1D1D1F");
            //设置注解边框颜色
            rectangleAnnotation4.LineColor = ColorTranslator.FromHtml("#1D1D1F");
            rectangleAnnotation4.AxisX = chartSpeAna.ChartAreas[0].AxisX;
            rectangleAnnotation4.AxisY = chartSpeAna.ChartAreas[0].AxisY;
            rectangleAnnotation4.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            rectangleAnnotation4.IsSizeAlwaysRelative = false;
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)//用于指定使用频段显示模式(0:国内频段模式，1:英制频段模式)
            {
                // Both cases centre the caption on its bracket. 28 plus 3 centres at 29.5, the
                // middle of 27..32, and 1 plus 2 centres at 2, the middle of 0..4.
                rectangleAnnotation4.X = 28;
                rectangleAnnotation4.Width = 3;
            }
            else 
            {
                rectangleAnnotation4.X = 1;
                rectangleAnnotation4.Width = 2;
            }
            // Uses the same Y 8.5 and Height -4 as rectangleAnnotation3, so the caption centres on
            // the line at 6.5.
            rectangleAnnotation4.Y = 8.5;
            rectangleAnnotation4.Height = -4;
            rectangleAnnotation4.Text = Properties.Resources.WordID_DECT;
            chartSpeAna.Annotations.Add(rectangleAnnotation4);

            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)//用于指定使用频段显示模式(0:国内频段模式，1:英制频段模式)
            {
                // Assigned to the class field rather than a local, so it stays reachable after
                // this method returns; outside JA_JP mode this method leaves the field unset. Its
                // dimmer #5D5D5F text and visible border set it apart from the other captions. Y
                // 64.5 with Height -3 spans 61.5..64.5, above the Y maximum of 60, and X covers
                // 29.5..32.5 over the last columns.
                rectangleAnnotationBaseStation = new RectangleAnnotation();
                rectangleAnnotationBaseStation.ForeColor = ColorTranslator.FromHtml("#5D5D5F");
                rectangleAnnotationBaseStation.LineColor = ColorTranslator.FromHtml("#5D5D5F");
                rectangleAnnotationBaseStation.BackColor = ColorTranslator.FromHtml("#1D1D1F");
                rectangleAnnotationBaseStation.AxisX = chartSpeAna.ChartAreas[0].AxisX;
                rectangleAnnotationBaseStation.AxisY = chartSpeAna.ChartAreas[0].AxisY;
                rectangleAnnotationBaseStation.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
                rectangleAnnotationBaseStation.IsSizeAlwaysRelative = false;
                rectangleAnnotationBaseStation.X = 29.5;
                rectangleAnnotationBaseStation.Width = 3;
                rectangleAnnotationBaseStation.Y = 64.5;
                rectangleAnnotationBaseStation.Height = -3;
                rectangleAnnotationBaseStation.Text = Properties.Resources.WordID_BaseStation;
                chartSpeAna.Annotations.Add(rectangleAnnotationBaseStation);
            }

            // Clearing leaves only the series added below. The annotations and custom labels added
            // earlier are not removed.
            chartSpeAna.Series.Clear();//清楚数据

            Series series = new Series();
            series.ChartType = SeriesChartType.Column;
            series.MarkerStyle = MarkerStyle.None;
            series.IsVisibleInLegend = false;
            // Each column takes 80% of its one-unit slot, leaving a 0.1 gap on each side.
            series["PointWidth"] = "0.8";//柱子粗细
            // Point i is placed at x = i, and the colour loops below rely on that order. With Y 0
            // under the axis minimum of 10, no bar shows until a point's Y value rises above 10.
            for (int i = 0; i < 33; i++)
            {
                series.Points.AddXY(i, 0);
            }
            if (GLOBAL.i_UiModeType == (int)UI_MODE_TYPE.UI_MODE_JA_JP)//用于指定使用频段显示模式(0:国内频段模式，1:英制频段模式)
            {
                // In JA_JP mode, 18 yellow columns (0..17) sit under the 0..17 bracket and 9 white
                // columns (18..26) follow. Then 6 light-blue columns (27..32) sit under the 27..32
                // bracket.
                for (int i = 0; i < 18; i++)
                {
                    series.Points[i].Color = ColorTranslator.FromHtml("#FFF200");
                }
                for (int i = 18; i < 27; i++)
                {
                    series.Points[i].Color = ColorTranslator.FromHtml("#FFFFFF");
                }
                for (int i = 27; i < 33; i++)
                {
                    series.Points[i].Color = ColorTranslator.FromHtml("#99D9EA");
                }
            }
            else 
            {
                // Otherwise, 5 light-blue columns (0..4) sit under the 0..4 bracket and 28 yellow
                // columns (5..32) fill the rest.
                for (int i = 0; i < 5; i++)
                {
                    series.Points[i].Color = ColorTranslator.FromHtml("#99D9EA");
                }
                for (int i = 5; i < 33; i++)
                {
                    series.Points[i].Color = ColorTranslator.FromHtml("#FFF200");
                }
            }
            chartSpeAna.Series.Add(series);
        }
    }
}
