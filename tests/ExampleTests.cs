using System;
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
			form.Close();

			var again = new ExampleForm(fileName);
			Assert.True(started.AreEqual(again.DesignCtrl.Document));
			again.Dispose();
			File.Delete(fileName);
		}
	}
}
