/*
 * Table element whose columns, header and row fonts and heights are stored in the shared property
 * dictionary. Data holds a DataTable outside that dictionary.
 */
using System;
using System.Data;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using PellaRa.BridaRa.Reports.Serialization;





namespace PellaRa.BridaRa.Reports
{
	[Serializable]
	[DefaultProperty("Columns")]
	public class ReportTableElement : ReportContentElement, ITableElem
	{
		public ReportTableElement(int index)
			:this("Table",index)
		{
		}

		protected ReportTableElement(string type, int index)
			: base(type, index)
		{
			// Columns has only a private setter, so this collection is the one callers add to. It
			// is kept through its own ISerializable implementation.
			this.Columns = new TableColumnCollection();
			this.RowHeight = 20;
			this.HeaderHeight = 20;
			// Reading Border creates it on first use, so SetAllVisible(true) is applied to the
			// stored instance.
			base.Border.SetAllVisible(true);
			this.HeaderFont = SystemFonts.DialogFont;
			this.RowFont = SystemFonts.DialogFont;
		}


		[Category("Data"), Description("columns of the element")]
		public TableColumnCollection Columns
		{
			get
			{
				return properties.Get<TableColumnCollection>("Columns");
			}
			private set
			{
				properties.Set("Columns", value);
			}
		}
		/// <summary>
		/// 用户报表模板时的数据，必须和Columns以及RowFont对应
		/// </summary>
		[Browsable(false)]
		public DataTable Data { get; set; }

		[Category("Appearance"), Description("header font of the element")]
		public Font HeaderFont
		{
			get
			{
				return properties.Get<Font>("HeaderFont");
			}
			set
			{
				properties.Set("HeaderFont", value);
			}
		}

		[Category("Appearance"), Description("row font of the element")]
		public Font RowFont
		{
			get
			{
				return properties.Get<Font>("RowFont");
			}
			set
			{
				properties.Set("RowFont", value);
			}
		}

		[Category("Appearance"), Description("header height of the element")]
		public int HeaderHeight
		{
			get
			{
				return properties.Get<int>("HeaderHeight");
			}
			set
			{
				properties.Set("HeaderHeight", value);
			}
		}

		[Category("Appearance"), Description("row height of the element")]
		public int RowHeight
		{
			get
			{
				return properties.Get<int>("RowHeight");
			}
			set
			{
				properties.Set("RowHeight", value);
			}
		}


		/// <summary>
		/// Columns, fonts and heights come back from the dictionary; Data is not restored.
		/// </summary>
		protected ReportTableElement(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
