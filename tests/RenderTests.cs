/*
 * Each test builds a report document, draws it onto a white bitmap through Render, and checks the
 * result pixel by pixel with Ink and Runs. Render adds the elements, sizes the bitmap from
 * document.Size and draws the whole document with the given renderer. The hook tests swap drawing
 * functions on the renderer's Context. The curve tests go through RenderCurve, which routes the
 * curve drawing to a CurveProbe so that their pixel probes can be placed relative to the plot area
 * the renderer worked out.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using Xunit;

namespace PellaRa.BridaRa.Reports.Tests
{
	public class RenderTests
	{
		/// <summary>
		/// Exposes the plot area that the curve renderer worked out, for the curve's pixel checks.
		/// </summary>
		private class CurveProbe : DefaultCoordinateCurveRender
		{
			/// <summary>
			/// The probe shares the renderer's own context, so it sees the same zoom and hooks as
			/// the rest of the drawing.
			/// </summary>
			public CurveProbe(RenderContext context) : base(context)
			{
			}

			/// <summary>
			/// axisBounds is only filled while the probe renders, so read this after drawing.
			/// </summary>
			public Rectangle AxisBounds
			{
				get { return axisBounds; }
			}
		}

		private static readonly ReportHelper Helper = new ReportHelper();

		private static Bitmap Render(ReportRender render, ReportDocument document, params ReportElement[] elements)
		{
			foreach (var element in elements)
			{
				document.Add(element);
			}
			// The bitmap matches the document size, so every probe coordinate below is a document
			// pixel; the caller owns and disposes it.
			var bmp = new Bitmap(document.Size.Width, document.Size.Height);
			using (var g = Graphics.FromImage(bmp))
			{
				// A white background is what lets Ink without a colour count only what the
				// renderer drew.
				g.Clear(Color.White);
				render.Render(g, document);
			}
			return bmp;
		}

		/// <summary>
		/// Counts the pixels in the rectangle that are of the colour, or, without one, that are not
		/// white.
		/// </summary>
		private static int Ink(Bitmap bmp, Rectangle rect, Color? color = null)
		{
			int count = 0;
			// Right and Bottom are exclusive: Rectangle(50, 50, 100, 20) visits x 50 to 149 and y
			// 50 to 69, 2000 pixels; the rectangle must lie inside the bitmap or GetPixel throws.
			for (int x = rect.Left; x < rect.Right; x++)
			{
				for (int y = rect.Top; y < rect.Bottom; y++)
				{
					int argb = bmp.GetPixel(x, y).ToArgb();
					// Comparing ToArgb values lets a named colour such as Color.Red match a
					// read-back pixel, which Color equality would not.
					count += (color.HasValue ? argb == color.Value.ToArgb() : argb != Color.White.ToArgb()) ? 1 : 0;
				}
			}
			return count;
		}

		private static T At<T>(T element, int x, int y, int width, int height) where T : ReportContentElement
		{
			element.Location = new Point(x, y);
			element.Size = new Size(width, height);
			return element;
		}

		[Fact]
		public void DocumentRendersEveryKindInPlace()
		{
			var document = Helper.CreateDocument();
			// The visible border is what the black pixel check at (25, 300) expects to hit.
			document.Border.SetAllVisible(true);
			var label = At(Helper.CreateElement<ReportLabelElement>(), 50, 50, 100, 20);
			label.Text = "WWWW";
			var dataField = At(Helper.CreateElement<ReportDataFieldElement>(), 200, 50, 100, 20);
			dataField.DataField = "Price";
			var line = Helper.CreateElement<ReportLineElement>();
			line.X1 = 50; line.Y1 = 120; line.X2 = 250; line.Y2 = 120;
			line.LineColor = Color.Blue;
			var image = At(Helper.CreateElement<ReportImageElement>(), 300, 50, 40, 40);
			image.Image = new Bitmap(4, 4);
			using (var g = Graphics.FromImage(image.Image)) g.Clear(Color.Red);
			var table = At(Helper.CreateElement<ReportTableElement>(), 50, 200, 300, 100);
			table.Columns[0].DataField = "A";
			table.Data = new DataTable();
			table.Data.Columns.Add("A");
			table.Data.Rows.Add("xx");
			var curve = At(Helper.CreateElement<ReportCurveElement>(), 400, 200, 300, 200);
			curve.Lines = new[] { new LineCurveData { LineColor = Color.Green, Points = new[] { new PointF(0, 0), new PointF(10, 10) } } };

			using (var bmp = Render(new ReportRender(), document, label, dataField, line, image, table, curve))
			{
				Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(25, 300).ToArgb());
				Assert.True(Ink(bmp, new Rectangle(50, 50, 100, 20)) > 20);
				// The band from y 72 to 111 lies between the label row and the line, so any ink
				// there means something was drawn outside its box.
				Assert.Equal(0, Ink(bmp, new Rectangle(50, 72, 200, 40)));
				Assert.True(Ink(bmp, new Rectangle(200, 50, 100, 20)) > 20);
				Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(150, 120).ToArgb());
				// (320, 70) is the middle of the 40x40 box, so the 4x4 image must cover more than
				// its own pixel size there.
				Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(320, 70).ToArgb());
				// Two bands under the table's top edge must both hold ink: y 203 to 217 and y 225
				// to 240.
				Assert.True(Ink(bmp, new Rectangle(60, 203, 80, 15)) > 10);
				Assert.True(Ink(bmp, new Rectangle(60, 225, 130, 16)) > 10);
				Assert.True(Ink(bmp, new Rectangle(400, 200, 300, 200), Color.Green) > 50);
				// Besides the green data line, the curve box must also hold more than 200 black
				// pixels.
				Assert.True(Ink(bmp, new Rectangle(400, 200, 300, 200), Color.Black) > 200);
			}
		}

		[Fact]
		public void HooksReplaceAKindsDrawing()
		{
			var render = new Designer.ReportPreviewRender();
			int labels = 0;
			var prepared = Size.Empty;
			// Replacing LabelRender replaces the label's drawing outright: the hook runs once and
			// the label's box stays blank.
			render.Context.LabelRender = (context, elem, bounds) => labels++;
			render.Context.PrepareRender = (elem, size) => prepared = size;
			// PrepareRender receives the zoomed size: the 100x20 label doubles to 200x40.
			render.Context.ZoomScale = x => x * 2;
			var label = At(Helper.CreateElement<ReportLabelElement>(), 50, 50, 100, 20);
			label.Text = "WWWW";
			using (var bmp = Render(render, Helper.CreateDocument(), label))
			{
				Assert.Equal(1, labels);
				Assert.Equal(new Size(200, 40), prepared);
				Assert.Equal(0, Ink(bmp, new Rectangle(50, 50, 100, 20)));
			}
		}

		[Fact]
		public void LabelsTurnAt90And270Only()
		{
			var label = At(Helper.CreateElement<ReportLabelElement>(), 50, 50, 40, 200);
			label.Text = "WWWWWWWW";
			label.RotateAngle = 270;
			using (var bmp = Render(new ReportRender(), Helper.CreateDocument(), label))
			{
				Assert.True(Ink(bmp, new Rectangle(50, 50, 40, 60)) > 0);
				// In a 40x200 box turned by 270, the eight letters must reach both the top band (y
				// 50 to 109) and the bottom band (y 190 to 249).
				Assert.True(Ink(bmp, new Rectangle(50, 190, 40, 60)) > 0);
			}
			// The same label is added again to a fresh document, and drawing it at 45 must throw.
			label.RotateAngle = 45;
			Assert.Throws<NotSupportedException>(() => Render(new ReportRender(), Helper.CreateDocument(), label));
		}

		[Fact]
		public void ImageSizeModesPlaceTheImage()
		{
			// A red 8x4 image in a 40x40 box at (100,100); the pixels: near the top-left corner,
			// middle top, centre, middle left.
			var expected = new[]
			{
				new { Mode = ImageSizeMode.Normal, Red = new[] { true, false, false, false } },
				new { Mode = ImageSizeMode.StretchImage, Red = new[] { true, true, true, true } },
				new { Mode = ImageSizeMode.CenterImage, Red = new[] { false, false, true, false } },
				new { Mode = ImageSizeMode.Zoom, Red = new[] { false, false, true, true } },
			};
			// Traced for the 8x4 image in the box at (100, 100): Normal draws it at (100, 100) to
			// (108, 104); CenterImage draws it at (116, 118) to (124, 122); Zoom scales it five
			// times to 40x20, filling y 110 to 130.
			foreach (var e in expected)
			{
				var image = At(Helper.CreateElement<ReportImageElement>(), 100, 100, 40, 40);
				image.SizeMode = e.Mode;
				image.Image = new Bitmap(8, 4);
				using (var g = Graphics.FromImage(image.Image)) g.Clear(Color.Red);
				using (var bmp = Render(new ReportRender(), Helper.CreateDocument(), image))
				{
					// The test accepts any strongly red shade rather than an exact Argb value.
					Func<int, int, bool> red = (x, y) => bmp.GetPixel(x, y).R > 150 && bmp.GetPixel(x, y).G < 100;
					Assert.Equal(e.Red, new[] { red(102, 102), red(120, 105), red(120, 120), red(103, 120) });
				}
			}
		}

		[Fact]
		public void ZoomedImagesShowTheWholeImage()
		{
			// The 8x4 image in a 40x40 box at (100,100), zoomed twice: Zoom fills (200,220)-(280,260),
			// CenterImage keeps 8x4 pixels at (236,238).
			foreach (var mode in new[] { ImageSizeMode.Zoom, ImageSizeMode.CenterImage })
			{
				// Zoomed twice, the box becomes (200, 200) to (280, 280); Zoom scales the image
				// ten times to 80x40 within it.
				var image = At(Helper.CreateElement<ReportImageElement>(), 100, 100, 40, 40);
				image.SizeMode = mode;
				image.Image = new Bitmap(8, 4);
				using (var g = Graphics.FromImage(image.Image)) g.Clear(Color.Red);
				var render = new ReportRender();
				render.Context.ZoomScale = x => x * 2;
				using (var bmp = Render(render, Helper.CreateDocument(), image))
				{
					// A pixel near the image's far corner, and one past it.
					bool zoom = mode == ImageSizeMode.Zoom;
					Assert.True(bmp.GetPixel(zoom ? 272 : 243, zoom ? 252 : 241).G < 100, mode.ToString());
					Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(zoom ? 290 : 248, zoom ? 268 : 245).ToArgb());
				}
			}
		}

		private static Bitmap RenderCurve(ReportCurveElement curve, out Rectangle axisBounds)
		{
			var render = new ReportRender();
			var probe = new CurveProbe(render.Context);
			// The hook sends the curve's drawing through the probe, so the probe's axisBounds are
			// filled during Render.
			render.Context.CoordinateCurveRender = (context, elem, bounds) => probe.Render(elem, bounds);
			var bmp = Render(render, Helper.CreateDocument(), curve);
			// This is read only after Render, once the probe has drawn.
			axisBounds = probe.AxisBounds;
			return bmp;
		}

		/// <summary>
		/// Counts the separate runs of ink along a row or a column.
		/// </summary>
		private static int Runs(Bitmap bmp, Point from, Point step, int length)
		{
			int runs = 0;
			bool inked = false;
			for (int i = 0; i < length; i++)
			{
				bool now = bmp.GetPixel(from.X + step.X * i, from.Y + step.Y * i).ToArgb() != Color.White.ToArgb();
				// A run is counted where ink follows white, or at the first pixel if it is already
				// inked: white, ink, ink, white, ink gives 2.
				runs += now && !inked ? 1 : 0;
				inked = now;
			}
			return runs;
		}

		[Fact]
		public void CurveTicksRunFromMinToMax()
		{
			var curve = At(Helper.CreateElement<ReportCurveElement>(), 100, 100, 400, 300);
			foreach (var axis in new[] { curve.XAxis, curve.YAxis })
			{
				axis.Scale.Min = 5;
				axis.Scale.Max = 15;
			}
			Rectangle axisBounds;
			using (var bmp = RenderCurve(curve, out axisBounds))
			{
				// The x ticks hang 2 to 5 pixels under the axis, the y ticks stand just left of it.
				Assert.Equal(11, Runs(bmp, new Point(axisBounds.Left - 1, axisBounds.Bottom + 4), new Point(1, 0), axisBounds.Width - 8));
				Assert.Equal(11, Runs(bmp, new Point(axisBounds.Left - 1, axisBounds.Top + 8), new Point(0, 1), axisBounds.Height - 7));
				// Some ink must lie below the first x tick, from Bottom + 6 to Bottom + 13.
				Assert.True(Ink(bmp, new Rectangle(axisBounds.Left - 1, axisBounds.Bottom + 6, 3, 8)) > 0);
			}
		}

		[Fact]
		public void YScaleLabelsAreMeasuredWithTheirOwnFont()
		{
			var curve = At(Helper.CreateElement<ReportCurveElement>(), 100, 100, 400, 300);
			// With 20-point labels up to 1000, the band just right of the y axis must stay empty,
			// so the labels have to fit left of it.
			curve.YAxis.Scale.Font = new Font(FontFamily.GenericSansSerif, 20);
			curve.YAxis.Scale.Max = 1000;
			curve.YAxis.Scale.Step = 200;
			Rectangle axisBounds;
			using (var bmp = RenderCurve(curve, out axisBounds))
			{
				Assert.Equal(0, Ink(bmp, new Rectangle(axisBounds.Left + 4, axisBounds.Top + 8, 40, axisBounds.Height - 10)));
			}
		}

		[Fact]
		public void HiddenCurveTitlesAreNotDrawn()
		{
			var curve = At(Helper.CreateElement<ReportCurveElement>(), 300, 300, 300, 200);
			curve.Title.IsVisible = false;
			curve.XAxis.Title.IsVisible = false;
			curve.YAxis.Title.IsVisible = false;
			Rectangle axisBounds;
			using (var bmp = RenderCurve(curve, out axisBounds))
			{
				// With every title hidden, the area from (0, 0) to (100, 100) stays blank while
				// the curve's own box still holds ink.
				Assert.Equal(0, Ink(bmp, new Rectangle(0, 0, 100, 100)));
				Assert.True(Ink(bmp, new Rectangle(300, 300, 300, 200)) > 0);
			}
		}

		[Fact]
		public void LegendFollowsIsShowLegend()
		{
			foreach (var show in new[] { true, false })
			{
				var curve = At(Helper.CreateElement<ReportCurveElement>(), 100, 100, 400, 300);
				curve.IsShowLegend = show;
				curve.Lines = new[] { new LineCurveData { LineColor = Color.Red, Legend = "Temperature", Points = new[] { new PointF(0, 0), new PointF(10, 0) } } };
				Rectangle axisBounds;
				using (var bmp = RenderCurve(curve, out axisBounds))
				{
					// The line's points lie on y 0, so a solid 18-pixel red run near the plot's
					// top left comes from the legend sample rather than the data line.
					Assert.Equal(show, Ink(bmp, new Rectangle(axisBounds.Left + 20, axisBounds.Top + 20, 18, 1), Color.Red) == 18);
					// The legend text area to the right of the sample holds ink only when the
					// legend is shown.
					Assert.Equal(show, Ink(bmp, new Rectangle(axisBounds.Left + 40, axisBounds.Top + 12, 60, 16)) > 0);
				}
			}
		}
	}
}
