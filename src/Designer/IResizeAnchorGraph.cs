using System.Drawing;

namespace PellaRa.BridaRa.Reports.Designer
{
   /// <summary>
   /// A resize handle that the shape container draws and hit-tests for an active shape.
   /// </summary>
   public interface IResizeAnchorGraph
   {
      ShapeCtrl GetOwner();

      Rectangle Bounds { get; }

      bool HitTest(int x, int y);

      void Render(Graphics g);
   }
}
