/*
 * Design-surface editing for report elements: one helper snaps a dragged line end to fixed angle
 * steps, a small square handle tracks one end of a line control, and an abstract control keeps a
 * Windows Forms control and its ReportElement in step. The base control copies the element's
 * Location when the control is created, listens to the element's PropertyChanged, writes location
 * changes back to it, and turns mouse and Ctrl+arrow input into moves and resizes. Subclasses
 * supply the element through GetElement and extend OnElementPropertyChanged by calling the base
 * first. They also push size changes back to the element and hand painting to ReportDesignRender.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports.Designer
{
    /// <summary>
    /// 修正直线末段，依据角度修正，使其始终为FixedIntervalAngle的整数倍。例如，当FixedIntervalAngle=5,则角度始终为5的倍数。
    /// </summary>
    public class AdjustLinePointWithFixedIntervalAngle
    {
        /// <summary>
        /// The snapping step in degrees after the constructor's adjustment, which is not always the
        /// value passed in.
        /// </summary>
        public readonly int FixedIntervalAngle;
        public AdjustLinePointWithFixedIntervalAngle(int fixedIntervalAngle)
        {
            if (fixedIntervalAngle < 5 || fixedIntervalAngle > 90) throw new ArgumentOutOfRangeException("fixedIntervalAngle must be between 5 and 90.");
            // Integer division raises the step to 90 divided by the number of whole steps that fit
            // in 90, so it is never smaller than requested: 40 gives 90/(90/40) = 90/2 = 45 and 25
            // gives 90/3 = 30, while 5, 30 and 90 stay as they are.
            FixedIntervalAngle = 90 / (90 / fixedIntervalAngle);
        }
        /// <summary>
        /// Snaps endPoint around startPoint to the nearest multiple of FixedIntervalAngle while
        /// keeping the line length and quadrant. For example, start (0,0), end (100,91), step 5:
        /// the angle is about 42, which snaps to 40, and the result is (104,87).
        /// </summary>
        public Point Execute(Point startPoint, Point endPoint)
        {
            // Horizontal and vertical lines come back unchanged, and this also keeps a zero X
            // offset away from the division below.
            if (startPoint.X == endPoint.X || startPoint.Y == endPoint.Y) return endPoint;

            // Moves the origin to the start point and flips Y so that up is positive, as with
            // ordinary math angles, because screen Y grows downward.
            var ptEnd = new Point(endPoint.X - startPoint.X, startPoint.Y - endPoint.Y);
            // Abs folds every direction into the first quadrant, giving an angle of 0 to 90
            // degrees from the horizontal; the real quadrant is restored later from the signs of
            // ptEnd.
            var degree = (int)Math.Round(Math.Atan(Math.Abs((double)ptEnd.Y / ptEnd.X)) * 180 / Math.PI);
            var diff = degree % FixedIntervalAngle;
            // A diff of half the step or more rounds up. With step 5, a diff of 2 goes down and 3
            // goes up to the next multiple.
            if (diff * 2 < FixedIntervalAngle)
                degree = degree - diff;
            else
                degree = degree + FixedIntervalAngle - diff;

            // The length of the line (hypotenuse) is kept unchanged after snapping.
            var length = Math.Pow(Math.Pow(ptEnd.X, 2) + Math.Pow(ptEnd.Y, 2), 0.5);
            var ptEnd2 = new Point(0, 0);
            if (degree == 0) ptEnd2.X = (int)length;
            // A snapped angle of exactly 90 puts the whole length on Y and leaves X at 0; with
            // step 5 this happens, for example, when 88 rounds up.
            if (degree == 90)
                ptEnd2.Y = (int)length;
            else
            {
                // Other angles, including 0, split the length into cosine and sine parts, each
                // rounded to the nearest pixel.
                var radians = degree * Math.PI / 180;
                ptEnd2.X = (int)Math.Round(length * Math.Cos(radians));
                ptEnd2.Y = (int)Math.Round(length * Math.Sin(radians));
            }
            // The snapped offset has no sign, so each component takes back the sign of the
            // original offset and the line stays in the same quadrant.
            ptEnd.X = ptEnd.X < 0 ? -ptEnd2.X : ptEnd2.X;
            ptEnd.Y = ptEnd.Y < 0 ? -ptEnd2.Y : ptEnd2.Y;
            // Adds X to the start and subtracts Y to undo the earlier flip, which gives screen
            // coordinates again.
            return new Point(startPoint.X + ptEnd.X, startPoint.Y - ptEnd.Y);
        }
    }
    /// <summary>
    /// A 4 by 4 square handle over one end of a line control, chosen by Anchor, that the designer
    /// can hit-test and draw; its Bounds follow that end's coordinates through the owner's
    /// PropertyChanged event.
    /// </summary>
    public class LineResizeAnchorGraph : IResizeAnchorGraph
    {
        public readonly ReportLineCtrl Owner;
        public readonly LineResizeAnchor Anchor;
        public LineResizeAnchorGraph(ReportLineCtrl owner, LineResizeAnchor ankor)
        {
            Owner = owner;
            Anchor = ankor;
            // The subscription comes before the first UpdateAnkorBounds, so later coordinate
            // changes keep the handle on its end; from here on the owner's event holds a reference
            // to this handle.
            Owner.PropertyChanged += Owner_PropertyChanged;
            UpdateAnkorBounds();
        }

        #region IResizeAnchorGraph 成员
        public ShapeCtrl GetOwner()
        {
            return Owner;
        }

        public Rectangle Bounds { get; private set; }

        public bool HitTest(int x, int y)
        {
            // Rectangle.Contains excludes the right and bottom edges, so for an end at (10,20) the
            // hit area is X 9 to 12 and Y 19 to 22.
            return Bounds.Contains(x, y);
        }

        public void Render(Graphics g)
        {
            ReportDesignRender.Default.DrawAnkor(g, Bounds);
        }

        #endregion

        /// <summary>
        /// Recomputes only when this handle's own end moves, meaning X1/Y1 for the start anchor and
        /// X2/Y2 for the end anchor; every other property name is ignored.
        /// </summary>
        private void Owner_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Anchor == LineResizeAnchor.StartPoint)
            {
                if (e.PropertyName == "X1" || e.PropertyName == "Y1")
                    UpdateAnkorBounds();
            }
            else if (Anchor == LineResizeAnchor.EndPoint)
            {
                if (e.PropertyName == "X2" || e.PropertyName == "Y2")
                    UpdateAnkorBounds();
            }
        }

        private void UpdateAnkorBounds()
        {
            if (Anchor == LineResizeAnchor.StartPoint)
            {
                // Starts one pixel up and to the left of the point so that the square covers it;
                // for X1=10 and Y1=20 the bounds are (9,19,4,4).
                Bounds = new Rectangle(Owner.Element.X1 - 1, Owner.Element.Y1 - 1, 4, 4);
            }
            else if (Anchor == LineResizeAnchor.EndPoint)
            {
                Bounds = new Rectangle(Owner.Element.X2 - 1, Owner.Element.Y2 - 1, 4, 4);
            }
        }
    }
    /// <summary>
    /// Base for designer controls bound to one ReportElement returned by GetElement, which must be
    /// available when the control is created and when it is disposed.
    /// </summary>
    public abstract class ReportContentElementCtrl : Control, IReportElementCtrl
    {
        #region IReportElementCtrl 成员
        public abstract ReportElement GetElement();

        private Point _mouseDownPosition = Point.Empty;

        /// <summary>
        /// _selected and _actived are kept so that being active implies being selected: clearing
        /// the selection clears active, and activating sets the selection.
        /// </summary>
        private bool _selected = false;
        [Browsable(false)]
        public bool IsSelected
        {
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
        [Browsable(false)]
        public bool IsActived
        {
            get { return _actived && _selected; }
            set
            {
                if (_actived != value)
                {
                    _actived = value;
                    // Activating gives the control focus, puts it above its siblings and marks it
                    // selected through the field, so the IsSelected setter's logic does not run;
                    // deactivating leaves the selection as it is.
                    if (_actived)
                    {
                        Select();
                        BringToFront();
                        _selected = true;
                    }
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public bool Locked { get; set; }

        #endregion

        private bool _dragging = false;
        private ResizeAnchor _resizeAnchor = ResizeAnchor.None;
        private Size _oldSize;

        protected ReportContentElementCtrl()
        {

        }
        /// <summary>
        /// Location is copied from the element before the subscription; the copy passes through
        /// OnLocationChanged, which writes the same value back to the element.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Location = GetElement().Location;
            GetElement().PropertyChanged += OnElementPropertyChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // A disposed control no longer follows its element.
            if (disposing) GetElement().PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true when the change was handled here; subclasses call this first and stop when
        /// it returns true. DesignVisible drives the control's Visible.
        /// </summary>
        protected virtual bool OnElementPropertyChanged(string name)
        {
            if (name == "DesignVisible")
            {
                Visible = GetElement().DesignVisible; return true;
            }
            return false;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Subclasses react to the element first, then the event is raised again with this control
        /// as sender and the element's property name unchanged.
        /// </summary>
        private void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnElementPropertyChanged(e.PropertyName);
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // 保存更改
            GetElement().Location = Location;
        }

        /// <summary>
        /// The base gives MiddleCenter for every point; a subclass can return a region that depends
        /// on the mouse position.
        /// </summary>
        protected virtual ContentAlignment GetResizeRegion(Point mousePosition)
        {
            return ContentAlignment.MiddleCenter;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Control.MouseButtons is the current button state, so other buttons, or left held
            // together with another button, are ignored.
            if (MouseButtons != MouseButtons.Left)
                return;

            base.OnMouseDown(e);

            // Capture keeps mouse messages coming to this control while the pointer is outside it
            // during a drag or resize.
            Capture = true;
            _mouseDownPosition = PointToClient(MousePosition);

            // _resizeAnchor was set while hovering in OnMouseMove: with no anchor under the
            // pointer the press starts a move, otherwise the current size is kept as the base for
            // the resize.
            if (_resizeAnchor == ResizeAnchor.None)
            {
                _dragging = true;
            }
            else
                _oldSize = Size;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            _dragging = false;
            _resizeAnchor = ResizeAnchor.None;
            Capture = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A locked control neither changes its cursor nor moves or resizes with the mouse.
            if (Locked)
                return;

            var mousePosition = e.Location;
            // The resize anchor is picked only while no button is held, so it can't change in the
            // middle of a drag; only the right edge and the bottom edge get resize cursors.
            if (MouseButtons == MouseButtons.None)
            {
                _resizeAnchor = ReportDesignRender.Default.GetResizeAnchor(this, e.Location);
                if (_resizeAnchor == ResizeAnchor.MiddleRight)
                    Cursor = Cursors.SizeWE;
                else if (_resizeAnchor == ResizeAnchor.BottomCenter)
                    Cursor = Cursors.SizeNS;
                else Cursor = Cursors.Default;
            }
            // 调 整大小 / 移动
            if (mousePosition.X != _mouseDownPosition.X || mousePosition.Y != _mouseDownPosition.Y)
            {
                // The mouse position is client-relative and the client area moves with the
                // control, so adding the offset keeps the grabbed point under the pointer. Pressed
                // at (10,5) with Left 100, a move to (15,5) sets Left to 105, after which the
                // pointer is at (10,5) again. Left and Top are clamped at 0.
                if (_dragging)
                {
                    Left = Math.Max(0, mousePosition.X + Left - _mouseDownPosition.X);
                    Top = Math.Max(0, mousePosition.Y + Top - _mouseDownPosition.Y);
                    return;
                }

                if (MouseButtons == MouseButtons.Left && _resizeAnchor != ResizeAnchor.None)
                {
                    if (_resizeAnchor == ResizeAnchor.MiddleRight)
                    {
                        // Width is measured from the size at mouse down: an old width of 80,
                        // pressed at X 78 and now at X 90, gives 92. The width never drops below 5
                        // pixels, and the height stays fixed.
                        Size = new Size(Math.Max(5, _oldSize.Width + mousePosition.X - _mouseDownPosition.X), _oldSize.Height);
                        return;
                    }

                    if (_resizeAnchor == ResizeAnchor.BottomCenter)
                    {
                        // The bottom edge follows the same rule, with the height taken from the
                        // size at mouse down and a floor of 5.
                        Size = new Size(_oldSize.Width, Math.Max(5, _oldSize.Height + mousePosition.Y - _mouseDownPosition.Y));
                        return;
                    }
                }
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Ctrl+arrow and Ctrl+Shift+arrow go to OnKeyDown rather than to focus navigation.
            var key = keyData & ~(Keys.Control | Keys.Shift);
            return (keyData & Keys.Control) != 0 && (key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down) || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Only Ctrl combinations act; adding Shift switches from moving to resizing.
            if (!e.Control) return;

            var deltaWidth = 0;
            var deltaHeight = 0;
            // The deltas are subtracted below, so Left and Up decrease position or size by one
            // pixel and Right and Down increase it.
            if (e.KeyCode == Keys.Left)
                deltaWidth = 1;
            else if (e.KeyCode == Keys.Right)
                deltaWidth = -1;
            else if (e.KeyCode == Keys.Up)
                deltaHeight = 1;
            else if (e.KeyCode == Keys.Down)
                deltaHeight = -1;
            if (deltaWidth == 0 && deltaHeight == 0)
                return;

            if (e.Shift)
            {
                // Keyboard resizing stops at 20 by 15 pixels, which is larger than the mouse
                // minimum of 5.
                Size = new Size(Size.Width - deltaWidth < 20 ? 20 : Size.Width - deltaWidth,
                              Size.Height - deltaHeight < 15 ? 15 : Size.Height - deltaHeight);
            }
            else
            {
                // Moving stops at 0 on each axis, and the new Location reaches the element through
                // OnLocationChanged.
                Location = new Point(Location.X - deltaWidth < 0 ? 0 : Location.X - deltaWidth,
                                    Location.Y - deltaHeight < 0 ? 0 : Location.Y - deltaHeight);
            }
        }

        /// <summary>
        /// The explicit interface members forward to the Control's own Invalidate and MouseDown
        /// event.
        /// </summary>
        void IReportElementCtrl.Invalidate()
        {
            Invalidate();
        }

        event MouseEventHandler IReportElementCtrl.MouseDown
        {
            add { this.MouseDown += value; }
            remove { this.MouseDown -= value; }
        }
    }

    #region 曲线
    /// <summary>
    /// Designer control for a ReportCurveElement; it is unlocked, so the base mouse handling can
    /// move and resize it.
    /// </summary>
    public class ReportCurveCtrl : ReportContentElementCtrl
    {
        public ReportCurveElement Element { get; private set; }

        public override ReportElement GetElement()
        {
            return Element;
        }

        /// <summary>
        /// Without a given element, one is created through ReportHelper.
        /// </summary>
        public ReportCurveCtrl()
            : this(ReportHelper.Default.CreateElement<ReportCurveElement>(null))
        {
        }

        public ReportCurveCtrl(ReportCurveElement element)
        {
            Element = element;
            Locked = false;

            // Setting Size runs OnSizeChanged, which writes the same size back to the element.
            Size = Element.Size;

            // All painting happens in OnPaint with double buffering, and any resize repaints the
            // control.
            SetStyle(ControlStyles.UserPaint |
                                  ControlStyles.ResizeRedraw |
                                  ControlStyles.AllPaintingInWmPaint |
                                  ControlStyles.DoubleBuffer, true);
        }


        /// <summary>
        /// Keeps the element's Size equal to the control's, so mouse and keyboard resizes reach the
        /// element.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            Element.Size = Size;
            Invalidate();
        }


        /// <summary>
        /// Every change the base does not handle copies Location or Size when that property is
        /// named, repaints and is reported as handled.
        /// </summary>
        protected override bool OnElementPropertyChanged(string name)
        {
            if (base.OnElementPropertyChanged(name))
                return true;

            if (name == "Location")
                Location = Element.Location;
            else if (name == "Size")
                Size = Element.Size;

            Invalidate();

            return true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawing is left to the shared ReportDesignRender.
            ReportDesignRender.Default.Render(e.Graphics, this);
        }
    }
    #endregion

    #region 数据域
    /// <summary>
    /// Designer control for a ReportDataFieldElement; Locked is set, so the base OnMouseMove does
    /// not move or resize it with the mouse.
    /// </summary>
    public class ReportDataFieldCtrl : ReportContentElementCtrl
    {
        public ReportDataFieldElement Element { get; private set; }

        public override ReportElement GetElement()
        {
            return Element;
        }


        public ReportDataFieldCtrl()
            : this(ReportHelper.Default.CreateElement<ReportDataFieldElement>(null))
        {
        }

        public ReportDataFieldCtrl(ReportDataFieldElement element)
        {
            Element = element;

            Locked = true;
            Size = Element.Size;
            // The control's font starts as the element's font and is kept in step below.
            Font = Element.Font;
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            Element.Size = Size;
            Invalidate();
        }


        /// <summary>
        /// Works like the curve control but also copies Font from the element; every change the
        /// base does not handle repaints and returns true.
        /// </summary>
        protected override bool OnElementPropertyChanged(string name)
        {
            if (base.OnElementPropertyChanged(name))
                return true;

            if (name == "Location")
                Location = Element.Location;
            else if (name == "Size")
                Size = Element.Size;
            else if (name == "Font")
                Font = Element.Font; 

            Invalidate();

            return true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ReportDesignRender.Default.Render(e.Graphics, this);
        }
    }
    #endregion
}
