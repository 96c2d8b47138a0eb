using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace PellaRa.BridaRa.Reports.Designer
{
   /// <summary>
   /// Design-time shape for a line element, drawn by the shape container in page coordinates.
   /// </summary>
   public class ReportLineCtrl : ShapeCtrl
   {
      /// <summary>
      /// How far from the segment, in pixels, a press still hits the line.
      /// </summary>
      const int HitDistance = 3;

      /// <summary>
      /// A moved end is snapped so that the line's angle is a multiple of 5 degrees.
      /// </summary>
      private static readonly AdjustLinePointWithFixedIntervalAngle _angleAdjust = new AdjustLinePointWithFixedIntervalAngle(5);

      private readonly LineResizeAnchorGraph[] _anchors;

      public ReportLineElement Element { get; private set; }

      public override ReportElement GetElement()
      {
         return Element;
      }

      public ReportLineCtrl()
         : this(ReportHelper.Default.CreateElement<ReportLineElement>(null))
      {
      }

      public ReportLineCtrl(ReportLineElement element)
      {
         Element = element;
         Locked = false;
         Element.PropertyChanged += Element_PropertyChanged;
         _anchors = new LineResizeAnchorGraph[] { new LineResizeAnchorGraph(this, LineResizeAnchor.StartPoint), new LineResizeAnchorGraph(this, LineResizeAnchor.EndPoint) };
      }

      public Point StartPoint
      {
         get { return new Point(Element.X1, Element.Y1); }
         set
         {
            Element.X1 = value.X;
            Element.Y1 = value.Y;
         }
      }

      public Point EndPoint
      {
         get { return new Point(Element.X2, Element.Y2); }
         set
         {
            Element.X2 = value.X;
            Element.Y2 = value.Y;
         }
      }

      private void Element_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         OnPropertyChanged(e);
         Invalidate();
      }

      public override bool HitTest(int x, int y)
      {
         // Hidden lines are neither drawn nor hit, as hidden content controls are not shown.
         if (!Element.DesignVisible) return false;

         // Distance from the point to the nearest point of the segment.
         double dx = Element.X2 - Element.X1;
         double dy = Element.Y2 - Element.Y1;
         double length = dx * dx + dy * dy;
         double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - Element.X1) * dx + (y - Element.Y1) * dy) / length));
         double distX = x - (Element.X1 + t * dx);
         double distY = y - (Element.Y1 + t * dy);
         return Math.Sqrt(distX * distX + distY * distY) <= HitDistance + Element.LineWidth / 2;
      }

      public override void Render(Graphics g)
      {
         if (Element.DesignVisible)
         {
            ReportDesignRender.Default.Render(g, this);
         }
      }

      public override IEnumerable<IResizeAnchorGraph> ResizeAnchors
      {
         get { return _anchors; }
      }

      public override void Offset(int dx, int dy)
      {
         // Clamps at 0, like content controls, so no end is moved past the top or left edge.
         dx = Math.Max(dx, -Math.Min(Element.X1, Element.X2));
         dy = Math.Max(dy, -Math.Min(Element.Y1, Element.Y2));
         StartPoint = new Point(Element.X1 + dx, Element.Y1 + dy);
         EndPoint = new Point(Element.X2 + dx, Element.Y2 + dy);
      }

      public override void MoveAnchor(IResizeAnchorGraph anchor, Point location)
      {
         // The moved end turns around the other end.
         if (((LineResizeAnchorGraph)anchor).Anchor == LineResizeAnchor.StartPoint)
         {
            StartPoint = _angleAdjust.Execute(EndPoint, location);
         }
         else
         {
            EndPoint = _angleAdjust.Execute(StartPoint, location);
         }
      }
   }
}
