using System;
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

namespace rEASYze.Tests
{
    /// <summary>
    /// Draws a known pixel through GetFilter the way Edit_Image does and checks the colour that
    /// the matrices give. GDI+ works in 8 bits, so each channel may be off by a little.
    /// </summary>
    public class GetFilterTests
    {
        private static readonly Color Pixel = Color.FromArgb(255, 200, 100, 50);

        private static Bitmap Known_Bitmap()
        {
            Bitmap bitmap = new Bitmap(2, 2);
            for (int x = 0; x < 2; x++)
            {
                for (int y = 0; y < 2; y++)
                {
                    bitmap.SetPixel(x, y, Pixel);
                }
            }
            return bitmap;
        }

        private static void Assert_Pixel(int r, int g, int b, Color actual)
        {
            Assert.True(Math.Abs(r - actual.R) <= 2 && Math.Abs(g - actual.G) <= 2 && Math.Abs(b - actual.B) <= 2 && actual.A >= 253,
                $"expected ({r}, {g}, {b}), got ({actual.R}, {actual.G}, {actual.B}, alpha {actual.A})");
        }

        /// <summary>
        /// As Edit_Image.Set_Filter: the bitmap is drawn onto a new one through the filter.
        /// </summary>
        private static Color Set_Filter(ImageAttributes filter)
        {
            using (Bitmap edit = Known_Bitmap())
            using (Bitmap some = new Bitmap(edit.Width, edit.Height))
            {
                using (Graphics g = Graphics.FromImage(some))
                {
                    g.DrawImage(edit, new Rectangle(0, 0, edit.Width, edit.Height), 0, 0, edit.Width, edit.Height, GraphicsUnit.Pixel, filter);
                }
                return some.GetPixel(1, 1);
            }
        }

        /// <summary>
        /// As Edit_Image.Set_Color_Settins: each adjustment whose value is not 1 redraws the
        /// bitmap onto itself, in the order brightness, contrast, saturation, colour.
        /// </summary>
        private static Color Set_Color_Settins()
        {
            using (Bitmap edit = Known_Bitmap())
            using (Bitmap some = new Bitmap(edit.Width, edit.Height))
            {
                Rectangle rect = new Rectangle(0, 0, some.Width, some.Height);
                using (Graphics g = Graphics.FromImage(some))
                {
                    g.DrawImage(edit, rect, 0, 0, some.Width, some.Height, GraphicsUnit.Pixel);
                    if (GetFilter.Brightness_Value != 1)
                        g.DrawImage(some, rect, 0, 0, some.Width, some.Height, GraphicsUnit.Pixel, GetFilter.Brightness());
                    if (GetFilter.Contrast_Value != 1)
                        g.DrawImage(some, rect, 0, 0, some.Width, some.Height, GraphicsUnit.Pixel, GetFilter.Contrast());
                    if (GetFilter.Saturation_Value != 1)
                        g.DrawImage(some, rect, 0, 0, some.Width, some.Height, GraphicsUnit.Pixel, GetFilter.Saturation());
                    if (GetFilter.Red_Value != 1 || GetFilter.Green_Value != 1 || GetFilter.Blue_Value != 1)
                        g.DrawImage(some, rect, 0, 0, some.Width, some.Height, GraphicsUnit.Pixel, GetFilter.Color());
                }
                return some.GetPixel(1, 1);
            }
        }

        [Fact]
        public void Filters_Give_The_Colours_Of_Their_Matrices()
        {
            // 0.3 * 200 + 0.6 * 100 + 0.1 * 50 = 125 in every channel.
            Assert_Pixel(125, 125, 125, Set_Filter(GetFilter.GrayFilter()));
            // Red 78.6 + 76.9 + 9.45, green 69.8 + 68.6 + 8.4, blue 54.4 + 53.4 + 6.55.
            Assert_Pixel(165, 147, 114, Set_Filter(GetFilter.SepiaFilter()));
            // R + G + B - 1: 350 / 255 - 1 = 0.373, so 95 in every channel.
            Assert_Pixel(95, 95, 95, Set_Filter(GetFilter.BlackWhiteFilter()));
            // 1 - x in every channel.
            Assert_Pixel(55, 155, 205, Set_Filter(GetFilter.InvertFilter()));
            Assert_Pixel(55, 155, 205, Set_Filter(GetFilter.NegativeFilter()));
            // Red 287.6 - 12.2 - 0.8 - 7.65 clips; green -12.4 + 137.8 - 0.8 + 12.75; blue
            // -12.4 - 12.2 + 74.15 - 5.1.
            Assert_Pixel(255, 137, 44, Set_Filter(GetFilter.Polaroid()));
        }

        [Fact]
        public void Colour_Settings_Stack_In_Order()
        {
            // Settings_Control.Get_Value turns +20 %, -10 %, -50 %, +10 % and -20 % into these
            // factors.
            GetFilter.Zurücksetzen();
            GetFilter.Brightness_Value = 1.2f;
            GetFilter.Contrast_Value = 0.9f;
            GetFilter.Saturation_Value = 0.5f;
            GetFilter.Red_Value = 1.1f;
            GetFilter.Blue_Value = 0.8f;

            // Brightness: 240, 120, 60. Contrast 0.9x + 12.75: 229, 121, 67. Saturation 0.5 with
            // the weights 0.3086, 0.6094, 0.082: 189, 135, 108. Colour: red 1.1x - 12.75 = 195,
            // green kept, blue 0.8x + 25.5 = 112.
            Color result = Set_Color_Settins();
            GetFilter.Zurücksetzen();

            Assert_Pixel(195, 135, 112, result);
        }

        [Fact]
        public void Reset_Values_Leave_The_Picture_Unchanged()
        {
            GetFilter.Brightness_Value = 0.3f;
            GetFilter.Contrast_Value = 2f;
            GetFilter.Saturation_Value = 0f;
            GetFilter.Red_Value = 0f;
            GetFilter.Green_Value = 0f;
            GetFilter.Blue_Value = 0f;

            GetFilter.Zurücksetzen();

            foreach (ImageAttributes filter in new[] { GetFilter.Brightness(), GetFilter.Contrast(), GetFilter.Saturation(), GetFilter.Color() })
            {
                Assert_Pixel(Pixel.R, Pixel.G, Pixel.B, Set_Filter(filter));
            }
        }
    }
}
