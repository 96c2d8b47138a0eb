/*
 * Draws a line chart into a rectangle through the context's Graphics. It measures titles and tick
 * labels to carve out the plot area, converts data values to pixels with a zoom per axis, then
 * draws the grid, axes with ticks, titles, each line and its markers, and an optional legend.
 * Render must come first because it stores the element and bounds and calls MeasureLayout, whose
 * rectangles and zoom factors every other drawing method reads. The melt flag fixed at
 * construction puts x-axis ticks on multiples of Step instead of steps counted from Min.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PellaRa.BridaRa.Reports
{
    /// <summary>
    /// 默认的坐标曲线渲染器
    /// </summary>
    public class DefaultCoordinateCurveRender
    {
        //刻度标记的大小
        const int ScaleTicSize = 3;
        //坐标轴的箭头的大小
        const int AxisArrowSize = 12;

        /// <summary>
        /// 渲染的上下文
        /// </summary>
        public readonly RenderContext RenderContext;

        /// <summary>
        /// 渲染的元素
        /// </summary>
        protected ICoordinateCurveElem elem;

        /// <summary>
        /// 渲染的边界
        /// </summary>
        protected Rectangle bounds;

        /// <summary>
        /// y轴的缩放比
        /// </summary>
        protected double yZoom;

        /// <summary>
        /// x轴的缩放比
        /// </summary>
        protected double xZoom;

        /// <summary>
        /// 坐标区域的边界
        /// </summary>
        protected Rectangle axisBounds;

        /// <summary>
        /// 标题的边界
        /// </summary>
        protected Rectangle titleBounds;

        /// <summary>
        /// y轴的标注边界
        /// </summary>
        protected Rectangle yAxisTitleBounds;

        /// <summary>
        /// x轴的标注边界
        /// </summary>
        protected Rectangle xAxisTitleBounds;

        /// <summary>
        /// y轴的刻度标签绘制宽度
        /// </summary>
        protected int yAxisScaleLabelWidth;
        /// <summary>
        /// x轴的刻度标签绘制高度
        /// </summary>
        protected int xAxisScaleLabelHeight;
        

        /// <summary>
        /// 创建渲染器
        /// </summary>
        public DefaultCoordinateCurveRender(RenderContext renderContext, bool isMelt = false)
        {
            // The context supplies the Graphics used for every measurement and drawing call; the
            // melt flag is set only here in the code shown.
            this.RenderContext = renderContext;
            this.IsMelt = isMelt;
        }
        
        /// <summary>
        /// 开始渲染
        /// </summary>
        public virtual void Render(ICoordinateCurveElem elem, Rectangle bounds)
        {
            // Element and bounds go into fields because the measuring and drawing methods take no
            // such arguments.
            this.elem = elem;
            this.bounds = bounds;
            this.MeasureLayout();
            // Axes, grid and title are painted before the curves so the lines sit on top of the
            // grid.
            this.RenderCoordinate();
            this.RenderTitle();
            // With no line collection the axes and title still appear, but the method returns
            // before the legend.
            if (elem.Lines == null) return;
            foreach (LineCurveData line in elem.Lines)
            {
                // Line and markers are drawn independently; the single-point constructor of
                // LineCurveData hides the line and shows only the marker.
                if (line.IsLineVisible)
                {
                    this.RenderLine(line);
                }
                if (line.IsMarkerVisible)
                {
                    this.RenderMarker(line);
                }
            }
            if (elem.IsShowLegend)
            {
                // The legend is drawn last, so it lies over the curves.
                this.RenderLegend();
            }
        }

        /// <summary>
        /// 计算各元素的大小信息
        /// </summary>
        protected virtual void MeasureLayout()
        {
            var graphics = this.RenderContext.Graphics;
            int titleHeight = 0;
            int xAxisTitleHeight = 0;
            int yAxisTitleWidth = 0;
            //标题高度
            if (this.elem.Title.IsVisible)
            {
                // Heights are measured on the sample fg, which has both an ascender and a
                // descender, so the row fits any text in that font.
                titleHeight = graphics.MeasureString("fg", this.elem.Title.Font).ToSize().Height;
                this.titleBounds = new Rectangle(bounds.Left, bounds.Top,
                    bounds.Width, titleHeight);
            }
            //刻度标签的绘制大小
            this.xAxisScaleLabelHeight = graphics.MeasureString("1", this.elem.XAxis.Scale.Font).ToSize().Height;
            // The y label width is needed before the plot area is placed, because with the y title
            // width and tick size it sets the left offset.
            this.yAxisScaleLabelWidth = this.GetYAxisScaleLabelWidth();
            
            if (this.elem.XAxis.Title.IsVisible)
            {
                xAxisTitleHeight = graphics.MeasureString("fg", this.elem.XAxis.Title.Font).ToSize().Height;
            }
            if (this.elem.YAxis.Title.IsVisible)
            {
                // The measured height of one text line is used as the width reserved for the y
                // title.
                yAxisTitleWidth = graphics.MeasureString("fg", this.elem.YAxis.Title.Font).ToSize().Height;
            }
            // For example, a 15 px y title and 20 px labels plus the 3 px tick put the plot area
            // 38 px right of bounds.Left.
            int axisLeftDelta = yAxisTitleWidth + yAxisScaleLabelWidth + ScaleTicSize;
            int axisTopDelta = 0;
            if (this.elem.Title.IsVisible)
            {
                // The title gap is added only when the title is shown; a hidden title adds no top
                // offset even if its gap is set.
                axisTopDelta = titleHeight + elem.Title.Grap;
            }
            // Below the plot area the layout reserves the tick length, one row of tick labels and
            // the x title row.
            int axisBottomDelta = xAxisScaleLabelHeight + xAxisTitleHeight + ScaleTicSize;
            if (this.elem.XAxis.Title.IsVisible)
            {
                this.xAxisTitleBounds = new Rectangle(
                    bounds.Left + axisLeftDelta, bounds.Bottom - xAxisTitleHeight, bounds.Width - axisLeftDelta, xAxisTitleHeight);
            }
            if (this.elem.YAxis.Title.IsVisible)
            {
                this.yAxisTitleBounds = new Rectangle(bounds.Left, bounds.Top + axisTopDelta,
                    yAxisTitleWidth, bounds.Height - axisTopDelta - axisBottomDelta);
            }
            // The plot area leaves 10 px free on the right; its other edges come from the offsets
            // above.
            this.axisBounds = new Rectangle(bounds.Left + axisLeftDelta, bounds.Top + axisTopDelta,
                bounds.Width - axisLeftDelta - 10, bounds.Height - axisTopDelta - axisBottomDelta);
            // Zoom is pixels per axis unit over the plot size less the arrow length, so Max lands
            // AxisArrowSize short of the far edge. For example, a 212 px tall plot with range 10
            // gives (212 - 12) / 10 = 20 px per unit.
            this.yZoom = (axisBounds.Height - AxisArrowSize) / this.elem.YAxis.GetRange();
            this.xZoom = (axisBounds.Width - AxisArrowSize) / this.elem.XAxis.GetRange();
        }

        /// <summary>
        /// 计算y轴的刻度标签绘制宽度
        /// </summary>
        protected int GetYAxisScaleLabelWidth()
        {
            var graphics = this.RenderContext.Graphics;
            int decimalCount = GetDecimalCount(elem.YAxis.Scale.Step);
            // Builds a sample label with Max's integer digits and Step's decimal places by adding
            // 0.111111111 to the truncated Max and rounding. For example, Max 250 and Step 0.5
            // give 250.1, whose measured width then fits the widest y label.
            string text = Math.Round((int)elem.YAxis.Scale.Max + 0.111111111, decimalCount).ToString();
            return graphics.MeasureString(text, elem.YAxis.Scale.Font).ToSize().Width;
        }

        /// <summary>
        /// 换算X到坐标中的实际的位置
        /// </summary>
        protected int TransformX(double x)
        {
            // Offsets the value from Min, scales it by xZoom and rounds to a pixel, so Min maps to
            // the plot's left edge. With Min 0 and zoom 20, x = 3 lands 60 px right of it.
            return this.axisBounds.Left + (int)Math.Round((x - this.elem.XAxis.Scale.Min) * xZoom);
        }

        /// <summary>
        /// 换算Y到坐标中的实际的位置
        /// </summary>
        protected int TransformY(double y)
        {
            // Screen y grows downward, so the scaled offset is subtracted from the bottom edge;
            // Min sits on the bottom and larger values move up.
            return this.axisBounds.Bottom - (int)Math.Round((y - this.elem.YAxis.Scale.Min) * yZoom);
        }

        /// <summary>
        /// 绘制图例
        /// </summary>
        protected virtual void RenderLegend()
        {
            if (this.elem.Lines == null) return;
            var graphics = this.RenderContext.Graphics;
            // Each legend entry takes one text row of this height.
            int height = graphics.MeasureString("fg", elem.LegendFont).ToSize().Height;
            int lineLength = 20;//legend线段的长度
            // Entries start 20 px inside the plot's top-left corner and stack downward.
            int x = axisBounds.Left + 20;
            int y = axisBounds.Top + 20;
            foreach (var line in this.elem.Lines)
            {
                // Lines without legend text are skipped and take no row.
                if (string.IsNullOrEmpty(line.Legend)) continue;
                using (Pen pen = new Pen(line.LineColor, line.LineWidth))
                {
                    pen.DashStyle = line.LineStyle;
                    graphics.DrawLine(pen, x, y, x + lineLength - 2, y);
                    // Text starts just past the sample segment and is raised by half the row
                    // height less 2 px so it centres on the segment.
                    graphics.DrawString(line.Legend, elem.LegendFont, Brushes.Black,
                        x + lineLength, y - height / 2 + 2);
                }
                y += height;
            }
        }

        /// <summary>
        /// 绘制坐标轴
        /// </summary>
        protected virtual void RenderCoordinate()
        {
            var graphics = this.RenderContext.Graphics;
            // The origin is 0 clamped into Min..Max. A 0 to 10 range gives 0, a 5 to 10 range
            // gives 5, and -10 to -2 gives -2, so the axes cross inside the scale range.
            int originX = TransformX(Math.Min(Math.Max(0, elem.XAxis.Scale.Min), elem.XAxis.Scale.Max));
            int originY = TransformY(Math.Min(Math.Max(0, elem.YAxis.Scale.Min), elem.YAxis.Scale.Max));
            // A transparent grid color turns the grid off entirely.
            if (elem.GridLineColor != Color.Transparent)
            {
                this.RenderGrid(originX, originY);
            }
            // The melt variant also draws its axis line on originY itself, while the other path
            // shifts it 2 px down.
            if (IsMelt)
                this.RenderCoordinateMeltX(originX, originY);
            else
                this.RenderCoordinateX(originX, originY);
            //标题
            if (elem.XAxis.Title.IsVisible)
                this.RenderContext.Render(elem.XAxis.Title, xAxisTitleBounds);
            // The y axis is drawn after the x axis and its title, so its line and ticks paint over
            // them where they meet.
            this.RenderCoordinateY(originX, originY);
            //标题
            if (elem.YAxis.Title.IsVisible)
                this.RenderContext.Render(elem.YAxis.Title, yAxisTitleBounds);
        }

        /// <summary>
        /// 绘制标题
        /// </summary>
        protected virtual void RenderTitle()
        {
            // The title rectangle is set in MeasureLayout only when the title is visible, and the
            // same flag gates drawing here.
            if (elem.Title.IsVisible)
                this.RenderContext.Render(elem.Title, titleBounds);
        }

        /// <summary>
        /// 绘制网格线
        /// </summary>
        protected virtual void RenderGrid(int originX, int originY)
        {
            var graphics = this.RenderContext.Graphics;
            using (var lightPen = new Pen(elem.GridLineColor))
            {
                // Grid spacing is one Step converted to pixels.
                float yDelta = (float)(elem.YAxis.Scale.Step * yZoom);
                // Steps back from the origin by the whole number of spacings that fit above it, so
                // lines stay aligned with the origin. For example, originY 300, top 100 and
                // spacing 40 give 5 steps and a start at 100.
                float y = originY - (int)((originY - axisBounds.Top) / yDelta) * yDelta;
                while (y < axisBounds.Bottom)
                {
                    // Horizontal lines stop AxisArrowSize short of the right edge, leaving the
                    // arrow region clear.
                    graphics.DrawLine(lightPen, axisBounds.Left, y, axisBounds.Right - AxisArrowSize, y);
                    y += yDelta;
                }

                float xDelta = (float)(elem.XAxis.Scale.Step * xZoom);
                // Vertical lines use the same alignment from the origin leftward and start
                // AxisArrowSize below the top.
                float x = originX - (int)((originX - axisBounds.Left) / xDelta) * xDelta;
                while (x < axisBounds.Right)
                {
                    graphics.DrawLine(lightPen, x, axisBounds.Top + AxisArrowSize, x, axisBounds.Bottom);
                    x += xDelta;
                }
            }
        }

        /// <summary>
        /// 绘制x轴
        /// </summary>
        protected virtual void RenderCoordinateX(int originX, int originY)
        {
            var graphics = this.RenderContext.Graphics;
            Axis axis = elem.XAxis;
            //x
            originY += 2;
            // The axis runs 2 px below the origin row, where the y axis line, which extends 2 px
            // past the plot bottom, meets it.
            graphics.DrawLine(Pens.Black, axisBounds.Left, originY, axisBounds.Right, originY);

            // Smoothing is raised only for the arrowhead strokes, and the previous mode is
            // restored so later drawing keeps its setting.
            SmoothingMode smoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            // Two strokes run from 6 px back and 3 px above and below to meet at the right end,
            // forming the arrowhead.
            graphics.DrawLine(Pens.Black, axisBounds.Right - 6, originY - 3, axisBounds.Right, originY);
            graphics.DrawLine(Pens.Black, axisBounds.Right - 6, originY + 3, axisBounds.Right, originY);
            graphics.SmoothingMode = smoothingMode;

            //scale
            int decimalCount = GetDecimalCount(axis.Scale.Step);
            // The index counts steps from Min, so ticks run from Min up to Max in Step increments.
            // A zero Step never ends the loop.
            int i = 0;
            while (true)
            {
                // Each value is Min plus i times Step rather than a running sum, so rounding error
                // does not build up over many ticks.
                double scaleValue = axis.Scale.Min + axis.Scale.Step * i;
                if (scaleValue > axis.Scale.Max) break;
                int x = TransformX(scaleValue);
                graphics.DrawLine(Pens.Black, x, originY, x, originY + ScaleTicSize);
                // Rounding to Step's decimal places hides floating-point noise. For example, 0.1 *
                // 3 prints as 0.3 instead of 0.30000000000000004.
                string scaleText = Math.Round(scaleValue, decimalCount).ToString();
                var scaleTextWidth = graphics.MeasureString(scaleText, axis.Scale.Font).ToSize().Width;
                // The label is centred under its tick by shifting it left by half its measured
                // width.
                graphics.DrawString(scaleText, axis.Scale.Font, Brushes.Black,
                    x - scaleTextWidth / 2, originY + ScaleTicSize);
                i++;
            }
        }
        /// <summary>
        /// Draws the melt-mode x axis with its line exactly on originY and ticks on whole multiples
        /// of Step within Min..Max.
        /// </summary>
        protected virtual void RenderCoordinateMeltX(int originX, int originY)
        {
            var graphics = this.RenderContext.Graphics;
            Axis axis = elem.XAxis;
            //x
            graphics.DrawLine(Pens.Black, axisBounds.Left, originY, axisBounds.Right, originY);

            SmoothingMode smoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.DrawLine(Pens.Black, axisBounds.Right - 6, originY - 3, axisBounds.Right, originY);
            graphics.DrawLine(Pens.Black, axisBounds.Right - 6, originY + 3, axisBounds.Right, originY);
            graphics.SmoothingMode = smoothingMode;

            //scale
            int decimalCount = GetDecimalCount(axis.Scale.Step);
            // Starts at Min divided by Step, truncated. For example, Min 2.5 and Step 1 start at
            // 2, which the next check skips, then draw 3, 4 and so on up to Max.
            int i = (int)(axis.Scale.Min / axis.Scale.Step);
            while (true)
            {
                double scaleValue = 0 + axis.Scale.Step * i;
                if (scaleValue < axis.Scale.Min) { i++; continue; }
                if (scaleValue > axis.Scale.Max) break;
                int x = TransformX(scaleValue);
                graphics.DrawLine(Pens.Black, x, originY, x, originY + ScaleTicSize);
                string scaleText = Math.Round(scaleValue, decimalCount).ToString();
                var scaleTextWidth = graphics.MeasureString(scaleText, axis.Scale.Font).ToSize().Width;
                graphics.DrawString(scaleText, axis.Scale.Font, Brushes.Black,
                    x - scaleTextWidth / 2, originY + ScaleTicSize);
                i++;
            }
        }

        /// <summary>
        /// 绘制y轴
        /// </summary>
        protected virtual void RenderCoordinateY(int originX, int originY)
        {
            var graphics = this.RenderContext.Graphics;
            Axis axis = elem.YAxis;
            //y
            graphics.DrawLine(Pens.Black, originX, axisBounds.Top, originX, axisBounds.Bottom + 2);

            SmoothingMode smoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            // The arrowhead strokes rise 7 px from 3 px either side to meet at the top.
            graphics.DrawLine(Pens.Black, originX - 3, axisBounds.Top + 7, originX, axisBounds.Top);
            graphics.DrawLine(Pens.Black, originX + 3, axisBounds.Top + 7, originX, axisBounds.Top);
            graphics.SmoothingMode = smoothingMode;

            //scale
            int decimalCount = GetDecimalCount(axis.Scale.Step);
            // Half this height is subtracted from each tick's y so its label centres vertically on
            // the tick.
            int textHeight = graphics.MeasureString("fg", axis.Scale.Font).ToSize().Height;
            for (int i = 0; ; i++)
            {
                double scaleValue = axis.Scale.Min + axis.Scale.Step * i;
                if (scaleValue > axis.Scale.Max) break;
                int y = TransformY(scaleValue);
                graphics.DrawLine(Pens.Black, originX - 2, y, originX, y);
                string scaleText = Math.Round(scaleValue, decimalCount).ToString();
                // Labels start at one x, the tick size plus the estimated widest label left of the
                // axis, so they align on the left and shorter labels leave space before the axis.
                graphics.DrawString(scaleText, axis.Scale.Font, Brushes.Black,
                    originX - ScaleTicSize - yAxisScaleLabelWidth, y - textHeight / 2);
            }
        }

        /// <summary>
        /// 绘制线
        /// </summary>
        protected virtual void RenderLine(LineCurveData line)
        {
            var graphics = this.RenderContext.Graphics;
            using (var pen = new Pen(line.LineColor, line.LineWidth))
            {
                pen.DashStyle = line.LineStyle;
                // Points are converted with the same transforms as the axes and drawn in their
                // given order as one connected polyline.
                Point[] points = line.Points.Select(pt => new Point(TransformX(pt.X), TransformY(pt.Y))).ToArray();
                graphics.DrawLines(pen, points);
            }
        }

        /// <summary>
        /// 绘制标记
        /// </summary>
        protected virtual void RenderMarker(LineCurveData line)
        {
            var graphics = this.RenderContext.Graphics;
            Point[] points = line.Points.Select(pt => new Point(TransformX(pt.X), TransformY(pt.Y))).ToArray();
            foreach (var pt in points)
            {
                // Each marker is a 4 by 4 black square centred on the point.
                graphics.FillRectangle(Brushes.Black, new Rectangle(pt.X - 2, pt.Y - 2, 4, 4));
            }
        }

        /// <summary>
        /// 获取值的小数位数
        /// </summary>
        private int GetDecimalCount(double value)
        {
            // The decimal count is read from the invariant-culture string, whose separator is '.';
            // exponent formats such as "1E-05" give wrong counts.
            string s = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // For example, 0.25 gives a dot at index 1 in a 4-character string, so 2 decimals; a
            // whole value such as 5 has no dot and gives 0.
            int dot = s.IndexOf('.');
            if (dot > 0)
                return s.Length - dot - 1;
            return 0;
        }

        /// <summary>
        /// RenderCoordinate reads this to choose between the two x-axis layouts.
        /// </summary>
        private bool IsMelt
        {
            get;
            set;
        }
    }
}
