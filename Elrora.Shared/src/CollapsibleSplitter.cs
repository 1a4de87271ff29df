/*
 * A Splitter that draws a clickable gripper in its middle, which hides or shows an associated
 * control and can also grow or shrink the owning form by that control's width or height. OnPaint
 * works out the gripper length, resolving -1 to an automatic size, and stores it in
 * _resolvedGripperSize. OnMouseMove uses that stored size to hit-test the pointer and set _hot,
 * and OnClick reads _hot to toggle. The collapsed state is not stored: it comes from the target
 * control's Visible property, and a VisibleChanged handler repaints the splitter when it changes.
 * Docking Left or Right makes the splitter vertical; any other Dock is treated as horizontal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Elrora.Shared
{
	public class CollapsibleSplitter : Splitter
	{
		/// <summary>
		/// Clears Opaque and turns on double-buffered, whole-area painting so OnPaint redraws
		/// everything on resize and can show a transparent back color; the default size is 8 by 8.
		/// </summary>
		public CollapsibleSplitter()
		{
			SetStyle(ControlStyles.Opaque, false);
			SetStyle(ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer ,true);
			Size = new Size(8,8);
		}

		/// <summary>
		/// Hidden from the property grid and editors, and the setter discards every value, so the
		/// inherited border never changes through this property; borders come from ShowBorder and
		/// SplitterBorder instead.
		/// </summary>
		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public new System.Windows.Forms.BorderStyle BorderStyle
		{
			get {return base.BorderStyle;}
			set {}
		}

		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[DefaultValue(Border3DStyle.RaisedOuter)]
		[Description("The style of the splitter border.")]
		public Border3DStyle SplitterBorder
		{
			get{return _splitterBorder;}
			set{_splitterBorder = value; Invalidate();}
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		[Description("The ShowBorder value.")]
		public bool ShowBorder
		{
			get{return _showBorder;}
			set{_showBorder = value; Invalidate();}
		}

		#region ControlToHide
		[NotifyParentProperty(true)]
		[Category("Behavior")]
		[Description("The control to hide when the splitter is clicked.")]
		public Control ControlToHide
		{
			get
			{
				return _controlToHide;
			}
			set
			{
				// Unsubscribing the old target first means a control that is no longer associated
				// stops invalidating this splitter when its visibility changes.
				if(_controlToHide != value)
				{
					if(_controlToHide != null)
					{
						_controlToHide.VisibleChanged -= _controlToHide_VisibleChanged;
					}
					_controlToHide = value;
					if(_controlToHide != null)
						_controlToHide.VisibleChanged += _controlToHide_VisibleChanged;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Repaints whenever the target's Visible changes, from any code, so the arrows and cursor
		/// state follow visibility changes that other code makes.
		/// </summary>
		void _controlToHide_VisibleChanged (object sender, EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Designer serialization pair: the value is persisted only while a target is set, and
		/// reset clears the field so IsCollapsible becomes false.
		/// </summary>
		private bool ShouldSerializeControlToHide()
		{
			return _controlToHide != null;
		}

		private void ResetControlToHide()
		{
			_controlToHide = null;
		}
		#endregion ControlToHide

		#region HotTrackColor Properties
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("Color to use when showing hot track effects.")]
		public Color HotTrackColor
		{
			get
			{
				return _hotTrackColor;
			}
			set
			{
				_hotTrackColor = value;
			}
		}

		/// <summary>
		/// Persisted only when it differs from SystemColors.Highlight, the value the field starts
		/// with.
		/// </summary>
		private bool ShouldSerializeHotTrackColor()
		{
			return _hotTrackColor != SystemColors.Highlight;
		}

		private void ResetHotTrackColor()
		{
			_hotTrackColor = SystemColors.Highlight;
		}
		#endregion

		#region IsCollapsed Properties
		/// <summary>
		/// True exactly when a ControlToHide is assigned; every collapse path checks it first.
		/// </summary>
		[Browsable(false)]
		public bool IsCollapsible
		{
			get
			{
				return (_controlToHide != null);
			}
		}

		/// <summary>
		/// Read from the target's visibility and hidden from serialization, so it is never
		/// persisted; assigning it does nothing while no target is set.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsCollapsed
		{
			get
			{
				return ((_controlToHide != null) && (_controlToHide.Visible == false));
			}
			set
			{
				if(IsCollapsible)
				{
					Collapse(value);
				}
			}
		}
		#endregion IsCollapsed Properties

		#region GripperSize Properties
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[DefaultValue(-1)]
		[Description("The size of the gripper for expand/collapse. When horizontal represents the width of the gripper and height when vertical.")]
		public int GripperSize
		{
			get
			{
				return _gripperSize;
			}
			set
			{
				// The setter also overwrites _resolvedGripperSize, so hit testing uses this raw
				// value, including -1, until the next OnPaint resolves it.
				_gripperSize = value;
				_resolvedGripperSize = value;
				Invalidate();
			}
		}
		#endregion GripperSize Properties

		#region ShowArrows Properties
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Indicates if the expand/collapse arrows are displayed when a control is associated.")]
		public bool ShowArrows
		{
			get
			{
				return _showArrows;
			}
			set
			{
				_showArrows = value;
			}
		}
		#endregion ShowArrows Properties

		#region CollapseForm Property
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		[Description("Indicates if the entire form should be reduced by the size of the control when collapsed.")]
		public bool CollapseForm
		{
			get
			{
				return _collapseForm;
			}
			set
			{
				_collapseForm = value;
				Invalidate();
			}
		}
		#endregion

		#region ShowGripperBorder Property
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Indicates if a border is drawn arround the gripper.")]
		public bool ShowGripperBorder
		{
			get
			{
				return _showGripperBorder;
			}
			set
			{
				_showGripperBorder = value;
				Invalidate();
			}
		}
		#endregion

		/// <summary>
		/// Drops the hot state when the pointer leaves, so the gripper highlight does not stay
		/// drawn.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			_hot = false;
			Invalidate();
		}

		/// <summary>
		/// Builds the gripper hit rectangle, centred along the splitter's length and spanning its
		/// full thickness; e.g. vertical, Height 400, resolved size 100 gives a rectangle from y
		/// 150 to 250.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool vertical = (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right);
			Rectangle r = Rectangle.Empty;
			if(IsCollapsible)
			{
				if(vertical)
				{
					int hw = (Size.Width - 4)/2;
					int gs = (Size.Height - _resolvedGripperSize)/2;
					r = new Rectangle(0, gs, Width, _resolvedGripperSize);
				}
				else
				{
					int hw = (Size.Width - _resolvedGripperSize)/2;
					int gs = (Size.Height - 4)/2;
					r = new Rectangle(hw, 0, _resolvedGripperSize, Height);
				}
			}

			if(r.Contains(e.X, e.Y))
			{
				Cursor = Cursors.Arrow;
				// Invalidates only when _hot actually changes, so plain pointer movement does not
				// repaint on every event.
				if(_hot != true)
				{
					_hot = true;
					Invalidate();
				}
			}
			else
			{
				// Off the gripper while collapsed, the No cursor is shown because OnMouseDown
				// refuses to start a drag.
				if(IsCollapsible && IsCollapsed)
				{
					Cursor = Cursors.No;
				}
				else
				{
					Cursor = (vertical)?Cursors.VSplit:Cursors.HSplit;
				}
				if(_hot != false)
				{
					_hot = false;
					Invalidate();
				}
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Returning before the base call while collapsed stops the base Splitter from handling the
		/// press while the target is hidden.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(IsCollapsed)
				return;

			base.OnMouseDown (e);
		}

		/// <summary>
		/// The base OnClick is not called. Passing the target's Visible as the argument toggles it:
		/// a visible target collapses and a hidden one expands.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if(_hot && IsCollapsible)
				Collapse(_controlToHide.Visible);
		}

		/// <summary>
		/// Does nothing at design time or without a target. It raises OnMouseUp with the current
		/// buttons and the pointer's screen position before changing the layout.
		/// </summary>
		public void Collapse(bool collapse)
		{
			if(DesignMode)
				return;

			if(IsCollapsible)
			{
				this.OnMouseUp(new MouseEventArgs(MouseButtons, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
				bool vertical = (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right);
						
				Form f;
				// With CollapseForm set, the form is resized only in the Normal window state; e.g.
				// vertical with a target 200 wide, collapsing subtracts 200 from the form's Width
				// and expanding adds it back.
				if(_collapseForm)
				{
					f = _controlToHide.FindForm();
					_controlToHide.Visible = !collapse;
					if(f != null && f.WindowState == FormWindowState.Normal)
					{
						if(vertical)
						{
							f.Width += _controlToHide.Width * ((collapse)?-1:1);
						}
						else
						{
							f.Height += _controlToHide.Height * ((collapse)?-1:1);
						}
					}
				}
				else
				{
					// Without CollapseForm, only visibility changes, and the parent re-runs layout
					// so the docked siblings take up the freed space.
					_controlToHide.Visible = !collapse;
					if(this.Parent != null)
						this.Parent.PerformLayout();
				}
			}
		}
	
		/// <summary>
		/// True while the pointer is over the gripper; set by the mouse handlers and read by
		/// OnPaint and OnClick.
		/// </summary>
		private bool _hot;
		private bool _showBorder;
		private Border3DStyle _splitterBorder = Border3DStyle.RaisedOuter;
		private Control _controlToHide;
		private Color _hotTrackColor = SystemColors.Highlight;

		/// <summary>
		/// -1 means automatic; _resolvedGripperSize keeps the length last used for painting so that
		/// hit testing matches it.
		/// </summary>
		private int _gripperSize = -1;
		private int _resolvedGripperSize;
		private bool _showArrows = true;
		private bool _collapseForm;
		private bool _showGripperBorder = true;



		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			bool vertical = (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right);
			Rectangle r = this.ClientRectangle;
			// Extends the border rectangle 4 pixels past both ends along the length, so
			// DrawBorder3D's end edges fall outside the client area and only the long edges show.
			if(vertical)
			{
				r.Y -= 4;
				r.Height += 8;
			}
			else
			{
				r.X -= 4;
				r.Width += 8;
			}
			if(_showBorder)
				ControlPaint.DrawBorder3D(g, r, _splitterBorder);

			// Automatic size is a quarter of the splitter's length, e.g. Height 400 gives 100.
			int gs = _gripperSize;
			if(gs == -1)
			{
				gs = ((vertical)?Size.Height:Size.Width)/4;
				if(gs < 50 && ((vertical)?Size.Height:Size.Width) > 200)
					gs = 50;
			}
			_resolvedGripperSize = gs;

			// c1 is the light shade, c2 dark and c3 darker. Hot uses the hot track color at full
			// alpha. A transparent BackColor uses translucent white and black, ButtonFace and
			// Control map to system 3D colors, and any other color derives its own shades.
			Color c1, c2, c3;
			Color thc = Color.FromArgb(255, _hotTrackColor);
			Color ThisColor = BackColor;
			if(_hot)
			{
				c1 = ControlPaint.LightLight(thc);
				c2 = ControlPaint.Dark(thc, 0.1f);
				c3 = ControlPaint.Dark(thc, 0.5f);
			}
			else
			{
				if(ThisColor.A == 0)
				{
					//transparent color
					ThisColor = Color.FromArgb(64, Color.White);
					c1 = Color.FromArgb(128, Color.White);
					c2 = Color.FromArgb(32, Color.Black);
					c3 = Color.FromArgb(64, Color.Black);
				}
				else
				{
					if(ThisColor == SystemColors.ButtonFace)
					{
						c1 = SystemColors.ButtonHighlight;
						c2 = SystemColors.ButtonShadow;
						c3 = c2;
					}
					else if(ThisColor == SystemColors.Control)
					{
						c1 = SystemColors.ControlLightLight;
						c2 = SystemColors.ControlDark;
						c3 = SystemColors.ControlDarkDark;
					}
					else
					{
						c1 = ControlPaint.LightLight(ThisColor);
						c2 = ControlPaint.Dark(ThisColor, 0.05f);
						c3 = ControlPaint.Dark(ThisColor, 0.3f);
					}
				}
			}

			using(Pen lightPen = new Pen(c1, -1))
			{
				using(Pen darkPen = new Pen(c2, -1))
				{
					using(Pen darkPen2 = new Pen(c3, -1))
					{
						using(SolidBrush darkBrush = new SolidBrush(c2))
						{
							using(SolidBrush darkBrush2 = new SolidBrush(c3))
							{
								using(SolidBrush lightBrush = new SolidBrush(c1))
								{
									Rectangle gripper;
									if(vertical)
									{
										int hw = (Size.Width - 4)/2;
										int gsp = (Size.Height - gs)/2;

										// draw hotness
										if(_hot)
										{
											using(SolidBrush backBrush = new SolidBrush(thc))
											{
												g.FillRectangle(backBrush, 0, gsp, Width, gs);
											}
										}

										// draw border
										if(_showGripperBorder)
										{
											g.DrawLine(darkPen, 0, gsp, Width, gsp);
											g.DrawLine(lightPen, 0, gsp + 1, Width, gsp + 1);
											g.DrawLine(lightPen, 0, gsp + gs, Width, gsp + gs);
											g.DrawLine(darkPen, 0, gsp + gs - 1, Width, gsp + gs - 1);
										}

										// Arrows reserve 16 pixels at each end: with gs 100 and
										// gsp 150 the dots span 166 to 234, the top arrow covers
										// 154 to 162, and the bottom one covers 238 to 246.
										if(IsCollapsible && _showArrows)
										{
											gs -= 32;
											gsp += 16;

											// Direction is set by three toggles: true for Left
											// dock, inverted when collapsed and inverted again
											// with CollapseForm; e.g. Left, collapsed, no
											// CollapseForm gives false.
											bool flip = Dock == DockStyle.Left;
											if(IsCollapsed)
												flip = !flip;

											if(_collapseForm)
												flip = !flip;

											if(flip)
											{
												g.FillPolygon(darkBrush2, new Point[] {
															 new Point(hw, gsp-8),  
															 new Point(hw+4,gsp-4),
															 new Point(hw+4,gsp-12)
														 });
												g.FillPolygon(darkBrush2, new Point[] {
															 new Point(hw,gsp+gs+8),  
															 new Point(hw+4,gsp+gs+4),
															 new Point(hw+4,gsp+gs+12)
														 });
											}
											else
											{
												g.FillPolygon(darkBrush2, new Point[] {
															 new Point(hw, gsp-12),  
															 new Point(hw+4,gsp-8),
															 new Point(hw,gsp-4)
														 });
												g.FillPolygon(darkBrush2, new Point[] {
															 new Point(hw, gsp+gs+12),  
															 new Point(hw+4, gsp+gs+8),
															 new Point(hw, gsp+gs+4)
														 });
											}
										}
										else
										{
											// Without arrows the dotted area is inset by only 4
											// pixels at each end.
											gs -= 8;
											gsp += 4;
										}

										// Height here holds the end coordinate gsp+gs rather than
										// a length; the dot loops below use gripper.Height and
										// gripper.Width as end bounds.
										gripper = new Rectangle(1, gsp, Width - 2, gsp+gs);
									}
									else
									{
										// horizontal
										int hw = (Size.Width - gs)/2;
										int gsp = (Size.Height - 4)/2;

										// draw hotness
										if(_hot)
										{
											using(SolidBrush backBrush = new SolidBrush(thc))
											{
												g.FillRectangle(backBrush, hw, 0, gs, Height);
											}
										}

										// draw border
										if(_showGripperBorder)
										{
											g.DrawLine(darkPen2, hw, 0, hw, Height);
											g.DrawLine(lightPen, hw + 1, 0, hw + 1, Height);
											g.DrawLine(lightPen, hw + gs, 0, hw + gs, Height);
											g.DrawLine(darkPen2, hw + gs - 1, 0, hw + gs - 1, Height);
										}

										if(IsCollapsible && _showArrows)
										{
											gs -= 32;
											hw += 16;

											// The horizontal counterpart starts from a Top dock
											// and applies the same two inversions.
											bool flip = Dock == DockStyle.Top;
											if(IsCollapsed)
												flip = !flip;

											if(_collapseForm)
												flip = !flip;

											if(flip)
											{
												g.FillPolygon(darkBrush, new Point[] {
															 new Point(hw-12, gsp + 4),  
															 new Point(hw-8, gsp),
															 new Point(hw-4, gsp + 4)
														 });
												g.FillPolygon(darkBrush, new Point[] {
															 new Point(hw + gs + 12, gsp + 4),  
															 new Point(hw + gs + 8, gsp),
															 new Point(hw + gs + 4, gsp + 4)
														 });
											}
											else
											{
												g.FillPolygon(darkBrush, new Point[] {
															 new Point(hw-12, gsp),  
															 new Point(hw-8, gsp + 4),
															 new Point(hw-4, gsp)
														 });
												g.FillPolygon(darkBrush, new Point[] {
															 new Point(hw + gs + 12, gsp),  
															 new Point(hw + gs + 8, gsp + 4),
															 new Point(hw + gs + 4, gsp)
														 });
											}
										}
										else
										{
											gs -= 8;
											hw += 4;
										}

										// As in the vertical branch, Width holds the end
										// coordinate hw+gs.
										gripper = new Rectangle(hw, 0, hw+gs, Height);
									}

									// Dots are 3 pixels wide, spaced 4 across and 3 down. Each row
									// alternates a 2-pixel offset for a staggered pattern, and
									// every dot gets a light copy one pixel down-right, drawn
									// first beneath it.
									int loff = 0;
									int voff = (vertical)?3:3;
									int hoff = (vertical)?4:4;
									for(int y=gripper.Y; y<gripper.Height-3; y+=voff)
									{
										for(int x=gripper.X; x<gripper.Width; x+=hoff)
										{
											// Skips a dot whose right edge would pass the
											// gripper's end bound.
											if(x+loff+3<=gripper.Width)
											{
												g.FillEllipse(lightBrush, x+loff+1, y+1, 3, 3);
												g.FillEllipse(darkBrush, x+loff, y, 3, 3);
											}
										}
										if(loff==0)
											loff = 2;
										else
											loff = 0;
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
