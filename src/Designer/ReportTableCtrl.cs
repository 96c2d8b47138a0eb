/*
 * Keeps a table element and its window control in step. Every resize of the control is written
 * into the element's Size. When the element reports a Location or Size change, that value is
 * copied back onto the control before it repaints. Drawing is handed to ReportDesignRender.
 */
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports.Designer
{
   /// <summary>
   /// Design-time control for a table element. It can be moved and resized by the user.
   /// </summary>
   public class ReportTableCtrl : ReportContentElementCtrl
   {
      public ReportTableElement Element { get; private set; }

      public override ReportElement GetElement()
      {
         return Element;
      }

      public ReportTableCtrl()
         : this(ReportHelper.Default.CreateElement<ReportTableElement>(null))
      {
      }

      public ReportTableCtrl(ReportTableElement element)
      {
         Element = element;
         Locked = false;
         // When this differs from the control's current size, OnSizeChanged runs and stores the
         // same size back into the element.
         Size = Element.Size;

         SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
      }

      protected override void OnSizeChanged(System.EventArgs e)
      {
         Element.Size = Size;
         Invalidate();
      }

      protected override bool OnElementPropertyChanged(string name)
      {
         // Names that the base class handles end here. Any other name besides Location and Size
         // still causes a repaint.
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
