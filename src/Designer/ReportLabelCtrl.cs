/*
 * A designer control for a label element that keeps its size in step with the element in both
 * directions and follows the element's Location and Font. Painting goes through the shared
 * ReportDesignRender.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports.Designer
{
   public class ReportLabelCtrl : ReportContentElementCtrl
   {
		public ReportLabelElement Element { get; private set; }

		public override ReportElement GetElement()
		{
			return Element;
		}

      public ReportLabelCtrl()
         : this(ReportHelper.Default.CreateElement<ReportLabelElement>(null))
      {
		}

		public ReportLabelCtrl(ReportLabelElement element)
		{
         Element = element;
			Locked=false;

			// 大小和字体
			Size = Element.Size;
			Font = Element.Font;
		}
		
		protected override void OnSizeChanged(System.EventArgs e)
		{
			Element.Size = Size;
			Invalidate();
		}
		
		/// <summary>
		/// When the base class handles the change, nothing more is done. Otherwise Location, Size
		/// or Font is copied from the element, and the control always repaints and returns true.
		/// </summary>
		protected override bool OnElementPropertyChanged(string name)
		{
			if (base.OnElementPropertyChanged(name))
			{
				return true;
			}
			else if (name == "Location")
			{
				Location = Element.Location;
			}
			else if (name == "Size")
			{
				Size = Element.Size;
			}
			else if (name == "Font")
			{
				Font = Element.Font;
			}
			Invalidate();
			return true;
		}

      protected override void OnPaint(PaintEventArgs e)
      {
         ReportDesignRender.Default.Render(e.Graphics, this);
      }
   }
}
