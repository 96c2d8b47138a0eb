/*
 * Draws report elements onto a GDI+ Graphics. Render(ReportElement) places the element by zooming
 * its location and adding an offset from OffsetProvider. For content elements it then fills the
 * background, draws the border and narrows the rectangle to the content area. Finally it calls
 * PrepareRender and dispatches on the element's interface through RenderElement. Each element kind
 * has a public Render overload that calls an assigned delegate if there is one and otherwise a
 * virtual default method, so drawing can be replaced by assigning delegates or by subclassing.
 * Coordinates and sizes pass through Zoom, which is the identity while ZoomScale is null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PellaRa.BridaRa.Reports
{
	public class RenderContext
	{
        /// <summary>
        /// Backing field. Assigning through the Graphics property also sets the page unit.
        /// </summary>
        private Graphics _graphics;

        /// <summary>
        /// the offset for rendering the current element.
        /// </summary>
        public Func<String, Point, Point> OffsetProvider;
        /// <summary>
        /// Maps a design-space integer to output space. Every Zoom overload applies it component by
        /// component.
        /// </summary>
        public Func<int, int> ZoomScale;

        public Action<RenderContext, Border, Rectangle> BorderRender;
        public Action<RenderContext, ILabelElem, Rectangle> LabelRender;
        public Action<RenderContext, ILineElem, Point> LineRender;
        public Action<RenderContext, IImageElem, Rectangle> ImageRender;
        public Action<RenderContext, ICoordinateCurveElem, Rectangle> CoordinateCurveRender;
        public Action<RenderContext, ITableElem, Rectangle> TableRender;
        /// <summary>
        /// Receives the element and the size of the rectangle its content will be drawn in, just
        /// before that content is drawn.
        /// </summary>
        public Action<ReportElement, Size> PrepareRender;

        public Graphics Graphics
        {
            get
            {
                return _graphics;
            }
            set
            {
                _graphics = value;
                if (_graphics!=null)
                {
                    // GraphicsUnit.Display is the device's display unit: pixels on screens and
                    // hundredths of an inch on printers.
                    _graphics.PageUnit = GraphicsUnit.Display;
                }
            }
        }

		public RenderContext (Graphics graphics)
		{
			Graphics = graphics;
		}

        public void Render(ReportElement elem)
        {
            // For example, with location (10,20), ZoomScale x=>x*2 and a provider returning (5,5):
            // offsetLocation is (20,40), loc is (5,5), and a content element is placed at (25,45).
            Rectangle bounds = Rectangle.Empty;

            // 1.偏位置
            Point loc = Point.Empty;
            // The provider is given the already-zoomed location. With no provider, loc stays
            // Point.Empty.
            Point offsetLocation = Zoom(elem.Location);
            if (OffsetProvider != null)
            {
                // 1.1.分区偏移
                loc = OffsetProvider(elem.Type,offsetLocation);
            }
           
            // 2.初步计算边框区域
            ReportContentElement contentElem = elem as ReportContentElement;
            if (contentElem != null)
            {
                // Content elements sit at the provider result plus the zoomed location, with a
                // zoomed size.
                bounds = new Rectangle(new Point(loc.X + offsetLocation.X, loc.Y + offsetLocation.Y), Zoom(contentElem.Size));

                // 2.1 渲染背景
                if (contentElem.BackColor != Color.Transparent)
                {
                    // The background covers the full outer rectangle and is filled before the
                    // border, so the border is drawn over it.
                    using (Brush brush = new SolidBrush(contentElem.BackColor))
                    {
                        Graphics.FillRectangle(brush, bounds);
                    }
                }

                // 2.2 渲染边框
                Render(contentElem.Border, bounds);

                // 2.3  计算内容区域
                bounds =GetContentBounds(contentElem, bounds);
            }
            else
            {
                // Non-content elements get only the provider result as location and zero size.
                // Lines use just this location.
                bounds = new Rectangle(loc, Size.Empty);
            }

            // Called for every element, content or not, before its content is drawn.
            if (PrepareRender != null)
                PrepareRender(elem, bounds.Size);

            // 2.4 渲染内容
            RenderElement(elem, bounds);
        }

		/// <summary>
		/// Get raw render position offset
		/// </summary>
		public virtual Point GetOffset(string elemType, Point location)
        {
            // With no provider, the location is returned unchanged.
            if (OffsetProvider != null)
                return OffsetProvider(elemType, location);
            return location;
        }

        public int Zoom(int x)
        {
            // For example, with ZoomScale x=>x*2, Zoom(15) is 30. With no ZoomScale it is 15.
            if (ZoomScale != null)
                return ZoomScale(x);
            return x;
        }

        public Point Zoom(Point pt)
        {
            return new Point(Zoom(pt.X), Zoom(pt.Y));
        }

        public Size Zoom(Size sz)
        {
            return new Size(Zoom(sz.Width), Zoom(sz.Height));
        }

        public Rectangle Zoom(Rectangle rc)
        {
            // Left, top, width and height are zoomed separately, so any rounding in ZoomScale
            // happens per component rather than on the right and bottom edges.
            return new Rectangle(Zoom(rc.Left), Zoom(rc.Top), Zoom(rc.Width), Zoom(rc.Height));
        }

        public virtual void RenderElement(ReportElement elem, Rectangle bounds)
        {
            // The first matching interface wins, so an element implementing several is drawn as
            // the earliest one listed. An unlisted type throws NotSupportedException.
            if (elem is ILabelElem)
            {
                Render((ILabelElem)elem, bounds);
            }
            else if (elem is IDataFieldElem)
            {
                // Data fields are drawn through the label they produce, so LabelRender and
                // RenderLabel handle them too.
                Render(((IDataFieldElem)elem).GetLabel(), bounds);
            }
            else if (elem is ILineElem)
            {
                // Lines get only the location. Their endpoints are relative to it.
                Render((ILineElem)elem, bounds.Location);
            }
            else if (elem is IImageElem)
            {
                Render((IImageElem)elem, bounds);
            }
            else if (elem is ICoordinateCurveElem)
            {
                Render((ICoordinateCurveElem)elem, bounds);
            }
            else if (elem is ITableElem)
            {
                Render((ITableElem)elem, bounds);
            }
			
            else
            {
				throw new NotSupportedException(elem.GetType().FullName);
            }
        }

        #region Border
        public void Render(Border elem, Rectangle bounds)
        {
            // An assigned delegate fully replaces the default. It receives this context and can
            // still call RenderBorder itself.
            if (BorderRender != null)
            {
                this.BorderRender(this, elem, bounds);
            }
            else
            {
                RenderBorder(elem, bounds);
            }
        }

        public virtual void RenderBorder(Border elem, Rectangle bounds)
        {
            // Nothing is drawn for a zero-size area, a zero-width or transparent border, or a
            // border with no visible side.
            if (bounds.Width == 0 || bounds.Height == 0)
                return;

            if (elem.Width == 0 || elem.Color == Color.Transparent)
                return;

            if (!elem.TopVisible && !elem.RightVisible && !elem.LeftVisible && !elem.BottomVisible)
                return;

            Graphics graphics = this.Graphics;

            using (Pen pen = new Pen(elem.Color, Zoom(elem.Width)))
            {
                pen.DashStyle = elem.Style;

                // A pen is centred on its line, so each side is moved inward by half its width and
                // the stroke stays inside bounds. For width 3 with no zoom, w1 = 1 and w2 = 2: the
                // top line sits at Top+1 and the bottom at Bottom-2, so the odd pixel goes to the
                // bottom and right. Zooming the halves separately means w1 + w2 can differ from
                // Zoom(Width).
                int w1 = Zoom(elem.Width / 2);
                int w2 = w1 + Zoom(elem.Width % 2);

                if (elem.TopVisible)
                {
                    graphics.DrawLine(pen, new Point(bounds.Left, bounds.Top + w1), new Point(bounds.Left + bounds.Width, bounds.Top + w1));
                }

                if (elem.BottomVisible)
                {
                    graphics.DrawLine(pen, new Point(bounds.Left, bounds.Top + bounds.Height - w2), new Point(bounds.Left + bounds.Width, bounds.Top + bounds.Height - w2));
                }

                if (elem.LeftVisible)
                {
                    graphics.DrawLine(pen, new Point(bounds.Left + w1, bounds.Top), new Point(bounds.Left + w1, bounds.Top + bounds.Height));
                }

                if (elem.RightVisible)
                {
                    graphics.DrawLine(pen, new Point(bounds.Left + bounds.Width - w2, bounds.Top), new Point(bounds.Left + bounds.Width - w2, bounds.Top + bounds.Height));
                }
            }
        }
        #endregion

        #region Image
        public void Render(IImageElem elem, Rectangle bounds)
        {
            if (ImageRender != null)
            {
                this.ImageRender(this, elem, bounds);
            }
            else
            {
                RenderImage(elem, bounds);
            }
        }

        public virtual void RenderImage(IImageElem elem, Rectangle bounds)
        {
            // An element without an image draws nothing.
            if (elem.Image == null)
            {
                return;
            }

            Graphics graphics = this.Graphics;

            // CenterImage never scales. On each axis it either crops the source around its centre
            // or shrinks the destination around the centre of bounds, so both rectangles end up
            // the same size. For example, a 200-wide image in 100-wide bounds uses source X = 50
            // and width 100. A 60-wide image in 100-wide bounds is drawn at X + 20 with width 60.
            if (elem.SizeMode == ImageSizeMode.CenterImage)
            {
                Rectangle srcRect = new Rectangle(0, 0, elem.Image.Width, elem.Image.Height);
                Rectangle destRect = bounds;

                if (srcRect.Width > destRect.Width)
                {
                    srcRect.X += (srcRect.Width - destRect.Width) / 2;
                    srcRect.Width = destRect.Width;
                }
                else if (srcRect.Width < destRect.Width)
                {
                    destRect.X += (destRect.Width - srcRect.Width) / 2;
                    destRect.Width = srcRect.Width;
                }

                if (srcRect.Height > destRect.Height)
                {
                    srcRect.Y += (srcRect.Height - destRect.Height) / 2;
                    srcRect.Height = destRect.Height;
                }
                else if (srcRect.Height < destRect.Height)
                {
                    destRect.Y += (destRect.Height - srcRect.Height) / 2;
                    destRect.Height = srcRect.Height;
                }

                graphics.DrawImage(elem.Image, destRect, srcRect, GraphicsUnit.Pixel);
            }
            else if (elem.SizeMode == ImageSizeMode.Zoom)
            {
                Rectangle srcRect = new Rectangle(0, 0, elem.Image.Width, elem.Image.Height);
                // Zoom scales uniformly by the smaller ratio and centres the result. For example,
                // a 200x100 image in 100x100 bounds gives ratio 0.5, so it is drawn 100x50 at
                // bounds.Y + 25.
                double ratio = Math.Min((double)bounds.Width / srcRect.Width, (double)bounds.Height / srcRect.Height);
				int destWidth = (int)Math.Round(srcRect.Width * ratio);
				int destHeight = (int)Math.Round(srcRect.Height * ratio);
                Rectangle destRect = new Rectangle(bounds.X + (bounds.Width - destWidth) / 2,
					bounds.Y + (bounds.Height - destHeight) / 2, destWidth, destHeight);

                graphics.DrawImage(elem.Image, destRect, srcRect, GraphicsUnit.Pixel);
            }
            else if (elem.SizeMode == ImageSizeMode.StretchImage)
            {
                // Stretch fills bounds exactly and ignores the aspect ratio.
                graphics.DrawImage(elem.Image, bounds);
            }
            else
            {
                // Any other mode draws the image at its natural size from the top-left corner,
                // clipped to bounds.
                graphics.DrawImageUnscaledAndClipped(elem.Image, bounds);
            }
        }
        #endregion

        #region Line
        public void Render(ILineElem elem, Point offset)
        {
            if (LineRender != null)
            {
                this.LineRender(this, elem, offset);
            }
            else
            {
                RenderLine(elem, offset);
            }
        }

        public virtual void RenderLine(ILineElem elem, Point offset)
        {
            // Zero-width or transparent lines draw nothing.
            if (elem.LineWidth == 0 || elem.LineColor == Color.Transparent)
                return;

            Graphics graphics = this.Graphics;
            using (Pen pen = new Pen(elem.LineColor, Zoom(elem.LineWidth)))
            {
                pen.DashStyle = elem.LineStyle;

                // Endpoints are zoomed and then shifted by the element's render location.
                Point point1 = new Point(offset.X + Zoom(elem.X1), offset.Y + Zoom(elem.Y1));
                Point point2 = new Point(offset.X + Zoom(elem.X2), offset.Y + Zoom(elem.Y2));

                graphics.DrawLine(pen, point1, point2);
            }
        }
        #endregion

        #region Label
        public void Render(ILabelElem elem, Rectangle bounds)
        {
            if (LabelRender != null)
            {
                this.LabelRender(this, elem, bounds);
            }
            else
            {
                RenderLabel(elem, bounds);
            }
        }

        public virtual void RenderLabel(ILabelElem elem, Rectangle bounds)
        {
            // Empty text draws nothing. Any angle that is a multiple of 360, including 0 and -360,
            // takes the normal unrotated path.
            if (String.IsNullOrEmpty(elem.Text))
                return;

            if (elem.RotateAngle % 360 != 0)
            {
                RenderRotatedLabel(elem, bounds);
                return;
            }

            // Both the StringFormat and the brush are disposed after drawing.
            using (StringFormat format = GetStringFormat(elem.Alignment))
            using (Brush brush = new SolidBrush(elem.Color))
            {
                Graphics.DrawString(elem.Text, elem.Font, brush, bounds, format);
            }
        }

        /// <summary>
        /// Rotated text is always centred in bounds, whatever the label's Alignment. Only angles
        /// within 45 degrees of 90 or 270 are accepted, and any other angle throws before the
        /// transform is touched.
        /// </summary>
        protected void RenderRotatedLabel(ILabelElem elem, Rectangle bounds)
        {
            Graphics graphics = this.Graphics;

            SizeF size = graphics.MeasureString(elem.Text, elem.Font);

            // The angle is normalised into 0..359, so -90 becomes 270.
            int angle = elem.RotateAngle % 360;
            if (angle < 0)
                angle += 360;

            int x = bounds.Left + bounds.Width / 2;
            int y = bounds.Top + bounds.Height / 2;

            if (Math.Abs(angle - 90) < 45)
            {
                // Near 90 degrees the text runs downward and extends leftward from the origin.
                // Starting at (x + h/2, y - w/2) therefore centres the w x h text box on (x, y).
                // The 270 branch mirrors this.
                graphics.TranslateTransform(x + size.Height / 2, y - size.Width / 2);
            }
            else if (Math.Abs(angle - 270) < 45)
            {
                graphics.TranslateTransform(x - size.Height / 2, y + size.Width / 2);
            }
            else
            {
                throw new NotSupportedException("RotateAngle = " + elem.RotateAngle.ToString());
            }

            // The rotation is applied after the translation, so it turns around the new origin.
            graphics.RotateTransform(angle);

            using (Brush brush = new SolidBrush(elem.Color))
            {
                graphics.DrawString(elem.Text, elem.Font,
                    brush, 0, 0);
            }
            // This clears the whole world transform rather than restoring an earlier one, so any
            // transform set on Graphics before this call is gone afterwards.
            graphics.ResetTransform();
        }
        #endregion

        #region CoordinateCurve
        public void Render(ICoordinateCurveElem elem, Rectangle bounds)
        {
            if (CoordinateCurveRender != null)
            {
                this.CoordinateCurveRender(this, elem, bounds);
            }
            else
            {
                RenderCoordinateCurve(elem, bounds);
            }
        }

        public virtual void RenderCoordinateCurve(ICoordinateCurveElem elem, Rectangle bounds)
        {
            // A new default renderer is created for each call and bound to this context.
            new DefaultCoordinateCurveRender(this, false).Render(elem, bounds);
        }
        #endregion

        #region Table
        public void Render(ITableElem elem, Rectangle bounds)
        {
            if (TableRender != null)
            {
                this.TableRender(this, elem, bounds);
            }
            else
            {
                RenderTable(elem, bounds);
            }
        }

        public virtual void RenderTable(ITableElem elem, Rectangle bounds)
        {
            // A new default table renderer is created for each call and bound to this context.
            new DefaultTableRender(this).Render(elem, bounds);
        }
        #endregion
        
        #region Border And Padding
        /// <summary>
        /// Each visible side is reduced by the zoomed border width. Colour is not checked, so a
        /// transparent border still narrows the area. For example, bounds (0,0,100,50) with width 2
        /// on all sides gives (2,2,96,46).
        /// </summary>
        public Rectangle GetContentBounds(Border elem, Rectangle bounds)
        {
            if (elem.Width == 0 ||
                (!elem.LeftVisible && !elem.TopVisible && !elem.RightVisible && !elem.BottomVisible))
                return bounds;

            int leftPadding = elem.LeftVisible ? Zoom(elem.Width) : 0;
            int rightPadding = elem.RightVisible ? Zoom(elem.Width) : 0;
            int topPadding = elem.TopVisible ? Zoom(elem.Width) : 0;
            int bottomPadding = elem.BottomVisible ? Zoom(elem.Width) : 0;
            return new Rectangle(bounds.X + leftPadding, bounds.Y + topPadding,
                bounds.Width - leftPadding - rightPadding,
                bounds.Height - topPadding - bottomPadding);
        }

        /// <summary>
        /// On each side this uses the border width if that side is visible and the padding
        /// otherwise, never both, and zooms the chosen value. For example, a visible left border of
        /// width 2 with padding 10 gives 2, while a hidden right side gives 10. Large values can
        /// make the width or height negative.
        /// </summary>
        public Rectangle GetContentBounds(IBox elem, Rectangle bounds)
        {
            int leftPadding = Zoom(elem.Border.LeftVisible ? elem.Border.Width : elem.Padding.Left);
            int rightPadding = Zoom(elem.Border.RightVisible ? elem.Border.Width : elem.Padding.Right);
            int topPadding = Zoom(elem.Border.TopVisible ? elem.Border.Width : elem.Padding.Top);
            int bottomPadding = Zoom(elem.Border.BottomVisible ? elem.Border.Width : elem.Padding.Bottom);
            return new Rectangle(bounds.X + leftPadding, bounds.Y + topPadding,
                bounds.Width - leftPadding - rightPadding,
                bounds.Height - topPadding - bottomPadding);
        }
        #endregion

        public static StringFormat GetStringFormat(ContentAlignment ca)
        {
            // The caller owns the returned StringFormat and must dispose it. An alignment not
            // listed keeps the StringFormat defaults.
            StringFormat format = new StringFormat();
            switch (ca)
            {
                case ContentAlignment.TopCenter:
                    format.LineAlignment = StringAlignment.Near;
                    format.Alignment = StringAlignment.Center;
                    break;
                case ContentAlignment.TopLeft:
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopRight:
                    format.LineAlignment = StringAlignment.Near;
                    format.Alignment = StringAlignment.Far;
                    break;
                case ContentAlignment.MiddleCenter:
                    format.LineAlignment = StringAlignment.Center;
                    format.Alignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleLeft:
                    format.LineAlignment = StringAlignment.Center;
                    format.Alignment = StringAlignment.Near;
                    break;
                case ContentAlignment.MiddleRight:
                    format.LineAlignment = StringAlignment.Center;
                    format.Alignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomCenter:
                    format.LineAlignment = StringAlignment.Far;
                    format.Alignment = StringAlignment.Center;
                    break;
                case ContentAlignment.BottomLeft:
                    format.LineAlignment = StringAlignment.Far;
                    format.Alignment = StringAlignment.Near;
                    break;
                case ContentAlignment.BottomRight:
                    format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Far;
                    break;
            }
            return format;
        }
    }
}
