using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Northwoods.Go.Draw
{
    #region GoDrawView

    /// <summary>
    /// This GoView displays two GoRulers at the top and left of the view.
    /// </summary>
    public class GoDrawView : GoView
    {
        /// <summary>
        /// Construct a GoView that displays two GoRulers at the top and left of the view.
        /// </summary>
        /// <remarks>
        /// This GoView constructor settings:
        /// <list type="bullet">
        ///   <item><term><see cref="HorizontalRuler"/></term><description> = a new GoRuler.
        /// </description></item>
        ///   <item><term><see cref="VerticalRuler"/></term><description> = a new GoRuler, with
        /// GoRuler.TextOrientation set to GoRulerTextOrientation.BottomUp.
        /// </description></item>
        ///   <item><term><see cref="ExternalDragDropsOnEnter"/></term><description> = true.
        /// </description></item>
        ///   <item><term><see cref="DragsRealtime"/></term><description> = true.
        /// </description></item>
        ///   <item><term><see cref="DisableKeys"/></term><description> = GoViewDisableKeys.None
        /// </description></item>
        ///   <item><term><see cref="DocScale"/></term><description> = 1
        /// </description></item>
        ///   <item><term>The ruler cursors</term><description> ForeColor = Color.Blue, for
        /// <see cref="HorizontalRulerMouseCursor"/>, <see cref="VerticalRulerMouseCursor"/>,
        /// <see cref="LeftObjectCursor"/>, <see cref="HorizontalCenterObjectCursor"/>,
        /// <see cref="RightObjectCursor"/>, <see cref="TopObjectCursor"/>,
        /// <see cref="VerticalCenterObjectCursor"/> and <see cref="BottomObjectCursor"/>
        /// </description></item>
        ///   <item><term><see cref="BackgroundHasSheet"/></term><description> = true
        /// </description></item>
        ///   <item><term>Grid style of <see cref="GoView.Sheet"/></term><description> = GoViewGridStyle.Line
        /// </description></item>
        ///   <item><term>Grid cell size of <see cref="GoView.Sheet"/></term><description> = (25, 25)
        /// </description></item>
        ///   <item><term><see cref="SheetStyle"/></term><description> = GoViewSheetStyle.SheetHeight
        /// </description></item>
        ///   <item><term><see cref="NoFocusSelectionColor"/></term><description> = <see cref="PrimarySelectionColor"/>
        /// </description></item>
        ///   <item><term><see cref="GoToolDragging"/></term><description> is replaced with instance of <see cref="GoDrawToolDragging"/>
        /// </description></item>
        ///   <item><term><see cref="GoToolResizing"/></term><description> is replaced with instance of <see cref="GoDrawToolResizing"/>
        /// </description></item>
        ///   <item><term><see cref="GoToolRubberBanding"/></term><description> is replaced with instance of <see cref="GoDrawToolRubberBanding"/>
        /// </description></item>
        ///   <item><term><see cref="GoToolContext.SingleSelection">GoToolContext.SingleSelection</see></term><description> is set to false, allowing an empty selection
        /// </description></item>
        ///   <item><term><see cref="DefaultTool"/> and <see cref="Tool"/></term><description> = instance of GoDrawToolManager
        /// </description></item></list>
        /// </remarks>
        public GoDrawView()
        {
            // The cursor fields already exist here, because field initializers run before any
            // constructor. init only styles them and does not add them to the rulers.
            init(null);
        }
        /// <summary>
        /// Construct a GoView that displays two GoRulers at the top and left of the view and shows a particular document.
        /// </summary>
        /// <remarks>
        /// This constructor is just like the parameterless constructor except that it
        /// calls the base constructor with the document as the single (
        /// optional) parameter, instead of without any parameters.
        /// </remarks>
        /// <param name="doc"></param>
        public GoDrawView(GoDocument doc)
            : base(doc)
        {
            init(doc);
        }
        /// <summary>
        /// Shared setup for both constructors. It runs after the base constructor has finished.
        /// </summary>
        private void init(GoDocument doc)
        {
            GoRuler hruler = new GoRuler();
            hruler.BackColor = Color.White;
            hruler.Font = new Font("Microsoft Sans Serif", 7.0F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            hruler.ForeColor = Color.Black;
            hruler.Height = 20;
            hruler.BorderStyle = BorderStyle.FixedSingle;
            // Setting HorizontalRuler assigns TopBar, so this ruler shows along the top. The
            // vertical one goes into LeftBar.
            this.HorizontalRuler = hruler;

            GoRuler vruler = new GoRuler();
            vruler.BackColor = Color.White;
            vruler.Font = new Font("Microsoft Sans Serif", 7.0F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            vruler.ForeColor = Color.Black;
            vruler.Orientation = Orientation.Vertical;
            vruler.Width = 20;
            vruler.TextAlignment = ContentAlignment.TopLeft;
            vruler.TextOrientation = GoRulerTextOrientation.BottomUp;
            vruler.BorderStyle = BorderStyle.FixedSingle;
            this.VerticalRuler = vruler;

            // Starts the rulers at the current scroll position; later changes arrive through
            // OnPropertyChanged.
            HorizontalRuler.StartValue = DocPosition.X;
            VerticalRuler.StartValue = DocPosition.Y;

            // configure the rulers:
            HorizontalRulerMouseCursor.ForeColor = Color.Blue;
            // Only colors are set here. The cursors join the rulers later, through AddMouseCursors
            // and AddObjectCursors.
            VerticalRulerMouseCursor.ForeColor = Color.Blue;
            LeftObjectCursor.ForeColor = Color.Blue;
            HorizontalCenterObjectCursor.ForeColor = Color.Blue;
            RightObjectCursor.ForeColor = Color.Blue;
            TopObjectCursor.ForeColor = Color.Blue;
            VerticalCenterObjectCursor.ForeColor = Color.Blue;
            BottomObjectCursor.ForeColor = Color.Blue;

            // the rest are for a more typical drawing program GoView
            BackgroundHasSheet = true;
            Sheet.Grid.Style = GoViewGridStyle.Line;
            Sheet.Grid.CellSize = new SizeF(25, 25);
            SheetStyle = GoViewSheetStyle.SheetHeight;
            DocScale = 1.0F;
            ExternalDragDropsOnEnter = true;
            DragsRealtime = true;
            DisableKeys = GoViewDisableKeys.None;
            NoFocusSelectionColor = PrimarySelectionColor;  // color of filled selection handles when the view doesn't have the focus
            // replace standard GoTools with special subclasses that work better
            ReplaceMouseTool(typeof(GoToolDragging), new GoDrawToolDragging(this));
            ReplaceMouseTool(typeof(GoToolResizing), new GoDrawToolResizing(this));
            ReplaceMouseTool(typeof(GoToolRubberBanding), new GoDrawToolRubberBanding(this));
            // If no GoToolContext is found, SingleSelection is left as it was.
            GoToolContext ctx = FindMouseTool(typeof(GoToolContext), true) as GoToolContext;
            if (ctx != null)
                ctx.SingleSelection = false;  // allow an empty selection
            DefaultTool = new GoDrawToolManager(this);
            // Tool is assigned as well, making the new manager current at once.
            Tool = DefaultTool;
        }

        #region Public Properties

        /// <summary>
        /// This has the same value as the <see cref="GoControl.TopBar"/> property, only with a type of GoRuler.
        /// </summary>
        public virtual GoRuler HorizontalRuler
        {
            // Returns null when TopBar holds something other than a GoRuler. UpdateRulers checks
            // for that, but the cursor methods and OnPropertyChanged expect a ruler.
            get { return this.TopBar as GoRuler; }
            set { this.TopBar = value; }
        }

        /// <summary>
        /// This has the same value as the <see cref="GoControl.LeftBar"/> property, only with a type of GoRuler.
        /// </summary>
        public virtual GoRuler VerticalRuler
        {
            get { return this.LeftBar as GoRuler; }
            set { this.LeftBar = value; }
        }

        /// <summary>
        /// Update both rulers after changing <see cref="HorizontalRuler"/> or <see cref="VerticalRuler"/>.
        /// </summary>
        public virtual void UpdateRulers()
        {
            // Each ruler is skipped when absent.
            if (HorizontalRuler != null) HorizontalRuler.Update();
            if (VerticalRuler != null) VerticalRuler.Update();
        }

        #endregion

        #region Cursor Properties

        /// <summary>
        /// Removes the old cursor before adding the new one, so the ruler never holds both. The ref
        /// parameter writes the new cursor into the backing field, and the change is announced
        /// under propname. ruler must not be null. The new cursor is added whether or not the old
        /// one was on the ruler.
        /// </summary>
        private void ReplaceCursor(string propname, ref GoRulerCursor oldCursor, GoRulerCursor newCursor, GoRuler ruler)
        {
            ruler.RemoveCursor(oldCursor);
            ruler.AddCursor(newCursor);
            oldCursor = newCursor;
            RaisePropertyChangedEvent(propname);
        }

        private GoRulerCursor hMouseCursor = new GoRulerCursor();
        private GoRulerCursor vMouseCursor = new GoRulerCursor();
        /// <summary>
        /// Gets or sets the cursor that shows the mouse position on the <see cref="HorizontalRuler"/>.
        /// </summary>
        public GoRulerCursor HorizontalRulerMouseCursor
        {
            get { return hMouseCursor; }
            set
            {
                // Assigning the same cursor does nothing and raises no event.
                if (hMouseCursor != value)
                {
                    ReplaceCursor("HorizontalRulerMouseCursor", ref hMouseCursor, value, this.HorizontalRuler);
                }
            }
        }
        /// <summary>
        /// Gets or sets the cursor that shows the mouse position on the <see cref="VerticalRuler"/>.
        /// </summary>
        public GoRulerCursor VerticalRulerMouseCursor
        {
            get { return vMouseCursor; }
            set
            {
                if (vMouseCursor != value)
                {
                    ReplaceCursor("VerticalRulerMouseCursor", ref vMouseCursor, value, this.VerticalRuler);
                }
            }
        }

        private GoRulerCursor hObjectCursor1 = new GoRulerCursor();
        private GoRulerCursor hObjectCursor2 = new GoRulerCursor();
        private GoRulerCursor hObjectCursor3 = new GoRulerCursor();
        private GoRulerCursor vObjectCursor1 = new GoRulerCursor();
        private GoRulerCursor vObjectCursor2 = new GoRulerCursor();
        private GoRulerCursor vObjectCursor3 = new GoRulerCursor();
        /// <summary>
        /// Gets or sets the cursor for where the left horizontal edge of the view's GetRectForSelection appears on the <see cref="HorizontalRuler"/>.
        /// </summary>
        public GoRulerCursor LeftObjectCursor
        {
            get { return hObjectCursor1; }
            set
            {
                if (hObjectCursor1 != value)
                {
                    ReplaceCursor("LeftObjectCursor", ref hObjectCursor1, value, this.HorizontalRuler);
                }
            }
        }

        /// <summary>
        /// Gets or sets the cursor for where the center horizontal value appears on the <see cref="HorizontalRuler"/>.
        /// </summary>
        /// <remarks>
        /// This value is the average of <see cref="LeftObjectCursor"/> and <see cref="RightObjectCursor"/>.
        /// </remarks>
        public GoRulerCursor HorizontalCenterObjectCursor
        {
            get { return hObjectCursor2; }
            set
            {
                if (hObjectCursor2 != value)
                {
                    ReplaceCursor("HorizontalCenterObjectCursor", ref hObjectCursor2, value, this.HorizontalRuler);
                }
            }
        }

        /// <summary>
        /// Gets or sets the cursor for where the right horizontal edge of the view's GetRectForSelection appears on the <see cref="HorizontalRuler"/>.
        /// </summary>
        public GoRulerCursor RightObjectCursor
        {
            get { return hObjectCursor3; }
            set
            {
                if (hObjectCursor3 != value)
                {
                    ReplaceCursor("RightObjectCursor", ref hObjectCursor3, value, this.HorizontalRuler);
                }
            }
        }

        /// <summary>
        /// Gets or sets the cursor for where the top vertical edge of the view's GetRectForSelection appears on the <see cref="VerticalRuler"/>.
        /// </summary>
        public GoRulerCursor TopObjectCursor
        {
            get { return vObjectCursor1; }
            set
            {
                if (vObjectCursor1 != value)
                {
                    ReplaceCursor("TopObjectCursor", ref vObjectCursor1, value, this.VerticalRuler);
                }
            }
        }

        /// <summary>
        /// Gets or sets the cursor for where the center vertical value appears on the <see cref="VerticalRuler"/>.
        /// </summary>
        /// <remarks>
        /// This value is the average of <see cref="TopObjectCursor"/> and <see cref="BottomObjectCursor"/>.
        /// </remarks>
        public GoRulerCursor VerticalCenterObjectCursor
        {
            get { return vObjectCursor2; }
            set
            {
                if (vObjectCursor2 != value)
                {
                    ReplaceCursor("VerticalCenterObjectCursor", ref vObjectCursor2, value, this.VerticalRuler);
                }
            }
        }

        /// <summary>
        /// Gets or sets the cursor for where the bottom vertical edge of the view's GetRectForSelection appears on the <see cref="VerticalRuler"/>.
        /// </summary>
        public GoRulerCursor BottomObjectCursor
        {
            get { return vObjectCursor3; }
            set
            {
                if (vObjectCursor3 != value)
                {
                    ReplaceCursor("BottomObjectCursor", ref vObjectCursor3, value, this.VerticalRuler);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add cursors for <see cref="VerticalRulerMouseCursor"/> and <see cref="HorizontalRulerMouseCursor"/>.
        /// </summary>
        public virtual void AddMouseCursors()
        {
            // Both rulers must be present. This runs on every mouse enter.
            this.HorizontalRuler.AddCursor(this.HorizontalRulerMouseCursor);
            this.VerticalRuler.AddCursor(this.VerticalRulerMouseCursor);
        }
        /// <summary>
        /// Remove cursors for <see cref="VerticalRulerMouseCursor"/> and <see cref="HorizontalRulerMouseCursor"/>.
        /// </summary>
        public virtual void RemoveMouseCursors()
        {
            this.HorizontalRuler.RemoveCursor(this.HorizontalRulerMouseCursor);
            this.VerticalRuler.RemoveCursor(this.VerticalRulerMouseCursor);
        }
        /// <summary>
        /// Update the rulers to the given point.
        /// </summary>
        /// <param name="p"></param>
        public virtual void UpdateMouseCursors(PointF p)
        {
            // Both values are set first and the rulers updated after, so the two markers move
            // together.
            this.HorizontalRulerMouseCursor.Value = p.X;
            this.VerticalRulerMouseCursor.Value = p.Y;
            this.UpdateRulers();
        }

        /// <summary>
        /// Add the cursors <see cref="LeftObjectCursor"/>, <see cref="HorizontalCenterObjectCursor"/>, <see cref="RightObjectCursor"/>, <see cref="TopObjectCursor"/>, <see cref="VerticalCenterObjectCursor"/>, and <see cref="BottomObjectCursor"/>.
        /// </summary>
        public virtual void AddObjectCursors()
        {
            // Each ruler gets three markers: both edges and the midpoint of the rectangle given to
            // UpdateObjectCursors. Both rulers must be present.
            this.HorizontalRuler.AddCursor(this.LeftObjectCursor);
            this.HorizontalRuler.AddCursor(this.HorizontalCenterObjectCursor);
            this.HorizontalRuler.AddCursor(this.RightObjectCursor);
            this.VerticalRuler.AddCursor(this.TopObjectCursor);
            this.VerticalRuler.AddCursor(this.VerticalCenterObjectCursor);
            this.VerticalRuler.AddCursor(this.BottomObjectCursor);
        }
        /// <summary>
        /// Remove the cursors <see cref="LeftObjectCursor"/>, <see cref="HorizontalCenterObjectCursor"/>, <see cref="RightObjectCursor"/>, <see cref="TopObjectCursor"/>, <see cref="VerticalCenterObjectCursor"/>, and <see cref="BottomObjectCursor"/>.
        /// </summary>
        public virtual void RemoveObjectCursors()
        {
            this.HorizontalRuler.RemoveCursor(this.LeftObjectCursor);
            this.HorizontalRuler.RemoveCursor(this.HorizontalCenterObjectCursor);
            this.HorizontalRuler.RemoveCursor(this.RightObjectCursor);
            this.VerticalRuler.RemoveCursor(this.TopObjectCursor);
            this.VerticalRuler.RemoveCursor(this.VerticalCenterObjectCursor);
            this.VerticalRuler.RemoveCursor(this.BottomObjectCursor);
        }
        /// <summary>
        /// Update the cursors and rulers to the given RectangleF.
        /// </summary>
        /// <param name="r"></param>
        public virtual void UpdateObjectCursors(RectangleF r)
        {
            // Centers are the mean of the edges. For r at (10, 20) with size 100 x 40, the
            // horizontal markers are 10, 60 and 110, and the vertical ones are 20, 40 and 60.
            this.LeftObjectCursor.Value = r.Left;
            this.RightObjectCursor.Value = r.Right;
            this.HorizontalCenterObjectCursor.Value = (r.Left + r.Right) / 2;
            this.TopObjectCursor.Value = r.Top;
            this.BottomObjectCursor.Value = r.Bottom;
            this.VerticalCenterObjectCursor.Value = (r.Top + r.Bottom) / 2;
            this.UpdateRulers();
        }

        #endregion

        #region event methods

        // Needed so that the rulers are updated when scrolling or zooming.
        /// <summary>
        /// Updates the rulers and the sizes of the selection handles when <see cref="DocScale"/> changes,
        /// and updates the rulers' start values when <see cref="DocPosition"/> changes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The base handler runs first, so the view has applied the change before the rulers
            // follow it.
            base.OnPropertyChanged(e);
            String propname = e.PropertyName;
            if (propname == "DocScale")
            {
                HorizontalRuler.DocScale = DocScale;
                VerticalRuler.DocScale = DocScale;
                // Handle sizes are divided by DocScale so they keep the same size on screen. At
                // DocScale 2 a handle is 3 document units wide, still 6 pixels. DocScale must not
                // be zero.
                ResizeHandleWidth = 6 / DocScale;  // change default values for resize handles
                ResizeHandleHeight = 6 / DocScale;  // change default values for resize handles
                ResizeHandlePenWidth = 1 / DocScale;  // change default values for resize handles
                BoundingHandlePenWidth = 2 / DocScale;  // change default values for resize handles
                Selection.AddAllSelectionHandles(); // make sure all selection handles reflect the current document scale
            }
            else if (propname == "DocPosition")
            {
                // Keeps the ruler origin in step with scrolling, then redraws both rulers.
                HorizontalRuler.DocStartValue = DocPosition.X;
                VerticalRuler.DocStartValue = DocPosition.Y;
                UpdateRulers();
            }
        }

        // Needed so that mouse cursors are added to rulers when mouse enters view.
        /// <summary>
        /// Handles mouse enter events by calling <see cref="AddMouseCursors"/>.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // Mouse cursors stay on the rulers only while the pointer is over the view;
            // OnMouseLeave removes them again.
            base.OnMouseEnter(e);
            AddMouseCursors();
        }

        // Needed so mouse cursors are removed from ruler when mouse leaves the view.
        /// <summary>
        /// Handle mouse leave events by calling <see cref="RemoveMouseCursors"/>.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            RemoveMouseCursors();
        }

        #endregion
    }
    #endregion
}
