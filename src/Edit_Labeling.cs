/*
 * Both entry points call Draw_Labeling, which paints each enabled label slot into a new
 * transparent bitmap of the requested size. Update_Labeling turns that bitmap into a frozen WPF
 * image at the preview's pixel size and disposes the GDI+ bitmap. Generate_Final_Labeling instead
 * keeps the bitmap, at the active image's new size, in Save_Bitmap_Labeling; it stays there until
 * Freigeben or the next call disposes it. Each label is one block, an optional logo above optional
 * text. The block is placed at a corner or in the centre, or repeated as a grid around the centre.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Media.Imaging;

namespace rEASYze
{
    /// <summary>
    /// Zeichnet die fünf Beschriftungen (Text und Logo) als durchsichtiges Bild, über die
    /// Live-Vorschau und in die gespeicherten Bilder. Alle Größen folgen der Bildbreite, so dass
    /// Vorschau und Datei gleich aussehen.
    /// </summary>
    public static class Edit_Labeling
    {
        #region "Variables"

        /// <summary>
        /// This is null while there is no active preview. Otherwise it is frozen, so it can be read
        /// from any thread.
        /// </summary>
        public static System.Windows.Media.ImageSource Preview_Labeling_Image { get; private set; }

        /// <summary>
        /// This class owns the bitmap; only Freigeben disposes it and sets it back to null.
        /// </summary>
        public static Bitmap Save_Bitmap_Labeling { get; private set; }

        #endregion

        #region "Vorschau und Endbild"

        /// <summary>
        /// Beschriftung in der Pixelgröße der Live-Vorschau; null ohne aktives Vorschaubild.
        /// </summary>
        public static void Update_Labeling()
        {
            if (Einstellungen.AktivePreviewImage == null || Einstellungen.AktivePreviewImage.Preview_Image == null)
            {
                Preview_Labeling_Image = null;
                return;
            }

            BitmapImage preview = Einstellungen.AktivePreviewImage.Preview_Image;
            using (Bitmap labeling = Draw_Labeling(preview.PixelWidth, preview.PixelHeight))
            {
                // Format32bppArgb lies in memory as B, G, R, A, which is Bgra32 in WPF.
                BitmapData data = labeling.LockBits(new Rectangle(0, 0, labeling.Width, labeling.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                // The bits stay locked until Create has read them through Scan0. The WPF format is
                // Bgra32 so that the byte order matches the locked ARGB layout.
                BitmapSource source = BitmapSource.Create(data.Width, data.Height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null, data.Scan0, data.Stride * data.Height, data.Stride);
                labeling.UnlockBits(data);
                // Freezing makes the image read-only, so WPF can use it on threads other than the
                // one that built it.
                source.Freeze();
                Preview_Labeling_Image = source;
            }
        }

        /// <summary>
        /// Beschriftung in der Endgröße des aktiven Bildes. Läuft auch im Export-Thread, daher nur
        /// GDI+ und eingefrorene Brushes und Bilder.
        /// </summary>
        public static void Generate_Final_Labeling()
        {
            // The previous final bitmap is disposed first. This call needs an active preview
            // image, because it reads New_Size_Width and New_Size_Height without a null check.
            Freigeben();
            Save_Bitmap_Labeling = Draw_Labeling(Einstellungen.AktivePreviewImage.New_Size_Width, Einstellungen.AktivePreviewImage.New_Size_Height);
        }

        public static void Freigeben()
        {
            if (Save_Bitmap_Labeling != null)
            {
                Save_Bitmap_Labeling.Dispose();
                Save_Bitmap_Labeling = null;
            }
        }

        #endregion

        #region "Zeichnen"

        /// <summary>
        /// The slots are drawn in the order top left, top right, bottom left, bottom right, centre,
        /// so later slots cover earlier ones where they overlap. All five slots must be set,
        /// because none is checked for null.
        /// </summary>
        private static Bitmap Draw_Labeling(int width, int height)
        {
            // A new ARGB bitmap is fully transparent.
            Bitmap labeling = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(labeling))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

                foreach (BeschriftungsBild beschriftung in new BeschriftungsBild[] { Einstellungen.Links_Oben, Einstellungen.Rechts_Oben, Einstellungen.Links_Unten, Einstellungen.Rechts_Unten, Einstellungen.Mitte })
                {
                    if (beschriftung.ShowBeschriftung)
                    {
                        Draw_Beschriftung(g, beschriftung, width, height);
                    }
                }
            }
            return labeling;
        }

        /// <summary>
        /// Logo über dem Text, als ein Block an der Position der Beschriftung.
        /// </summary>
        private static void Draw_Beschriftung(Graphics g, BeschriftungsBild beschriftung, int width, int height)
        {
            // The placeholder is filled with the current date in the current culture's short
            // format, each time the label is drawn.
            string text = beschriftung.Text.Replace("[Date]", DateTime.Now.ToShortDateString());
            // The text width is a share of the image width. For example, width 1600 and TextScale
            // 25 give a 400 px target.
            float textWidth = width / 100f * beschriftung.TextScale;

            // A zero or negative logo size becomes Empty, which later means no logo bitmap and no
            // logo height in the block.
            System.Drawing.Size logoSize = (beschriftung.BildSource != null) ? beschriftung.GetImageSize(width) : System.Drawing.Size.Empty;
            if (logoSize.Width <= 0 || logoSize.Height <= 0)
            {
                logoSize = System.Drawing.Size.Empty;
            }

            // A font is made only for non-blank text with a target width of at least 1 px.
            // Otherwise the text contributes no size and is not drawn.
            using (StringFormat format = StringFormat.GenericTypographic)
            using (Bitmap logo = logoSize.IsEmpty ? null : Get_Logo_Bitmap((BitmapSource)beschriftung.BildSource))
            using (Font font = (text.Trim() != string.Empty && textWidth >= 1) ? Get_Font(g, beschriftung, text, textWidth, format) : null)
            using (ImageAttributes logoAttributes = new ImageAttributes())
            using (SolidBrush textBrush = new SolidBrush(Get_Color(beschriftung.Farbe, 1)))
            using (SolidBrush bgBrush = new SolidBrush(Get_Color(beschriftung.Farbe_BG_Text, beschriftung.Opacity_BG_text)))
            {
                SizeF textSize = (font != null) ? g.MeasureString(text, font, PointF.Empty, format) : SizeF.Empty;

                // The logo is stacked above the text. For example, a 200x100 logo and 300x40 text
                // give a 300x140 block.
                float blockWidth = Math.Max(logoSize.Width, textSize.Width);
                float blockHeight = logoSize.Height + textSize.Height;
                // With neither logo nor text there is nothing to place, so the slot is skipped.
                if (blockWidth <= 0 || blockHeight <= 0)
                {
                    return;
                }

                // A new ColorMatrix is the identity, so only the alpha channel of the logo is
                // scaled by OpacityBild.
                logoAttributes.SetColorMatrix(new ColorMatrix() { Matrix33 = (float)beschriftung.OpacityBild });

                // Corners are inset by Abstand_Prozent of the width; inside the block the parts
                // line up with the side of their corner.
                float abstand = width / 100f * beschriftung.Abstand_Prozent;
                // The default, used for Mitte, centres the block. Alignment 0.5 centres the logo
                // and text inside it.
                float x = (width - blockWidth) / 2;
                float y = (height - blockHeight) / 2;
                float ausrichtung = 0.5f;
                switch (beschriftung.Text_Position)
                {
                    case BeschriftungsBild.Position.LinksOben:
                        x = abstand; y = abstand; ausrichtung = 0;
                        break;
                    case BeschriftungsBild.Position.RechtsOben:
                        // For example, width 1600, inset 32 and block width 300 give x = 1268, so
                        // the block ends 32 px from the right edge.
                        x = width - abstand - blockWidth; y = abstand; ausrichtung = 1;
                        break;
                    case BeschriftungsBild.Position.LinksUnten:
                        x = abstand; y = height - abstand - blockHeight; ausrichtung = 0;
                        break;
                    case BeschriftungsBild.Position.RechtsUnten:
                        x = width - abstand - blockWidth; y = height - abstand - blockHeight; ausrichtung = 1;
                        break;
                }

                List<PointF> orte = new List<PointF>();
                // The grid is used only for the centre slot when its grid option is on; every
                // other case draws one block.
                if (beschriftung.Text_Position == BeschriftungsBild.Position.Mitte && beschriftung.Show_BeschriftungsGRID)
                {
                    // Rows and columns one block apart, with one block in the centre.
                    float stepX = blockWidth * 2;
                    float stepY = blockHeight * 2;
                    // The modulo and the shift by one step start the tiling at or before 0, so one
                    // column and one row pass through the centred block. For example, width 1000
                    // and block 100 give x 450 and step 200; 450 % 200 is 50, which shifts to
                    // -150, so the columns are -150, 50, 250, 450 and so on.
                    float startX = x % stepX;
                    float startY = y % stepY;
                    if (startX > 0) startX -= stepX;
                    if (startY > 0) startY -= stepY;
                    // Tiling stops at the image edge; blocks that run past it are cut off by the
                    // bitmap bounds.
                    for (float rowY = startY; rowY < height; rowY += stepY)
                    {
                        for (float colX = startX; colX < width; colX += stepX)
                        {
                            orte.Add(new PointF(colX, rowY));
                        }
                    }
                }
                else
                {
                    orte.Add(new PointF(x, y));
                }

                foreach (PointF ort in orte)
                {
                    if (logo != null)
                    {
                        // The alignment moves the narrower part inside the block. For example,
                        // block 300 and logo 200 give an offset of 0, 50 or 100 for left, centre
                        // and right.
                        float logoX = ort.X + (blockWidth - logoSize.Width) * ausrichtung;
                        g.DrawImage(logo, new Rectangle((int)logoX, (int)ort.Y, logoSize.Width, logoSize.Height), 0, 0, logo.Width, logo.Height, GraphicsUnit.Pixel, logoAttributes);
                    }
                    if (font != null)
                    {
                        float textX = ort.X + (blockWidth - textSize.Width) * ausrichtung;
                        // The text sits directly under the logo's height, or at the block top when
                        // there is no logo.
                        float textY = ort.Y + logoSize.Height;
                        // The background covers exactly the measured text box, with the background
                        // colour's alpha scaled by Opacity_BG_text.
                        g.FillRectangle(bgBrush, textX, textY, textSize.Width, textSize.Height);
                        g.DrawString(text, font, textBrush, textX, textY, format);
                    }
                }
            }
        }

        /// <summary>
        /// Schrift, deren Text TextScale Prozent der Bildbreite breit ist.
        /// </summary>
        private static Font Get_Font(Graphics g, BeschriftungsBild beschriftung, string text, float textWidth, StringFormat format)
        {
            // Der erste Stil, den die Schrift hat (manche gibt es nur kursiv); eine nicht
            // installierte Schrift ersetzt GDI+ wie bisher.
            string name = beschriftung.SchriftArt.FontFamily.ToString();
            // This finds the installed family with the same name. If none is found, the style
            // stays Regular.
            FontFamily familie = Array.Find(FontFamily.Families, f => f.Name == name);
            // This takes the first available style in the order regular, bold, italic, bold
            // italic. If none matches, Array.Find returns the default value, which is Regular.
            FontStyle stil = (familie == null) ? FontStyle.Regular : Array.Find(new[] { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic }, familie.IsStyleAvailable);
            // Text width grows linearly with font size, so one measurement at 100 px is enough to
            // scale. For example, text 500 px wide at 100 px with a 400 px target gives an 80 px
            // font.
            using (Font probe = new Font(name, 100f, stil, GraphicsUnit.Pixel))
            {
                float probeWidth = g.MeasureString(text, probe, PointF.Empty, format).Width;
                return new Font(probe.FontFamily, 100f * textWidth / probeWidth, stil, GraphicsUnit.Pixel);
            }
        }

        private static Color Get_Color(System.Windows.Media.Brush brush, double opacity)
        {
            // The brush must be a SolidColorBrush, because the cast throws for any other brush.
            System.Windows.Media.Color farbe = ((System.Windows.Media.SolidColorBrush)brush).Color;
            // The opacity scales the brush's own alpha. For example, alpha 255 with opacity 0.5
            // gives 127.
            return Color.FromArgb((int)(farbe.A * opacity), farbe.R, farbe.G, farbe.B);
        }

        private static Bitmap Get_Logo_Bitmap(BitmapSource source)
        {
            // The logo is converted to Bgra32 so its bytes match the Format32bppArgb memory
            // layout. Int32Rect.Empty in CopyPixels copies the whole image.
            FormatConvertedBitmap bgra = new FormatConvertedBitmap(source, System.Windows.Media.PixelFormats.Bgra32, null, 0);
            Bitmap logo = new Bitmap(bgra.PixelWidth, bgra.PixelHeight, PixelFormat.Format32bppArgb);
            BitmapData data = logo.LockBits(new Rectangle(0, 0, logo.Width, logo.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            bgra.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Stride * data.Height, data.Stride);
            logo.UnlockBits(data);
            return logo;
        }

        #endregion
    }
}
