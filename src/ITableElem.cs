/*
 * Read-only table layout: columns, a separate height and font for the header and for rows, and a
 * DataTable of data.
 */
using System.Data;
using System.Drawing;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 可以渲染为表格的元素
	/// </summary>
	public interface ITableElem
	{
		TableColumnCollection Columns { get; }

		int HeaderHeight { get; }

		Font HeaderFont { get; }

		int RowHeight { get; }

		Font RowFont { get; }

		DataTable Data { get; }
	}
}
