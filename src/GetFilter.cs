using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using System.IO;

namespace rEASYze
{
    /// <summary>
    /// Static holder for the slider values plus factory methods that build GDI+ colour matrices;
    /// the value properties are shared by every caller.
    /// </summary>
    class GetFilter
    {
        #region ImageAttribute Values
        public static float Brightness_Value
        {
            get;
            set;
        }
        public static float Contrast_Value
        {
            get;
            set;
        }
        public static float Saturation_Value
        {
            get;
            set;
        }
        public static float Red_Value
        {
            get;
            set;
        }
        public static float Green_Value
        {
            get;
            set;
        }
        public static float Blue_Value
        {
            get;
            set;
        }
        #endregion

        // Reset Values to Standard
        public static void Zurücksetzen()
        {
            // A value of 1 is the identity for the Brightness, Contrast, Saturation and Color
            // matrices, so after this call each of them leaves the image unchanged.
            Brightness_Value = 1;
            Contrast_Value = 1;
            Saturation_Value = 1;
            Red_Value = 1;
            Green_Value = 1;
            Blue_Value = 1;
        }

        #region Filters

        // No.1 Invert Colors
        public static ImageAttributes InvertFilter()
        {
            ImageAttributes imageAttributes = new ImageAttributes();

            // GDI+ multiplies a row vector (R, G, B, A, 1) by this matrix. Each row is an input
            // channel, each column an output channel, and the last row is a constant offset.
            // Channels run from 0 to 1 and results are clamped to that range.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
           {
               new float[]{-1f,  0f,  0f,  0f,  0f},
               new float[]{ 0f, -1f,  0f,  0f,  0f},
               new float[]{ 0f,  0f, -1f,  0f,  0f},
               new float[]{ 0f,  0f,  0f,  1f,  0f},
               new float[]{ 1f,  1f,  1f,  0f,  1f},
           });

            imageAttributes.SetColorMatrix(colorMatrix,
                    ColorMatrixFlag.Default,
                    ColorAdjustType.Bitmap);

            return imageAttributes;
        }

        // No.2 Black White
        public static ImageAttributes BlackWhiteFilter()
        {
            ImageAttributes imageAttributes = new ImageAttributes();

            // Each output channel is R+G+B-1, clamped. A pixel whose channel sum is at most 1
            // becomes black, and one at 2 or more becomes white. Example: (0.6, 0.5, 0.4) sums to
            // 1.5, so it becomes 0.5 gray.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
           {
               new float[]{  1f,  1f,  1f,  0f,  0f},
               new float[]{  1f,  1f,  1f,  0f,  0f},
               new float[]{  1f,  1f,  1f,  0f,  0f},
               new float[]{  0f,  0f,  0f,  1f,  0f},
               new float[]{ -1f, -1f, -1f,  0f,  1f},
           });

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                ColorMatrixFlag.Default,
                ColorAdjustType.Bitmap);

            return imageAttributes;
        }

        // No.3 Sepia
        public static ImageAttributes SepiaFilter()
        {
            ImageAttributes imageAttributes = new ImageAttributes();

            // Every output channel mixes all three inputs, so the result is toned regardless of
            // the original hue. Bright pixels can exceed 1 in red and green and are clamped.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
           {
               new float[]{  0.393f,  0.349f,  0.272f,  0f,  0f},
               new float[]{  0.769f,  0.686f,  0.534f,  0f,  0f},
               new float[]{  0.189f,  0.168f,  0.131f,  0f,  0f},
               new float[]{  0f,  0f,  0f,  1f,  0f},
               new float[]{  0f,  0f,  0f,  0f,  1f},
           });

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                ColorMatrixFlag.Default,
                ColorAdjustType.Bitmap);

            return imageAttributes;
        }

        // No.4 Grayscale
        public static ImageAttributes GrayFilter()
        {
            ImageAttributes imageAttributes = new ImageAttributes();

            // The weights in each column sum to 1.0, so white stays white and all three outputs
            // are equal, which gives gray.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
           {
               new float[]{  0.3f,  0.3f,  0.3f,  0f,  0f},
               new float[]{  0.6f,  0.6f,  0.6f,  0f,  0f},
               new float[]{  0.1f,  0.1f,  0.1f,  0f,  0f},
               new float[]{  0f,  0f,  0f,  1f,  0f},
               new float[]{  0f,  0f,  0f,  0f,  1f},
           });

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                ColorMatrixFlag.Default,
                ColorAdjustType.Bitmap);

            return imageAttributes;
        }

        // No.5 Negativ
        public static ImageAttributes NegativeFilter()
        {
            ImageAttributes imageAttributes = new ImageAttributes();

            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
           {
               new float[]{ -1f,  0f,  0f,  0f,  0f},
               new float[]{  0f, -1f,  0f,  0f,  0f},
               new float[]{  0f,  0f, -1f,  0f,  0f},
               new float[]{  0f,  0f,  0f,  1f,  0f},
               new float[]{  1f,  1f,  1f,  1f,  1f},
           });

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                ColorMatrixFlag.Default,
                ColorAdjustType.Bitmap);

            return imageAttributes;
        }

        /// <summary>
        /// Make the images look like an Polaroid
        /// </summary>
        /// <returns></returns>
        public static ImageAttributes Polaroid()
        {
            ImageAttributes imageAttributes = new ImageAttributes();

            // Each column's weights sum to about 1.3, which raises saturation and brightness. The
            // last row shifts red down, green up and blue down by a few percent.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
           {
               new float[]{  1.438f, -0.062f, -0.062f, 0,0},
               new float[]{  -0.122f, 1.378f, -0.122f, 0,0},
               new float[]{  -0.016f, -0.016f, 1.483f, 0,0},
               new float[]{  0, 0, 0, 1f, 0 },
               new float[]{  -0.03f, 0.05f, -0.02f, 1, 1 },
           });

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                ColorMatrixFlag.Default,
                ColorAdjustType.Bitmap);

            return imageAttributes;
        }
        #endregion

        #region Setting

        /// <summary>
        /// Filter to setting the Brightness
        /// </summary>
        /// <returns></returns>
        public static ImageAttributes Brightness()
        {
             // get the value from brightness slider
            float brightness_value_temp = Brightness_Value;

            // Each channel is scaled by the slider value. At 1 nothing changes, at 0 the image is
            // black, and above 1 bright pixels clip to white.
            ImageAttributes imageAttributes = new ImageAttributes();

            // get the value from the brightness slider and set
            // the hole color spectrum to this value
            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
            {
                       new float[]{ brightness_value_temp,  0,  0,  0f,  0f},
                       new float[]{ 0, brightness_value_temp,  0,  0f,  0f},
                       new float[]{ 0,  0, brightness_value_temp,  0f,  0f},
                       new float[]{ 0,  0,  0,  1f,  0f},
                       new float[]{ 0,  0,  0,  0f,  1f},});

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                ColorMatrixFlag.Default,
                ColorAdjustType.Bitmap);

            return imageAttributes;
        }

        /// <summary>
        /// Filter to setting the Contrast
        /// </summary>
        /// <returns></returns>
        public static ImageAttributes Contrast()
        {
            // get the values from the contrast slider
            float contrast_value_temp = Contrast_Value;
            // The offset keeps mid-gray fixed: out = c*x + (1-c)/2. Example with c = 2: 0.5 stays
            // 0.5, 0.75 becomes 1.0 and 0.25 becomes 0.0.
            float contrast_ad_temp = ((1.0f - contrast_value_temp) / 2.0f);

            ImageAttributes imageAttributes = new ImageAttributes();

            // contrast matrix
            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
            {
                       new float[]{ contrast_value_temp,  0,  0,  0f,  0f},
                       new float[]{ 0, contrast_value_temp,  0,  0f,  0f},
                       new float[]{ 0,  0, contrast_value_temp,  0f,  0f},
                       new float[]{ 0,  0,  0,  1f,  0f},
                       new float[]{ contrast_ad_temp,  contrast_ad_temp,  contrast_ad_temp,  0,  1f},});

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                ColorMatrixFlag.Default,
                ColorAdjustType.Bitmap);

            return imageAttributes;
        }

        /// <summary>
        /// Filter to setting the Saturation
        /// (the many 'Decimals' needed for the accurate Graycolors)
        /// </summary>
        /// <returns></returns>
        public static ImageAttributes Saturation()
        {
            float saturation_value_temp = Saturation_Value;

            // Each luminance weight scales the source channel of its own row, so the three weights
            // sum to 1.0.
            float saB = 0.3086f; // red luminance weight
            float saG = 0.6094f; // green luminance weight
            float saW = 0.0820f; // blue luminance weight

            #region math calculations
            // At s = 1 these terms are zero and the matrix is the identity. At s = 0 every output
            // equals 0.3086R + 0.6094G + 0.082B, which is gray. Values above 1 push colours away
            // from gray.
            float saturation_calc_black = ((1.0f - saturation_value_temp) * saB);
            float saturation_calc_Gray = ((1.0f - saturation_value_temp) * saG);
            float saturation_calc_White = ((1.0f - saturation_value_temp) * saW);
            #endregion

            //Depending on the current value and the position of the slider the values will change
            ImageAttributes imageAttributes = new ImageAttributes();

            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
            { // Calculations in the matrix to get the right saturation effect
                new float[]{ saturation_calc_black + saturation_value_temp, saturation_calc_black, saturation_calc_black, 0, 0},
                new float[]{ saturation_calc_Gray, saturation_calc_Gray + saturation_value_temp, saturation_calc_Gray, 0, 0},
                new float[]{ saturation_calc_White, saturation_calc_White, saturation_calc_White + saturation_value_temp, 0, 0},
                new float[]{ 0, 0, 0, 1f, 0 }, 
                new float[]{ 0, 0, 0, 0, 1f } });

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                    ColorMatrixFlag.Default,
                    ColorAdjustType.Bitmap);

            return imageAttributes;
        }

        /// <summary>
        /// Filter to setting the Color
        /// </summary>
        /// <returns></returns>
        public static ImageAttributes Color()
        {
            // three steps to separate red , green and blue from the whole spectrum
            float red_ad_temp = ((1.0f - Red_Value) / 2.0f);
            // Same mid-gray-preserving offset as Contrast, applied per channel. Example: Red_Value
            // = 1.5 gives offset -0.25, so red 0.5 stays 0.5 and red 0.7 becomes 0.8.
            float green_ad_temp = ((1.0f - Green_Value) / 2.0f);
            float blue_ad_temp = ((1.0f - Blue_Value) / 2.0f);

            ImageAttributes imageAttributes = new ImageAttributes();

            ColorMatrix colorMatrix = new ColorMatrix(new float[][] 
                    { new float[]{ Red_Value, 0, 0, 0, 0},
                        new float[]{ 0, Green_Value, 0, 0, 0},
                        new float[]{ 0, 0, Blue_Value, 0, 0},
	                    new float[]{ 0, 0, 0, 1f, 0 },
                        new float[]{ red_ad_temp, green_ad_temp, blue_ad_temp, 0, 1f } });

            // Assign colorMatrix to imageAttrinutes
            imageAttributes.SetColorMatrix(colorMatrix,
                    ColorMatrixFlag.Default,
                    ColorAdjustType.Bitmap);

            return imageAttributes;
        }
        #endregion

        #region Bitmap to BitmapImage

        /// <summary>
        /// This takes ownership of imageAttributes and disposes it before returning, so callers
        /// must build a new one for each call.
        /// </summary>
        public static BitmapImage GetFilterImage(ImageAttributes imageAttributes, int width, int height, BitmapImage origImage)
        {
            // Encoder to create a Drawing Object
            MemoryStream memoryStream_png = new MemoryStream();
            // The WPF image is re-encoded as PNG so GDI+ can open it as a System.Drawing.Bitmap.
            PngBitmapEncoder encoder_png = new PngBitmapEncoder();
            encoder_png.Frames.Add(BitmapFrame.Create(origImage));
            encoder_png.Save(memoryStream_png);
            memoryStream_png.Position = 0;

            // create bitmap from the memoryStream; it stays open as long as the bitmap lives
            Bitmap drawingImage = new Bitmap(memoryStream_png);

            // Create a graphics instance from the Bitmap and set the aliasGraphics to hold Graphics from the Bitmap
            Graphics aliasGraphics = Graphics.FromImage(drawingImage);
            // The bitmap is drawn onto itself through the attributes, so the colour matrix is
            // applied in place over the full pixel area.
            aliasGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

            // atash the filter on the picture 
            aliasGraphics.DrawImage(
                           drawingImage, //Bitmap to draw
                           new Rectangle(0, 0, origImage.PixelWidth, origImage.PixelHeight), // Rectangle structure
                           0, // x-coordinate of the source
                           0, // y-coordinate of the source
                           origImage.PixelWidth, // Width of the source rectangle
                           origImage.PixelHeight, // Height of the source rectangle
                           GraphicsUnit.Pixel, // Source units
                           imageAttributes); // imageAttributes that apply to the bitmap

            // save the bitmap into a stream
            MemoryStream memoryStream_out = new MemoryStream();
            drawingImage.Save(memoryStream_out, ImageFormat.Png);
            memoryStream_out.Position = 0;
            drawingImage.Dispose();
            drawingImage = null;
            memoryStream_png.Close();
            
            // make a new BitmapImage
            BitmapImage bitmapImage = new BitmapImage();

            // use the BitmapImage
            bitmapImage.BeginInit();
            // OnLoad reads the whole stream during EndInit. Without it, closing memoryStream_out
            // below would leave the BitmapImage with no data to decode.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.StreamSource = memoryStream_out;
            bitmapImage.EndInit();

            // close the aliasGraphics instance and the memoryStream_out
            memoryStream_out.Close();
            aliasGraphics.Dispose();

            origImage = null;

            imageAttributes.Dispose();

            // give back the altered image
            return bitmapImage;
        }
        #endregion
    }
}
