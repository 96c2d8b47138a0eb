using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PellaRa.BridaRa.Reports.Designer;

namespace PellaRa.BridaRa.Reports.Example
{
	/// <summary>
	/// Hosts the design surface: loads the layout file given as the argument, or starts one with
	/// an element of each kind, and saves it to that file when the form closes.
	/// </summary>
	public class ExampleForm : Form
	{
		public readonly ReportDesignCtrl DesignCtrl;

		private readonly string _fileName;

		public ExampleForm(string fileName)
		{
			_fileName = fileName;
			Text = "Report layout: " + fileName;
			AutoScroll = true;
			ClientSize = new Size(900, 600);

			DesignCtrl = new ReportDesignCtrl { GridLineVisible = true };
			Controls.Add(DesignCtrl);

			if (File.Exists(fileName))
			{
				DesignCtrl.Document = ReportDocument.Load(fileName);
			}
			else
			{
				string[] typeNames = { ReportHelper.LabelTypeName, ReportHelper.DataFieldTypeName, ReportHelper.LineTypeName,
					ReportHelper.ImageTypeName, ReportHelper.CurveTypeName, ReportHelper.TableTypeName };
				for (int i = 0; i < typeNames.Length; i++)
				{
					DesignCtrl.AddReportCtrl(ReportDesignHelper.CreateElementCtrl(typeNames[i], new Point(40 + (i % 2) * 360, new[] { 40, 260, 360 }[i / 2])));
				}
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			DesignCtrl.Document.Save(_fileName);
			base.OnFormClosed(e);
		}

		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: Example.exe LAYOUT-FILE");
				return;
			}
			Application.Run(new ExampleForm(args[0]));
		}
	}
}
