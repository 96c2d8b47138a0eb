/*
 * A segment from (X1, Y1) to (X2, Y2) in integer coordinates, with pen width, color and dash
 * style.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 可以渲染为直线的元素
	/// </summary>
	public interface ILineElem
	{
		int X1 { get; }

		int Y1 { get; }

		int X2 { get; }

		int Y2 { get; }

		int LineWidth { get; }

		Color LineColor { get; }

		DashStyle LineStyle { get; }
	}
}
