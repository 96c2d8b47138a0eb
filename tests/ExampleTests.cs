/*
 * Round-trips ExampleForm through a unique temp file. Because the file does not exist yet, the
 * first form starts one element of each of six types, and each must lie inside the page. Closing
 * that form saves the file. A second form then loads it and must yield a document equal to the
 * first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using PellaRa.BridaRa.Reports.Example;

namespace PellaRa.BridaRa.Reports.Tests
{
	public class ExampleTests
	{
		[Fact]
		public void StartsSavesOnCloseAndLoadsAgain()
		{
			var fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rpt");
			var form = new ExampleForm(fileName);
			form.Show();
			Application.DoEvents();
			var started = form.DesignCtrl.Document;
			Assert.Equal(new[] { "Curve", "DataField", "Image", "Label", "Line", "Table" }, started.Sections.Single().Elements.Select(x => x.Type).OrderBy(x => x));
			var page = new Rectangle(Point.Empty, started.Size);
			foreach (var element in started.Sections.Single().Elements)
			{
				var line = element as ReportLineElement;
				var content = element as ReportContentElement;
				// Lines are checked by both end points, and other elements by their whole box.
				Assert.True(line != null ? page.Contains(line.X1, line.Y1) && page.Contains(line.X2, line.Y2) : page.Contains(new Rectangle(content.Location, content.Size)), element.Type);
			}
			form.Close();

			var again = new ExampleForm(fileName);
			Assert.True(started.AreEqual(again.DesignCtrl.Document));
			again.Dispose();
			File.Delete(fileName);
		}
	}
}
