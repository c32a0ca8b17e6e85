/*
 * Lets the user drag the edges and corners of an inner grid, Resize_Grid, to change its margin
 * inside this control. A mouse-down on one of eight grips sets a matching direction flag. Each
 * later call to Update_MouseMove made while the left button is held turns the cursor position into
 * new Left, Top, Right and Bottom margins and pushes them to Resize_Grid through UpdatePosition.
 * The flags stay set until Zurücksetzen clears them, so a drag ends only when that method is
 * called. Get_Margin and the getters and setters let other code read or restore the same four
 * margins.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace rEASYze
{
    /// <summary>
    /// Interaction logic for MoveSizeControl.xaml
    /// </summary>
    public partial class MoveSizeControl : UserControl
    {
        /// <summary>
        /// Margins of Resize_Grid in device-independent pixels, measured inward from each side of
        /// this control; 0 means the grid touches that side.
        /// </summary>
        private Int32 Left = 0;
        private Int32 Right = 0;
        private Int32 Top = 0;
        private Int32 Bottom = 0;

        /// <summary>
        /// Edge drag flags, each set by its GR_*_MouseDown handler and cleared only by
        /// Zurücksetzen. More than one can be set at a time, and every set flag is then applied in
        /// turn on the same mouse move.
        /// </summary>
        private bool Move_LEFT;
        private bool Move_RIGHT;
        private bool Move_TOP;
        private bool Move_BOTTOM;

        /// <summary>
        /// Corner drag flags; each changes two margins at once, using the same limits as the two
        /// edges it combines.
        /// </summary>
        private bool Move_LEFT_TOP;
        private bool Move_RIGHT_TOP;
        private bool Move_LEFT_BOTTOM;
        private bool Move_RIGHT_BOTTOM;

        /// <summary>
        /// Last cursor position in this control's coordinates, cut to whole pixels before being
        /// stored.
        /// </summary>
        private Double Cursor_X;
        private Double Cursor_Y;

        /// <summary>
        /// True while Update_MouseMove sees the left button held; false once a move arrives without
        /// it, or after Zurücksetzen.
        /// </summary>
        public bool is_Move { get; set; }

        public MoveSizeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ends any drag by clearing all eight direction flags and is_Move; the margins keep their
        /// values.
        /// </summary>
        public void Zurücksetzen()
        {
            this.Move_LEFT = false;
            this.Move_RIGHT = false;
            this.Move_TOP = false;
            this.Move_BOTTOM = false;

            this.Move_LEFT_TOP = false;
            this.Move_RIGHT_TOP = false;
            this.Move_LEFT_BOTTOM = false;
            this.Move_RIGHT_BOTTOM = false;

            this.is_Move = false;
        }

        /// <summary>
        /// Returns the current margins in WPF Thickness order: left, top, right, bottom.
        /// </summary>
        public System.Windows.Thickness Get_Margin()
        {
            return new System.Windows.Thickness(this.Left, this.Top, this.Right, this.Bottom);
        }

        /// <summary>
        /// Handles mouse moves over the control. The margins change only while the left button is
        /// down and at least one direction flag is set.
        /// </summary>
        public void Update_MouseMove(Object sender, System.Windows.Input.MouseEventArgs e)
        {
                   
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.is_Move = true;

                // Mouse position relative to the move control
                Cursor_X = (int)e.GetPosition(this).X;
                Cursor_Y = (int)e.GetPosition(this).Y;

                // Snap distance: a margin of D pixels or less is set to 0, so the grid locks onto
                // the control's edge; for example, Left 4 becomes 0.
                int D = 5;

                // resize left >>>
                if (this.Move_LEFT == true)
                {
                    // The left margin follows the cursor only while the cursor stays left of the
                    // right margin's edge by at least 100 pixels, which keeps the grid about 100
                    // pixels wide at minimum. For example, width 800 and Right 50 let Left follow
                    // up to X 649; outside that range Left keeps its last value.
                    if(Cursor_X < (int)this.RenderSize.Width - (100 + this.Right))
                    {
                        if(Cursor_X > 0)
                        {
                            this.Left = (int)e.GetPosition(this).X;
                        }
                    }

                    if(this.Left <= D)
                    {
                        this.Left = 0;
                    }

                    this.UpdatePosition();
                }
                // resize left <<<

                // resize right >>>
                if (this.Move_RIGHT == true)
                {
                    // Right is the distance from the cursor to the control's right side. It is
                    // taken only while the cursor is more than 100 pixels right of the left margin
                    // and still inside the control; for example, width 800 and cursor X 700 give
                    // Right 100.
                    if (Cursor_X > 100 + this.Left)
                    {
                        if(Cursor_X < (int)this.RenderSize.Width)
                        {
                            this.Right = (int)this.ActualWidth - (int)e.GetPosition(this).X;
                        }
                    }

                    if(this.Right <= D)
                    {
                        this.Right = 0;
                    }

                    this.UpdatePosition();
                }
                // resize right <<<

                // resize top >>>
                if (this.Move_TOP == true)
                {
                    // Same rule as the left edge, on the vertical axis: Top follows the cursor
                    // only while the cursor stays at least 100 pixels above the bottom margin's
                    // edge and below the control's top.
                    if (Cursor_Y < (int)this.RenderSize.Height - (100 + this.Bottom))
                    {
                        if (Cursor_Y > 0)
                        {
                            this.Top = (int)e.GetPosition(this).Y;
                        }
                    }

                    if(this.Top <= D)
                    {
                        this.Top = 0;
                    }

                    this.UpdatePosition();
                }
                // resize top <<<

                // resize bottom >>>
                if (this.Move_BOTTOM == true)
                {
                    if (Cursor_Y > 100 + this.Top)
                    {
                        if(Cursor_Y < (int)this.RenderSize.Height)
                        {
                            // Bottom is the distance from the cursor to the lower side, taken only
                            // while the cursor is more than 100 pixels below the top margin. For
                            // example, height 600 and cursor Y 450 give Bottom 150.
                            this.Bottom = (int)this.ActualHeight - (int)e.GetPosition(this).Y;
                        }
                    }

                    if(this.Bottom <= D)
                    {
                        this.Bottom = 0;
                    }

                    this.UpdatePosition();
                }
                // resize bottom <<<

                // resize left_top >>>
                if(this.Move_LEFT_TOP == true)
                {
                    // Corner drags apply the two edge rules independently, so a cursor that leaves
                    // the range on one axis still updates the other. Here the snap to 0 runs only
                    // when a new value has just been taken.
                    if(Cursor_X < (int)this.RenderSize.Width - (100 + this.Right))
                    {
                        if(Cursor_X > 0)
                        {
                            this.Left = (int)e.GetPosition(this).X;

                            if(this.Left <= D)
                            {
                                this.Left = 0;
                            }
                        }
                    }

                    // hier top

                    if(Cursor_Y < (int)this.RenderSize.Height - (100 + this.Bottom))
                    {
                        if(Cursor_Y > 0)
                        {
                            this.Top = (int)e.GetPosition(this).Y;

                            if(this.Top <= D)
                            {
                                this.Top = 0;
                            }
                        }
                    }

                    this.UpdatePosition();
                }
                // resize left_top <<<

                // resize right_top >>>
                if(this.Move_RIGHT_TOP == true)
                {
                    // Right-top corner: Right is measured from RenderSize.Width, and Top follows
                    // the same rule as in the left-top corner.
                    if(Cursor_X > 100 + this.Left)
                    {
                        if(Cursor_X < (int)this.RenderSize.Width)
                        {
                            this.Right = (int)this.RenderSize.Width - (int)e.GetPosition(this).X;

                            if(this.Right <= D)
                            {
                                this.Right = 0;
                            }
                        }
                    }

                    // Top

                    if(Cursor_Y < (int)this.RenderSize.Height - (100 + this.Bottom))
                    {
                        if(Cursor_Y > 0)
                        {
                            this.Top = (int)e.GetPosition(this).Y;

                            if(this.Top <= D)
                            {
                                this.Top = 0;
                            }
                        }
                    }

                    this.UpdatePosition();
                }
                // resize right_top <<<

                // resize right_bottom >>>
                if(this.Move_RIGHT_BOTTOM == true)
                {
                    // Bottom-right corner combines the right-edge and bottom-edge rules; with size
                    // 800×600 and the cursor at (700, 450), Right becomes 100 and Bottom becomes
                    // 150.
                    if(Cursor_X > 100 + this.Left)
                    {
                        if(Cursor_X < this.RenderSize.Width)
                        {
                            this.Right = (int)this.RenderSize.Width - (int)e.GetPosition(this).X;
                            if(this.Right <= D)
                            {
                                this.Right = 0;
                            }
                        }
                    }

                    // bottom

                    if(Cursor_Y > 100 + this.Top)
                    {
                        if(Cursor_Y < this.RenderSize.Height)
                        {
                            this.Bottom = (int)this.RenderSize.Height - (int)e.GetPosition(this).Y;
                            if(this.Bottom <= D)
                            {
                                this.Bottom = 0;
                            }
                        }
                    }

                    this.UpdatePosition();
                }
                // resize right_bottom <<<

                // resize left_bottom >>>
                if(this.Move_LEFT_BOTTOM == true)
                {
                    // Bottom-left corner combines the left-edge and bottom-edge rules.
                    if(Cursor_X < this.RenderSize.Width - (100 + this.Right))
                    {
                        if(Cursor_X > 0)
                        {
                            this.Left = (int)e.GetPosition(this).X;
                            if(this.Left <= D)
                            {
                                this.Left = 0;
                            }
                        }
                    }

                    // bottom

                    if(Cursor_Y > 100 + this.Top)
                    {
                        if(Cursor_Y < this.RenderSize.Height)
                        {
                            this.Bottom = (int)this.RenderSize.Height - (int)e.GetPosition(this).Y;
                            if(this.Bottom <= D)
                            {
                                this.Bottom = 0;
                            }
                        }
                    }

                    this.UpdatePosition();
                }
                // resize left_bottom <<<
            }
            else
            {
                // A move with the left button up marks the drag as over, but the direction flags
                // stay set until Zurücksetzen is called.
                this.is_Move = false;
            }
        }

        // Update the Margin for Resize_Grid

        private void UpdatePosition()
        {
            // Applies all four stored margins at once. Every path that changes a margin calls
            // this, so the grid always shows the stored values.
            this.Resize_Grid.Margin = new System.Windows.Thickness(this.Left, this.Top, this.Right, this.Bottom);
        }

        /// <summary>
        /// Each of the eight grip handlers only sets its own flag; the resizing itself happens in
        /// Update_MouseMove.
        /// </summary>
        private void GR_LEFT_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Move_LEFT = true;
        }

        private void GR_RIGHT_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Move_RIGHT = true;
        }

        private void GR_TOP_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Move_TOP = true;
        }

        private void GR_BOTTOM_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Move_BOTTOM = true;
        }

        private void GR_LEFT_TOP_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Move_LEFT_TOP = true;
        }

        private void GR_RIGHT_TOP_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Move_RIGHT_TOP = true;
        }

        private void GR_RIGHT_BOTTOM_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Move_RIGHT_BOTTOM = true;
        }

        private void GR_LEFT_BOTTOM_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Move_LEFT_BOTTOM = true;
        }

        // Get

        public Int32 Get_Left() { return this.Left; }
        public Int32 Get_Right() { return this.Right; }
        public Int32 Get_Top() { return this.Top; }
        public Int32 Get_Bottom() { return this.Bottom; }

        /// <summary>
        /// Setters apply the value as given and redraw. Unlike dragging, they do not enforce the
        /// 100-pixel gap or snap small values to 0.
        /// </summary>
        public void Set_Left(Int32 left) { this.Left = left; this.UpdatePosition(); }
        public void Set_Right(Int32 right) { this.Right = right; this.UpdatePosition(); }
        public void Set_Top(Int32 top) { this.Top = top; this.UpdatePosition(); }
        public void Set_Bottom(Int32 bottom) { this.Bottom = bottom; this.UpdatePosition(); }
    }
}
