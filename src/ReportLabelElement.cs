/*
 * Content element for static text: it adds text, font, color, alignment, vertical direction and
 * rotation angle as keys in the shared property dictionary.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;



namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 报表元素-文本
	/// </summary>
	[Serializable]
	[DefaultProperty("Text")]
	public class ReportLabelElement:ReportContentElement, ILabelElem
	{
        public ReportLabelElement(int index)
            : base("Label", index)
        {
			this.Font = SystemFonts.DialogFont;
			this.Color = Color.Black;
			this.Alignment = ContentAlignment.MiddleLeft;
			// False and 0 equal the defaults that Set compares against, so these two assignments
			// store nothing and the values are read back from the missing keys.
			this.IsDirectionVertical = false;
			this.RotateAngle = 0;
		}

		#region Properties

		[Category("Appearance"), Description("text of the element")]
		public string Text
		{
			get
			{
				// Returns null until a text is set, since the constructor assigns none.
				return properties.Get<string>("Text");
			}
			set
			{
				properties.Set("Text", value);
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
				// Stored as an int, so it is read with Get<int> and cast back to the enum.
				return (ContentAlignment)properties.Get<int>("Alignment");
			}
			set
			{
				properties.Set("Alignment", (int)value);
			}
		}

		
        /// <summary>
        /// 设置text的方向为水平或垂直
        /// </summary>
        [Browsable(false)]
        public bool IsDirectionVertical
		{
			get
			{
				return properties.Get<bool>("IsDirectionVertical");
			}
			set
			{
				properties.Set("IsDirectionVertical", value);
			}
		}

        /// <summary>
        /// 设置旋转角度
        /// </summary>
        [Browsable(false)]
        public int RotateAngle
		{
			get
			{
				// No range check is made, so any int, negative or above 360, is stored as given.
				return properties.Get<int>("RotateAngle");
			}
			set
			{
				properties.Set("RotateAngle", value);
			}
		}
		#endregion

		protected ReportLabelElement(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
