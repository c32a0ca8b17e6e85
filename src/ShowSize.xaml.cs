/*
 * Shows an image's original pixel size next to the size it will have after the configured cropping
 * and rotation, and colors the new size to mark a change or a result that is too small. SetSize
 * derives the new size from the Edit_Image and the static Einstellungen settings and stores it in
 * the static Aktive_Size, where other code can read it. Zurücksetzen puts placeholders back into
 * the labels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace rEASYze
{
    public partial class ShowNewSize : UserControl
    {
        /// <summary>
        /// Foreground as defined in XAML, captured so that an unchanged or reset size can return to
        /// it.
        /// </summary>
        private Brush OrigBrush;

        /// <summary>
        /// Shared by all instances; holds the size from the most recent SetSize call and is not
        /// cleared by Zurücksetzen.
        /// </summary>
        public static Size Aktive_Size;

        public ShowNewSize()
        {
            InitializeComponent();
            OrigBrush = lbl_Original_Size.Foreground;
        }

        public void SetSize(Edit_Image Aktive_Image)
        {
            lbl_Original_Size.Content = Aktive_Image.Image_Original_Size.Width.ToString() + " x " + Aktive_Image.Image_Original_Size.Height.ToString() + " px ";

            // Each crop setting is taken as a percentage of the changed size and rounded up to
            // whole pixels, e.g. width 1001 with 10 gives 100.1, so 101 px.
            int Cropped_Left = (int)Math.Ceiling(Aktive_Image.New_Changed_Size.Width / 100 * Einstellungen.Cropped_Links);
            int Cropped_Right = (int)Math.Ceiling(Aktive_Image.New_Changed_Size.Width / 100 * Einstellungen.Cropped_Rechts);
            int Cropped_Top = (int)Math.Ceiling(Aktive_Image.New_Changed_Size.Height / 100 * Einstellungen.Cropped_Oben);
            int Cropped_Bottom = (int)Math.Ceiling(Aktive_Image.New_Changed_Size.Height / 100 * Einstellungen.Cropped_Unten);

            // E.g. width 1000 with left 10 and right 5 loses 100 + 50 pixels and keeps 850.
            int Width_After_Cropped = (int)(Aktive_Image.New_Changed_Size.Width - (Cropped_Left + Cropped_Right));
            int Height_After_Cropped = (int)(Aktive_Image.New_Changed_Size.Height - (Cropped_Top + Cropped_Bottom));

            int Width_unter_Berücksichtigung_Der_Rotation = Width_After_Cropped;
            int Height_unter_Berücksichtigung_Der_Rotation = Height_After_Cropped;
            // Only quarter turns without a flip swap the sides; no rotation, 180 degrees and the
            // flipped variants keep width and height as they are.
            if (Einstellungen.Rotation == System.Drawing.RotateFlipType.Rotate90FlipNone || Einstellungen.Rotation == System.Drawing.RotateFlipType.Rotate270FlipNone)
            {
                Width_unter_Berücksichtigung_Der_Rotation = Height_After_Cropped;
                Height_unter_Berücksichtigung_Der_Rotation = Width_After_Cropped;
            }
            Aktive_Size = new Size(Width_unter_Berücksichtigung_Der_Rotation, Height_unter_Berücksichtigung_Der_Rotation);
            
            lbl_New_Size.Content = Aktive_Size.Width.ToString() + " x " + Aktive_Size.Height.ToString() + " px ";

            // A changed size uses the settings' active brush, which turns red when either side
            // falls below Import_Min_Size; an unchanged size goes back to the original color.
            if (Aktive_Image.Image_Original_Size != Aktive_Size)
            {
                lbl_New_Size.Foreground = Einstellungen.Aktive_Brush;
                if (Aktive_Size.Width < Einstellungen.Import_Min_Size || Aktive_Size.Height < Einstellungen.Import_Min_Size)
                {
                    lbl_New_Size.Foreground = Brushes.Red;
                }
            }
            else { lbl_New_Size.Foreground = OrigBrush; }
        }

        public void Zurücksetzen()
        {
            lbl_Original_Size.Content = " - - -";
            lbl_New_Size.Content = " - - -";
            lbl_New_Size.Foreground = OrigBrush;
        }
    }
}
