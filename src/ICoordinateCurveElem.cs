/*
 * A read-only chart description: two axes, a title, grid color, legend switch and font, and any
 * number of line series.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 可以渲染为坐标曲线的元素
	/// </summary>
	public interface ICoordinateCurveElem
	{
		Axis XAxis { get; }

		Axis YAxis { get; }

		CoordinateCurveLabel Title { get; }

		Color GridLineColor { get; }

		bool IsShowLegend { get; }

		Font LegendFont { get; }

		IEnumerable<LineCurveData> Lines { get; }
	}
}
