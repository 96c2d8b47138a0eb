using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PellaRa.BridaRa.Reports
{
    /// <summary>
    /// 坐标轴上线的数据
    /// </summary>
    public class LineCurveData
    {
        /// <summary>
        /// 创建实例
        /// </summary>
        public LineCurveData()
        {
            // The defaults draw a solid, 1 px, black line with no markers. Points starts as null
            // and must be set before rendering.
            this.LineWidth = 1;
            this.LineStyle = DashStyle.Solid;
            this.LineColor = Color.Black;
            this.IsLineVisible = true;
            this.IsMarkerVisible = false;
        }

        /// <summary>
        /// Builds a lone marker point; the line is hidden because one point cannot form a segment.
        /// </summary>
        public LineCurveData(PointF point)
            : this()
        {
            this.IsLineVisible = false;
            this.IsMarkerVisible = true;
            this.Points = new PointF[] { point };
        }

        /// <summary>
        /// 点的集合
        /// </summary>
        public IEnumerable<PointF> Points { get; set; }

        /// <summary>
        /// 线宽
        /// </summary>
        public int LineWidth { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public Color LineColor { get; set; }

        /// <summary>
        /// 线的类型
        /// </summary>
        public DashStyle LineStyle { get; set; }

        /// <summary>
        /// 线的说明
        /// </summary>
        public string Legend { get; set; }

        /// <summary>
        /// 是否启用标记符
        /// </summary>
        public bool IsMarkerVisible { get; set; }

        /// <summary>
        /// 是否显示线
        /// </summary>
        public bool IsLineVisible { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public object Tag { get; set; }
    }
}
