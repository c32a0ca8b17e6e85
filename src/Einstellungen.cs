/*
 * Static fields shared across the program: the filter and visible-panel enums, the active preview
 * and image lists, the five label slots, edit and crop options, size limits, and file and folder
 * paths. The label slots start as null, and Edit_Labeling reads all five without a check, so they
 * must be set before any label is drawn. Field initialisers run in textual order, which the path
 * fields depend on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;

namespace rEASYze
{
    /// <summary>
    /// Gemeinsame Einstellungen, die alle Teile des Programms lesen und setzen.
    /// </summary>
    public static class Einstellungen
    {
        #region "Enums"

        public enum Filters { NoFilter, Gray, Sepia, BlackWhite, Invert, Negative, Polaroid }

        /// <summary>
        /// ColorSetting_Grid refreshes its preview only while this is Color_Settings_Control.
        /// </summary>
        public enum Aktive_Control { Cut_Control, Beschriftungs_Control, Color_Settings_Control, Export_Control }

        public static Filters Filter = Filters.NoFilter;
        /// <summary>
        /// The program starts with the cut control marked as the shown control.
        /// </summary>
        public static Aktive_Control Aktive_Show_Control = Aktive_Control.Cut_Control;

        #endregion

        #region "Farben"

        // Predefined brushes are frozen, so they can be read from the export thread too.
        public static readonly Brush Aktive_Brush = Brushes.DodgerBlue;
        public static readonly Brush Normal_Brush = Brushes.Gray;

        #endregion

        #region "Bilder"

        /// <summary>
        /// Null means no image is selected. ColorSetting_Grid and Edit_Labeling.Update_Labeling
        /// check this before they draw.
        /// </summary>
        public static Edit_Image AktivePreviewImage;
        public static List<Edit_Image> Images_List = new List<Edit_Image>();
        public static List<string> Add_New_Images = new List<string>();

        #endregion

        #region "Beschriftung"

        /// <summary>
        /// Edit_Labeling draws these slots in this order and skips any whose ShowBeschriftung is
        /// false.
        /// </summary>
        public static BeschriftungsBild Links_Oben;
        public static BeschriftungsBild Rechts_Oben;
        public static BeschriftungsBild Links_Unten;
        public static BeschriftungsBild Rechts_Unten;
        public static BeschriftungsBild Mitte;
        public static BeschriftungsBild Aktive_Beschiftungs_Position;

        // "- - -" steht für kein Profil.
        public static string Aktive_Labeling_Path = "- - -";

        #endregion

        #region "Bearbeitung"

        /// <summary>
        /// The default rotation turns and flips nothing.
        /// </summary>
        public static System.Drawing.RotateFlipType Rotation = System.Drawing.RotateFlipType.RotateNoneFlipNone;
        public static bool AutoQuerFormat;
        public static bool AutoHochFormat;
        public static bool Flip_X;
        public static bool Flip_Y;
        public static bool Proportion = true;
        public static bool Random_Image_Type = true;
        public static bool Show_Filters;
        /// <summary>
        /// ColorSetting_Grid sets this whenever any of its six factors differs from 1, and clears
        /// it on reset.
        /// </summary>
        public static bool Show_Color_Settings;
        public static bool Show_Preview_Window;
        public static bool Quick_Save;
        public static bool Normal_Save;
        public static bool Save_EXIF;

        // Prozent der Originalgröße, wenn weder Breite noch Höhe angegeben ist.
        public static int ScaleLevel = 80;
        public static int New_Image_Size_Width;
        public static int New_Image_Size_Height;

        // Zuschnitt je Seite in ganzen Prozent.
        public static int Cropped_Links;
        public static int Cropped_Rechts;
        public static int Cropped_Oben;
        public static int Cropped_Unten;

        // Pixel und Anzahlen
        public static int Import_Min_Size = 10;
        public static int Max_Preview_Count = 50;
        public static int Aktive_Preview_Size = 800;
        public static int Big_Preview_Size = 1600;
        public static int Max_Import_Size = 4000;

        #endregion

        #region "Dateien und Ordner"

        // Leer bedeutet AUTO: jedes Bild behält sein Format.
        public static string Datei_Type = string.Empty;
        public static string New_Image_Name = string.Empty;
        public static string Zusatz = string.Empty;

        public static string Favorite_Folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        /// <summary>
        /// This copies the value Favorite_Folder has when the class starts; later changes to
        /// Favorite_Folder do not reach Save_Folder.
        /// </summary>
        public static string Save_Folder = Favorite_Folder;
        public static string Temp_Folder = Path.Combine(Path.GetTempPath(), "rEASYze");
        /// <summary>
        /// This depends on Temp_Folder being declared above it, because static initialisers run top
        /// to bottom.
        /// </summary>
        public static string Temp_Image = Path.Combine(Temp_Folder, "rEASYze_Preview.png");
        /// <summary>
        /// Labeling profiles are kept under the user's Documents folder, in a rEASYze\Labeling
        /// subfolder.
        /// </summary>
        public static string Root_Labeling_Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "rEASYze", "Labeling");
        public static string Root_Watermark_Folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        // Dieselben Endungen, die Import_Helper.Check_Is_Image annimmt.
        public static string Erlaubte_Formate = "Image Files (*.jpg; *.jpeg; *.jpe; *.png; *.tif; *.tiff; *.gif; *.bmp)|*.jpg;*.jpeg;*.jpe;*.png;*.tif;*.tiff;*.gif;*.bmp";

        #endregion
    }
}
