/*
 * Collects image paths from a set of file and folder paths into Einstellungen.Add_New_Images and
 * manages the folder at Einstellungen.Temp_Folder. Add_Images resets the list, expands each folder
 * into its files and passes every path through Inser_Image, which keeps only paths that have an
 * image extension and are not already listed. The temp helpers create or delete the folder and
 * ignore any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace rEASYze
{
    public static class Import_Helper
    {
        public static void Add_Images(string[] files)
        {
            // Liste wird zurück gesetzt
            Einstellungen.Add_New_Images = new List<string>();

            try
            {
                // hinzuügen der Bilder
                for (int i = 0; i < files.Length; i++)
                {
                    if (Directory.Exists(files[i]))
                    {
                        // Directory.GetFiles without a search option returns only the folder's
                        // top-level files, so subfolders are not searched.
                        string[] images = Directory.GetFiles(files[i]);
                        foreach (string item in images)
                        {
                            Inser_Image(item);
                        }
                    }
                    else
                    {
                        // Plain paths are checked only by their extension, not for existence.
                        Inser_Image(files[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop and is shown as a message, and paths added before it
                // stay in the list.
                MessageBox.Show(ex.Message);
            }
        }

        private static void Inser_Image(string file)
        {
            if (Check_Is_Image(file) == true)
            {
                if (Check_Contains(file) == false)
                {
                    // Inserting at index 0 stores paths in reverse of the order found: for a.jpg
                    // then b.png, the list holds b.png, a.jpg.
                    Einstellungen.Add_New_Images.Insert(0, file);
                }
            }
        }

        private static bool Check_Contains(string file)
        {
            bool i = false;
            foreach (string item in Einstellungen.Add_New_Images)
            {
                // The comparison is exact and case-sensitive, so the same file written with
                // different casing counts as new; the loop keeps running after a match.
                if (file == item)
                {
                    i = true;
                }
            }
            return i;
        }

        private static bool Check_Is_Image(string file)
        {
            // Upper-casing makes the check case-insensitive, so photo.Jpg passes, while a path
            // without an extension matches none of the extensions and is rejected.
            string extend = Path.GetExtension(file).ToUpper();
            if (extend == ".JPG" || extend == ".JPEG" || extend == ".JPE" || extend == ".PNG" || extend == ".TIF" || extend == ".TIFF" || extend == ".GIF" ||
               extend == ".BMP")
            {
                return true;
            }
            return false;
        }

        #region Temp

        public static void Create_Temp_Folder()
        {
            // Errors are swallowed, so callers get no signal if the folder could not be created.
            try
            {   // Temp Ordner wird erstellt
                if (!Directory.Exists(Einstellungen.Temp_Folder))
                {
                    Directory.CreateDirectory(Einstellungen.Temp_Folder);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Remove_Temp_Folder()
        {
            try
            {
                // Temp Ordner wird geleert
                if (Directory.Exists(Einstellungen.Temp_Folder))
                {
                    // The recursive delete removes the folder itself along with all its contents,
                    // so Create_Temp_Folder must run again before the folder is used.
                    Directory.Delete(Einstellungen.Temp_Folder, true);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Temp
    }
}
