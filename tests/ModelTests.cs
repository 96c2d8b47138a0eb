/*
 * Tests the report model without any form. They cover element creation through ReportHelper with
 * per-type numbered names, default sizes and styles, and copying from a template element or
 * document. They also cover the CtrlName lookup, paper sizes with their failure on unknown papers,
 * and the two element orderings.
 */
using System;
using System.Drawing;
using System.Linq;
using Xunit;

namespace PellaRa.BridaRa.Reports.Tests
{
	public class ModelTests
	{
		[Fact]
		public void CreatesElementsWithDefaultsNumberingAndCopies()
		{
			// A fresh helper is used, so each type's numbering starts from 1 as asserted below.
			var helper = new ReportHelper();
			var label1 = helper.CreateElement<ReportLabelElement>();
			var label2 = helper.CreateElement<ReportLabelElement>();
			var line = helper.CreateElement<ReportLineElement>();
			var dataField = helper.CreateElement<ReportDataFieldElement>();
			var image = helper.CreateElement<ReportImageElement>();
			var curve = helper.CreateElement<ReportCurveElement>();
			var table = helper.CreateElement<ReportTableElement>();

			Assert.Equal(new[] { "Label1", "Label2", "Line1", "DataField1", "Image1", "Curve1", "Table1" },
				new ReportElement[] { label1, label2, line, dataField, image, curve, table }.Select(x => x.Name));
			Assert.Equal(new Size(100, 20), label1.Size);
			Assert.Equal(ContentAlignment.MiddleLeft, label1.Alignment);
			Assert.Equal(Color.White, label1.BackColor);
			Assert.Equal(new Point(100, 0), new Point(line.X2, line.Y2));
			Assert.Equal(1, line.LineWidth);
			Assert.Equal(Color.Black, dataField.Color);
			Assert.Equal(new Size(100, 100), image.Size);
			Assert.Equal(ImageSizeMode.StretchImage, image.SizeMode);
			Assert.Equal(new Size(300, 200), curve.Size);
			Assert.Equal(new[] { "header1", "header2" }, table.Columns.Select(x => x.Header));
			Assert.True(table.Border.LeftVisible && table.Border.BottomVisible);
			// A ReportContentElement built directly with the argument 1 gets the same 100x20 size
			// and white background as a label.
			var box = new ReportContentElement(1);
			Assert.Equal(new Size(100, 20), box.Size);
			Assert.Equal(Color.White, box.BackColor);

			label2.Text = "copied";
			label2.DesignVisible = false;
			// A copy takes the next number, Label3, and the template's text, but DesignVisible
			// comes back true.
			var copy = helper.CreateElement(label2);
			Assert.Equal("Label3", copy.Name);
			Assert.Equal("copied", copy.Text);
			Assert.True(copy.DesignVisible);

			var template = helper.CreateDocument();
			template.PaperName = PaperNames.B5;
			template.Border.SetAllVisible(true);
			label1.CtrlName = "title";
			template.Add(label1);
			Assert.Same(label1, template.FindElementByCtrlName("title"));
			// A document made from a template keeps its paper and border but gets no sections, so
			// its elements and their CtrlName lookup are not carried over.
			var document = helper.CreateDocument(template);
			Assert.Equal(PaperNames.B5, document.PaperName);
			Assert.True(document.Border.TopVisible);
			Assert.Empty(document.Sections);
			Assert.Null(document.FindElementByCtrlName("title"));

			// Removing the element also drops it from the CtrlName lookup.
			template.Remove(label1);
			Assert.Null(template.FindElementByCtrlName("title"));
		}

		[Fact]
		public void PaperNameGivesSizeAndUnknownPaperIsRefused()
		{
			var document = ReportHelper.Default.CreateDocument();
			document.PaperName = PaperNames.A4;
			// A4 gives 1169x827, and A4V gives the same size swapped.
			Assert.Equal(new Size(1169, 827), document.Size);
			document.PaperName = PaperNames.A4V;
			Assert.Equal(new Size(827, 1169), document.Size);

			// Unknown papers throw NotSupportedException, whether given as a string or as an
			// out-of-range enum value. In the enum case the throw comes only when Size is read.
			Assert.Throws<NotSupportedException>(() => PaperSizeHelper.GetPaperSize("Letter"));
			document.PaperName = (PaperNames)42;
			Assert.Throws<NotSupportedException>(() => document.Size);
		}

		[Fact]
		public void SortPutsLinesFirstThenZIndexAndSortByTypeItsOwnOrder()
		{
			var helper = new ReportHelper();
			var label = helper.CreateElement<ReportLabelElement>();
			var table = helper.CreateElement<ReportTableElement>();
			var line = helper.CreateElement<ReportLineElement>();
			var dataField = helper.CreateElement<ReportDataFieldElement>();
			// The elements are brought to front in the order label, table, line, and the data
			// field never is. Sort puts the line first and then the others in that order, with the
			// data field before them. SortByType ignores this and yields data field, label, table,
			// line.
			label.BringToFront();
			table.BringToFront();
			line.BringToFront();

			Assert.Equal(new ReportElement[] { line, dataField, label, table }, ReportHelper.Sort(new ReportElement[] { label, table, line, dataField }));
			Assert.Equal(new ReportElement[] { dataField, label, table, line }, ReportHelper.SortByType(new ReportElement[] { line, table, label, dataField }));
		}
	}
}
