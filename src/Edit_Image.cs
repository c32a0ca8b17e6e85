/*
 * Loads one image file and runs it through a fixed chain of edits (crop, rotate, flip, filter,
 * colour adjustment), all driven by the static Einstellungen settings. The intermediate bitmap
 * lives in the shared Edit_Bitmap field, and each edit step replaces it in turn.
 * Update_Live_Preview_Image renders a small WPF preview, Generate_Final_Preview renders a version
 * capped at Big_Preview_Size, and Generate_Final_Image leaves the requested-size result in
 * Save_Bitmap_Image. Each path first sets New_Size_Width/Height and then decodes a bitmap at that
 * size. DPI_UP_Scale_X/Y carry the factor lost to the import cap, so the reported size reflects
 * the request rather than the decoded pixels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Text;
using Microsoft.Win32;

namespace rEASYze
{
    /// <summary>
    /// Holds the state of one image across edit passes; the public edit steps dereference
    /// Edit_Bitmap, so one of the Create_* methods must have filled it before they are called
    /// directly.
    /// </summary>
    public class Edit_Image
    {
        public string Image_Path { get; set; }

        /// <summary>
        /// Frozen WPF image built by Get_Final_Preview_Image; Freigeben and Clear set it to null.
        /// </summary>
        public BitmapImage Preview_Image { get; set; }
        /// <summary>
        /// After Edit_Final_Image this is the same object as Edit_Bitmap, not a copy.
        /// </summary>
        public Bitmap Save_Bitmap_Image { get; set; }
        public ImageBrush Thumb_Image { get; private set; }

        private Bitmap Edit_Bitmap { get; set; }
        /// <summary>
        /// PNG bytes of the first preview-sized decode, taken before any edit; later live previews
        /// start from these bytes, so every edit is applied to an unedited copy rather than
        /// stacking on the last result.
        /// </summary>
        private byte[] Orig_Preview_Bitmap { get; set; }

        public System.Windows.Size Image_Original_Size { get; set; }
        public System.Windows.Size New_Changed_Size { get; set; }
        /// <summary>
        /// Size after crop and rotation, multiplied back by the import-cap factors.
        /// </summary>
        public System.Drawing.Size Aktive_Size { get; private set; }
        
        public int New_Size_Width { get; private set; }
        public int New_Size_Height { get; private set; }

        public string Aktive_Name { get; set; }

        /// <summary>
        /// Ratio of requested to decoded pixel size, set in Create_Edit_Image; stays 1 unless
        /// Max_Import_Size shrank the decode. Example: source 8000x4000 with a cap of 4000 gives
        /// Scale 0.5, a request of 6000x3000 decodes at 3000x1500, and both factors become 2.0.
        /// </summary>
        private double DPI_UP_Scale_X = 1;
        private double DPI_UP_Scale_Y = 1;

        /// <summary>
        /// The header size is always read; the thumbnail and the preview decode are only made while
        /// Einstellungen.Add_New_Images holds fewer than Max_Preview_Count entries. Otherwise
        /// Thumb_Image stays null and the preview is built on the first Update_Live_Preview_Image
        /// call, because Orig_Preview_Bitmap is still null.
        /// </summary>
        public Edit_Image(string path)
        {
            Image_Path = path;

            Image_Original_Size = Get_Original_Size(Image_Path);

            if (Einstellungen.Add_New_Images.Count < Einstellungen.Max_Preview_Count)
            {  
                Create_Mini_Preview();
                Create_Preview_Size_Image();
            }
        }

        /// <summary>
        /// Reads the whole file into memory and returns the bitmap produced by WebP.Decode; the
        /// WebP object is disposed once decoding returns.
        /// </summary>
        private Bitmap Get_Webp_Bitmap(string file)
        {
            var webPData = System.IO.File.ReadAllBytes(file);
            
            using (var webp = new WebP()) return webp.Decode(webPData);
            
        }

        /// <summary>
        /// Unlike Clear, this keeps Orig_Preview_Bitmap, so a later live preview does not have to
        /// read the file again.
        /// </summary>
        public void Freigeben()
        {
            // Disposed, so the native memory of large images is freed at once.
            if (Edit_Bitmap != null) Edit_Bitmap.Dispose();
            if (Save_Bitmap_Image != null) Save_Bitmap_Image.Dispose();
            Edit_Bitmap = null;
            Save_Bitmap_Image = null;
            Preview_Image = null;
        }

        /// <summary>
        /// Also drops the cached preview bytes, so the next Update_Live_Preview_Image decodes the
        /// file from scratch.
        /// </summary>
        public void Clear()
        {
            if (Save_Bitmap_Image != null) Save_Bitmap_Image.Dispose();
            if (Edit_Bitmap != null) Edit_Bitmap.Dispose();
            Save_Bitmap_Image = null;
            Preview_Image = null;
            Edit_Bitmap = null;
            Orig_Preview_Bitmap = null;
        }

        /// <summary>
        /// Setting both decode dimensions makes WPF scale the thumbnail to exactly 30x30, ignoring
        /// aspect ratio; freezing the image and the brush lets them be used from other threads.
        /// </summary>
        public void Create_Mini_Preview()
        {
            BitmapImage btImage = new BitmapImage();
           
            btImage.BeginInit();
            btImage.UriSource = new Uri(Image_Path, UriKind.RelativeOrAbsolute);
            btImage.DecodePixelWidth = 30;
            btImage.DecodePixelHeight = 30;
            btImage.EndInit();

            btImage.Freeze();

            Thumb_Image = new ImageBrush(btImage);
            Thumb_Image.Freeze();

            btImage = null;
        }
        
        /// <summary>
        /// Both settings zero means scale by ScaleLevel percent: 4000x3000 at 50 gives 2000x1500.
        /// With Proportion on, width wins and height is derived and rounded up: width 1000 of
        /// 4000x3000 gives factor 0.25 and height 750, and height 600 alone gives width 800. With
        /// Proportion off the values are used as given, including a zero in one dimension.
        /// </summary>
        public void Set_Final_Image_Size()
        {
            // A zero size is taken to mean "not read yet", so the file header is read again.
            if (Image_Original_Size == new System.Windows.Size(0, 0)) Image_Original_Size = Get_Original_Size(Image_Path);

            New_Size_Width = Einstellungen.New_Image_Size_Width;
            New_Size_Height = Einstellungen.New_Image_Size_Height;

            if (New_Size_Width == 0 && New_Size_Height == 0)
            {
                New_Size_Width = (int)(Image_Original_Size.Width * (Einstellungen.ScaleLevel / 100d));
                New_Size_Height = (int)(Image_Original_Size.Height * (Einstellungen.ScaleLevel / 100d));
            }
            else
            {
                if (Einstellungen.Proportion == true)
                {
                    if (New_Size_Width != 0 || New_Size_Height != 0)
                    {
                        if (New_Size_Width != 0)
                        {
                            double Skale_unit = (double)New_Size_Width / (double)Image_Original_Size.Width;
                            New_Size_Height = (int)Math.Ceiling(Image_Original_Size.Height * Skale_unit);
                        }
                        else if (New_Size_Height != 0)
                        {
                            double Skale_unit = (double)New_Size_Height / (double)Image_Original_Size.Height;
                            New_Size_Width = (int)Math.Ceiling(Image_Original_Size.Width * Skale_unit);
                        }
                    }
                }
            }

            New_Changed_Size = new System.Windows.Size(New_Size_Width, New_Size_Height);
        }

        

        /// <summary>
        /// Fits the longer side to Aktive_Preview_Size: 4000x3000 at 800 gives ratio 0.2 and
        /// 800x600. When both sides are already smaller, Preview_Size becomes the longer side, so
        /// the ratio is 1 and the image keeps its own size.
        /// </summary>
        public void Set_Live_Preview_Image_Size()
        {
            if (Image_Original_Size == new System.Windows.Size(0, 0)) Image_Original_Size = Get_Original_Size(Image_Path);

            int W = (int)Image_Original_Size.Width;
            int H = (int)Image_Original_Size.Height;
            int Preview_Size = Einstellungen.Aktive_Preview_Size;

            if (W < Preview_Size && H < Preview_Size) Preview_Size = Math.Max(W, H);

            double ratio = W > H  ? (double)Preview_Size / (double)W : (double)Preview_Size / (double)H;
        
            New_Size_Width = (int)(W * ratio);
            New_Size_Height = (int)(H * ratio);
        }

        /// <summary>
        /// The auto modes overwrite the shared Einstellungen.Rotation, so the chosen value outlives
        /// this image. They decide from New_Size_Width/Height, the requested size before cropping.
        /// If both auto modes are on, AutoHochFormat runs second and its choice wins.
        /// </summary>
        public void Rotate_image()
        {
            if (Einstellungen.Rotation == System.Drawing.RotateFlipType.RotateNoneFlipNone && !Einstellungen.AutoQuerFormat && !Einstellungen.AutoHochFormat) return;

            if (Einstellungen.AutoQuerFormat)
            {
                // Portrait becomes landscape by turning 90 degrees.
                if (New_Size_Width < New_Size_Height) Einstellungen.Rotation = System.Drawing.RotateFlipType.Rotate90FlipNone; 
                else Einstellungen.Rotation = System.Drawing.RotateFlipType.RotateNoneFlipNone; 
            }

            if (Einstellungen.AutoHochFormat)
            {
                if (New_Size_Width < New_Size_Height) Einstellungen.Rotation = System.Drawing.RotateFlipType.RotateNoneFlipNone;
                else Einstellungen.Rotation = System.Drawing.RotateFlipType.Rotate270FlipNone; 
            }

            
            Edit_Bitmap.RotateFlip(Einstellungen.Rotation);
            
        }

        /// <summary>
        /// The four crop settings are percentages of the current width and height. Example: width
        /// 1000 with Left 10 and Right 20 gives X 100 and width 1000-(100+200)=700. If the left and
        /// right (or top and bottom) percentages add up to 100 or more, the size is zero or
        /// negative and the Bitmap constructor throws.
        /// </summary>
        public void Cropp_Image()
        {


            if (Einstellungen.Cropped_Links == 0 && Einstellungen.Cropped_Rechts == 0
                && Einstellungen.Cropped_Oben == 0 && Einstellungen.Cropped_Unten == 0) return;

            int Left = Einstellungen.Cropped_Links;
            int Right = Einstellungen.Cropped_Rechts;
            int Top = Einstellungen.Cropped_Oben;
            int Bottom = Einstellungen.Cropped_Unten;

            int BitWidth = Edit_Bitmap.Width;
            int BitHeight = Edit_Bitmap.Height;

            double Copy_X = (BitWidth / 100f * Left);
            double Copy_Y = (BitHeight / 100f * Top);

            double Copy_Width = BitWidth - (Copy_X + BitWidth / 100f * Right);
            double Copy_Height = BitHeight - (Copy_Y + BitHeight / 100f * Bottom);

            // Draws the source rectangle into a new bitmap of its size, then disposes the old
            // Edit_Bitmap and replaces it.
            Bitmap Crop_Image = new Bitmap((int)Copy_Width, (int)Copy_Height);

            using (Graphics g = Graphics.FromImage(Crop_Image))
            {
                g.DrawImage(Edit_Bitmap, new System.Drawing.Rectangle(0, 0, (int)Copy_Width, (int)Copy_Height),
                            new System.Drawing.Rectangle((int)Copy_X, (int)Copy_Y, (int)Copy_Width, (int)Copy_Height), System.Drawing.GraphicsUnit.Pixel);

                g.Dispose();
            }

            Edit_Bitmap.Dispose();
            Edit_Bitmap = Crop_Image;
        }

        /// <summary>
        /// Draws the bitmap once through the ImageAttributes from GetFilter into a same-size
        /// bitmap, which then replaces Edit_Bitmap.
        /// </summary>
        public void Set_Filter()
        {
            if (Einstellungen.Filter == Einstellungen.Filters.NoFilter) return;

            ImageAttributes Filter = new ImageAttributes();

            int Width;
            int Hight;
            Bitmap Some_Image;

            switch (Einstellungen.Filter)
            {
                case Einstellungen.Filters.BlackWhite: 
                    Filter = GetFilter.BlackWhiteFilter();
                    break;
                case Einstellungen.Filters.Gray:
                    Filter = GetFilter.GrayFilter();
                    break;
                case Einstellungen.Filters.Sepia:
                    Filter = GetFilter.SepiaFilter();
                    break;
                case Einstellungen.Filters.Invert:
                    Filter = GetFilter.InvertFilter();
                    break;
                case Einstellungen.Filters.Negative:
                    Filter = GetFilter.NegativeFilter();
                    break;
                case Einstellungen.Filters.Polaroid:
                    Filter = GetFilter.Polaroid();
                    break;
                case Einstellungen.Filters.NoFilter:
                    Filter = null;
                    break;
            }

            

            Width = Edit_Bitmap.Width;
            Hight = Edit_Bitmap.Height;

            Some_Image = new Bitmap(Width, Hight);

            using (Graphics g = Graphics.FromImage(Some_Image))
            {
                g.DrawImage(Edit_Bitmap, new System.Drawing.Rectangle(0, 0, Width, Hight),
                        0, 0, Width, Hight, GraphicsUnit.Pixel, Filter);

                g.Dispose();
            }
            Edit_Bitmap.Dispose();
            Edit_Bitmap = Some_Image;
        }

        /// <summary>
        /// The first DrawImage copies the pixels plainly. Each adjustment whose value differs from
        /// 1 then redraws Some_Image onto itself through its own attributes, so the effects stack
        /// in the order brightness, contrast, saturation, RGB. Each previous ImageAttributes is
        /// disposed before it is replaced. With all values at 1 the result is just a copy.
        /// </summary>
        public void Set_Color_Settins()
        {
            if (Einstellungen.Show_Color_Settings == false) return;

            ImageAttributes Filter = new ImageAttributes();

            int Width = Edit_Bitmap.Width;
            int Hight = Edit_Bitmap.Height;
            Bitmap Some_Image = new Bitmap(Width, Hight);

            using (Graphics g = Graphics.FromImage(Some_Image))
            {
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

                g.DrawImage(Edit_Bitmap, new System.Drawing.Rectangle(0, 0, Width, Hight),
                    0, 0, Width, Hight, GraphicsUnit.Pixel);

                if (GetFilter.Brightness_Value != 1)
                {
                    Filter.Dispose();
                    Filter = GetFilter.Brightness();
                    g.DrawImage(Some_Image, new System.Drawing.Rectangle(0, 0, Width, Hight),
                        0, 0, Width, Hight, GraphicsUnit.Pixel, Filter);
                }

                if (GetFilter.Contrast_Value != 1)
                {
                    Filter.Dispose();
                    Filter = GetFilter.Contrast();
                    g.DrawImage(Some_Image, new System.Drawing.Rectangle(0, 0, Width, Hight),
                        0, 0, Width, Hight, GraphicsUnit.Pixel, Filter);
                }

                if (GetFilter.Saturation_Value != 1)
                {
                    Filter.Dispose();
                    Filter = GetFilter.Saturation();
                    g.DrawImage(Some_Image, new System.Drawing.Rectangle(0, 0, Width, Hight),
                        0, 0, Width, Hight, GraphicsUnit.Pixel, Filter);
                }

                if (GetFilter.Red_Value != 1 || GetFilter.Green_Value != 1 || GetFilter.Blue_Value != 1)
                {
                    Filter.Dispose();
                    Filter = GetFilter.Color();
                    g.DrawImage(Some_Image, new System.Drawing.Rectangle(0, 0, Width, Hight),
                        0, 0, Width, Hight, GraphicsUnit.Pixel, Filter);
                }

                g.Dispose();
            }

            Edit_Bitmap.Dispose();
            Edit_Bitmap = Some_Image;
            Filter.Dispose();
            Filter = null;
        }

        /// <summary>
        /// Rotate180FlipX is equivalent to a vertical flip; with both flags on, the two calls
        /// together give a 180-degree turn.
        /// </summary>
        public void Flip_image()
        {


            if (Einstellungen.Flip_X == true) Edit_Bitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);

            if (Einstellungen.Flip_Y == true) Edit_Bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
        }

        private System.Windows.Size Get_Original_Size(string path)
        {
            System.Drawing.Image img;
            // The file is closed also when it is no readable image.
            using (FileStream file = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // validateImageData false lets GDI+ skip full validation of the pixel data, since
                // only the dimensions are needed here.
                img = System.Drawing.Image.FromStream(file, true, false);
            }

            System.Windows.Size My_Size = new System.Windows.Size(img.Width, img.Height);

            img.Dispose();
            img = null;

            return My_Size;
        }

        public string Get_Image_Name()
        {
            return Path.GetFileNameWithoutExtension(Image_Path);  
        }

        /// <summary>
        /// Example: "photo.jpg" gives "JPG". A path with no extension makes GetExtension return "",
        /// and Remove(0, 1) then throws.
        /// </summary>
        public string Get_Image_Extansion()
        {
            return Path.GetExtension(Image_Path).ToUpper().Remove(0, 1);
        }

        /// <summary>
        /// Only the first call stores the PNG cache; later calls find Orig_Preview_Bitmap set. PNG
        /// is lossless, so the cache holds exactly the decoded pixels.
        /// </summary>
        private void Create_Preview_Size_Image()
        {
            Set_Live_Preview_Image_Size();
            Create_Edit_Image();
            if (Orig_Preview_Bitmap == null && Edit_Bitmap != null)
            {
                MemoryStream ms = new MemoryStream();
                Edit_Bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                Orig_Preview_Bitmap = ms.ToArray();
                ms.Close();
            }
        }

        private void Create_Final_Size_Image()
        {
            Set_Final_Image_Size();
            Create_Edit_Image();
        }

        /// <summary>
        /// Shrinks the final size so the longer side fits Big_Preview_Size: 3000x2000 with 1000
        /// gives ratio 1/3 and 1000x666.
        /// </summary>
        private void Create_Final_Preview_Window_Image()
        {
            Set_Final_Image_Size();
            if (New_Size_Width > Einstellungen.Big_Preview_Size || New_Size_Height > Einstellungen.Big_Preview_Size)
            {
                double ratio = New_Size_Width > New_Size_Height ? (double)Einstellungen.Big_Preview_Size / (double)New_Size_Width : (double)Einstellungen.Big_Preview_Size / (double)New_Size_Height;

                New_Size_Width = (int)(New_Size_Width * ratio);
                New_Size_Height = (int)(New_Size_Height * ratio);
            }
            
            Create_Edit_Image();
        }

        /// <summary>
        /// The import cap is computed from the source's own pixel size but applied to the requested
        /// size, so a large request from a huge source decodes smaller and the DPI factors record
        /// the difference.
        /// </summary>
        private void Create_Edit_Image()
        {
            FileStream file = new FileStream(Image_Path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            
            // The file stays open until Bitmap_IN is released, as GDI+ may read it again.
            Bitmap Bitmap_IN = new Bitmap(file);

            double Scale = 1;

            int maxsize = Einstellungen.Max_Import_Size;
            if (Bitmap_IN.Width > maxsize || Bitmap_IN.Height > maxsize)
            {
                Scale = Bitmap_IN.Width > Bitmap_IN.Height ? (double)maxsize / (double)Bitmap_IN.Width : (double)maxsize / (double)Bitmap_IN.Height;
            }

            // Example: a request of 6000x3000 at Scale 0.5 decodes at 3000x1500.
            int New_MAX_Prew_Widht = (int)(New_Size_Width * Scale);
            int New_MAX_Prew_Height = (int)(New_Size_Height * Scale);

            DPI_UP_Scale_X = New_Size_Width / (double)(New_MAX_Prew_Widht);
            DPI_UP_Scale_Y = New_Size_Height / (double)(New_MAX_Prew_Height);

            Edit_Bitmap = new Bitmap(Bitmap_IN, New_MAX_Prew_Widht, New_MAX_Prew_Height);

            Bitmap_IN.Dispose();
            Bitmap_IN = null;
            file.Close();
        }

        /// <summary>
        /// The first call builds the preview from the file; later calls decode the cached PNG and
        /// skip file access.
        /// </summary>
        public void Update_Live_Preview_Image()
        {
            if (Orig_Preview_Bitmap == null) { Create_Preview_Size_Image(); }
            else
            {
                // Auto orientation decides from the requested size, not from the last render's.
                Set_Final_Image_Size();
                MemoryStream ms = new MemoryStream(Orig_Preview_Bitmap);
                Edit_Bitmap = new System.Drawing.Bitmap(ms);
                ms.Close();
            }

            Edit_Preview_Image();
        }

        /// <summary>
        /// Renders at final proportions but capped for the preview window; the result is left in
        /// Save_Bitmap_Image, not in Preview_Image.
        /// </summary>
        public void Generate_Final_Preview()
        {
            Create_Final_Preview_Window_Image();
            Edit_Final_Image();
        }

        /// <summary>
        /// Renders at the full requested size; Save_Bitmap_Image then holds the result.
        /// </summary>
        public void Generate_Final_Image()
        {
            Create_Final_Size_Image();
            Edit_Final_Image();
        }


        /// <summary>
        /// Cropping runs before rotation, so Left/Right/Top/Bottom refer to the sides of the
        /// unrotated image. The bitmap is disposed at the end, because only the WPF copy in
        /// Preview_Image is kept.
        /// </summary>
        private void Edit_Preview_Image()
        {
            Cropp_Image();
            Rotate_image();
            Flip_image();
            Set_Filter();
            Set_Color_Settins();

            // Example: a 1500x750 bitmap with factors 2.0 reports 3000x1500.
            New_Size_Width = (int)(Edit_Bitmap.Width * DPI_UP_Scale_X);
            New_Size_Height = (int)(Edit_Bitmap.Height * DPI_UP_Scale_Y);

            Aktive_Size = new System.Drawing.Size(New_Size_Width, New_Size_Height);
            Get_Final_Preview_Image();
            Edit_Bitmap.Dispose();
            Edit_Bitmap = null;
        }

        /// <summary>
        /// Same edit chain as the preview, but the bitmap is kept alive and shared with
        /// Save_Bitmap_Image, so Freigeben or Clear must release it.
        /// </summary>
        private void Edit_Final_Image()
        {
            Cropp_Image();
            Rotate_image();
            Flip_image();
            Set_Filter();
            Set_Color_Settins();

            New_Size_Width = (int)(Edit_Bitmap.Width * DPI_UP_Scale_X);
            New_Size_Height = (int)(Edit_Bitmap.Height * DPI_UP_Scale_Y);

            Aktive_Size = new System.Drawing.Size(New_Size_Width, New_Size_Height);

            Save_Bitmap_Image = Edit_Bitmap;

        }

        /// <summary>
        /// Converts Edit_Bitmap into a frozen WPF BitmapImage through a PNG round trip. OnLoad
        /// caching decodes all pixels inside EndInit, which is why the stream can be closed
        /// afterwards.
        /// </summary>
        public void Get_Final_Preview_Image()
        {
            MemoryStream ms = new MemoryStream();
            Edit_Bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            // The decoder reads from the stream's position, which Save left at the end.
            ms.Position = 0;

            Preview_Image = new BitmapImage();
            Preview_Image.BeginInit();
            Preview_Image.CacheOption = BitmapCacheOption.OnLoad;
            Preview_Image.StreamSource = ms;
            
            // Decoding at New_Size stretches the preview to the size scaled back up by the DPI
            // factors, so a capped decode still displays at the requested dimensions.
            Preview_Image.DecodePixelWidth = New_Size_Width;
            Preview_Image.DecodePixelHeight = New_Size_Height;

            Preview_Image.EndInit();
            Preview_Image.Freeze();

            ms.Close();
        } 
    }
}
