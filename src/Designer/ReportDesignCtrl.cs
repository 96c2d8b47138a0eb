/*
 * A Windows Forms design surface that shows the elements of one ReportDocument and keeps them in
 * step with it. Window-based element controls are added as child controls, while ShapeCtrl
 * elements are held in a ShapeContainerCtrl docked to fill the surface. Adding, reloading and
 * deleting elements update the child controls, the container's shape list and the document's
 * elements together. A mouse-down on an element drives selection, with Ctrl for multi-select. Each
 * change of current control brings it to front, raises CurrentControlChanged, repaints the shapes
 * and then raises SelectedControlsChanged. ForEachReportCtrls is the shared walk over both kinds
 * of element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PellaRa.BridaRa.Reports.Designer;

namespace PellaRa.BridaRa.Reports.Designer
{
	public class ReportDesignCtrl:UserControl
	{
      /// <summary>
      /// Holds the shape elements and paints the grid; because it is one of the child controls,
      /// ReloadFromDocument must add it back after clearing Controls.
      /// </summary>
      private ShapeContainerCtrl _shapeContainer;
      /// <summary>
      /// Set by the constructor, so the Document setter can always detach its handler from the
      /// previous document.
      /// </summary>
      private ReportDocument _document;
		/// <summary>
		/// Read by ShapeContainer_Paint, which draws a 20-pixel grid when this is true.
		/// </summary>
		private bool _gridLineVisible;
		/// <summary>
		/// Copied onto each element when it is added or reloaded, and pushed to all existing
		/// elements by the Locked setter.
		/// </summary>
		private bool _locked;
		
		public event EventHandler CurrentControlChanged;
		public event EventHandler SelectedControlsChanged;
		public event System.ComponentModel.PropertyChangedEventHandler ElementPropertyChanged;

      [System.ComponentModel.Browsable(false)]
		public IReportElementCtrl CurrentControl { get; private set; }

      /// <summary>
      /// Does nothing when ec is already current. Otherwise it clears the active and selected flags
      /// on every element, marks ec active (null leaves nothing active) and notifies. It sets
      /// IsActived only, not IsSelected.
      /// </summary>
      public void SetCurrentControl(IReportElementCtrl ec)
      {
         if (ec!=CurrentControl)
         {
            ClearReporCtrlSelection();
            if (ec!=null)
            {
               ec.IsActived=true;
            }

            CurrentControl=ec;
            OnCurrentControlChanged();
         }
      }

      [System.ComponentModel.Browsable(false)]
      public ReportDocument Document
      {
         get
         {
            // Creates and subscribes a default document when none is held.
            if (_document==null)
            {
               _document=ReportHelper.Default.CreateDocument(null);
               _document.PropertyChanged+=Document_PropertyChanged;
            }

            return _document;
         }
         // A null value throws. A different document takes over the PropertyChanged subscription
         // and has its indexes updated. ReloadFromDocument runs even when the same instance is
         // assigned again, so reassigning rebuilds every element control.
         set
         {
            if (value==null)
            {
               throw new ArgumentNullException("Document");
            }

            if (_document!=value)
            {
               _document.PropertyChanged-=Document_PropertyChanged;
               _document=value;
               _document.PropertyChanged+=Document_PropertyChanged;
               
               ReportHelper.Default.UpdateIndexes(_document);
            }
				ReloadFromDocument();
         }
      }

      public bool GridLineVisible
      {
         get
         {
            return _gridLineVisible;
         }
         set
         {
            if (_gridLineVisible!=value)
            {
               _gridLineVisible=value;
               // The grid is painted by the shape container, so only that control needs
               // repainting.
               _shapeContainer.Invalidate( );
            }
         }
      }
		
		public bool Locked
		{
			get
			{
				return _locked;
			}
			set
			{
				if(_locked!=value)
				{
					_locked=value;
					// The callback returns false so that the walk visits every element instead of
					// stopping at the first one.
					ForEachReportCtrls(x=>
					{
						x.Locked=_locked;
						return false;
					});
				}
			}
		}
		
		/// <summary>
		/// Starts with a default document and takes its size. It then docks the shape container and
		/// subscribes to its paint, empty-space click and focus-leave events.
		/// </summary>
		public ReportDesignCtrl()
		{
			_document = ReportHelper.Default.CreateDocument(null);
			_document.PropertyChanged += Document_PropertyChanged;

			// 调整控件大小
			Size = _document.Size;
         BackColor = System.Drawing.Color.White;

			// Shapes
         _shapeContainer = new ShapeContainerCtrl();
         _shapeContainer.Dock = DockStyle.Fill;
         Controls.Add(_shapeContainer);

         _shapeContainer.Paint += ShapeContainer_Paint;
         _shapeContainer.SpaceClick += ShapeContainer_SpaceClick;
		   _shapeContainer.Leave += _shapeContainer_Leave;
		}

      /// <summary>
      /// When focus leaves the shape container and the form's active control is still this designer
      /// or a direct child, focus returns to the container as long as some shape is active.
      /// </summary>
      private void _shapeContainer_Leave(object sender , EventArgs e)
      {
         if (IsActived())
         {
            if (_shapeContainer.Shapes.Any(x=>x.IsActived))
            {
               _shapeContainer.Select();
            }
         }
      }

		protected override void OnPaint(PaintEventArgs e)
		{

         System.Drawing.Rectangle client = this.ClientRectangle;
         // DrawRectangle covers one extra pixel in width and height, so the rectangle is shrunk by
         // one to keep the right and bottom edges of the red outline inside the control.
         client.Size=new System.Drawing.Size(client.Width-1,client.Height-1);

         e.Graphics.DrawRectangle(System.Drawing.Pens.Red,client);
		}

      /// <summary>
      /// Window-based elements go into Controls and shapes into the container. Any other type
      /// throws before the document is changed. The element is then added to the document, handlers
      /// are attached, all other selection is cleared and the new control becomes the active
      /// current one. OnCurrentControlChanged also brings it to front.
      /// </summary>
      public void AddReportCtrl(IReportElementCtrl ec)
		{
			if(ec is Control)
			{
				var ctrl = (Control)ec;
				Controls.Add(ctrl);

				if(ctrl is ReportContentElementCtrl)
				{
					ctrl.Leave+=OnReportContentElementCtrlLeave;
				}
			}
			else if(ec is ShapeCtrl)
			{
				var shape = (ShapeCtrl)ec;
				shape.Parent=_shapeContainer;
				_shapeContainer.Shapes.Add(shape);
			}
			else
			{
				throw new NotImplementedException(ec.GetType().FullName);
			}
			ec.Locked=_locked;

			// Document.Add is used here, whereas DeleteByName removes from the first section.
			Document.Add(ec.GetElement());

			//设置事件处理
			ec.MouseDown+=OnElementMouseDown;
			ec.PropertyChanged += OnElementPropertyChanged;
			ClearReporCtrlSelection();
         ec.IsActived=true;
   
         CurrentControl=ec;
   		OnCurrentControlChanged();
		}

		/// <summary>
		/// When an active content element loses focus while focus stays on this designer or one of
		/// its direct children, the element takes focus back.
		/// </summary>
		private void OnReportContentElementCtrlLeave(object sender, EventArgs e)
		{
         if (IsActived())
         {
            ReportContentElementCtrl obj=(ReportContentElementCtrl)sender;
            if (obj.IsActived)
            {
               obj.Select();
            }
         }
		}

      /// <summary>
      /// Only this control or a direct child counts. A control nested deeper in the form's active
      /// control does not make this return true.
      /// </summary>
      private bool IsActived()
      {
         Control activeControl = FindForm().ActiveControl;
         if (activeControl!=null)
         {
            if (activeControl==this || activeControl.Parent==this)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// ModifierKeys must equal Keys.Control exactly, so Ctrl+Shift takes the plain-click path.
      /// Ctrl-clicking the current control deselects it, unless it is the only selected element.
      /// Ctrl-clicking another element deactivates all elements but keeps their selection. A plain
      /// click clears everything. In every path that does not return early, the new current control
      /// ends active.
      /// </summary>
      private void OnElementMouseDown(object sender, MouseEventArgs e)
		{
         var ec=(IReportElementCtrl)sender;
			// 按下Ctrl为多选
			if (ModifierKeys==Keys.Control)
			{
				// CurrentControl重新选择, 取消选择
				if(CurrentControl==ec)
				{
					int selectedCnt=0;
					//判断目前控件中有多少个被选中的。有2个或者以上 松开ctrl键才能取消选择的功能
					ForEachReportCtrls(x=>
					{
						selectedCnt+=x.IsSelected ? 1 : 0;
						return false;
					});

					// With one selected element the click is ignored, so no notification is
					// raised. Example: with three selected, the clicked one is deselected, and
					// whichever of the other two has the higher element ZIndex becomes current.
					if(selectedCnt==1)
					{
						return;
					}
					else
					{
						ec.IsSelected=false;

						//得到选中的元素，把Z轴最高的反应数据设置为Current
						var selectedCtrls=new List<IReportElementCtrl>();
						ForEachReportCtrls(x=>
						{
							if(x.IsSelected)
							{
								selectedCtrls.Add(x);
							}
							return false;
						});
						CurrentControl=selectedCtrls.OrderBy(x=>x.GetElement().ZIndex).Last();
					}
				}
				else
				{
					ForEachReportCtrls(x=>
					{
							x.IsActived=false;
						return false;
					});
					
					CurrentControl=ec;
				}
			}
			else
			{
				ClearReporCtrlSelection();
				CurrentControl=ec;
			}
         CurrentControl.IsActived=true;

			OnCurrentControlChanged();
		}
		
		#region 事件

		/// <summary>
		/// Forwards the element's own sender and arguments. An edit to the active element also
		/// re-raises CurrentControlChanged, so listeners to that event see it.
		/// </summary>
		private void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if(ElementPropertyChanged!=null)
			{
				ElementPropertyChanged(sender, e);
			}

			if(((IReportElementCtrl)sender).IsActived)
			{
				OnCurrentControlChanged();
			}
		}

		/// <summary>
		/// BringToFront also reorders the element in the model, so each change of current control
		/// moves its element to the top.
		/// </summary>
		private void OnCurrentControlChanged()
		{
         if (CurrentControl != null)
         {
            BringToFront(CurrentControl);
         }
			if(CurrentControlChanged!=null)
			{
				CurrentControlChanged(this, EventArgs.Empty);
			}

         _shapeContainer.Invalidate();

			OnSelectedControlsChanged();
		}

      private void OnSelectedControlsChanged()
      {
         if (SelectedControlsChanged!=null)
         {
            SelectedControlsChanged(this, EventArgs.Empty);
         }
      }
      #endregion

      /// <summary>
      /// Existing content element controls are collected before Controls.Clear so they can be
      /// disposed once removed. Shapes stop reporting property changes here. Elements are rebuilt
      /// only when the document has exactly one section; otherwise the surface is left empty apart
      /// from the shape container.
      /// </summary>
      private void ReloadFromDocument()
		{
			// The old element controls are released: windows are disposed, shapes stop reporting here.
			var oldCtrls = Controls.OfType<ReportContentElementCtrl>().ToList();
			foreach (var shape in _shapeContainer.Shapes)
			{
				shape.PropertyChanged -= OnElementPropertyChanged;
			}
			// 重新加入元素
			Controls.Clear();
         Controls.Add(_shapeContainer);

         _shapeContainer.Shapes.Clear();
			oldCtrls.ForEach(x => x.Dispose());

         if (_document != null && _document.Sections.Count() == 1)
			{
				foreach (var elem in _document.Sections.First().Elements)
				{
					IReportElementCtrl ec = ReportDesignHelper.CreateElementCtrl(elem);  
					// ReportLineCtrl 是形状
					if(ec is Control)
					{
						Controls.Add((Control)ec);
						// Raising each control in document order leaves later elements on top. The
						// same call also invokes each element's own BringToFront.
						BringToFront(ec);

						if(ec is ReportContentElementCtrl)
						{
							((ReportContentElementCtrl)ec).Leave+=OnReportContentElementCtrlLeave;
						}
					}
					else if(ec is ShapeCtrl)
					{
						var shape=(ShapeCtrl)ec;
						shape.Parent=_shapeContainer;
						_shapeContainer.Shapes.Add(shape);
					}
					
					ec.Locked=_locked;
					//设置事件处理
					ec.MouseDown+=OnElementMouseDown;
					ec.PropertyChanged+=OnElementPropertyChanged;
				}

            //根据文档改变大小
				Size =_document.Size;
            _shapeContainer.Invalidate();
			}

			// 取消当前选择
			CurrentControl = null;
			OnCurrentControlChanged();
		}
		
		/// <summary>
		/// 将ec提到最顶层
		/// </summary>
		private void BringToFront(IReportElementCtrl ec)
		{
			if (ec is Control)
			{
				((Control)ec).BringToFront();
			}
			else if (ec is ShapeCtrl)
			{
				_shapeContainer.BringToFront((ShapeCtrl)ec);
			}
			else
			{
				throw new NotImplementedException(ec.GetType().FullName);
			}
			ec.GetElement().BringToFront();
		}

      private void Document_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         // Any property whose name starts with "Border" repaints the shape container. "PaperName"
         // resizes this control to the document size.
         if (e.PropertyName.StartsWith("Border"))
         {
            // 边框变化
            _shapeContainer.Invalidate( );
         }
         else if (e.PropertyName=="PaperName")
         {
            // 调节大小
            Size=_document.Size;
            this.Invalidate( );
         }

         // 控制面板
         if (CurrentControl == null && CurrentControlChanged != null)
         {
            CurrentControlChanged(this, EventArgs.Empty);
         }
      }
      /// <summary>
      /// Lines are drawn from 0 while below the extent, in 20-pixel steps. Example: width 50 gives
      /// vertical lines at 0, 20 and 40; horizontal lines follow the same rule against the height.
      /// </summary>
      private void ShapeContainer_Paint(object sender, PaintEventArgs e)
      {
         if (GridLineVisible)
         {
            int step=20;
            int x=0;
            int y=_shapeContainer.Height;
            while (x<_shapeContainer.Width)
            {
               e.Graphics.DrawLine(System.Drawing.Pens.LightGray, x, 0, x, y);
               x+=step;
            }

            x=_shapeContainer.Width;
            y=0;
            while (y<_shapeContainer.Height)
            {
               e.Graphics.DrawLine(System.Drawing.Pens.LightGray, 0, y, x, y);
               y+=step;
            }
         }
      }

      private void ShapeContainer_SpaceClick(object sender, EventArgs e)
      {
         // A click on empty space leaves no element current or active.
         SetCurrentControl(null);
      }
		
		/// <summary>
		/// Resets both the active and selected flags on every element but raises no event; callers
		/// notify afterwards.
		/// </summary>
		public void ClearReporCtrlSelection()
		{
			ForEachReportCtrls(x=>
			{
				x.IsActived=false;
				x.IsSelected=false;
				return false;
			});
		}

      /// <summary>
      /// Child controls that implement IReportElementCtrl are visited before the container's
      /// shapes. The first element for which find returns true is returned, or null if none does.
      /// Callbacks that always return false turn this into a plain loop.
      /// </summary>
      private IReportElementCtrl ForEachReportCtrls(Func<IReportElementCtrl, bool> find)
      {
         foreach (var ctrl in Controls)
         {
            var ec = ctrl as IReportElementCtrl;
            if (ec != null)
            {
               if (find(ec))
               {
                  return ec;
               }
            }
         }
         foreach (var shape in _shapeContainer.Shapes)
         {
            if(find(shape))
            {
               return shape;
            }
         }

         return null;
      }

      #region 功能

      public IReportElementCtrl FindReportCtrlByName(string name)
		{
			// Matches on the element's Name. Child controls are checked before shapes, and the
			// first match wins. Returns null when nothing matches.
			return ForEachReportCtrls(x=>
			{
				if(x.GetElement().Name == name)
				{
					return true;
				}

				return false;
			});
		}

		public IEnumerable<IReportElementCtrl> GetSelectedControls()
		{
			// Returns a new list, so later selection changes do not alter it.
			var ctrls = new List<IReportElementCtrl>();
		   ForEachReportCtrls(x=>
		   {
		      if (x.IsSelected)
		      {
		         ctrls.Add(x);
		      }
		      return false;
		   });
			return ctrls;
		}

		/// <summary>
		/// An unknown name is ignored. The control leaves the UI before its element is removed from
		/// the document's first section.
		/// </summary>
		public void DeleteByName(string name)
		{
			var ec = FindReportCtrlByName(name);
			if(ec == null)
			{
				// 不存在
				return;
			}
			if (ec is Control)
			{
				Controls.Remove((Control)ec);
			}
			else if (ec is ShapeCtrl)
			{
				_shapeContainer.Shapes.Remove((ShapeCtrl)ec);
			}
			else
			{
				throw new NotImplementedException(ec.GetType().FullName);
			}
			_document.Sections.First().Remove(ec.GetElement());
			// Deleting the current control clears it and raises the full notification. Otherwise
			// only the selection event is raised.
			if(CurrentControl == ec)
			{
				CurrentControl = null;
				OnCurrentControlChanged();
			}
         else
         {
            OnSelectedControlsChanged();
            if (ec is ShapeCtrl)
            {
               // A shape is painted by the container rather than by a window of its own, so the
               // container must repaint to erase it.
               _shapeContainer.Invalidate();
            }
         }
      }
	   #endregion
	}
}
