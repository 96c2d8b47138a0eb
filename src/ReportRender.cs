/*
 * Draws single elements or whole documents through one RenderContext, which is given the Graphics
 * before each drawing call.
 */
using System;
using System.Drawing;
using System.Linq;

namespace PellaRa.BridaRa.Reports
{
	public class ReportRender
	{
		public readonly RenderContext Context;

		public ReportRender()
		{
			Context = new RenderContext(null);
		}
		public void Render(Graphics g, ReportElement elem)
		{
			Context.Graphics = g;
			Context.Render(elem);
		}

		public void Render(Graphics g, ReportDocument document)
		{
			RenderDocumentBorder(g, document);

			if(document.Sections.Count() == 0)
			{
				return;
			}
			// Only the first section is drawn, with its elements in stored order; a document
			// without sections gets only its border.
			foreach (var item in document.Sections.First().Elements)
			{
				this.Render(g, item);
			}
		}

		public void RenderDocumentBorder(Graphics g, ReportDocument document)
		{
			Context.Graphics = g;
			var offset = Context.GetOffset(ReportHelper.DocumentTypeName, Point.Empty);
			// The border sits inside the padding: an 800 by 600 document with padding 10 on each
			// side gives a 780 by 580 rectangle before zooming.
			Rectangle rect = new Rectangle(offset.X + Context.Zoom(document.Padding.Left), offset.Y + Context.Zoom(document.Padding.Top),
				Context.Zoom(document.Size.Width - document.Padding.Horizontal), Context.Zoom(document.Size.Height - document.Padding.Vertical));
			Context.Render(document.Border, rect);
		}
	}
}
