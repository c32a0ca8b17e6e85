/*
 * A WPF user control that shows the active preview image with a labeling overlay and lets the user
 * drag a crop frame over it. It also starts preview, print, clipboard copy and single-file save
 * through Save_Images. Mouse moves over the background go to MOVE_Resize_Grid, and while it
 * reports a drag, the frame's margins become whole percentages of the image layer, corrected for
 * flip and rotation. The cut button copies those percentages into Einstellungen.Cropped_* and
 * collapses the frame, and pressing it again zeroes them. Clicking a position label sets
 * Einstellungen.Aktive_Beschiftungs_Position and raises TextPositionChanged.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace rEASYze
{
    public partial class CutImages : UserControl
    {
        /// <summary>
        /// Size of Beschriftungs_Grid truncated to int, read from RenderSize in
        /// Update_Beschriftungs_Grid, so it reflects the last completed layout pass rather than the
        /// margin just assigned there.
        /// </summary>
        public int Beschr_Width { get; private set; }
        public int Beschr_Height { get; private set; }
        /// <summary>
        /// True while a crop is applied; while set, BG_CutImage_MouseMove ignores dragging and
        /// hiding the frame keeps the cut button at full opacity.
        /// </summary>
        public bool Cutt { get; private set; }
        public bool CLipBoard { get; set; }
        public FormattedText Formatierung;

        /// <summary>
        /// Raised with null arguments after a position label click has already stored the new
        /// Aktive_Beschiftungs_Position, so handlers can read the chosen position from there.
        /// </summary>
        public event EventHandler TextPositionChanged;
        protected virtual void OnTextPositionChanged(EventArgs e)
        {
            // Without subscribers the delegate is null and invoking it would throw.
            if (TextPositionChanged != null)
                TextPositionChanged(this, e);
        }

        public System.Windows.Size Textlenght = new System.Windows.Size(0, 0);

        /// <summary>
        /// Crop per side in whole percent of the image layer's width or height, expressed in the
        /// image's unflipped, unrotated frame; written only during a drag and copied to the
        /// settings when the cut is applied.
        /// </summary>
        int Proz_Left = 0;
        int Proz_Right = 0;
        int Proz_Top = 0;
        int Proz_Bottom = 0;

        public CutImages()
        {
            InitializeComponent();
            // The preview is scaled to fit the layer, so high-quality scaling keeps downsized
            // photos smooth.
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            this.SnapsToDevicePixels = true;

            // Sizes the dark side shades and the label grid from the frame's starting margins.
            Update_Beschriftungs_Grid();

            // Each corner label and the center shape light up with the active brush on hover and
            // go light gray on leave; lbl_Mitte changes Fill rather than Background.
            lbl_LinksOben.MouseMove += (a, e) =>
                {
                    lbl_LinksOben.Opacity = 1;
                    lbl_LinksOben.Background = Einstellungen.Aktive_Brush;
                };

            lbl_LinksOben.MouseLeave += (a, e) =>
            {
                lbl_LinksOben.Opacity = 1;
                lbl_LinksOben.Background = System.Windows.Media.Brushes.LightGray;
            };

            lbl_RechtsOben.MouseMove += (a, e) =>
            {
                lbl_RechtsOben.Opacity = 1;
                lbl_RechtsOben.Background = Einstellungen.Aktive_Brush;
            };

            lbl_RechtsOben.MouseLeave += (a, e) =>
            {
                lbl_RechtsOben.Opacity = 1;
                lbl_RechtsOben.Background = System.Windows.Media.Brushes.LightGray;
            };

            lbl_LinksUnten.MouseMove += (a, e) =>
            {
                lbl_LinksUnten.Opacity = 1;
                lbl_LinksUnten.Background = Einstellungen.Aktive_Brush;
            };

            lbl_LinksUnten.MouseLeave += (a, e) =>
            {
                lbl_LinksUnten.Opacity = 1;
                lbl_LinksUnten.Background = System.Windows.Media.Brushes.LightGray;
            };

            lbl_RechtsUnten.MouseMove += (a, e) =>
            {
                lbl_RechtsUnten.Opacity = 1;
                lbl_RechtsUnten.Background = Einstellungen.Aktive_Brush;
            };

            lbl_RechtsUnten.MouseLeave += (a, e) =>
            {
                lbl_RechtsUnten.Opacity = 1;
                lbl_RechtsUnten.Background = System.Windows.Media.Brushes.LightGray;
            };

            lbl_Mitte.MouseMove += (a, e) =>
            {
                lbl_Mitte.Opacity = 1;
                lbl_Mitte.Fill = Einstellungen.Aktive_Brush;
            };

            lbl_Mitte.MouseLeave += (a, e) =>
            {
                lbl_Mitte.Opacity = 1;
                lbl_Mitte.Fill = System.Windows.Media.Brushes.LightGray;
            };

            // The active border is visible only while the pointer is over Button_Grid.
            Button_Grid.MouseMove += (a, e) =>
                {
                    Show_Aktive_Border.Visibility = System.Windows.Visibility.Visible;
                };

            Button_Grid.MouseLeave += (a, e) =>
            {
                Show_Aktive_Border.Visibility = System.Windows.Visibility.Hidden;
            };

            // Creates fresh label settings and paints all five labels dark gray until the first
            // hover.
            BeschriftungZurücksetzen();
            this.SnapsToDevicePixels = true;
            // Dragging is handled on the background so the frame keeps following the mouse across
            // the control.
            BG_CutImage.MouseMove += BG_CutImage_MouseMove;
            BG_CutImage.MouseUp += BG_CutImage_MouseUp;
            // Hovering the cut button previews the frame stroke in the active brush.
            BTN_CUT.MouseMove += (a, e) =>
            {
                MOVE_Resize_Grid.RezizeRectangle.Stroke = Einstellungen.Aktive_Brush;
            };

            BTN_CUT.MouseLeave += (a, e) =>
            {
                MOVE_Resize_Grid.RezizeRectangle.Stroke = System.Windows.Media.Brushes.White;
            };
            // Starts with frame, shades and labels hidden; since Cutt is false the cut button is
            // dimmed to 0.3.
            Show_Cut(false);

            Image_Layer.MouseMove += (a, e) =>
                {
                    Show_Cut(true);
                };

            Image_Layer.MouseLeave += (a, e) =>
                {
                    Show_Cut(false);
                };
        }

        /// <summary>
        /// Both branches reset the frame stroke to the cut button's background, which is the active
        /// brush while a crop is applied and the normal brush otherwise. On hide the button dims
        /// only if no crop is applied.
        /// </summary>
        private void Show_Cut(bool show)
        {
            if (show)
            {
                Links_BG.Visibility = System.Windows.Visibility.Visible;
                Rechts_BG.Visibility = System.Windows.Visibility.Visible;
                Oben_BG.Visibility = System.Windows.Visibility.Visible;
                Unten_BG.Visibility = System.Windows.Visibility.Visible;
                MOVE_Resize_Grid.Visibility = System.Windows.Visibility.Visible;
                Beschriftungs_Grid.Visibility = System.Windows.Visibility.Visible;
                MOVE_Resize_Grid.RezizeRectangle.Stroke = BTN_CUT.Background;
                BTN_CUT.Opacity = 1;
            }
            else
            {
                Links_BG.Visibility = System.Windows.Visibility.Hidden;
                Rechts_BG.Visibility = System.Windows.Visibility.Hidden;
                Oben_BG.Visibility = System.Windows.Visibility.Hidden;
                Unten_BG.Visibility = System.Windows.Visibility.Hidden;
                MOVE_Resize_Grid.Visibility = System.Windows.Visibility.Hidden;
                Beschriftungs_Grid.Visibility = System.Windows.Visibility.Hidden;
                MOVE_Resize_Grid.RezizeRectangle.Stroke = BTN_CUT.Background;
                if (!Cutt) BTN_CUT.Opacity = 0.3;
            }
        }

        public void Show_Control(bool show)
        {
            if (show)
            {
                this.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hidden keeps the control's space in the layout, unlike Collapsed.
                this.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Clears both image layers, recreates the five label settings and zeroes the crop, which
        /// also sets Cutt back to false.
        /// </summary>
        public void Zurücksetzen()
        {
            Aktive_Image.Source = null;
            Aktive_Labeling.Source = null;
            BTN_CUT.Opacity = 0.3;
            BeschriftungZurücksetzen();
            Cut_Zurücksetzen();
        }

        public void Remove_Image()
        {
            // With no active image, the guarded button handlers in this control become no-ops.
            Einstellungen.AktivePreviewImage = null;
            // NaN lets the layer stretch to the available space again, and the gray background
            // marks the empty state.
            Image_Layer.Width = Double.NaN;
            Image_Layer.Height = Double.NaN;
            Image_Layer.Background = System.Windows.Media.Brushes.Gray;
            Aktive_Image.Source = null;
            Update_Labeling();
        }

        /// <summary>
        /// Replaces all five position settings with new objects, each tagged with its own Position,
        /// so any text set before is dropped; no position stays selected until a label is clicked.
        /// </summary>
        public void BeschriftungZurücksetzen()
        {
            Einstellungen.Links_Oben = new BeschriftungsBild();
            Einstellungen.Links_Oben.Text_Position = BeschriftungsBild.Position.LinksOben;
            Einstellungen.Rechts_Oben = new BeschriftungsBild();
            Einstellungen.Rechts_Oben.Text_Position = BeschriftungsBild.Position.RechtsOben;
            Einstellungen.Links_Unten = new BeschriftungsBild();
            Einstellungen.Links_Unten.Text_Position = BeschriftungsBild.Position.LinksUnten;
            Einstellungen.Rechts_Unten = new BeschriftungsBild();
            Einstellungen.Rechts_Unten.Text_Position = BeschriftungsBild.Position.RechtsUnten;
            Einstellungen.Mitte = new BeschriftungsBild();
            Einstellungen.Mitte.Text_Position = BeschriftungsBild.Position.Mitte;

            Einstellungen.Aktive_Beschiftungs_Position = null;

            lbl_LinksOben.Background = System.Windows.Media.Brushes.DarkGray;
            lbl_RechtsOben.Background = System.Windows.Media.Brushes.DarkGray;
            lbl_LinksUnten.Background = System.Windows.Media.Brushes.DarkGray;
            lbl_RechtsUnten.Background = System.Windows.Media.Brushes.DarkGray;
            lbl_Mitte.Fill = System.Windows.Media.Brushes.DarkGray;

            lbl_LinksOben.Tag = null;
            lbl_RechtsOben.Tag = null;
            lbl_LinksUnten.Tag = null;
            lbl_RechtsUnten.Tag = null;
            lbl_Mitte.Tag = null;
        }

        public void Update_Image_Background_Control()
        {
            // Requires a non-null AktivePreviewImage; Set_Aktive_Image checks this before calling.
            BitmapImage myImage = Einstellungen.AktivePreviewImage.Preview_Image;
            //Größe zurücksetzen
            Image_Layer.Width = Double.NaN;
            Image_Layer.Height = Double.NaN;
            // The forced layout pass after clearing the size makes RenderSize report the full
            // space available instead of the previous fitted size.
            Image_Layer.UpdateLayout();

            //Aktuelle Bildchiebereigröße ermitteln
            double BildW = 0;
            double BildH = 0;

            BildW = Image_Layer.RenderSize.Width;
            BildH = Image_Layer.RenderSize.Height;

            //berechnen wenn Bildschiverbereich größer als Bild ist            
            if (BildW > myImage.Width && BildH > myImage.Height)
            {
                // When the area is larger than the image in both directions the image keeps its
                // own size: e.g. area 800x600 and image 400x300 give sw = sh = 1, factor 1, so the
                // layer becomes 400x300 and the image is never enlarged.
                BildW = myImage.Width;
                BildH = myImage.Height;
            }

            // The side with the larger ratio limits the fit. Example: area 800x600, image 1600x900
            // gives sw 2 and sh 1.5, so factor = 800/1600 = 0.5 and the layer becomes 800x450,
            // keeping the aspect ratio.
            double sw = myImage.Width / BildW;
            double sh = myImage.Height / BildH;

            //den faktor ermitteln indem man die kürzere seite nimmt und mit dem anteil anapssen
            double factor = (sw > sh) ? BildW / myImage.Width : BildH / myImage.Height;
            BildW = myImage.Width * factor;
            BildH = myImage.Height * factor;

            myImage = null;

            //Eingestellte Größe anpassen
            Image_Layer.Width = (int)BildW;
            // Truncating to int keeps the layer on whole units, matching SnapsToDevicePixels.
            Image_Layer.Height = (int)BildH;
            Image_Layer.UpdateLayout();
        }

        /// <summary>
        /// Order matters: the live preview is rebuilt before it is shown, then the overlay is
        /// refreshed, then the layer is fitted to the new image's size.
        /// </summary>
        public void Set_Aktive_Image()
        {
            if (Einstellungen.AktivePreviewImage == null) return;
            Einstellungen.AktivePreviewImage.Update_Live_Preview_Image();
            Aktive_Image.Source = Einstellungen.AktivePreviewImage.Preview_Image;
            Update_Labeling();
            Update_Image_Background_Control();
        }

        public void Update_Labeling()
        {
            // The labeling is drawn by Edit_Labeling and shown as a separate image above the
            // photo.
            Edit_Labeling.Update_Labeling();
            Aktive_Labeling.Source = Edit_Labeling.Preview_Labeling_Image;
        }

        public void Update_Beschriftungs_Grid()
        {
            // The label grid sits 10 units inside the frame on each side. Each shade is sized to
            // the matching frame margin, so together they cover exactly the area outside the
            // frame; the left and right shades are inset top and bottom so they do not overlap the
            // top and bottom shades.
            Beschriftungs_Grid.Margin = new Thickness(MOVE_Resize_Grid.Get_Margin().Left + 10, MOVE_Resize_Grid.Get_Margin().Top + 10, MOVE_Resize_Grid.Get_Margin().Right + 10, MOVE_Resize_Grid.Get_Margin().Bottom + 10);
            Beschr_Width = (int)Beschriftungs_Grid.RenderSize.Width;
            Beschr_Height = (int)Beschriftungs_Grid.RenderSize.Height;
            Links_BG.Width = MOVE_Resize_Grid.Get_Margin().Left;
            Links_BG.Margin = new Thickness(0, MOVE_Resize_Grid.Get_Margin().Top, 0, MOVE_Resize_Grid.Get_Margin().Bottom);
            Rechts_BG.Width = MOVE_Resize_Grid.Get_Margin().Right;
            Rechts_BG.Margin = new Thickness(0, MOVE_Resize_Grid.Get_Margin().Top, 0, MOVE_Resize_Grid.Get_Margin().Bottom);
            Oben_BG.Height = MOVE_Resize_Grid.Get_Margin().Top;
            Unten_BG.Height = MOVE_Resize_Grid.Get_Margin().Bottom;
        }

        /// <summary>
        /// Side effect: the fitted size is cleared, so the layer stays stretched until
        /// Update_Image_Background_Control runs again.
        /// </summary>
        public System.Windows.Size Get_Max_Size()
        {
            Image_Layer.Width = Double.NaN;
            Image_Layer.Height = Double.NaN;
            Image_Layer.UpdateLayout();
            return new System.Windows.Size(Image_Layer.RenderSize.Width, Image_Layer.RenderSize.Height);
        }

        /// <summary>
        /// Each of the five label handlers stores the matching settings object from Einstellungen
        /// as the active position and then raises TextPositionChanged.
        /// </summary>
        public void lbl_LinksOben_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Einstellungen.Aktive_Beschiftungs_Position = Einstellungen.Links_Oben;
            OnTextPositionChanged(null);
        }

        public void lbl_RechtsOben_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Einstellungen.Aktive_Beschiftungs_Position = Einstellungen.Rechts_Oben;
            OnTextPositionChanged(null);
        }

        public void lbl_LinksUnten_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Einstellungen.Aktive_Beschiftungs_Position = Einstellungen.Links_Unten;
            OnTextPositionChanged(null);
        }

        public void lbl_RechtsUnten_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Einstellungen.Aktive_Beschiftungs_Position = Einstellungen.Rechts_Unten;
            OnTextPositionChanged(null);
        }

        /// <summary>
        /// This handler selects the Mitte settings.
        /// </summary>
        public void lbl_Wasserzeichen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Einstellungen.Aktive_Beschiftungs_Position = Einstellungen.Mitte;
            OnTextPositionChanged(null);
        }

        private void btn_Preview_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.AktivePreviewImage == null) return;
            // Every action button returns early without an active image, so Save_Images is only
            // reached with one set.
            Save_Images.Show_Windows_Preview_Final_Image();
        }

        private void BTN_CUT_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.AktivePreviewImage == null) return;
            // The button toggles: the first press applies the crop from the last drag, the next
            // press removes it.
            Cutt = !Cutt;
            Zuschneiden(Cutt);
        }

        private void Zuschneiden(bool cut)
        {
            if (Einstellungen.AktivePreviewImage == null) return;

            if (cut)
            {
                // Percentages come from the last drag; if no drag happened since the last reset
                // they are all 0 and nothing is cut.
                Einstellungen.Cropped_Links = Proz_Left;
                Einstellungen.Cropped_Oben = Proz_Top;
                Einstellungen.Cropped_Rechts = Proz_Right;
                Einstellungen.Cropped_Unten = Proz_Bottom;

                // After cutting, the shades and frame margins go to zero so the frame spans the
                // whole layer and no area is shaded.
                Links_BG.Width = 0;
                Rechts_BG.Width = 0;
                Oben_BG.Height = 0;
                Unten_BG.Height = 0;

                MOVE_Resize_Grid.Set_Left(0);
                MOVE_Resize_Grid.Set_Right(0);
                MOVE_Resize_Grid.Set_Top(0);
                MOVE_Resize_Grid.Set_Bottom(0);

                Update_Beschriftungs_Grid();
                BTN_CUT.Background = Einstellungen.Aktive_Brush;
            }
            else
            {
                Cut_Zurücksetzen();
            }
        }

        /// <summary>
        /// Only the percentages, the shared crop values and the button color are reset; the frame
        /// margins are left as they are, so after undoing a cut the frame still spans the whole
        /// layer until it is dragged again.
        /// </summary>
        private void Cut_Zurücksetzen()
        {
            Cutt = false;
            Proz_Left = 0;
            Proz_Right = 0;
            Proz_Top = 0;
            Proz_Bottom = 0;
            Einstellungen.Cropped_Links = Proz_Left;
            Einstellungen.Cropped_Oben = Proz_Top;
            Einstellungen.Cropped_Rechts = Proz_Right;
            Einstellungen.Cropped_Unten = Proz_Bottom;

            BTN_CUT.Background = Einstellungen.Normal_Brush;
            Update_Beschriftungs_Grid();
        }

        private void btn_Print_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.AktivePreviewImage == null) return;
            Save_Images.Show_Print_Final_Image();
        }

        private void BTN_CLIPBOARD_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.AktivePreviewImage == null) return;
            Save_Images.Copy_to_Clipboard();
            // Animation_Finish starts right after the copy call.
            Animation_Finish.Start();
        }

        private void BG_CutImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Every mouse release over the background reaches MOVE_Resize_Grid.Zurücksetzen,
            // whether or not a crop is applied.
            MOVE_Resize_Grid.Zurücksetzen();
        }

        private void BG_CutImage_MouseMove(object sender, MouseEventArgs e)
        {
            // While a crop is applied the frame cannot be moved, so the stored percentages stay
            // fixed.
            if (Cutt) return;
            MOVE_Resize_Grid.Update_MouseMove(this, e);
            if (MOVE_Resize_Grid.is_Move)
            {
                // Runs on every drag step so the shades and label grid follow the frame.
                Update_Beschriftungs_Grid();

                int left = MOVE_Resize_Grid.Get_Left();
                int right = MOVE_Resize_Grid.Get_Right();
                int top = MOVE_Resize_Grid.Get_Top();
                int bottom = MOVE_Resize_Grid.Get_Bottom();
                double w = Image_Layer.ActualWidth;
                double h = Image_Layer.ActualHeight;

                // Flips swap opposite margins first; the rotation below then maps the flipped
                // values, so both corrections combine.
                if (Einstellungen.Flip_X)
                {
                    left = MOVE_Resize_Grid.Get_Right();
                    right = MOVE_Resize_Grid.Get_Left();
                }
                if (Einstellungen.Flip_Y)
                {
                    top = MOVE_Resize_Grid.Get_Bottom();
                    bottom = MOVE_Resize_Grid.Get_Top();
                }

                int tmpL = left;
                int tmpR = right;
                int tmpT = top;
                int tmpB = bottom;
                // Maps screen margins back to the image's own sides. Example for 90°: screen
                // margins L10 R20 T30 B40 on a layer of width 400 and height 300 become left 30,
                // right 40, top 20, bottom 10, and w and h swap to 300 and 400. Rotations other
                // than these three leave the values unchanged.
                if (Einstellungen.Rotation == RotateFlipType.Rotate90FlipNone)
                {
                    left = tmpT;
                    right = tmpB;
                    top = tmpR;
                    bottom = tmpL;
                    w = Image_Layer.ActualHeight;
                    h = Image_Layer.ActualWidth;
                }
                if (Einstellungen.Rotation == RotateFlipType.Rotate270FlipNone)
                {
                    left = tmpB;
                    right = tmpT;
                    top = tmpL;
                    bottom = tmpR;
                    w = Image_Layer.ActualHeight;
                    h = Image_Layer.ActualWidth;
                }
                if (Einstellungen.Rotation == RotateFlipType.Rotate180FlipNone)
                {
                    left = tmpR;
                    right = tmpL;
                    top = tmpB;
                    bottom = tmpT;
                    w = Image_Layer.ActualWidth;
                    h = Image_Layer.ActualHeight;
                }


                // Integer division is avoided because w and h are double; casting truncates.
                // Continuing the example: 30/300 gives 10, 40/300 gives 13, 20/400 gives 5 and
                // 10/400 gives 2.
                Proz_Left = (int)((left / w) * 100);
                Proz_Right = (int)((right / w) * 100);
                Proz_Top = (int)((top / h) * 100);
                Proz_Bottom = (int)((bottom / h) * 100);
            }

        }

        private void BTN_SINGLE_SAVE_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.AktivePreviewImage == null) return;
            SaveFileDialog savedlg = new SaveFileDialog();

            savedlg.Filter = "JPG (*.jpg; *.jpeg; *.jpe;)|*.jpg; *.jpeg; *.jpe|PNG (*.png)|*.png|GIF (*.gif)|*.gif|BMP (*.bmp)|*.bmp|TIF (*.tif; *.tiff;)|*.tif; *.tiff";
            // FilterIndex is 1-based and follows the order of the Filter entries; any type other
            // than the five listed selects the JPG entry.
            switch (Einstellungen.Datei_Type.ToUpper())
            {
                case "JPG":
                    savedlg.FilterIndex = 1;
                    break;
                case "PNG":
                    savedlg.FilterIndex = 2;
                    break;
                case "GIF":
                    savedlg.FilterIndex = 3;
                    break;
                case "BMP":
                    savedlg.FilterIndex = 4;
                    break;
                case "TIF":
                    savedlg.FilterIndex = 5;
                    break;
                default:
                    savedlg.FilterIndex = 1;
                    break;
            }

            // Suggests the active image's name as the file name.
            savedlg.FileName = Einstellungen.AktivePreviewImage.Aktive_Name;
            // ShowDialog returns bool?, so only an explicit true (the user confirmed) triggers the
            // save; cancelling does nothing.
            if (savedlg.ShowDialog() == true)
            {
                Save_Images.Single_Save(savedlg.FileName);
            }
        }
    }
}
