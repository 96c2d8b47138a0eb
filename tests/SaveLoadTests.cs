/*
 * Saves documents to temporary files and loads them back, comparing the two with AreEqual. The
 * saved bytes are checked for short type codes in place of namespaced type names. After
 * UpdateIndexes, a fresh helper must continue the element numbering of the loaded document. The
 * static SerializationHelper.Binder must refuse unknown codes and unregistered types until
 * RegistryType maps them, with one code per type. Each test uses its own GUID-named file and
 * deletes it at the end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Xunit;
using PellaRa.BridaRa.Reports.Serialization;

namespace PellaRa.BridaRa.Reports.Tests
{
	public class SaveLoadTests
	{
		/// <summary>
		/// A type of the calling program's, which the binder knows only once it is registered.
		/// </summary>
		[Serializable]
		public class StampElement : ReportLabelElement
		{
			public StampElement(int index) : base(index)
			{
			}

			/// <summary>
			/// Load rebuilds the element through this serialization constructor.
			/// </summary>
			protected StampElement(SerializationInfo info, StreamingContext context) : base(info, context)
			{
			}
		}

		private static string TempFile()
		{
			// A new GUID per call keeps tests from sharing a file.
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rpt");
		}

		[Fact]
		public void LayoutRoundTripsThroughShortNamesAndNumberingContinues()
		{
			var helper = new ReportHelper();
			var document = helper.CreateDocument();
			document.PaperName = PaperNames.A4;
			document.Border.SetAllVisible(true);
			var label = helper.CreateElement<ReportLabelElement>();
			label.Text = "Name";
			label.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
			label.Border.Width = 2;
			// These three labels are never added but still use up indexes, so the label created in
			// the foreach below carries a higher number than the document's label count; the fresh
			// helper then continues with Label6.
			for (int i = 0; i < 3; i++) helper.CreateElement<ReportLabelElement>();
			var curve = helper.CreateElement<ReportCurveElement>();
			curve.XAxis.Scale.Max = 20;
			curve.YAxis.Title.Text = "mm";
			curve.Title.Text = "Growth";
			var table = helper.CreateElement<ReportTableElement>();
			// The table already holds two columns, so the added one becomes Columns[2].
			table.Columns.Add(new TableColumn { Header = "Sum", DataField = "Total", Width = 40 });
			var image = helper.CreateElement<ReportImageElement>();
			foreach (var element in new ReportElement[] { label, helper.CreateElement<ReportLabelElement>(), helper.CreateElement<ReportDataFieldElement>(),
				helper.CreateElement<ReportLineElement>(), image, curve, table })
			{
				document.Add(element);
			}

			var fileName = TempFile();
			document.Save(fileName);
			var loaded = ReportDocument.Load(fileName);
			Assert.True(document.AreEqual(loaded));
			// Changing one width on the original after loading shows that AreEqual compares column
			// widths.
			table.Columns[2].Width = 41;
			Assert.False(document.AreEqual(loaded));

			// ASCII decoding is enough to search the bytes for the type codes.
			var text = Encoding.ASCII.GetString(File.ReadAllBytes(fileName));
			Assert.Contains("rm.r06", text);
			Assert.Contains("rm.r13", text);
			Assert.DoesNotContain("PellaRa", text);

			var next = new ReportHelper();
			next.UpdateIndexes(loaded);
			Assert.Equal("Label6", next.CreateElement<ReportLabelElement>().Name);
			Assert.Equal("Table2", next.CreateElement<ReportTableElement>().Name);

			// The image is only set now, so the second save checks that the bitmap and its size
			// survive.
			image.Image = new Bitmap(3, 2);
			document.Save(fileName);
			Assert.Equal(new Size(3, 2), ((ReportImageElement)ReportDocument.Load(fileName).Sections.First().Elements.Single(x => x.Type == "Image")).Image.Size);
			File.Delete(fileName);
		}

		[Fact]
		public void BinderRefusesUnknownTypesUntilRegistered()
		{
			var document = ReportHelper.Default.CreateDocument();
			document.Add(ReportHelper.Default.CreateElement<ReportLabelElement>());
			var fileName = TempFile();
			document.Save(fileName);
			// Latin-1 maps every byte to one character and back, so swapping the code text leaves
			// all other bytes unchanged.
			var latin1 = Encoding.GetEncoding("ISO-8859-1");
			File.WriteAllBytes(fileName, latin1.GetBytes(latin1.GetString(File.ReadAllBytes(fileName)).Replace("rm.r06", "rm.x06")));
			Assert.ThrowsAny<Exception>(() => ReportDocument.Load(fileName));

			document.Add(new StampElement(1) { Text = "stamp" });
			// Saving fails while StampElement has no code on the binder.
			Assert.ThrowsAny<Exception>(() => document.Save(fileName));

			// The registration lives on the static binder, so it holds for the save and load that
			// follow.
			SerializationHelper.Binder.RegistryType(typeof(StampElement), "t01");
			Assert.ThrowsAny<Exception>(() => SerializationHelper.Binder.RegistryType(typeof(StampElement), "t02"));
			// A second code for a registered type, a code already taken by another type, and
			// SaveLoadTests itself are all refused.
			Assert.ThrowsAny<Exception>(() => SerializationHelper.Binder.RegistryType(typeof(TableColumn), "t01"));
			Assert.ThrowsAny<Exception>(() => SerializationHelper.Binder.RegistryType(typeof(SaveLoadTests), "t02"));
			document.Save(fileName);
			var stamp = ReportDocument.Load(fileName).Sections.First().Elements.OfType<StampElement>().Single();
			Assert.Equal("stamp", stamp.Text);
			File.Delete(fileName);
		}
	}
}
