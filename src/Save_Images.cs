/*
 * Composes the final picture by drawing the edited image and then the labeling layer onto one
 * bitmap of the image's new width and height. The result goes to a preview window, a printed or
 * externally opened temporary PNG, the clipboard, or a file on disk. The WPF outputs go through
 * Generate_Final_Preview, which turns the composite into a frozen BitmapImage. Saving to disk goes
 * through Generate_Final_Image and Save_Final_Pictures, which keep the GDI+ bitmap.
 * Generate_Final_Preview and Save_Final_Pictures release the image and labeling resources, so the
 * user-facing actions call Update_Live_Preview_Image and Update_Labeling afterwards. State is
 * shared through static properties here and in Einstellungen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace rEASYze
{
    public static class Save_Images
    {
        /// <summary>
        /// Collects previews for the preview window; when it is null, Generate_Final_Preview still
        /// builds Save_Final_Preview_Image but stores it nowhere.
        /// </summary>
        public static List<BitmapImage> Final_Preview_Images_List { get; set; }

        /// <summary>
        /// Latest composite converted for WPF and frozen; the print, Windows preview and clipboard
        /// actions read it right after Generate_Final_Preview sets it.
        /// </summary>
        public static BitmapImage Save_Final_Preview_Image { get; set; }

        /// <summary>
        /// GDI+ composite of image and labeling, held only between composing and saving and then
        /// disposed and set to null, so Set_EXIF_Data must run right after Generate_Final_Image.
        /// </summary>
        public static Bitmap Save_Final_Image { get; set; }

        public static void Generate_Final_Preview(Edit_Image Aktive_Image)
        {
            // Recorded as the active image so the Freigeben call below releases the same object
            // the caller passed.
            Einstellungen.AktivePreviewImage = Aktive_Image;
            Aktive_Image.Generate_Final_Preview();
            Edit_Labeling.Generate_Final_Labeling();
            Bitmap label = Edit_Labeling.Save_Bitmap_Labeling;
            Bitmap image = Aktive_Image.Save_Bitmap_Image;
            // Both layers are drawn into a rectangle of the new size, so each is scaled to it; the
            // labeling is drawn second so it lies on top of the image.
            Save_Final_Image = new Bitmap(Aktive_Image.New_Size_Width, Aktive_Image.New_Size_Height);
            using (Graphics mygraphic = Graphics.FromImage(Save_Final_Image))
            {
                mygraphic.DrawImage(image, new Rectangle(0, 0, Aktive_Image.New_Size_Width, Aktive_Image.New_Size_Height));
                mygraphic.DrawImage(label, new Rectangle(0, 0, Aktive_Image.New_Size_Width, Aktive_Image.New_Size_Height));
                mygraphic.Dispose();
            }
            // Round-trips through an in-memory PNG to turn the GDI+ bitmap into a WPF BitmapImage.
            MemoryStream ms= new MemoryStream();
            Save_Final_Image.Save(ms, ImageFormat.Png);
            ms.Position = 0;

            BitmapImage b = new BitmapImage();
            b.BeginInit();
            // OnLoad reads all pixels during EndInit, which is why the stream can be closed right
            // after.
            b.CacheOption = BitmapCacheOption.OnLoad;
            b.StreamSource = ms;
            b.EndInit();
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it.
            b.Freeze();
            ms.Close();
            Save_Final_Preview_Image = b;

            if (Final_Preview_Images_List!=null)
                Final_Preview_Images_List.Add(Save_Final_Preview_Image);

            // Only the BitmapImage outlives this method; the GDI+ composite is freed here.
            Save_Final_Image.Dispose();
            Save_Final_Image = null;

            // After this release the caller must rebuild with Update_Live_Preview_Image and
            // Update_Labeling before the live view is used again.
            Einstellungen.AktivePreviewImage.Freigeben();
            Edit_Labeling.Freigeben();
        }

        /// <summary>
        /// Drops the preview list and the last preview; new previews are not collected until the
        /// list is created again, as Show_rEASYze_Single_Preview does.
        /// </summary>
        public static void Clear_Preview_Images()
        {
            if (Final_Preview_Images_List != null)
            {

                for (int i = 0; i < Final_Preview_Images_List.Count; i++)
                {
                    Final_Preview_Images_List[i] = null;
                }

                Final_Preview_Images_List.Clear();
                Final_Preview_Images_List = null;
                Save_Final_Preview_Image = null;
            }
        }

        public static void Show_rEASYze_Single_Preview()
        {
            // Any exception is ignored without a message, and the steps after the failing call,
            // including the live preview rebuild, are skipped.
            try
            {

           
            // A fresh list makes Generate_Final_Preview store the single preview this window
            // shows.
            Final_Preview_Images_List = new List<BitmapImage>();
            Generate_Final_Preview(Einstellungen.AktivePreviewImage);
            PreviewWindow W = new PreviewWindow(Final_Preview_Images_List);
            W.ShowDialog();
            Einstellungen.AktivePreviewImage.Update_Live_Preview_Image();
            Edit_Labeling.Update_Labeling();
            }
            catch (Exception)
            {
            }
        }

        public static RenderTargetBitmap Save_Final_Render_Bitmap;

        /// <summary>
        /// Leaves the composite in Save_Final_Image for the caller and frees nothing itself, unlike
        /// Generate_Final_Preview.
        /// </summary>
        public static void Generate_Final_Image(Edit_Image Aktive_Image)
        {
            Einstellungen.AktivePreviewImage = Aktive_Image;
            Aktive_Image.Generate_Final_Image();
            Edit_Labeling.Generate_Final_Labeling();

            Bitmap label = Edit_Labeling.Save_Bitmap_Labeling;
            Bitmap image = Aktive_Image.Save_Bitmap_Image;

            // A composite from an earlier call, as in Single_Save, is freed before the new one.
            if (Save_Final_Image != null) Save_Final_Image.Dispose();
            Save_Final_Image = new Bitmap(Aktive_Image.New_Size_Width, Aktive_Image.New_Size_Height);
            using (Graphics mygraphic = Graphics.FromImage(Save_Final_Image))
            {
                mygraphic.DrawImage(image, new Rectangle(0, 0, Aktive_Image.New_Size_Width, Aktive_Image.New_Size_Height));
                mygraphic.DrawImage(label, new Rectangle(0, 0, Aktive_Image.New_Size_Width, Aktive_Image.New_Size_Height));
                mygraphic.Dispose();
            }
        }

        public static void Show_Print_Final_Image()
        {
            try
            {
            Generate_Final_Preview(Einstellungen.AktivePreviewImage);

            // FileMode.Create overwrites the temporary file left by any earlier print or preview.
            using (FileStream fileStream = new FileStream(Einstellungen.Temp_Image, FileMode.Create))
            {
                PngBitmapEncoder encoder3 = new PngBitmapEncoder();
                encoder3.Frames.Add(BitmapFrame.Create(Save_Final_Preview_Image));
                encoder3.Save(fileStream);
            }

            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = Einstellungen.Temp_Image;
            // The Print verb has the shell print the file with the program registered for its
            // type.
            p.StartInfo.Verb = "Print";

            p.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Generate_Final_Preview released the live preview, so it is built again even
                // after an error.
                Einstellungen.AktivePreviewImage.Update_Live_Preview_Image();
                Edit_Labeling.Update_Labeling();
            }
        }

        public static void Show_Windows_Preview_Final_Image()
        {
            try
            {
            Generate_Final_Preview(Einstellungen.AktivePreviewImage);

            using (FileStream fileStream = new FileStream(Einstellungen.Temp_Image, FileMode.Create))
            {
                PngBitmapEncoder encoder2 = new PngBitmapEncoder();
                encoder2.Frames.Add(BitmapFrame.Create(Save_Final_Preview_Image));
                encoder2.Save(fileStream);
            }

            // Opens the temporary PNG in the program associated with its file type.
            System.Diagnostics.Process.Start(Einstellungen.Temp_Image);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                Einstellungen.AktivePreviewImage.Update_Live_Preview_Image();
                Edit_Labeling.Update_Labeling();
            }
        }

        public static void Copy_to_Clipboard()
        {
            try
            {
            Generate_Final_Preview(Einstellungen.AktivePreviewImage);
            // Copies the frozen WPF preview, since Generate_Final_Preview has already disposed the
            // GDI+ composite.
            Clipboard.SetImage(Save_Final_Preview_Image);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                Einstellungen.AktivePreviewImage.Update_Live_Preview_Image();
                Edit_Labeling.Update_Labeling();
            }
        }

        /// <summary>
        /// The live preview is rebuilt only when saving succeeds, because those calls sit inside
        /// the try block.
        /// </summary>
        public static void Single_Save(string path)
        {
            try
            {
            Generate_Final_Image(Einstellungen.AktivePreviewImage);

            Save_Final_Pictures(Einstellungen.AktivePreviewImage, path);

            Einstellungen.AktivePreviewImage.Update_Live_Preview_Image();
            Edit_Labeling.Update_Labeling();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Makes a new output folder under Pictures\rEASYze_images and stores it in
        /// Einstellungen.Save_Folder for batch saving.
        /// </summary>
        public static void Create_Random_Folder()
        {
            string Pfad = System.IO.Path.GetRandomFileName();
            // GetRandomFileName returns eight characters, a dot and three characters; removing the
            // last four keeps only the eight-character part.
            Pfad = Pfad.Remove(Pfad.Length - 4, 4);

            if (!System.IO.Directory.Exists(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "rEASYze_images")))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "rEASYze_images"));
            }
            // The date text follows the current culture; its slashes, which would make
            // sub-folders, become dashes.
            string SPfad = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "rEASYze_images", DateTime.Now.ToShortDateString().Replace('/', '-') + " - " + Pfad);

            System.IO.Directory.CreateDirectory(SPfad);
            Einstellungen.Save_Folder = SPfad;
        }

        /// <summary>
        /// Copies selected metadata items from the file at path into Save_Final_Image, which must
        /// already hold the composite; any error is ignored, and the image is then saved without
        /// them.
        /// </summary>
        public static void Set_EXIF_Data(string path)
        {
            try
            {
                // Disposed at the end, so the source file is not held open.
                using (Bitmap Original_Image = new Bitmap(path))
                for (int i = 0; i < Original_Image.PropertyItems.Count(); i++)
                {

                    // Only items with one of the seven ids tested below are copied; every other
                    // item in the source is left out.
                    if (Original_Image.PropertyItems[i].Id == 0x010F)
                    {
                        Save_Final_Image.SetPropertyItem(Original_Image.PropertyItems[i]);
                    }
                    if (Original_Image.PropertyItems[i].Id == 0x0110)
                    {
                        Save_Final_Image.SetPropertyItem(Original_Image.PropertyItems[i]);
                    }
                    if (Original_Image.PropertyItems[i].Id == 0x9003)
                    {
                        Save_Final_Image.SetPropertyItem(Original_Image.PropertyItems[i]);
                    }
                    if (Original_Image.PropertyItems[i].Id == 0x829A)
                    {
                        Save_Final_Image.SetPropertyItem(Original_Image.PropertyItems[i]);
                    }
                    if (Original_Image.PropertyItems[i].Id == 0x829d)
                    {
                        Save_Final_Image.SetPropertyItem(Original_Image.PropertyItems[i]);
                    }
                    if (Original_Image.PropertyItems[i].Id == 0x8827)
                    {
                        Save_Final_Image.SetPropertyItem(Original_Image.PropertyItems[i]);
                    }
                    if (Original_Image.PropertyItems[i].Id == 0x920A)
                    {
                        Save_Final_Image.SetPropertyItem(Original_Image.PropertyItems[i]);
                    }

                }

            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// Writes the composite for Aktive_Image to a file, then disposes it and releases the image
        /// and labeling.
        /// </summary>
        public static void Save_Final_Pictures(Edit_Image Aktive_Image, string path)
        {

            // The type comes from the source file or from the settings, but an extension in path
            // wins: for path "out.png" Image_Type becomes "png" whatever the settings say.
            string Image_Type = Einstellungen.Random_Image_Type ? Aktive_Image.Get_Image_Extansion() : Einstellungen.Datei_Type;
            if (System.IO.Path.HasExtension(path))
            {
                Image_Type = System.IO.Path.GetExtension(path).Replace(".", "");
            }
            string PicName2 = Aktive_Image.Aktive_Name + Einstellungen.Zusatz;
            string Pfad2 = System.IO.Path.Combine(Einstellungen.Save_Folder, PicName2 + "." + Image_Type.ToLower());

            // A non-empty path is used as given; an empty path means batch saving into Save_Folder
            // under the image name plus Zusatz.
            if (path != string.Empty)
            {
                Pfad2 = path;
            }
            // In batch mode an existing file is kept and nothing is composed or written.
            if (System.IO.File.Exists(Pfad2) && path == string.Empty)
            {
                return;
            }
            Generate_Final_Image(Aktive_Image);

            if (Einstellungen.Save_EXIF)
            {
                Set_EXIF_Data(Aktive_Image.Image_Path);
            }

            // Matching is case-insensitive; an unknown type is written as JPEG while the file name
            // keeps its extension, so a path ending .webp receives JPEG data.
            switch (Image_Type.ToUpper())
            {
                case "JPG": Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Jpeg); break;
                case "JPEG": Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Jpeg); break;
                case "JPE": Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Jpeg); break;
                case "PNG": Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Png); break;
                case "TIF": Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Tiff); break;
                case "TIFF": Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Tiff); break;
                case "GIF": Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Gif); break;
                case "BMP": Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Bmp); break;
                default: Save_Final_Image.Save(Pfad2, System.Drawing.Imaging.ImageFormat.Jpeg); break;
            }

            Save_Final_Image.Dispose(); Save_Final_Image = null; Aktive_Image.Freigeben(); Edit_Labeling.Freigeben();

        }

    }
}
