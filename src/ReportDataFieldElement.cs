/*
 * Report element that shows the value of a named data field as text, with the font, text color and
 * alignment kept in the shared property dictionary.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 报表元素-数据
	/// </summary>
	[Serializable]
	[DefaultProperty("DataField")]
	public class ReportDataFieldElement : ReportContentElement, IDataFieldElem
	{
        public ReportDataFieldElement(int index)
            : base("DataField",index)
        {
			this.Font = SystemFonts.DialogFont;
			this.Color = Color.Black;
			this.Alignment = ContentAlignment.MiddleLeft;
		}

		#region Properties

		[Category("Data"), Description("data field of the element")]
		public string DataField
		{
			get
			{
				return properties.Get<string>("DataField");
			}
			set
			{
				properties.Set("DataField", value);
			}
		}

		[Category("Appearance"), Description("font of the element")]
		public Font Font
		{
			get
			{
				return properties.Get<Font>("Font");
			}
			set
			{
				properties.Set("Font", value);
			}
		}

		[Category("Appearance"), Description("text color of the element")]
		public Color Color
		{
			get
			{
				return properties.Get<Color>("Color");
			}
			set
			{
				properties.Set("Color", value);
			}
		}

		[Category("Appearance"), Description("text alignment of the element")]
		public ContentAlignment Alignment
		{
			get
			{
				// Alignment is stored as an int, so the getter reads an int and casts it back to
				// the enum.
				return (ContentAlignment)properties.Get<int>("Alignment");
			}
			set
			{
				properties.Set("Alignment", (int)value);
			}
		}


		/// <summary>
		/// Text is a plain auto-property outside the property dictionary. It is not serialized, not
		/// compared by AreEqual and raises no PropertyChanged.
		/// </summary>
		[Browsable(false)]
		public string Text { get; set; }


		#endregion

		#region Get Things

		public Label GetLabel()
		{
			// Falls back to the field name in brackets when Text is null or empty: DataField
			// "Amount" gives "[Amount]", and a null DataField gives "[]".
			var text = string.IsNullOrEmpty(Text) ? string.Format("[{0}]", DataField) : Text;
			return new Label() { Alignment = Alignment, Font = Font, Color = Color, Text = text };
		}
		#endregion

		protected ReportDataFieldElement(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		
		}
	}
}
