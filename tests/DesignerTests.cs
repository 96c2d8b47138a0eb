/*
 * Each test gets a new form from the constructor with a ReportDesignCtrl at its client origin, and
 * Dispose closes it. Input is given as a format string whose slots are filled with the screen
 * coordinates of points in the design control's space. The string is split on ';' into separate
 * xdotool runs. Xdotool pumps messages after each run on the test thread, while XdotoolUnderRun
 * hands the loop to Application.Run. The tests then check selection, element values and rendered
 * pixels.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using PellaRa.BridaRa.Reports.Designer;

namespace PellaRa.BridaRa.Reports.Tests
{
	/// <summary>
	/// The design surface in a shown Form, driven by the X server's mouse through xdotool.
	/// </summary>
	public class DesignerTests : IDisposable
	{
		private readonly Form _form;
		private readonly ReportDesignCtrl _designCtrl;

		public DesignerTests()
		{
			// Manual placement at the screen origin keeps the form where its screen coordinates
			// are known and on screen for xdotool.
			_form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(900, 700) };
			_designCtrl = new ReportDesignCtrl();
			_form.Controls.Add(_designCtrl);
			_form.Show();
			// Lets the form finish showing and laying out before a test sends input.
			Pump();
		}

		public void Dispose()
		{
			_form.Close();
			_form.Dispose();
		}

		/// <summary>
		/// Ten rounds of DoEvents with 20 ms sleeps, at least 200 ms in all, so input that xdotool
		/// delivers a little late is still handled.
		/// </summary>
		private static void Pump()
		{
			for (int i = 0; i < 10; i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		private string[] XdotoolSteps(string command, Point[] points)
		{
			// Each point becomes two format arguments, X then Y, so point k fills {2k} and {2k+1}.
			// For example, Drag's three points fill {0} to {5}.
			var screen = points.Select(p => _designCtrl.PointToScreen(p)).ToArray();
			return string.Format(command, screen.SelectMany(p => new object[] { p.X, p.Y }).ToArray()).Split(';');
		}

		private static void RunXdotool(string step)
		{
			// Waiting for each process keeps the steps in order before the next one starts.
			using (var process = Process.Start(new ProcessStartInfo("xdotool", step) { UseShellExecute = false }))
			{
				process.WaitForExit();
			}
		}

		/// <summary>
		/// Runs xdotool with points given in the design surface's coordinates, then lets the form
		/// handle the events.
		/// </summary>
		private void Xdotool(string command, params Point[] points)
		{
			foreach (var step in XdotoolSteps(command, points))
			{
				RunXdotool(step);
				Pump();
			}
		}

		/// <summary>
		/// As Xdotool, but under the form's own message loop, where keys pass PreProcessMessage as
		/// in a program; xdotool runs from another thread and the form closes after the last step.
		/// An exception that the loop caught fails the test.
		/// </summary>
		private void XdotoolUnderRun(string command, params Point[] points)
		{
			var steps = XdotoolSteps(command, points);
			// This thread only sends input. The form's loop handles it, so each step is followed
			// by a 200 ms pause instead of Pump.
			var thread = new Thread(() =>
			{
				foreach (var step in steps)
				{
					RunXdotool(step);
					Thread.Sleep(200);
				}
				// BeginInvoke marshals Close onto the UI thread, and closing the form ends
				// Application.Run below.
				_form.BeginInvoke(new Action(_form.Close));
			});
			// The loop hands a handler's exception to ThreadException instead of throwing it.
			Exception error = null;
			// Only the first exception is kept.
			ThreadExceptionEventHandler onError = (sender, e) => error = error ?? e.Exception;
			Application.ThreadException += onError;
			thread.Start();
			Application.Run(_form);
			// The thread has already queued Close, so Join returns promptly once the loop has
			// ended.
			thread.Join();
			Application.ThreadException -= onError;
			Assert.Null(error);
		}

		private void Drag(Point from, Point to)
		{
			// Presses at from, moves to the integer midpoint and then to the target, and releases.
			// For example, a drag from (120,110) to (170,140) passes (145,125).
			Xdotool("mousemove {0} {1};mousedown 1;mousemove {2} {3};mousemove {4} {5};mouseup 1", from, new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2), to);
		}

		private T Add<T>(string typeName, Point location) where T : IReportElementCtrl
		{
			// The cast throws InvalidCastException if the created control is not a T.
			var ctrl = (T)ReportDesignHelper.CreateElementCtrl(typeName, location);
			_designCtrl.AddReportCtrl(ctrl);
			Pump();
			return ctrl;
		}

		[Fact]
		public void ShowsAndAddsElements()
		{
			var helper = ReportHelper.Default;
			var document = helper.CreateDocument();
			document.PaperName = PaperNames.A4;
			document.Add(helper.CreateElement<ReportLabelElement>());
			document.Add(helper.CreateElement<ReportDataFieldElement>());
			document.Add(helper.CreateElement<ReportLineElement>());
			document.Add(helper.CreateElement<ReportImageElement>());
			document.Add(helper.CreateElement<ReportCurveElement>());
			document.Add(helper.CreateElement<ReportTableElement>());
			_designCtrl.Document = document;
			Pump();

			Assert.Equal(document.Size, _designCtrl.Size);
			// Five of the six kinds get window controls. The line is the only shape, held by the
			// single ShapeContainerCtrl.
			Assert.Equal(5, _designCtrl.Controls.OfType<ReportContentElementCtrl>().Count());
			Assert.Equal(document.Sections.First().Elements.Single(x => x.Type == "Line").Name, _designCtrl.Controls.OfType<ShapeContainerCtrl>().Single().Shapes.Single().GetElement().Name);

			var typeNames = new[] { "Label", "DataField", "Line", "Image", "Curve", "Table" };
			for (int i = 0; i < typeNames.Length; i++)
			{
				// Each added control becomes current, and its element lands in the document's
				// first section at exactly the given point.
				var location = new Point(30 + i * 10, 300 + i * 20);
				var ctrl = Add<IReportElementCtrl>(typeNames[i], location);
				Assert.Same(ctrl, _designCtrl.CurrentControl);
				Assert.Contains(ctrl.GetElement(), document.Sections.First().Elements);
				Assert.Equal(location, ctrl.GetElement().Location);
			}
			// Six elements from the document plus six added.
			Assert.Equal(12, document.Sections.First().Elements.Count());

			// Assigned again, the page is rebuilt and the old controls are released.
			var oldCtrls = _designCtrl.Controls.OfType<ReportContentElementCtrl>().ToList();
			int changes = 0;
			_designCtrl.ElementPropertyChanged += (sender, e) => changes++;
			_designCtrl.Document = document;
			Pump();
			Assert.True(oldCtrls.All(x => x.IsDisposed));
			document.Sections.First().Elements.OfType<ReportLabelElement>().First().Text = "changed";
			document.Sections.First().Elements.OfType<ReportLineElement>().First().X1 = 5;
			// Exactly one event per change is expected, so the disposed controls must no longer
			// forward their elements' changes.
			Assert.Equal(2, changes);

			// A document assigned before no longer reaches the page.
			_designCtrl.Document = helper.CreateDocument();
			int pageChanges = 0;
			_designCtrl.CurrentControlChanged += (sender, e) => pageChanges++;
			document.PaperName = PaperNames.A5;
			Assert.Equal(0, pageChanges);
		}

		[Fact]
		public void PressesSelectAndClear()
		{
			// A new line runs from (100,100) to (200,100), and a label covers 100x20 from
			// (100,200).
			var line = Add<ReportLineCtrl>("Line", new Point(100, 100));
			var label = Add<ReportLabelCtrl>("Label", new Point(100, 200));
			int changes = 0;
			_designCtrl.CurrentControlChanged += (sender, e) => changes++;

			// (150,101) lies 1 pixel off the line, within ReportLineCtrl's hit distance of 3 plus
			// half of width 1, which is 0 in integer division.
			Xdotool("mousemove {0} {1};click 1", new Point(150, 101));
			Assert.Same(line, _designCtrl.CurrentControl);
			Assert.True(line.IsActived);
			Assert.False(label.IsSelected);
			Assert.True(changes > 0);

			// Holding Ctrl adds the label to the selection instead of replacing it, and the
			// control pressed last becomes current.
			Xdotool("keydown ctrl;mousemove {0} {1};click 1;keyup ctrl", new Point(150, 210));
			Assert.Equal(2, _designCtrl.GetSelectedControls().Count());
			Assert.Same(label, _designCtrl.CurrentControl);

			// The press reaches the shape container, finds no shape and raises SpaceClick. The
			// test expects no current control and an empty selection afterwards.
			Xdotool("mousemove {0} {1};click 1", new Point(400, 400));
			Assert.Null(_designCtrl.CurrentControl);
			Assert.Empty(_designCtrl.GetSelectedControls());
		}

		[Fact]
		public void ContentControlsMoveAndResizeIntoTheirElements()
		{
			var label = Add<ReportLabelCtrl>("Label", new Point(100, 100));

			// Dragging by (50,30) inside the label moves it from (100,100) to (150,130).
			Drag(new Point(120, 110), new Point(170, 140));
			Assert.Equal(new Point(150, 130), label.Element.Location);

			// The right-middle handle of a 100x20 control.
			Drag(new Point(150 + 97, 130 + 9), new Point(150 + 137, 130 + 9));
			Assert.Equal(new Size(140, 20), label.Element.Size);

			_designCtrl.Locked = true;
			// (170,140) is inside the moved label, yet with the designer locked the drag leaves
			// its location unchanged.
			Drag(new Point(170, 140), new Point(250, 250));
			Assert.Equal(new Point(150, 130), label.Element.Location);
		}

		[Fact]
		public void CtrlArrowKeysMoveAndResizeTheActiveElement()
		{
			var label = Add<ReportLabelCtrl>("Label", new Point(100, 100));
			var line = Add<ReportLineCtrl>("Line", new Point(100, 200));

			// The click at (150,110) makes the label active. Ctrl+Right moves it to (101,100), and
			// Ctrl+Shift+Down grows its height from 20 to 21. The click at (150,200) then makes
			// the line from (100,200) to (200,200) the active element instead. Ctrl+Left shifts
			// both of its ends by -1 and leaves the label where it was.
			XdotoolUnderRun("mousemove {0} {1};click 1;key ctrl+Right;key ctrl+shift+Down;mousemove {2} {3};click 1;key ctrl+Left", new Point(150, 110), new Point(150, 200));
			Assert.Equal(new Point(101, 100), label.Element.Location);
			Assert.Equal(new Size(100, 21), label.Element.Size);
			Assert.Equal(new Point(99, 200), line.StartPoint);
			Assert.Equal(new Point(199, 200), line.EndPoint);
		}

		[Fact]
		public void LinesMoveAndSnapTheirEnds()
		{
			var line = Add<ReportLineCtrl>("Line", new Point(100, 100));

			// The press at the line's midpoint moves the whole line by (30,50), to the ends
			// (130,150) and (230,150).
			Drag(new Point(150, 100), new Point(180, 150));
			Assert.Equal(new Point(130, 150), line.StartPoint);
			Assert.Equal(new Point(230, 150), line.EndPoint);

			// The end handle, dragged to about 43 degrees, snaps to 45.
			Drag(new Point(230, 150), new Point(230, 56));
			// The press at the end point takes the end handle, as the container tests the handles
			// of active shapes first. The start therefore stays where it was.
			Assert.Equal(new Point(130, 150), line.StartPoint);
			// At 45 degrees the end lies as far right of the start as it lies above it.
			Assert.Equal(line.EndPoint.X - 130, 150 - line.EndPoint.Y);

			_designCtrl.Locked = true;
			var end = line.EndPoint;
			// With the designer locked, dragging the end handle leaves the end point unchanged.
			Drag(end, new Point(300, 300));
			Assert.Equal(end, line.EndPoint);
		}

		[Fact]
		public void DeleteByNameRemovesControlAndElement()
		{
			var label = Add<ReportLabelCtrl>("Label", new Point(100, 100));
			var line = Add<ReportLineCtrl>("Line", new Point(100, 200));
			var elements = _designCtrl.Document.Sections.First().Elements;

			// An unknown name removes nothing.
			_designCtrl.DeleteByName("NoSuchElement");
			Assert.Equal(2, elements.Count());

			_designCtrl.DeleteByName(line.Element.Name);
			Assert.Null(_designCtrl.FindReportCtrlByName(line.Element.Name));
			Assert.Same(label, _designCtrl.FindReportCtrlByName(label.Element.Name));
			// Only the label is left in the first section. The deleted line had been current, and
			// afterwards no control is current.
			Assert.Equal(new ReportElement[] { label.Element }, elements);
			Assert.Null(_designCtrl.CurrentControl);
		}

		[Fact]
		public void PageFollowsPaperBorderAndGrid()
		{
			var document = _designCtrl.Document;
			document.PaperName = PaperNames.A4V;
			// The design control takes the document's size, which is 827x1169 for A4V.
			Assert.Equal(document.Size, _designCtrl.Size);

			var container = _designCtrl.Controls.OfType<ShapeContainerCtrl>().Single();
			Func<Bitmap> draw = () =>
			{
				var bmp = new Bitmap(container.Width, container.Height);
				container.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
				return bmp;
			};
			using (var bmp = draw())
			{
				// With no border and no grid drawn, both points are plain white page.
				Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(25, 200).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(40, 205).ToArgb());
			}

			// DrawToBitmap runs the container's paint, including the Paint event where the grid is
			// drawn. After this, (25,205) is expected black and (40,205) light gray.
			document.Border.SetAllVisible(true);
			_designCtrl.GridLineVisible = true;
			using (var bmp = draw())
			{
				Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(25, 205).ToArgb());
				Assert.Equal(Color.LightGray.ToArgb(), bmp.GetPixel(40, 205).ToArgb());
			}
		}
	}
}
