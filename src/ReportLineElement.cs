/*
 * Straight-line element described by two end points, a width, a color and a dash style, all kept
 * in the shared property dictionary. Unlike the content elements it has no size or border, and its
 * location is derived from the first end point.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 报表元素-直线
	/// </summary>
	[Serializable]
	[DefaultProperty("X1")]
	public class ReportLineElement : ReportElement, ILineElem 
	{
		public ReportLineElement(int index)
			: base("Line", index) 
		{
			// These zero values equal the int default, so Set stores nothing for them; only X2,
			// the color and the width are written.
			this.Y1 = this.Y2 = 0;
			this.X1 = 0;
			this.X2 = 100;
			this.LineColor = Color.Black;
			this.LineWidth = 1;
		}

		[Browsable(false)]
		public override Point Location
		{
			get
			{
				// Location always follows X1 and Y1, and assigning it throws, so moving a line
				// means changing its end points.
				return new Point(X1, Y1);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		#region Line Properties

		[Category("Layout"), DefaultValue(0), Description("X1 of the line")]
		public int X1
		{
			get
			{
				return properties.Get<int>("X1");
			}
			set
			{
				properties.Set("X1", value);
			}
		}

		[Category("Layout"), DefaultValue(0), Description("Y1 of the line")]
		public int Y1
		{
			get
			{
				return properties.Get<int>("Y1");
			}
			set
			{
				properties.Set("Y1", value);
			}
		}

		[Category("Layout"), DefaultValue(100), Description("X2 of the line")]
		public int X2
		{
			get
			{
				return properties.Get<int>("X2");
			}
			set
			{
				properties.Set("X2", value);
			}
		}

		[Category("Layout"), DefaultValue(0), Description("Y2 of the line")]
		public int Y2
		{
			get
			{
				return properties.Get<int>("Y2");
			}
			set
			{
				properties.Set("Y2", value);
			}
		}

		[Category("Layout"),DefaultValue(1), Description("line width of the line")]
		public int LineWidth
		{
			get
			{
				return properties.Get<int>("LineWidth");
			}
			set
			{
				properties.Set("LineWidth", value);
			}
		}

		public Color LineColor
		{
			get 
			{
				return properties.Get<Color>("LineColor");
			}
			set
			{
				properties.Set("LineColor", value);
			}
		}


		public DashStyle LineStyle
		{
			get
			{
				// The constructor never sets this, so it reads as (DashStyle)0, which is Solid,
				// until assigned. It is stored as an int.
				return (DashStyle)properties.Get<int>("LineStyle");
			}
			set
			{
				properties.Set("LineStyle", (int)value);
			}
		}
		#endregion


		protected ReportLineElement(SerializationInfo info, StreamingContext context)
			: base(info, context) 
		{
		}
	}
}
