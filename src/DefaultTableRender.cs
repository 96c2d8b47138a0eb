/*
 * Draws a table into a rectangle. Column widths are scaled from each column's declared width to
 * fill the rectangle, and a header row is drawn with a rule beneath and separators between
 * headers. Data rows follow from the element's DataTable. Render computes the widths once and
 * passes them to RenderData so header and body columns line up.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;

namespace PellaRa.BridaRa.Reports
{
    /// <summary>
    /// 默认的表格渲染器
    /// </summary>
    public class DefaultTableRender
    {
        /// <summary>
        /// 渲染的上下文
        /// </summary>
        public readonly RenderContext RenderContext;

        public DefaultTableRender(RenderContext renderContext)
        {
            this.RenderContext = renderContext;
        }

        public virtual void Render(ITableElem elem, Rectangle bounds)
        {
            var graphics = this.RenderContext.Graphics;
            // Each column gets its declared share of bounds.Width, rounded. For example, declared
            // widths 1, 1, 1 in 100 px give 33, 33, 33.
            int totalWidth = elem.Columns.Sum(column => column.Width);
            int[] columnWidths = elem.Columns.Select(column => (int)Math.Round(((double)column.Width * bounds.Width) / totalWidth)).ToArray();
            // The last column takes the remainder so the widths sum exactly to bounds.Width; in
            // the example it becomes 100 - 66 = 34.
            columnWidths[columnWidths.Length - 1] = bounds.Width - columnWidths.Take(columnWidths.Length - 1).Sum();
            Point location = bounds.Location;
            graphics.DrawLine(Pens.Black, location.X, location.Y + elem.HeaderHeight,
                location.X + bounds.Width, location.Y + elem.HeaderHeight);
            int x = location.X;
            // Separators are drawn only between columns and only through the header row.
            for (int i = 0; i < columnWidths.Length - 1; i++)
            {
                x += columnWidths[i];
                graphics.DrawLine(Pens.Black, x, location.Y, x, location.Y + elem.HeaderHeight);
            }
            x = location.X;
            StringFormat format = new StringFormat()
                                      {
                                          LineAlignment = StringAlignment.Center,
                                          Alignment = StringAlignment.Center,
                                      };
            x = location.X;
            for (int i = 0; i < elem.Columns.Count; i++)
            {
                // Header cells start 2 px below the top, nudging the centred text down.
                Rectangle r = new Rectangle(x, location.Y + 2,
                    columnWidths[i], elem.HeaderHeight);
                graphics.DrawString(elem.Columns[i].Header, elem.HeaderFont, Brushes.Black, r, format);
                x += columnWidths[i];
            }
            format.Dispose();
            // Rows are drawn only when data exists, and the body starts 3 px below the header
            // rule.
            if (elem.Data != null && elem.Data.Rows.Count > 0)
            {
                bounds = new Rectangle(bounds.Left, bounds.Top + elem.HeaderHeight + 3,
                    bounds.Width, bounds.Height - elem.HeaderHeight);
                this.RenderData(elem, bounds, columnWidths);
            }
        }

        protected virtual void RenderData(ITableElem elem, Rectangle bounds, int[] columnWidths)
        {
            var graphics = this.RenderContext.Graphics;
            Point location = bounds.Location;
            StringFormat format = new StringFormat()
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Center,
            };
            int y = location.Y;
            foreach(DataRow row in elem.Data.Rows)
            {
                int x = location.X;
                for (int i = 0; i < elem.Columns.Count; i++)
                {
                    string dataField = elem.Columns[i].DataField;
                    // A column without a DataField leaves its cell empty but still advances x so
                    // later columns stay aligned.
                    if (!string.IsNullOrEmpty(dataField))
                    {
                        string text = string.Empty;
                        // A DataField absent from the table or a null value leaves the text empty,
                        // and empty cells are not drawn.
                        if (elem.Data.Columns.Contains(dataField) && !row.IsNull(dataField))
                        {
                            text = row[dataField].ToString();	
                        }
                        if (!string.IsNullOrEmpty(text))
                        {
                            Rectangle rect = new Rectangle(x, y, columnWidths[i], elem.RowHeight);
                            graphics.DrawString(text, elem.RowFont, Brushes.Black, rect, format);	
                        }
                    }
                    x += columnWidths[i];
                }
                // Each row advances by the fixed RowHeight; the height of bounds is not consulted
                // while drawing rows.
                y += elem.RowHeight;
            }
            format.Dispose();
        }
    }
}
