/*
 * A designer control for an image element that keeps its size in step with the element in both
 * directions. Resizing the control writes the element's Size, and element changes to Location or
 * Size are copied back. Painting goes through the shared ReportDesignRender.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports.Designer
{
   public class ReportImageCtrl : ReportContentElementCtrl
   {
		public ReportImageElement Element { get; private set; }

		public override ReportElement GetElement()
		{
			return Element;
		}

      public ReportImageCtrl(): this(ReportHelper.Default.CreateElement<ReportImageElement>(null))
      {
		}

		public ReportImageCtrl(ReportImageElement element)
		{
         Element = element;
			Locked=false;

			Size = Element.Size;

			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}
		
		protected override void OnSizeChanged(System.EventArgs e)
		{
			Element.Size = Size;
			Invalidate();
		}
		
		/// <summary>
		/// When the base class handles the change, nothing more is done. Otherwise Location or Size
		/// is copied from the element, and the control always repaints and returns true.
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
			Invalidate();
			return true;
		}

      protected override void OnPaint(PaintEventArgs e)
      {
         ReportDesignRender.Default.Render(e.Graphics, this);
      }
   }
}
