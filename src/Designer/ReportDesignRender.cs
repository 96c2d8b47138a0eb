/*
 * Draws report elements inside designer controls by delegating to a ReportRender. It adds a
 * textured design border and resize handles around content elements. A shared instance is created
 * on first use of Default. Each public Render call first sets _currentRenderContentCtrl, which the
 * border hook reads to decide whether to draw the design frame. That field must therefore be set
 * before the inner render runs.
 */
using System;
using System.Drawing;

namespace PellaRa.BridaRa.Reports.Designer
{
   public class ReportDesignRender
   {
		private static ReportDesignRender _render;

   	public static ReportDesignRender Default
   	{
   		get
   		{
				if(_render == null)
				{
					_render = new ReportDesignRender();
				}
				return _render;
   		}
   	}
		
   	/// <summary>
   	/// Thickness of each border strip and side length of each resize handle, in pixels.
   	/// </summary>
   	const int DesignBorderWidth = 4;
   	public bool DesignBorderVisible { get; set; }
   	
   	#region 创建

   	public ReportDesignRender()
   	{
   		DesignBorderVisible = true;

   		// 绘制生成元素
   		_elemRender = new ReportRender();
   		_elemRender.Context.BorderRender = MyRenderBorder;
   		// Elements other than lines are shifted by the negative of their location, so they draw at
   		// the origin of their own control. Example: an element at (50,20) gets offset (-50,-20).
   		// Lines get no offset.
   		_elemRender.Context.OffsetProvider = (elemType, location) =>
   		{
   			if (elemType == ReportHelper.LineTypeName)
   			{
   				return Point.Empty;
   			}

   			return new Point(-location.X, -location.Y);
   		};
			_elemRender.Context.ImageRender = (context,elem, bounds) =>
			{
				if (elem.Image != null)
				{
					context.RenderImage(elem, bounds);
				}
				else
				{
					// 画个叉表示，图片为空
					context.Graphics.DrawLine(Pens.Red, bounds.Left+3, bounds.Top + 3, bounds.Right - 3, bounds.Bottom - 3);
					context.Graphics.DrawLine(Pens.Red, bounds.Left + 3, bounds.Bottom - 3, bounds.Right - 3, bounds.Top + 3);
				}
			};

   		// Draws a diagonal 8x8 pattern that TextureBrush tiles along the border strips. The gray
   		// tile is for normal elements and the blue one for selected elements.
   		Action<Bitmap, Pen, Pen> createBorderImg = (bmp,pen1,pen2) =>
   		{
   			using (Graphics g = Graphics.FromImage(bmp))
   			{
   				g.DrawLine(pen1, 4, 0, 8, 4);
   				g.DrawLine(pen2, 0, 0, 8, 8);
   				g.DrawLine(pen1, 0, 4, 4, 8);
   			}
   		};

   		_normalBorderImage = new Bitmap(8, 8);
   		createBorderImg(_normalBorderImage, Pens.Gray, Pens.LightGray);
   		_selectedBorderImage = new Bitmap(8, 8);
   		createBorderImg(_selectedBorderImage, Pens.Blue, Pens.LightBlue);
   	}
   	#endregion
   	/// <summary>
   	/// Image elements that have an image also get the design frame drawn here, after the inner
   	/// render.
   	/// </summary>
   	public void Render(Graphics g, ReportContentElementCtrl ctrl)
		{
			_currentRenderContentCtrl = ctrl;
			_elemRender.Render(g, ctrl.GetElement());
			if (ctrl.GetElement() is ReportImageElement)
			{
				var obj = (ReportImageElement)ctrl.GetElement();
				if (obj.Image != null)
				{
					DrawDesignBorder(g, ctrl);
				}
			}
		}
   	
   	public void RenderDocumentBorder(Graphics g, ReportDocument document)
   	{
   		// Clearing the field stops the border hook from drawing a design frame for the document
   		// border.
   		_currentRenderContentCtrl = null;
   		_elemRender.RenderDocumentBorder(g, document);
   	}
   	
   	public void Render(Graphics g,ReportLineCtrl ctrl)
   	{
   		_currentRenderContentCtrl = null;
   		_elemRender.Render(g,ctrl.GetElement());
   	}
   	
   	/// <summary>
   	/// Fills the given bounds with solid blue.
   	/// </summary>
   	public void DrawAnkor(Graphics g, Rectangle bounds)
   	{
   		g.FillRectangle(Brushes.Blue, bounds);
   	}
   	
   	/// <summary>
   	/// Returns 4x4 squares at the middle of the right edge and the center of the bottom edge.
   	/// Example: a 100x40 control gives (96,18,4,4) and (48,36,4,4). Any other anchor yields
   	/// Rectangle.Empty.
   	/// </summary>
   	public Rectangle GetResizeRect(ReportContentElementCtrl ctrl, ResizeAnchor ra)
   	{
   		if(ra == ResizeAnchor.MiddleRight)
   		{
   			return new Rectangle(ctrl.Width - DesignBorderWidth, ctrl.Height / 2 - DesignBorderWidth / 2, DesignBorderWidth, DesignBorderWidth);
   		}
   		else if(ra == ResizeAnchor.BottomCenter)
   		{
   			return new Rectangle(ctrl.Width / 2 - DesignBorderWidth / 2, ctrl.Height - DesignBorderWidth, DesignBorderWidth, DesignBorderWidth);
   		}
   		
   		return Rectangle.Empty;
   	}
   	
   	public ResizeAnchor GetResizeAnchor(ReportContentElementCtrl ctrl, Point mousePoint)
   	{
   		// MiddleRight is tested first, so it wins where the two handles would overlap. A point
   		// outside both handles gives None.
   		if(GetResizeRect(ctrl, ResizeAnchor.MiddleRight).Contains(mousePoint))
   		{
   			return ResizeAnchor.MiddleRight;
   		}
   		else if(GetResizeRect(ctrl, ResizeAnchor.BottomCenter).Contains(mousePoint))
   		{
   			return ResizeAnchor.BottomCenter;
   		}
   		return ResizeAnchor.None;
   	}

      private ReportRender _elemRender;
		private Bitmap _normalBorderImage;
		private Bitmap _selectedBorderImage;
		private ReportContentElementCtrl _currentRenderContentCtrl;

		private void MyRenderBorder(RenderContext context, Border border, Rectangle bounds)
		{
			// The normal border is always drawn. The design frame is added only during a
			// content-control render.
			context.RenderBorder(border,bounds);
			if (_currentRenderContentCtrl != null)
			{
				DrawDesignBorder(context.Graphics, _currentRenderContentCtrl);
			}
		}
		
		/// <summary>
		/// Draws nothing when DesignBorderVisible is false. Otherwise it fills four edge strips
		/// with the selected or normal tile. The resize handles are drawn only for the active
		/// control.
		/// </summary>
		private void DrawDesignBorder(Graphics g, ReportContentElementCtrl ctrl)
		{
			if(!DesignBorderVisible)
			{
				return;
			}
			
			using (Brush brush = new TextureBrush(ctrl.IsSelected? _selectedBorderImage : _normalBorderImage))
			{
				// 上下左右边框
				g.FillRectangle(brush, new Rectangle(0, 0, ctrl.Width, DesignBorderWidth));
      		g.FillRectangle(brush, new Rectangle(0, ctrl.Height - DesignBorderWidth, ctrl.Width, ctrl.Height - DesignBorderWidth));
      		g.FillRectangle(brush, new Rectangle(0, 0, DesignBorderWidth, ctrl.Height));
      		g.FillRectangle(brush, new Rectangle(ctrl.Width - DesignBorderWidth, 0, ctrl.Width, ctrl.Height));
			}
			// 锚点
			if(ctrl.IsActived)
			{
				using (Brush brush = new SolidBrush(Color.Blue))
				{
					g.FillRectangle(brush, GetResizeRect(ctrl, ResizeAnchor.MiddleRight));
					g.FillRectangle(brush, GetResizeRect(ctrl, ResizeAnchor.BottomCenter));
				}
			}
		}
   }
}
