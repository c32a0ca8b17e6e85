/*
 * Draws an ellipse with a thin gray outline, filled with HintergrundFarbe and centred in a box
 * Button_Width wide and Button_Height high. Moving the mouse over the control sets the radii to
 * half the width and height, and leaving shrinks them by scale, so the ellipse grows under the
 * cursor. HintergrundBild is applied as the opacity mask of Background_Image; ImageCount is only
 * stored.
 */
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace rEASYze
{
    /// <summary>
    /// Interaktionslogik für RoundButton.xaml
    /// </summary>
    public partial class RoundButton : UserControl
    {
        // Point - central
        Point centerPoint;
        double radiusX;
        double radiusY;
        /// <summary>
        /// Shrink factor, set to 0.85 in the constructor and used both when a size is set and on
        /// mouse leave.
        /// </summary>
        double scale;

        public Brush HintergrundFarbe { get; set; }

        public int ImageCount
        {
            get { return this._imageCount; }
            set { this._imageCount = value; }
        }
        private int _imageCount;

        public Brush HintergrundBild
        {
            get { return _hintergrundBild; }
            set
            {
                this._hintergrundBild = value;

                // Setting the brush immediately changes Background_Image's opacity mask.
                this.Background_Image.OpacityMask = this._hintergrundBild;
            }
        }
        private Brush _hintergrundBild;

        public int Button_Width
        {
            get { return this._buttonWidth; }
            set
            {
                this._buttonWidth = value;

                // Half the width uses integer division before scaling; for example, width 101
                // gives 50 × 0.85 = 42.5.
                this.radiusX = (this._buttonWidth / 2) * scale;
                // The centre depends on both sizes, so it is right only once both Button_Width and
                // Button_Height have been set; each setter recomputes it.
                this.centerPoint = new Point(Button_Width / 2, Button_Height / 2);
            }
        }
        private int _buttonWidth;

        public int Button_Height
        {
            get { return this._buttonHeight; }
            set
            {
                this._buttonHeight = value;

                this.radiusY = (this._buttonHeight / 2) * scale;
                this.centerPoint = new Point(Button_Width / 2, Button_Height / 2);
            }
        }
        private int _buttonHeight;

        public RoundButton()
        {
            InitializeComponent();
            scale = 0.85;

            this.HintergrundFarbe = Brushes.White;
            this.ImageCount = 50;

            // Mouse Events

            this.MouseMove += RoundButton_MouseMove;
            this.MouseLeave += RoundButton_MouseLeave;
        }

        private void RoundButton_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving shrinks the radii from their current value. For example, 50 becomes 42.5,
            // which matches the resting size the setters give.
            this.radiusX *= scale;
            this.radiusY *= scale;

            this.InvalidateVisual();
        }
        

        private void RoundButton_MouseMove(object sender, MouseEventArgs e)
        {
            // Full half-size radii while the pointer is over the control; InvalidateVisual makes
            // WPF call OnRender again.
            radiusX = Button_Width/2;
            radiusY = Button_Height/2;
            this.InvalidateVisual();
        }

        // Draw

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Only the ellipse is drawn, with a 0.5-wide gray pen for the outline.
            drawingContext.DrawEllipse(
                    this.HintergrundFarbe,
                    new Pen(Brushes.Gray, 0.5),
                    centerPoint,
                    radiusX,
                    radiusY
            );
        }       
    }
}
