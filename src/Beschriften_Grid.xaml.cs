/*
 * Edits a labeling made of text and an optional image for five slots (the four corners and the
 * centre) held in the shared Einstellungen settings, shows it over the active picture, and saves
 * or loads the whole set as a profile file. The control's properties hold the working values of
 * one slot. The change handlers update a property and call Update_Beschriftung_Image, which packs
 * the values via Text_Uebergeben into a fresh BeschriftungsBild stored in the slot for
 * Text_Position, and redraws through Edit_Labeling when a preview image is set. Switching position
 * first stores the current slot. Uebernehmen then pushes the chosen slot into the controls while
 * change_text is false, so the change events raised by setting controls do not write half-loaded
 * values back. Profiles go through Beschriftung_Save, and after a load the centre slot is shown in
 * the editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using Microsoft.Win32;

namespace rEASYze
{
    public partial class Beschriften_Grid : System.Windows.Controls.UserControl
    {
        #region "Variables"

        /// <summary>
        /// Snapshot built by the latest Text_Uebergeben call; it is the same object just stored in
        /// the matching Einstellungen slot, so changing it changes that slot.
        /// </summary>
        public BeschriftungsBild Aktive_Text;

        /// <summary>
        /// Cast by numeric value to and from BeschriftungsBild.Position in Text_Uebergeben and
        /// Uebernehmen, so both enums must list the positions in the same order.
        /// </summary>
        public enum Position { LinksOben, RechtsOben, LinksUnten, RechtsUnten, Mitte }
        /// <summary>
        /// Position whose slot the editor is showing; Text_Uebergeben writes into that slot, so it
        /// must be set before the working values are saved.
        /// </summary>
        public Position Text_Position { get; private set; }
        /// <summary>
        /// Working values of the slot being edited, set by the handlers and by SetText and
        /// SetImage, and copied as one set into a new BeschriftungsBild by Text_Uebergeben.
        /// </summary>
        public string Text { get; private set; }
        public System.Windows.Media.Typeface SchriftArt { get; private set; }
        public ImageSource Bild { get; private set; }
        /// <summary>
        /// Image size in percent; Slider_Size_ValueChanged writes the same slider value to this and
        /// to TextScale, so the two are set together whenever that slider moves.
        /// </summary>
        public int ProzentBild { get; private set; }
        public int Abstand { get; private set; }
        /// <summary>
        /// Opacities are slider percents divided by 100, e.g. slider 45 gives 0.45; SetText and
        /// SetImage multiply by 100 to move the sliders back.
        /// </summary>
        public double OpacityBild { get; private set; }
        public double Opacity_BG_text { get; private set; }
        public Brush Farbe_BG_Text { get; private set; }
        public Brush Farbe { get; private set; }
        public int TextScale { get; private set; }
        public int TextSize { get; private set; }
        public bool Preview { get; private set; }

        /// <summary>
        /// Guard for Update_Beschriftung_Image: while false, edits are written to no slot. It
        /// starts false, so nothing is stored until an Uebernehmen call completes and sets it true.
        /// </summary>
        private Boolean change_text;
        #endregion

        #region "Form Designer"
        /// <summary>
        /// Fills the font list, resets the editor through Zurücksetzen and hides the grid button,
        /// which only the centre position shows.
        /// </summary>
        public Beschriften_Grid()
        {
            InitializeComponent();

            // Installierte Schriften in die ComboBox
            System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection();
            // Each list item shows the family name rendered in that family; SetText and the
            // selection handler later match items by this FontFamily.
            foreach (System.Drawing.FontFamily family in fonts.Families)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = family.Name;
                item.FontFamily = new System.Windows.Media.FontFamily(family.Name);
                box_Schriften.Items.Add(item);
            }

            // Zurücksetzen runs while change_text is still false, so its colour change stores
            // nothing; it ends by rebuilding the profile list.
            Zurücksetzen();
            BTN_Besch_Grid.Visibility = System.Windows.Visibility.Hidden;
            // The negative left margin shifts the control 60 units left of where its parent would
            // place it.
            this.Margin = new Thickness(-60, 0, 0, 0); 
        }
        #endregion

        #region "Control Visibility"
        public void Show_Control(Boolean show)
        {
            // Hidden keeps the control's layout space, unlike Collapsed.
            if (show)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region "Set Beschriftungsbild"                
        /// <summary>
        /// Zurücksetzen der Texteinstellungen
        /// </summary>
        public void Zurücksetzen()
        {
            // Sets font to Arial and colour to black, replaces all five slots with fresh
            // BeschriftungsBild objects tagged with their position, and sets the active profile
            // path to the placeholder.
            SchriftArt = new System.Windows.Media.Typeface("Arial");
            txt_Beschriften.FontFamily = SchriftArt.FontFamily;

            box_Schriften.SelectedItem = "Arial";

            Farbe = Brushes.Black;
            txt_Beschriften.Foreground = Farbe;
            ChangeColors(Farbe);

            // The date button is labelled with today's short date, while clicking it appends the
            // literal [Date] token to the text.
            btn_ADD_Date.ButtonText = DateTime.Now.ToShortDateString();

            txt_Beschriften.Focus();

            // Setze Einstellungen
            Einstellungen.Links_Oben = new BeschriftungsBild();
            // Fresh objects drop any text or image left in the slots; each carries its own
            // position so Uebernehmen later selects the right marker.
            Einstellungen.Links_Oben.Text_Position = BeschriftungsBild.Position.LinksOben;
            Einstellungen.Rechts_Oben = new BeschriftungsBild();
            Einstellungen.Rechts_Oben.Text_Position = BeschriftungsBild.Position.RechtsOben;
            Einstellungen.Links_Unten = new BeschriftungsBild();
            Einstellungen.Links_Unten.Text_Position = BeschriftungsBild.Position.LinksUnten;
            Einstellungen.Rechts_Unten = new BeschriftungsBild();
            Einstellungen.Rechts_Unten.Text_Position = BeschriftungsBild.Position.RechtsUnten;
            Einstellungen.Mitte = new BeschriftungsBild();
            Einstellungen.Mitte.Text_Position = BeschriftungsBild.Position.Mitte;

            BTN_Besch_Grid.Visibility = System.Windows.Visibility.Hidden;
            BTN_Besch_Grid.Background = Einstellungen.Normal_Brush;

            // The placeholder equals the Tag of the first profile list item, so the list can find
            // it by path.
            lbl_Profil.Content = "- - -";
            Einstellungen.Aktive_Labeling_Path = lbl_Profil.Content.ToString();
            // Rebuilding the list calls Set_Aktive_Labeling with the placeholder path; when no
            // file of that name exists, that resets all five slots through Remove_Beschriftung_ALL
            // and leaves the editor on the centre slot with change_text set.
            Load_Labeling_FromFile();
        }

        public Boolean Check_Is_Labeling()
        {
            // True when at least one of the five slots has non-empty text or an image; the checks
            // are independent, so the result is the OR over all five.
            Boolean res = false;

            if (Einstellungen.Links_Oben.Text != string.Empty || Einstellungen.Links_Oben.BildSource != null)
            {
                res = true;
            }
            if (Einstellungen.Rechts_Oben.Text != string.Empty || Einstellungen.Rechts_Oben.BildSource != null)
            {
                res = true;
            }
            if (Einstellungen.Links_Unten.Text != string.Empty || Einstellungen.Links_Unten.BildSource != null)
            {
                res = true;
            }
            if (Einstellungen.Rechts_Unten.Text != string.Empty || Einstellungen.Rechts_Unten.BildSource != null)
            {
                res = true;
            }
            if (Einstellungen.Mitte.Text != string.Empty || Einstellungen.Mitte.BildSource != null)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Beschriftungen von der TextBox abholen
        /// </summary>
        public void SetText(string text, System.Windows.Media.Typeface schrifArt, Brush Farbe, Brush bg_text_farbe, int textscale, double opacity_bg_text, int abstand)
        {
            // Each control assignment raises its change handler, which copies the control value
            // back into the same property; when called from Uebernehmen those handlers store
            // nothing because change_text is false.
            txt_Beschriften.Text = text;
            this.Text = text;

            this.TextScale = textscale;
            // Slider_Size also drives ProzentBild, so setting it here changes that property too;
            // SetImage moves the same slider afterwards.
            Slider_Size.Value = textscale;

            ChangeColors(Farbe);

            this.Abstand = abstand;
            Slider_Abstand.Value = abstand;

            this.Farbe_BG_Text = bg_text_farbe;
            btn_Color_BG_Text.Fill = Farbe_BG_Text;

            this.Opacity_BG_text = opacity_bg_text;
            // Fraction back to slider percent, e.g. 0.5 puts the slider at 50.
            Slider_Transparenz_BG_Text.Value = (opacity_bg_text * 100);

            this.SchriftArt = schrifArt;
            txt_Beschriften.FontFamily = SchriftArt.FontFamily;
            // Selects the list entry whose family matches; with several matches the last one wins
            // because the loop does not stop. Selecting raises box_Schriften_SelectionChanged,
            // which rebuilds SchriftArt from the same family.
            foreach (ListBoxItem s in box_Schriften.Items)
            {
                if (s.FontFamily.ToString() == schrifArt.FontFamily.ToString())
                {
                    box_Schriften.SelectedItem = s;
                }
            }
           
        }

        public void SetImage(ImageSource bild, int prozent, double opacity)
        {
            this.ProzentBild = prozent;
            // Moving the shared slider to the image percent makes its handler set TextScale to
            // that value as well when the value changes, e.g. text 80 and image 50 both end at 50.
            Slider_Size.Value = prozent;

            this.OpacityBild = opacity;
            Slider_Transparenz.Value = (opacity * 100);

            // A null image clears both the stored image and the preview, so the slot carries no
            // logo.
            if (bild == null)
            {
                this.Bild = null;
                this.IMG_Preview.Source = null;
            }
            else
            {
                this.Bild = bild;
                this.IMG_Preview.Source = Bild;
            }
        }

        private void txt_Rename_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            Text = txt_Beschriften.Text;
            Update_Beschriftung_Image();
        }
        #endregion

        #region "Font"
        private void box_Schriften_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The item's FontFamily, not its text, builds both the text box font and the Typeface
            // saved with the slot.
            ListBoxItem item = box_Schriften.SelectedItem as ListBoxItem;
            txt_Beschriften.FontFamily = new System.Windows.Media.FontFamily(item.FontFamily.ToString());
            this.SchriftArt = new System.Windows.Media.Typeface(item.FontFamily.ToString());

            Update_Beschriftung_Image();
        }
        #endregion

        #region "Add Text"
        private void btn_ADD_Date_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The token is appended as is; the resulting TextChanged event stores and redraws.
            txt_Beschriften.Text += "[Date]";
        }

        private void btn_CopyrightSymbol_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Appended with a leading space; storing happens through the TextChanged handler.
            this.txt_Beschriften.Text += " ©";
        }
        #endregion

        #region "Add Image"        
        private void btn_ADD_Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.InitialDirectory = Einstellungen.Root_Watermark_Folder;
            ofd.Multiselect = false;
            ofd.Filter = "Image Files(*.JPG;*.PNG;)|*.JPG;*.PNG;";
            // The dialog result is not checked; a cancelled dialog leaves FileName empty and the
            // check below returns.
            ofd.ShowDialog();

            // Wenn nichts gewählt, mach nichts.
            if (ofd.FileName == string.Empty)
                return;

            try
            {
                BitmapImage source = new BitmapImage(new Uri(ofd.FileName, UriKind.RelativeOrAbsolute));
                // Freezing makes the bitmap read-only and usable across threads, so the preview
                // and the slot snapshots can share it.
                source.Freeze();
                Bild = source;
                IMG_Preview.Source = source;

                Update_Beschriftung_Image();
            }
            catch (Exception ex)
            {
                // Any failure while loading shows a generic message and leaves the previous image
                // in place, since Bild is only set after the bitmap is built.
                System.Windows.MessageBox.Show("Error");
            }
        }

        private void btn_DeleteImage_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With Bild cleared, Text_Uebergeben marks the slot hidden if its text is also empty.
            IMG_Preview.Source = null;
            Bild = null;
            Update_Beschriftung_Image();
        }
        #endregion

        #region "Slider"
        private void Slider_Transparenz_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider percent to fraction: 50 gives 0.5 and the label shows 50 %.
            OpacityBild = (Slider_Transparenz.Value / 100);
            lbl_opacity.Content = ((int)(OpacityBild * 100)).ToString() + " %";
            Update_Beschriftung_Image();
        }
        private void Slider_Transparenz_BG_Text_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Opacity_BG_text = (Slider_Transparenz_BG_Text.Value / 100);
            lbl_opacity_bg_Text.Content = ((int)(Opacity_BG_text * 100)).ToString() + " %";
            Update_Beschriftung_Image();
        }
        private void Slider_Abstand_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast drops any fraction, e.g. 12.7 gives 12.
            Abstand = (int)Slider_Abstand.Value;
            lbl_abstand.Content = Abstand.ToString() + " %";
            Update_Beschriftung_Image();
        }
        private void Slider_Size_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // One slider sets both the image percent and the text scale, so from here the two
            // always move together.
            ProzentBild = (int)Slider_Size.Value;
            TextScale = (int)Slider_Size.Value;
            lbl_Size.Content = ProzentBild.ToString() + " %";
            Update_Beschriftung_Image();
        }
        #endregion

        #region "Farbe Background Text"
        private void btn_Color_BG_Text_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Set_Background_Color();
        }

        private void lbl_BG_Color_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Set_Background_Color();
        }

        private void Set_Background_Color()
        {
            // Uses the Windows Forms colour dialog; its System.Drawing colour is rebuilt channel
            // by channel as a WPF colour.
            System.Windows.Forms.ColorDialog MyDialog = new System.Windows.Forms.ColorDialog();
            MyDialog.AllowFullOpen = true;
            MyDialog.FullOpen = true;
            if (MyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            try
            {
                // Only OK applies the colour. Errors while building the brush are swallowed.
                Brush newBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(MyDialog.Color.A, MyDialog.Color.R, MyDialog.Color.G, MyDialog.Color.B));

                Farbe_BG_Text = newBrush;
                // The frozen brush is read-only, so the swatch and every slot snapshot that keeps
                // a reference see the same fixed colour.
                Farbe_BG_Text.Freeze();
                btn_Color_BG_Text.Fill = Farbe_BG_Text;

                Update_Beschriftung_Image();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region "Colors"

        private void col_White_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each swatch passes its own Fill, so ChangeColors finds it again by comparing brush
            // strings and outlines it.
            ChangeColors(col_White.Fill);
        }

        private void col_Black_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ChangeColors(col_Black.Fill);
        }

        private void col_Red_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ChangeColors(col_Red.Fill);
        }

        private void col_Blue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ChangeColors(col_Blue.Fill);
        }

        private void col_Yellow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ChangeColors(col_Yellow.Fill);
        }

        private void col_Purple_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ChangeColors(col_Purple.Fill);
        }

        private void col_Green_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ChangeColors(col_Green.Fill);
        }

        private void col_Dialog_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A custom colour equal to no swatch leaves every swatch with the dark border.
            System.Windows.Forms.ColorDialog MyDialog = new System.Windows.Forms.ColorDialog();
            MyDialog.AllowFullOpen = true;
            MyDialog.FullOpen = true;
            if (MyDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            try
            {
                Brush newBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(MyDialog.Color.A, MyDialog.Color.R, MyDialog.Color.G, MyDialog.Color.B));
                ChangeColors(newBrush);
            }
            catch (Exception ex)
            {
            }
        }

        private void ChangeColors(Brush farbe)
        {
            // Sets and freezes the text colour, outlines the matching swatch in white and the rest
            // in dark grey, then stores and redraws.
            Farbe = farbe;
            Farbe.Freeze();
            txt_Beschriften.Foreground = Farbe;

            // Every child of stk_Colors is cast to Rectangle, so the panel must hold only
            // rectangles or the loop throws.
            foreach (System.Windows.Shapes.Rectangle col in stk_Colors.Children)
            { 
                // Brushes are matched by their string form, which for solid brushes is the colour
                // value, so two separate black brushes match.
                if (col.Fill.ToString() == farbe.ToString())
                {
                    col.StrokeThickness = 1;
                    col.Stroke = System.Windows.Media.Brushes.White;
                }
                else
                {
                    col.StrokeThickness = 1;
                    col.Stroke = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#FF363636"));
                }
            }

            Update_Beschriftung_Image();
        }
        #endregion

        #region "Position"
        public void lbl_Wasserzeichen_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Text_Uebergeben stores the working values in the slot still named by Text_Position
            // before Uebernehmen replaces them with the centre slot's values.
            Text_Uebergeben(Text_Position);
            Uebernehmen(Einstellungen.Mitte);
            SetTextposition(Position.Mitte);
        }

        private void lbl_LinksOben_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Text_Uebergeben(Text_Position);
            Uebernehmen(Einstellungen.Links_Oben);
            SetTextposition(Position.LinksOben);
        }

        private void lbl_RechtsOben_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Text_Uebergeben(Text_Position);
            Uebernehmen(Einstellungen.Rechts_Oben);
            SetTextposition(Position.RechtsOben);
        }

        private void lbl_LinksUnten_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Text_Uebergeben(Text_Position);
            Uebernehmen(Einstellungen.Links_Unten);
            SetTextposition(Position.LinksUnten);
        }

        private void lbl_RechtsUnten_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Text_Uebergeben(Text_Position);
            Uebernehmen(Einstellungen.Rechts_Unten);
            SetTextposition(Position.RechtsUnten);
        }

        private void SetTextposition(Position pos)
        {
            // Each case records the position, highlights only its own marker, stores the working
            // values into that slot and shows the spacing controls for a corner or the grid
            // controls for the centre.
            switch (pos)
            {
                case Position.LinksOben:

                    Text_Position = Position.LinksOben;
                    lbl_LinksOben.Background = Einstellungen.Aktive_Brush;
                    lbl_RechtsOben.Background = Brushes.Black;
                    lbl_LinksUnten.Background = Brushes.Black;
                    lbl_RechtsUnten.Background = Brushes.Black;
                    lbl_Mitte.Fill = Brushes.Black;

                    // Writes the current working values into this slot; when reached from
                    // Uebernehmen these are the values just loaded from it.
                    Text_Uebergeben(Position.LinksOben);

                    BTN_Besch_Grid.Visibility = System.Windows.Visibility.Hidden;
                    lbl_Grid_on_off.Visibility = System.Windows.Visibility.Hidden;
                    Abstand_Grid.Visibility = System.Windows.Visibility.Visible;
                    break;

                case Position.RechtsOben:

                    Text_Position = Position.RechtsOben;
                    lbl_LinksOben.Background = Brushes.Black;
                    lbl_RechtsOben.Background = Einstellungen.Aktive_Brush;
                    lbl_LinksUnten.Background = Brushes.Black;
                    lbl_RechtsUnten.Background = Brushes.Black;
                    lbl_Mitte.Fill = Brushes.Black;

                    Text_Uebergeben(Position.RechtsOben);

                    BTN_Besch_Grid.Visibility = System.Windows.Visibility.Hidden;
                    lbl_Grid_on_off.Visibility = System.Windows.Visibility.Hidden;
                    Abstand_Grid.Visibility = System.Windows.Visibility.Visible;


                    break;

                case Position.LinksUnten:

                    Text_Position = Position.LinksUnten;
                    lbl_LinksOben.Background = Brushes.Black;
                    lbl_RechtsOben.Background = Brushes.Black;
                    lbl_LinksUnten.Background = Einstellungen.Aktive_Brush;
                    lbl_RechtsUnten.Background = Brushes.Black;
                    lbl_Mitte.Fill = Brushes.Black;

                    Text_Uebergeben(Position.LinksUnten);

                    BTN_Besch_Grid.Visibility = System.Windows.Visibility.Hidden;
                    lbl_Grid_on_off.Visibility = System.Windows.Visibility.Hidden;
                    Abstand_Grid.Visibility = System.Windows.Visibility.Visible;

                    break;

                case Position.RechtsUnten:

                    Text_Position = Position.RechtsUnten;
                    lbl_LinksOben.Background = Brushes.Black;
                    lbl_RechtsOben.Background = Brushes.Black;
                    lbl_LinksUnten.Background = Brushes.Black;
                    lbl_RechtsUnten.Background = Einstellungen.Aktive_Brush;
                    lbl_Mitte.Fill = Brushes.Black;

                    Text_Uebergeben(Position.RechtsUnten);

                    BTN_Besch_Grid.Visibility = System.Windows.Visibility.Hidden;
                    lbl_Grid_on_off.Visibility = System.Windows.Visibility.Hidden;
                    Abstand_Grid.Visibility = System.Windows.Visibility.Visible;

                    break;

                case Position.Mitte:
                    Text_Position = Position.Mitte;
                    lbl_LinksOben.Background = Brushes.Black;
                    lbl_RechtsOben.Background = Brushes.Black;
                    lbl_LinksUnten.Background = Brushes.Black;
                    lbl_RechtsUnten.Background = Brushes.Black;
                    lbl_Mitte.Fill = Einstellungen.Aktive_Brush;

                    Text_Uebergeben(Position.Mitte);

                    // Only the centre offers the grid toggle; the corners offer the spacing slider
                    // instead.
                    BTN_Besch_Grid.Visibility = System.Windows.Visibility.Visible;
                    lbl_Grid_on_off.Visibility = System.Windows.Visibility.Visible;
                    Abstand_Grid.Visibility = System.Windows.Visibility.Hidden;

                    break;

                default:
                    break;
            }
        }
        #endregion

        #region "UpDate Beschriftungsbild"
        private void Text_Uebergeben(Position pos)
        {
            // A new object is built each time, so references to a slot's previous object keep
            // their old values.
            Aktive_Text = new BeschriftungsBild();
            Aktive_Text.Text = Text;
            Aktive_Text.SchriftArt = SchriftArt;
            Aktive_Text.TextScale = TextScale;
            Aktive_Text.ProzentBild = ProzentBild;
            Aktive_Text.Opacity_BG_text = Opacity_BG_text;
            Aktive_Text.Abstand_Prozent = Abstand;
            Aktive_Text.Farbe = Farbe;
            Aktive_Text.Farbe_BG_Text = Farbe_BG_Text;
            Aktive_Text.BildSource = Bild;
            Aktive_Text.OpacityBild = OpacityBild;
            Aktive_Text.Text_Position = (BeschriftungsBild.Position)Text_Position;
            // The grid flag is always taken from the centre slot, so it is one setting copied into
            // every slot stored afterwards.
            Aktive_Text.Show_BeschriftungsGRID = Einstellungen.Mitte.Show_BeschriftungsGRID;

            // Check if Active
            if (Text == string.Empty && Bild == null)
            {
                Aktive_Text.ShowBeschriftung = false;
            }
            else
            {
                Aktive_Text.ShowBeschriftung = true;
            }

            // pos picks the slot to overwrite; callers pass Text_Position or the position
            // SetTextposition has just set.
            switch (pos)
            {
                case Position.LinksOben:
                    Einstellungen.Links_Oben = Aktive_Text;
                    Einstellungen.Links_Oben.ShowBeschriftung = Aktive_Text.ShowBeschriftung;
                    break;
                case Position.RechtsOben:
                    Einstellungen.Rechts_Oben = Aktive_Text;
                    Einstellungen.Rechts_Oben.ShowBeschriftung = Aktive_Text.ShowBeschriftung;
                    break;
                case Position.LinksUnten:
                    Einstellungen.Links_Unten = Aktive_Text;
                    Einstellungen.Links_Unten.ShowBeschriftung = Aktive_Text.ShowBeschriftung;
                    break;
                case Position.RechtsUnten:
                    Einstellungen.Rechts_Unten = Aktive_Text;
                    Einstellungen.Rechts_Unten.ShowBeschriftung = Aktive_Text.ShowBeschriftung;
                    break;
                case Position.Mitte:

                    Einstellungen.Mitte = Aktive_Text;
                    Einstellungen.Mitte.ShowBeschriftung = Aktive_Text.ShowBeschriftung;

                    break;
            }
        }

        public void Uebernehmen(BeschriftungsBild beschriftung)
        {
            // Storing stays off while the controls are filled, because each control change raises
            // a handler that would otherwise write half-loaded values into a slot.
            change_text = false;

            SetText(beschriftung.Text, beschriftung.SchriftArt, beschriftung.Farbe, beschriftung.Farbe_BG_Text, beschriftung.TextScale, beschriftung.Opacity_BG_text, beschriftung.Abstand_Prozent);
            SetImage(beschriftung.BildSource, beschriftung.ProzentBild, beschriftung.OpacityBild);
            // This also stores the loaded values back into the slot and updates the markers and
            // the visible control groups.
            SetTextposition((Beschriften_Grid.Position)beschriftung.Text_Position);

            // Grid toggle colours follow the flag of the slot passed in.
            if (beschriftung.Show_BeschriftungsGRID == true)
            {
                BTN_Besch_Grid.Background = Einstellungen.Aktive_Brush;
                lbl_Grid_on_off.Foreground = Einstellungen.Aktive_Brush;
            }
            else
            {
                BTN_Besch_Grid.Background = Brushes.White;
                lbl_Grid_on_off.Foreground = Brushes.White;
            }


            // Storing resumes; Uebernehmen itself does not redraw the preview, so callers that
            // need a redraw call Update_Beschriftung_Image.
            change_text = true;
        }

        /// <summary>
        /// Aktualisiert das Beschriftungsbild - Image + Text
        /// </summary>
        public void Set_Aktive_Image()
        {
            // Without a preview image there is nothing to label, so the current display stays as
            // it is.
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }

            Aktive_Image.Source = Einstellungen.AktivePreviewImage.Preview_Image;
            Update_Beschriftung_Image();           
        }

        public void RemoveImage()
        {
            Aktive_Image.Source = null;
            Aktive_Labeling.Source = null;
        }

        public void Update_Beschriftung_Image()
        {
            // Skips everything while Uebernehmen is filling the controls.
            if (change_text == false)
            { return; }


            Text_Uebergeben(Text_Position);

            // Without a preview image the edits are kept in the slot, but nothing is drawn.
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }

            // Aktualisiert nur das Beschriftungsbild - Text und Logo
            Edit_Labeling.Update_Labeling();
            

            // Das Watermarkbild setzen
            Aktive_Labeling.Source = Edit_Labeling.Preview_Labeling_Image;
        }

        /// <summary>
        /// Aktualisiert die Windows GUI
        /// </summary>
        private void Set_Grid_Watermark()
        {
            // Colours the grid toggle from the centre slot's flag, the one grid setting every slot
            // copies.
            if (Einstellungen.Mitte.Show_BeschriftungsGRID == true)
            {
                BTN_Besch_Grid.Background = Einstellungen.Aktive_Brush;
                lbl_Grid_on_off.Foreground = Einstellungen.Aktive_Brush;
            }
            else
            {
                BTN_Besch_Grid.Background = Einstellungen.Normal_Brush;
                lbl_Grid_on_off.Foreground = Einstellungen.Normal_Brush;
            }
        }


        public void BTN_Besch_Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Set_Grid_Mode();
        }

        private void lbl_Grid_on_off_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Set_Grid_Mode();
        }

        /// <summary>
        /// Aktiviert das GRID im Watermark
        /// </summary>                
        private void Set_Grid_Mode()
        {
            // Toggles the flag on the centre slot object; the Update call below copies it into a
            // new snapshot for the current position, which is the centre whenever the toggle is
            // visible.
            Einstellungen.Mitte.Show_BeschriftungsGRID = !Einstellungen.Mitte.Show_BeschriftungsGRID;
            Set_Grid_Watermark();
            Update_Beschriftung_Image();
        }
        #endregion

        #region Remove_Beschriftung

        private void BTN_REMOVE_BESCHRIFTUNG_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Resets only the slot of the current position, loads its cleared values into the
            // controls, then stores and redraws.
            switch (Text_Position)
            {
                case Position.LinksOben:
                    // The slot object is reset in place before Uebernehmen reads it.
                    Einstellungen.Links_Oben.Zurücksetzen();
                    Uebernehmen(Einstellungen.Links_Oben);
                    break;
                case Position.RechtsOben:
                    Einstellungen.Rechts_Oben.Zurücksetzen();
                    Uebernehmen(Einstellungen.Rechts_Oben);
                    break;
                case Position.LinksUnten:
                    Einstellungen.Links_Unten.Zurücksetzen();
                    Uebernehmen(Einstellungen.Links_Unten);
                    break;
                case Position.RechtsUnten:
                    Einstellungen.Rechts_Unten.Zurücksetzen();
                    Uebernehmen(Einstellungen.Rechts_Unten);
                    break;
                case Position.Mitte:
                    Einstellungen.Mitte.Zurücksetzen();
                    Uebernehmen(Einstellungen.Mitte);
                    break;
            }

            Update_Beschriftung_Image();
        }



        private void BTN_REMOVE_BESCH_ALL_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Remove_Beschriftung_ALL();
        }

        public void Remove_Beschriftung_ALL()
        {
            // Alte Einstellungen werden geladen
            Einstellungen.Links_Oben.Zurücksetzen();
            // Each slot is reset and loaded in turn; because the centre comes last, the editor
            // ends on the centre position.
            Uebernehmen(Einstellungen.Links_Oben);
            Einstellungen.Rechts_Oben.Zurücksetzen();
            Uebernehmen(Einstellungen.Rechts_Oben);
            Einstellungen.Links_Unten.Zurücksetzen();
            Uebernehmen(Einstellungen.Links_Unten);
            Einstellungen.Rechts_Unten.Zurücksetzen();
            Uebernehmen(Einstellungen.Rechts_Unten);
            Einstellungen.Mitte.Zurücksetzen();
            Uebernehmen(Einstellungen.Mitte);
            Update_Beschriftung_Image();

            lbl_Profil.Content = "---";
            Einstellungen.Aktive_Labeling_Path = "- - -";
            // Selecting the placeholder raises box_Load_Labeling_SelectionChanged, which calls
            // Set_Aktive_Labeling with the placeholder path; when no such file exists that calls
            // back into this method, and the second call ends there because index 0 is already
            // selected and no new selection event fires.
            box_Load_Labeling.SelectedIndex = 0;
        }
        #endregion

        #region "Laden und Speichern"
        private void btn_SAVE_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string filename = string.Empty;

            // Beschriftung speichern
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory = Einstellungen.Root_Labeling_Folder;
            sfd.Filter = "rEASYze files (*.rsz)|*.rsz";

            // When the active profile is an existing file, the dialog opens in its folder with its
            // name filled in, so saving again can overwrite it.
            if (File.Exists(Einstellungen.Aktive_Labeling_Path))
            {
                sfd.InitialDirectory = Path.GetDirectoryName(Einstellungen.Aktive_Labeling_Path);
                sfd.FileName = Path.GetFileName(Einstellungen.Aktive_Labeling_Path);
            }

            // ShowDialog returns a nullable bool, and only an explicit false counts as cancel
            // here.
            if (sfd.ShowDialog() == false)
                return;


            if (sfd.FileName == string.Empty)
                return;

            // Check Extension
            if (!Path.HasExtension(sfd.FileName))
            {
                filename = sfd.FileName + ".rsz";
            }
            else
            {
                filename = sfd.FileName;
            }


            Beschriftung_Save save = new Beschriftung_Save();
            // All five slots are written, hidden ones included.
            save.Links_Oben = new BeschriftungsBild_Save(Einstellungen.Links_Oben);
            save.Rechts_Oben = new BeschriftungsBild_Save(Einstellungen.Rechts_Oben);
            save.Links_Unten = new BeschriftungsBild_Save(Einstellungen.Links_Unten);
            save.Rechts_Unten = new BeschriftungsBild_Save(Einstellungen.Rechts_Unten);
            save.Mitte = new BeschriftungsBild_Save(Einstellungen.Mitte);                       

            try
            {
                save.Serialize(filename);
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the active profile stays unchanged.
                MessageBox.Show(ex.Message);
                return;
            }
            
            lbl_Profil.Content = filename;

            // Update Labeling_ComboBox
            Einstellungen.Aktive_Labeling_Path = filename;
            // Rebuilding the list reloads the file just written through Set_Aktive_Labeling and
            // selects it when it lies in the profile folder.
            Load_Labeling_FromFile();
        }


        /// <summary>
        /// Liste aller Beschriftungsprofile wird in die ComboBox gepackt!
        /// </summary>
        private void Load_Labeling_FromFile()
        {
            // Clearing drops the selection, which raises box_Load_Labeling_SelectionChanged with
            // nothing selected; that handler stays silent in that case.
            box_Load_Labeling.Items.Clear();

            // The placeholder is always the first item, so index 0 means no profile.
            ListBoxItem lb_empty = new ListBoxItem();
            lb_empty.Content = "- - -";
            lb_empty.Tag = "- - -";
            box_Load_Labeling.Items.Add(lb_empty);

            try
            {
                if (Directory.Exists(Einstellungen.Root_Labeling_Folder))
                {
                    // Every file in the folder is listed without filtering by extension; the full
                    // path is kept in Tag and matched against Aktive_Labeling_Path.
                    foreach (string file in Directory.GetFiles(Einstellungen.Root_Labeling_Folder))
                    {
                        ListBoxItem lb = new ListBoxItem();
                        lb.Content = Path.GetFileNameWithoutExtension(file);
                        lb.Tag = file;
                        box_Load_Labeling.Items.Add(lb);
                    }
                    box_Load_Labeling.IsEnabled = true;
                }
                else
                {
                    // Without the folder only the placeholder remains and the list is disabled.
                    box_Load_Labeling.IsEnabled = false;
                }

                // Reapplies the active path so the editor and the list selection agree with it
                // after the rebuild.
                Set_Aktive_Labeling(Einstellungen.Aktive_Labeling_Path);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void box_Load_Labeling_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Tag holds a full path, or the placeholder for the first item; unless a file of
                // that name exists, the placeholder makes Set_Aktive_Labeling clear all slots.
                ListBoxItem li = box_Load_Labeling.SelectedItem as ListBoxItem;
                Einstellungen.Aktive_Labeling_Path = li.Tag.ToString();
                Set_Aktive_Labeling(Einstellungen.Aktive_Labeling_Path);
            }
            catch (Exception ex)
            {
                // A profile that fails to load is told; an empty selection is not.
                if (box_Load_Labeling.SelectedItem != null) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Setzt die Beschriftungen anhand des geladen Profils.
        /// </summary>        
        public void Set_Aktive_Labeling(string path)
        {
            // A path that names no existing file, such as the placeholder, clears every slot.
            if (!File.Exists(path))
            {
                Remove_Beschriftung_ALL();
                return;
            }

            Beschriftung_Save save = new Beschriftung_Save();
            // A null result leaves the slots and the editor as they were.
            Beschriftung_Save bi = save.Deserialize(path);

            if (bi == null)
                return;

            // Load fills the existing slot objects from the saved data; the centre slot is then
            // put into the controls, which also sets the position to the centre.
            Einstellungen.Links_Oben.Load(bi.Links_Oben);
            Einstellungen.Rechts_Oben.Load(bi.Rechts_Oben);
            Einstellungen.Links_Unten.Load(bi.Links_Unten);
            Einstellungen.Rechts_Unten.Load(bi.Rechts_Unten);
            Einstellungen.Mitte.Load(bi.Mitte);
            Uebernehmen(Einstellungen.Mitte);           

            // Update Watermark
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                Update_Beschriftung_Image();
            }            

            lbl_Profil.Content = path;

            // Update Labeling ComboBox
            Einstellungen.Aktive_Labeling_Path = path;

            // Selecting the matching item raises the selection handler, which loads the same path
            // once more; that second pass finds the item already selected, raises no further event
            // and ends. A path outside the profile folder matches no item and leaves the selection
            // as it is.
            foreach (ListBoxItem it in box_Load_Labeling.Items)
            {
                if (it.Tag.ToString() == Einstellungen.Aktive_Labeling_Path)
                {
                    box_Load_Labeling.SelectedItem = it;
                    break;
                }
            }
            bi = null;
        }
        #endregion

        #region Anzeige
        private void btn_Anzeige_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The single preview needs an active picture, so nothing happens without one.
            if (Einstellungen.AktivePreviewImage == null)
                return;

            Save_Images.Show_rEASYze_Single_Preview();
        }
        #endregion

       

        #region Profile Laden und Löschen
        private void btn_Load_Profil_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.InitialDirectory = Einstellungen.Root_Labeling_Folder;
            ofd.Filter = "rEASYze Files(*.rsz; | *.rsz; ";
            ofd.Multiselect = false;
            // The dialog result is not checked; cancelling leaves FileName empty and skips
            // loading.
            ofd.ShowDialog();

            if (ofd.FileName != string.Empty)
            {
                // Any chosen file is loaded, also from outside the profile folder, where it has no
                // list entry to select.
                Set_Aktive_Labeling(ofd.FileName);
            }            
        }

        private void btn_Delete_Profil_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only an existing file can be deleted.
                if (!File.Exists(Einstellungen.Aktive_Labeling_Path))
                {
                    return;
                }

                // After confirmation the file is removed, all slots are cleared and the list is
                // rebuilt without it.
                if (MessageBox.Show("Delete " + Path.GetFileNameWithoutExtension(Einstellungen.Aktive_Labeling_Path) + " ?", "Delete", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                {
                    File.Delete(Einstellungen.Aktive_Labeling_Path);
                    Remove_Beschriftung_ALL();
                    Load_Labeling_FromFile();
                }
            }
            catch (Exception ex)
            {                
                throw;
            }
        }
        #endregion
    }
}
