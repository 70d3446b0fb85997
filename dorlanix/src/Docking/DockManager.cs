/*
 * Manages panels that either sit in one of three grid areas of the main window or float in their
 * own owned WindowFloat. DockContent records a panel's element, wanted position, shown flag and
 * remembered float location. DockArea hosts at most one content in its grid, and DockAreas maps
 * positions to areas. DockManager moves content by always detaching it first and then placing it.
 * For drag-to-dock, Drag subscribes to the float window's events, DragLocationChanged toggles the
 * WindowOverlay while the mouse is over the dock grid, and DragEnded docks at any overlay button
 * under the mouse.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorlanix.Docking
{
	public enum DockPosition
	{
		FLOAT,
		LEFT,
		RIGHT,
		BOTTOM
	};

	public class DockContent
	{
		private System.Windows.UIElement element;

		/// <summary>
		/// Sentinel meaning no remembered float location. DockManager compares against its own
		/// nullPoint with the same coordinates, so the two must stay equal.
		/// </summary>
		private Point floatLocation = new System.Windows.Point(-1234, -1234);
		private DockPosition position = DockPosition.FLOAT;
		private bool isShown = false;

		public Point FloatLocation
		{
			get { return floatLocation; }
			set { floatLocation = value; }
		}
		public DockPosition Position
		{
			get { return position; }
			set { position = value; }
		}
		public System.Windows.UIElement Element
		{
			get { return element; }
		}
		public bool IsShown
		{
			get { return isShown; }
			set { isShown = value; }
		}

		/// <summary>
		/// The float location stays at the sentinel, so a first float opens centered on the owner.
		/// </summary>
		public DockContent(System.Windows.UIElement element, DockPosition position, bool show)
		{
			this.element = element;
			this.position = position;
			this.isShown = show;
		}
		public DockContent(System.Windows.UIElement element, DockPosition position, bool show, Point floatLocation)
		{
			this.element = element;
			this.floatLocation = floatLocation;
			this.position = position;
			this.isShown = show;
		}
	}

	public class DockArea
	{
		private System.Windows.Controls.Grid grid;
		private DockContent content = null;

		public DockContent Content
		{
			get { return content; }
			// Clearing the grid first keeps at most one element in it; assigning null empties both
			// the area and its grid.
			set
			{
				content = value;

				grid.Children.Clear();
				if (content != null &&
					content.Element != null)
				{
					grid.Children.Add(content.Element);
				}
			}
		}

		public bool IsEmpty
		{
			get
			{
				if (Content != null)
					return false;
				return true;
			}
		}

		public DockArea(System.Windows.Controls.Grid grid)
		{
			this.grid = grid;
		}

		public void Clear()
		{
			Content = null;
		}

	}

	public class DockAreas
	{
		private DockArea left;
		private DockArea right;
		private DockArea bottom;

		public DockArea Left
		{
			get { return left; }
		}
		public DockArea Right
		{
			get { return right; }
		}
		public DockArea Bottom
		{
			get { return bottom; }
		}

		public DockAreas(System.Windows.Controls.Grid left,
						 System.Windows.Controls.Grid right,
						 System.Windows.Controls.Grid bottom)
		{
			this.left = new DockArea(left);
			this.right = new DockArea(right);
			this.bottom = new DockArea(bottom);
		}

		/// <summary>
		/// FLOAT has no area, so any content with an element may float. A docked position is
		/// allowed only when its area is empty or already holds this same content. Null content or
		/// a null element gives false.
		/// </summary>
		public bool CanDock(DockContent content, DockPosition position)
		{
			if (content != null &&
				content.Element != null)
			{
				DockArea area = this.GetDockArea(position);
				if (area == null)
					return true;

				if (area.IsEmpty ||
					area.Content == content)
					return true;
			}

			return false;
		}
		/// <summary>
		/// Always false for FLOAT, since floating content has no area to compare.
		/// </summary>
		public bool IsDocked(DockContent content, DockPosition position)
		{
			if (content != null &&
				content.Element != null)
			{
				DockArea area = this.GetDockArea(position);
				if (area != null)
					return area.Content == content;
			}

			return false;
		}
		public DockArea GetDockArea(DockPosition position)
		{
			switch (position)
			{
				case DockPosition.LEFT:
					return this.Left;
				case DockPosition.RIGHT:
					return this.Right;
				case DockPosition.BOTTOM:
					return this.Bottom;
			}
			return null;
		}
		/// <summary>
		/// Matches by reference in Left, Right, Bottom order, so passing null returns the first
		/// empty area.
		/// </summary>
		public DockArea GetDockArea(DockContent content)
		{
			if (this.Left.Content == content)
				return this.Left;
			if (this.Right.Content == content)
				return this.Right;
			if (this.Bottom.Content == content)
				return this.Bottom;

			return null;
		}
	}

	public class DockManager
	{
		private WindowOverlay windowOverlay;
		private Window windowMain;
		private Rect dockSurface;

		private System.Collections.Generic.List<DockContent> contentList = new System.Collections.Generic.List<DockContent>();
		private DockAreas dockAreas;

		/// <summary>
		/// Set by Drag and cleared at the end of DragEnded; mouseLocation holds the last screen
		/// position seen during the drag.
		/// </summary>
		private WindowFloat dragWindow = null;
		private Point mouseLocation;

		private System.Windows.Controls.Grid dockGrid;

		/// <summary>
		/// The delegates are created once and kept, so DragEnded can unsubscribe the same instances
		/// that Drag attached.
		/// </summary>
		private EventHandler dragLocationChanged;
		private MouseButtonEventHandler dragEnded;

		public DockAreas DockAreas
		{
			get { return dockAreas; }
			set { dockAreas = value; }
		}

		public System.Collections.Generic.List<DockContent> ContentList
		{
			get { return contentList; }
		}

		private Point nullPoint = new Point(-1234, -1234);

		public DockManager(Window windowMain, DockAreas areas, System.Windows.Controls.Grid dockGrid)
		{
			this.windowMain = windowMain;

			this.DockAreas = areas;
			this.dockGrid = dockGrid;

			windowOverlay = new WindowOverlay(this);

			dragLocationChanged = new EventHandler(this.DragLocationChanged);
			dragEnded = new MouseButtonEventHandler(this.DragEnded);
		}
		
		public void Add(DockContent content)
		{
			contentList.Add(content);
		}

		public void ShowAll()
		{
			foreach (DockContent content in contentList)
			{
				if (content.IsShown)
					Show(content);
			}
		}

		/// <summary>
		/// Unlike Hide, this leaves IsShown untouched, so a later ShowAll restores the same panels.
		/// </summary>
		public void HideAll()
		{
			foreach (DockContent content in contentList)
			{
				DetachContent(content);
			}
		}

		public DockContent GetContent(System.Windows.UIElement element)
		{
			foreach (DockContent content in this.contentList)
			{
				if (content.Element == element)
					return content;
			}
			return null;
		}

		/// <summary>
		/// Falls back to floating when the wanted area holds other content. Dock then records FLOAT
		/// as the content's Position, so later Shows float it too.
		/// </summary>
		public void Show(DockContent content)
		{
			if (this.DockAreas.CanDock(content, content.Position) == false)
			{
				Dock(content, DockPosition.FLOAT);
			}
			else
			{
				Dock(content, content.Position);
			}
		}

		public void Show(System.Windows.UIElement element)
		{
			Show(GetContent(element));
		}

		public void Hide(DockContent content)
		{
			if (content != null)
			{
				DetachContent(content);
				content.IsShown = false;
			}
		}

		public void Hide(System.Windows.UIElement element)
		{
			Hide(GetContent(element));
		}

		public bool Dock(System.Windows.UIElement element, DockPosition position)
		{
			DockContent content = this.GetContent(element);
			return Dock(content, position);
		}

		/// <summary>
		/// Steps run in order: refuse if the target is taken, return early if already there, detach
		/// from the current place (capturing its screen position), then place it. A request for
		/// FLOAT while already floating is not short-circuited, so the old float window is closed
		/// and a new one opened.
		/// </summary>
		public bool Dock(DockContent content, DockPosition position)
		{
			if (!this.DockAreas.CanDock(content, position))
				return false;

			if (this.DockAreas.IsDocked(content, position))
				return true;

			Point contentLocation = new Point();
			DockPosition currentPosition = DetachContent(content, ref contentLocation);

			WindowFloat wndFloat;
			DockArea area;
			switch (position)
			{
				case DockPosition.FLOAT:
					wndFloat = new WindowFloat();
					wndFloat.WindowStartupLocation = WindowStartupLocation.CenterOwner;

					wndFloat.Owner = windowMain;
					wndFloat.DockContent = content;
					
					// Content coming out of a docked area opens at the panel's former screen
					// position, 10 pixels lower. Otherwise it opens at the remembered float
					// location, or centered on the owner when that is the sentinel.
					if(currentPosition != DockPosition.FLOAT)
					{
						wndFloat.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
						wndFloat.Top = contentLocation.Y + 10;
						wndFloat.Left = contentLocation.X;
					}
					else if (content.FloatLocation != this.nullPoint)
					{
						wndFloat.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
						wndFloat.Top = content.FloatLocation.Y;
						wndFloat.Left = content.FloatLocation.X;
					}
					wndFloat.Show();
					// Stores where the window actually ended up, for the next float of this
					// content.
					content.FloatLocation = new System.Windows.Point(wndFloat.Left, wndFloat.Top);

					content.Position = DockPosition.FLOAT;
					content.IsShown = true;

					break;

				case DockPosition.LEFT:
				case DockPosition.RIGHT:
				case DockPosition.BOTTOM:
					area = this.DockAreas.GetDockArea(position);
					if (area != null)
					{
						area.Content = content;

						content.Position = position;
						content.IsShown = true;
						// Reset so a later float that does not come straight from this area opens
						// centered rather than at an earlier location.
						content.FloatLocation = this.nullPoint;
					}
					break;
			}

			return true;
		}

		/// <summary>
		/// Centers each float window on the main window and resets every remembered float location.
		/// Example: with main Left 100, main Width 800 and float Width 200, the float's Left
		/// becomes 100 + 400 - 100 = 400.
		/// </summary>
		public void ResetFloatWindowsPosition()
		{
			foreach (Window wnd in windowMain.OwnedWindows)
			{
				if (wnd is WindowFloat)
				{
					WindowFloat wndFloat = (WindowFloat)wnd;
					wndFloat.Top = windowMain.Top + (windowMain.Height / 2) - (wndFloat.Height / 2);
					wndFloat.Left = windowMain.Left + (windowMain.Width / 2) - (wndFloat.Width / 2);
				}
			}

			foreach (DockContent content in contentList)
			{
				content.FloatLocation = nullPoint;
			}
		}

		private void DetachContent(DockContent content)
		{
			Point point = new Point();
			DetachContent(content, ref point);
		}
		/// <summary>
		/// Checks Left, Right and Bottom, then the float windows, and returns where the content
		/// was. The screen position is read before Clear, while the element is still in the visual
		/// tree. For floating or unplaced content it stays (0,0), and FLOAT is returned even when
		/// nothing was found.
		/// </summary>
		private DockPosition DetachContent(DockContent content, ref Point contentLocation)
		{
			DockPosition ret = DockPosition.FLOAT;
			contentLocation = new Point();

			if (this.DockAreas.Left.Content == content)
			{
				contentLocation = content.Element.PointToScreen(new Point(0, 0)); 
				this.DockAreas.Left.Clear();
				ret = DockPosition.LEFT;
			}
			else if (this.DockAreas.Right.Content == content)
			{
				contentLocation = content.Element.PointToScreen(new Point(0, 0)); 
				this.DockAreas.Right.Clear();
				ret = DockPosition.RIGHT;
			}
			else if (this.DockAreas.Bottom.Content == content)
			{
				contentLocation = content.Element.PointToScreen(new Point(0, 0)); 
				this.DockAreas.Bottom.Clear();
				ret = DockPosition.BOTTOM;
			}
			else
			{
				// Closes every owned float window that hosts this content.
				foreach (Window wnd in windowMain.OwnedWindows)
				{
					if (wnd is WindowFloat)
					{
						WindowFloat wndFloat = (WindowFloat)wnd;
						if (wndFloat.DockContent == content)
						{
							wndFloat.Close();
							ret = DockPosition.FLOAT;
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Screen rectangle of the dock grid: a top-left at (200,150) with a 600x400 render size
		/// gives Rect(200,150,600,400).
		/// </summary>
		private Rect GetDockableSurfaceRect()
		{
			Point point = dockGrid.PointToScreen(new Point(0, 0));

			Rect rect = new Rect(point, dockGrid.RenderSize);

			return rect;
		}

		/// <summary>
		/// point is tested against a screen-space rectangle, so callers must pass screen
		/// coordinates. Dragging the main window just moves it. Dragging a float window arms the
		/// drag state and the overlay before DragMove.
		/// </summary>
		public void Drag(System.Windows.UIElement element, Point point)
		{
			Window wnd = (element != null ? System.Windows.Window.GetWindow(element) : null);
			if (wnd == null)
				return;

			if (wnd == windowMain)
			{
				windowMain.DragMove();
				return;
			}

			if (wnd is WindowFloat)
			{
				dockSurface = GetDockableSurfaceRect();
				dragWindow = (WindowFloat)wnd;
				dragWindow.LocationChanged += dragLocationChanged;
				dragWindow.MouseUp += dragEnded;

				windowOverlay.SetPostion(dockSurface);

				mouseLocation = point;
				if (dockSurface.Contains(mouseLocation))
				{
					windowOverlay.Show();
				}
				else
				{
					// The mouse wasn't over the dockable area so hide
					windowOverlay.Hide();
				}
				
				// DragMove runs until the mouse button is released, and the subscribed handlers do
				// the rest of the drag work.
				dragWindow.DragMove();
			}
		}

		private void DragLocationChanged(object sender, EventArgs e)
		{
			// Was dragWindow changed to null while we were dragging?
			// If that happens it means we are in the DragEnded event,
			// since we always remove this event handler then set
			// dragWindow to null in that event. In this case we can 
			// safely ignore the event and return early.
			if (dragWindow != null)
			{
				// Converts the window-relative mouse position to screen coordinates so it can be
				// compared with dockSurface.
				mouseLocation = dragWindow.PointToScreen(System.Windows.Input.Mouse.GetPosition(dragWindow));
				if (dockSurface.Contains(mouseLocation))
				{
					windowOverlay.Show();
				}
				else
				{
					// The mouse wasn't over the dockable area so hide
					windowOverlay.Hide();
				}
			}
		}

		private void DragEnded(object sender, MouseButtonEventArgs e)
		{
			// Was dragWindow changed to null while we were dragging?
			// If that happens it means we are in the DragEnded event,
			// since we always remove this event handler then set
			// dragWindow to null in that event. In this case we can 
			// safely ignore the event and return early.
			if (dragWindow != null)
			{
				dragWindow.LocationChanged -= dragLocationChanged;
				dragWindow.MouseUp -= dragEnded;
				// Saved before docking so a drop outside any dock button reopens here later; a
				// successful Dock resets it to the sentinel.
				dragWindow.DockContent.FloatLocation = new System.Windows.Point (dragWindow.Left, dragWindow.Top);

				DockPosition position = DockPosition.FLOAT;
				// Uses the last mouse position recorded during the drag. position stays FLOAT when
				// no dock button is under it, and then no docking happens.
				if (windowOverlay.IsMouseOverDockButton(mouseLocation, ref position))
				{
					Dock(dragWindow.DockContent, position);
				}
				windowOverlay.Hide();

				dragWindow = null;
			}
		}

		/// <summary>
		/// True for any element hosted in the main window, whatever area holds it; elements in
		/// float windows give false.
		/// </summary>
		public bool IsDocked(System.Windows.UIElement element)
		{
			System.Windows.Window wnd = System.Windows.Window.GetWindow(element);
			if (wnd == this.windowMain)
				return true;

			return false;
		}
	}
}
