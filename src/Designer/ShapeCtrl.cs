using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports.Designer
{
   /// <summary>
   /// Base of the elements that are not windows: the shape container draws them, hit-tests them
   /// and hands its mouse presses on to them.
   /// </summary>
   public abstract class ShapeCtrl : IReportElementCtrl
   {
      public abstract ReportElement GetElement();

      /// <summary>
      /// The container that draws this shape.
      /// </summary>
      public ShapeContainerCtrl Parent { get; set; }

      private bool _selected = false;
      public bool IsSelected
      {
         // As for content controls, clearing the selection also clears the active state.
         get { return _selected; }
         set
         {
            if (_selected != value)
            {
               _selected = value;
               if (!_selected) _actived = false;
               Invalidate();
            }
         }
      }

      private bool _actived = false;
      public bool IsActived
      {
         get { return _actived && _selected; }
         set
         {
            if (_actived != value)
            {
               _actived = value;
               // An active shape is selected, and its container takes the focus for the keyboard.
               if (_actived)
               {
                  _selected = true;
                  if (Parent != null) Parent.Select();
               }
               Invalidate();
            }
         }
      }

      public bool Locked { get; set; }

      /// <summary>
      /// A shape has no window of its own, so its container is repainted.
      /// </summary>
      public void Invalidate()
      {
         if (Parent != null) Parent.Invalidate();
      }

      public event MouseEventHandler MouseDown;

      public event PropertyChangedEventHandler PropertyChanged;

      internal void OnMouseDown(MouseEventArgs e)
      {
         if (MouseDown != null) MouseDown(this, e);
      }

      protected void OnPropertyChanged(PropertyChangedEventArgs e)
      {
         if (PropertyChanged != null) PropertyChanged(this, e);
      }

      /// <summary>
      /// Whether the container's point (x, y) lies on the shape.
      /// </summary>
      public abstract bool HitTest(int x, int y);

      public abstract void Render(Graphics g);

      public abstract IEnumerable<IResizeAnchorGraph> ResizeAnchors { get; }

      /// <summary>
      /// Moves the whole shape by the given offset.
      /// </summary>
      public abstract void Offset(int dx, int dy);

      /// <summary>
      /// Moves the part of the shape that one of its ResizeAnchors holds to the container's point.
      /// </summary>
      public abstract void MoveAnchor(IResizeAnchorGraph anchor, Point location);
   }
}
