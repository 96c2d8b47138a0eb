using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports.Designer
{
   /// <summary>
   /// The docked control under the element controls of a ReportDesignCtrl: it draws the page and
   /// the shapes, and moves the shapes by mouse and keyboard.
   /// </summary>
   public class ShapeContainerCtrl : Control
   {
      private readonly List<ShapeCtrl> _shapes = new List<ShapeCtrl>();

      private ShapeCtrl _draggingShape;
      private IResizeAnchorGraph _movingAnchor;
      private System.Drawing.Point _mouseDownPosition;

      /// <summary>
      /// Raised by a press on the page where there is no shape.
      /// </summary>
      public event EventHandler SpaceClick;

      /// <summary>
      /// Bottom to top: the last shape is drawn over the others and is hit first.
      /// </summary>
      public IList<ShapeCtrl> Shapes
      {
         get { return _shapes; }
      }

      public ShapeContainerCtrl()
      {
         SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
      }

      public void BringToFront(ShapeCtrl shape)
      {
         if (_shapes.Remove(shape))
         {
            _shapes.Add(shape);
            Invalidate();
         }
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         // The Paint event first, where the designer draws the grid.
         base.OnPaint(e);

         var designCtrl = Parent as ReportDesignCtrl;
         if (designCtrl != null)
         {
            ReportDesignRender.Default.RenderDocumentBorder(e.Graphics, designCtrl.Document);
         }
         foreach (var shape in _shapes)
         {
            shape.Render(e.Graphics);
         }
         foreach (var anchor in _shapes.Where(x => x.IsActived).SelectMany(x => x.ResizeAnchors))
         {
            anchor.Render(e.Graphics);
         }
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
         base.OnMouseDown(e);
         if (e.Button != MouseButtons.Left)
            return;

         _mouseDownPosition = e.Location;
         // A handle of an active, unlocked shape wins over the shapes themselves.
         _movingAnchor = _shapes.Where(x => x.IsActived && !x.Locked).SelectMany(x => x.ResizeAnchors).LastOrDefault(x => x.HitTest(e.X, e.Y));
         if (_movingAnchor == null)
         {
            var shape = _shapes.LastOrDefault(x => x.HitTest(e.X, e.Y));
            if (shape == null)
            {
               if (SpaceClick != null) SpaceClick(this, EventArgs.Empty);
               return;
            }
            // The designer selects the shape on its MouseDown.
            shape.OnMouseDown(e);
            if (!shape.Locked) _draggingShape = shape;
         }
         Capture = true;
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
         base.OnMouseMove(e);
         if (_movingAnchor != null)
         {
            _movingAnchor.GetOwner().MoveAnchor(_movingAnchor, e.Location);
         }
         else if (_draggingShape != null)
         {
            _draggingShape.Offset(e.X - _mouseDownPosition.X, e.Y - _mouseDownPosition.Y);
            _mouseDownPosition = e.Location;
         }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
         base.OnMouseUp(e);
         _draggingShape = null;
         _movingAnchor = null;
         Capture = false;
      }

      protected override bool IsInputKey(Keys keyData)
      {
         // Ctrl+arrow goes to OnKeyDown rather than to focus navigation.
         var key = keyData & ~Keys.Control;
         return (keyData & Keys.Control) != 0 && (key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down) || base.IsInputKey(keyData);
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
         base.OnKeyDown(e);

         // Ctrl+arrow moves the active shapes by 1 pixel, as it moves content controls.
         if (!e.Control) return;
         int dx = e.KeyCode == Keys.Left ? -1 : e.KeyCode == Keys.Right ? 1 : 0;
         int dy = e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Down ? 1 : 0;
         // A copy, as the designer brings a changed shape to the front.
         foreach (var shape in _shapes.Where(x => x.IsActived && !x.Locked).ToList())
         {
            shape.Offset(dx, dy);
         }
      }
   }
}
