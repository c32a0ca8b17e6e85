/*
 * A Grid that fades to half opacity while the mouse moves over it and returns to full opacity when
 * the mouse leaves. It also turns on high-quality bitmap scaling and pixel snapping for its
 * content.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace rEASYze
{
    class ButtonGrid : Grid
    {
        public ButtonGrid()
        {
            this.MouseMove += ButtonGrid_MouseMove;
            this.MouseLeave += ButtonGrid_MouseLeave;

            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            this.SnapsToDevicePixels = true;
            this.UseLayoutRounding = true;
        }

        void ButtonGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Opacity = 1.0;
        }

        /// <summary>
        /// This runs on every move rather than once on enter, so the fade is set again each time
        /// the pointer moves inside the grid.
        /// </summary>
        void ButtonGrid_MouseMove(object sender, MouseEventArgs e)
        {
            this.Opacity = 0.5;
        }
    }
}
