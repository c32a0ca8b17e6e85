/*
 * Runs the main window of an image batch editor. It fills the format, rotation, filter and
 * fixed-size dropdowns, and each choice is written into static fields of Einstellungen, which the
 * image, labeling and export code read. Images are queued by Import_Helper from the file dialog,
 * drag-and-drop or the clipboard, then loaded on worker_load; worker_convert exports them either
 * to a preview window or straight to disk. While either worker runs, Oberfläche_Sperren locks the
 * interface, and the shared Abbrechen flag lets the user stop the loop after the current image.
 * Callers choose a panel by setting Einstellungen.Aktive_Show_Control and then calling
 * Show_Control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/* ########################### oOoOOo EASYze oOoOOo ######################## */

namespace rEASYze
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        // Worker für den Export der Bilder
        private BackgroundWorker worker_convert;
        /// <summary>
        /// Runs Bilder_Laden on a thread-pool thread. Its ProgressChanged and RunWorkerCompleted
        /// handlers run back on the UI thread, so only those handlers touch LoadBar, the labels and
        /// the slider.
        /// </summary>
        private BackgroundWorker worker_load;
        /// <summary>
        /// Shared cancel flag for both workers. The cancel button sets it, and the import and
        /// export loops read it after each image. Oberfläche_Sperren(false) puts it back to false
        /// at the end of every run, so a cancel affects only the run in progress.
        /// </summary>
        private Boolean Abbrechen = false;
        // Bilder, deren Export fehlschlug, mit ihrem Fehler
        private List<string> Export_Fehler = new List<string>();

        /// <summary>
        /// The order of steps matters here. Images_List and the temp folder must exist before any
        /// import or clipboard paste can happen. Zurücksetzen comes last because it clears images,
        /// resets every dropdown and calls Show_Control, and all of that needs the controls filled
        /// and the handlers attached first.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            #region  ########## Private Funktionen ##########  
            // Grafische Qualität für die WPF Oberfläche erhöhen
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            // Oberfläche auf näsches Pixel runden!
            this.SnapsToDevicePixels = true;
            this.UseLayoutRounding = true;

            // Liste für Images erstellen
            Einstellungen.Images_List = new List<Edit_Image>();

            // Temp Verzeichnis erstellen
            Import_Helper.Create_Temp_Folder();

            // Ordner für Beschriftungsprofile erstellen
            System.IO.Directory.CreateDirectory(Einstellungen.Root_Labeling_Folder);

            // Verzeichnis setzen
            Einstellungen.Favorite_Folder = (Properties.Settings.Default.Verzeichnis_Patch != string.Empty) ? Properties.Settings.Default.Verzeichnis_Patch : System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
            // A non-empty saved Verzeichnis_Patch setting wins. An empty one falls back to the
            // user's Pictures folder; Path.Combine with a single argument returns that path
            // unchanged. The label shows the folder that normal export will write to.
            this.lbl_Path.Content = Einstellungen.Favorite_Folder;

            // Worker für Konvertierung erstellen
            worker_convert = new BackgroundWorker();
            // Both flags are required. Without WorkerReportsProgress, the ReportProgress calls in
            // the convert loops throw InvalidOperationException; without
            // WorkerSupportsCancellation, CancelAsync throws the same exception.
            worker_convert.WorkerReportsProgress = true;
            worker_convert.WorkerSupportsCancellation = true;
            // Hinweieß setzen was getan werden muss
            worker_convert.DoWork += worker_DoWork;
            // DoWork runs ConvertToImage off the UI thread. ProgressChanged moves the bar, and
            // RunWorkerCompleted shows errors, opens the preview or folder, and unlocks the UI.
            worker_convert.ProgressChanged += worker_ProgressChanged;
            worker_convert.RunWorkerCompleted += worker_RunWorkerCompleted;

            // Worker für Import erstellen
            worker_load = new BackgroundWorker();
            // Same settings as the export worker, for the same reason: Bilder_Laden calls
            // ReportProgress and CancelAsync on this worker.
            worker_load.WorkerReportsProgress = true;
            worker_load.WorkerSupportsCancellation = true;
            // Hinweieß setzen was getan werden muss
            worker_load.DoWork += worker_load_DoWork;
            worker_load.ProgressChanged += worker_load_ProgressChanged;
            worker_load.RunWorkerCompleted += worker_load_RunWorkerCompleted;

            // Standardeinstellung im Converter Dropdown Menu unter Format festlegen
            this.Drop_Format.SetItems(new DropDownItem() { Beschreibung = "JPG", Height = 25 });
            this.Drop_Format.SetItems(new DropDownItem() { Beschreibung = "PNG", Height = 25 });
            this.Drop_Format.SetItems(new DropDownItem() { Beschreibung = "GIF", Height = 25 });
            this.Drop_Format.SetItems(new DropDownItem() { Beschreibung = "TIF", Height = 25 });
            this.Drop_Format.SetItems(new DropDownItem() { Beschreibung = "BMP", Height = 25 });
            this.Drop_Format.SetItems(new DropDownItem() { Beschreibung = "AUTO", Height = 25 });
            // Drop_Format_MouseDown matches the Beschreibung texts above character for character
            // through AktiveText. An item renamed here but not in that switch would be selectable
            // yet change no setting.
            this.Drop_Format.MouseDown += new MouseButtonEventHandler(Drop_Format_MouseDown);

            // Standardeinstellung im Converter Dropdown Menu unter Rotate (rotation) festlegen
            this.Drop_Rotate.SetItems(new DropDownItem() { Beschreibung = "Landscape", Height = 25 });
            this.Drop_Rotate.SetItems(new DropDownItem() { Beschreibung = "Portrait", Height = 25 });
            this.Drop_Rotate.SetItems(new DropDownItem() { Beschreibung = "90 °", Height = 25 });
            this.Drop_Rotate.SetItems(new DropDownItem() { Beschreibung = "180 °", Height = 25 });
            this.Drop_Rotate.SetItems(new DropDownItem() { Beschreibung = "270 °", Height = 25 });
            this.Drop_Rotate.SetItems(new DropDownItem() { Beschreibung = "AUTO", Height = 25 });
            // The rotation handler also matches these exact texts, including the space before the
            // degree sign in "90 °", "180 °" and "270 °".
            this.Drop_Rotate.MouseDown += new MouseButtonEventHandler(Drop_Rotate_MouseDown);

            // Standardeinstellung im Converter Dropdown Menu unter Filter festlegen
            this.Drop_Filter.SetItems(new DropDownItem() { Beschreibung = "Gray", Height = 25 });
            this.Drop_Filter.SetItems(new DropDownItem() { Beschreibung = "Sepia", Height = 25 });
            this.Drop_Filter.SetItems(new DropDownItem() { Beschreibung = "B & W", Height = 25 });
            this.Drop_Filter.SetItems(new DropDownItem() { Beschreibung = "Invert", Height = 25 });
            this.Drop_Filter.SetItems(new DropDownItem() { Beschreibung = "Negative", Height = 25 });
            this.Drop_Filter.SetItems(new DropDownItem() { Beschreibung = "Polaroid", Height = 25 });
            // The "- - -" entry is the no-filter choice; the filter handler maps it to NoFilter
            // and turns Show_Filters off.
            this.Drop_Filter.SetItems(new DropDownItem() { Beschreibung = "- - -", Height = 25 });
            this.Drop_Filter.MouseDown += new MouseButtonEventHandler(Drop_Filter_MouseDown);

            // Klick im Slider aktualisiert das aktive Bild
            this.ItemSlider.STP_Slider.MouseDown += new MouseButtonEventHandler(STP_Slider_MouseDown);

            // Standardeinstellung im Converter Dropdown Menu unter Resizing festlegen
            this.Drop_FixFormate.SetItems(new DropDownItem() { Beschreibung = "320 x 240", Height = 25, Orientation = HorizontalAlignment.Center });
            this.Drop_FixFormate.SetItems(new DropDownItem() { Beschreibung = "640 x 480", Height = 25, Orientation = HorizontalAlignment.Center });
            this.Drop_FixFormate.SetItems(new DropDownItem() { Beschreibung = "800 x 600", Height = 25, Orientation = HorizontalAlignment.Center });
            this.Drop_FixFormate.SetItems(new DropDownItem() { Beschreibung = "1024 x 768", Height = 25, Orientation = HorizontalAlignment.Center });
            this.Drop_FixFormate.SetItems(new DropDownItem() { Beschreibung = "1280 x 960", Height = 25, Orientation = HorizontalAlignment.Center });
            this.Drop_FixFormate.SetItems(new DropDownItem() { Beschreibung = "1600 x 1200", Height = 25, Orientation = HorizontalAlignment.Center });
            // Each preset fills only the width box. The "QUICK SIZE" entry falls through the
            // handler with no effect, and the dropdown is reset after every pick.
            this.Drop_FixFormate.SetItems(new DropDownItem() { Beschreibung = "QUICK SIZE", Height = 25, Orientation = HorizontalAlignment.Center });
            this.Drop_FixFormate.MouseDown += new MouseButtonEventHandler(Drop_FixFormate_MouseDown);

            // HandleKeyPress Event für das MainWindow erstellen
            this.PreviewKeyDown += new KeyEventHandler(MainWindow_PreviewKeyDown);

            // Remove temp folder on Windows Close Event
            this.Closed += MainWindow_Closed;
            #endregion

            #region  ########## CUT_Image für De/Aktivieren des Fähnchens und des Cut Modus ##########  

            // Clicking the cut button rebuilds the cut, labeling and color previews, the size
            // display and the Exif data from the current settings.
            this.Cut_Image.BTN_CUT.MouseDown += (a, e) =>
            {
                // Cut Modus setzen
                Update_Aktive_Image();
            };

            // Position des Textes geändert
            this.Cut_Image.TextPositionChanged += Cut_Image_TextPositionChanged;

            #endregion

            #region  ########## Buttons für die Einstellungen STATUS anzeigen ##########  

            // Both panels' OK buttons share one handler that returns to the cut view. The cut view
            // reloads the labeling list, so a profile just saved in the labeling panel shows up in
            // the dropdown.
            this.Beschriftungs_Control.btn_OKEY.MouseDown += btn_OKEY_MouseDown;
            this.Color_Settings_Control.btn_OKEY.MouseDown += btn_OKEY_MouseDown;
            #endregion

            #region  ########## Export Optionen ##########  

            // Back returns to the cut view. Start writes into the favorite folder, and Quick Save
            // writes into a freshly created random folder.
            this.Export_Controls.btn_Back.MouseDown += Btn_Back_MouseDown;
            this.Export_Controls.btn_Start_Export.MouseDown += Btn_Start_Export_MouseDown;
            this.Export_Controls.btn_Quick_Save.MouseDown += Btn_Quick_Save_MouseDown;
            #endregion

            #region  ########## Labeling ##########  

            // Liste laden
            this.Update_Load_Labeling();

            // Drop geändert
            this.Drop_Lagebling.MouseDown += Drop_Lagebling_MouseDown;
            #endregion

            // Focus goes to the slider and not to a text box, because MainWindow_PreviewKeyDown
            // ignores every key while a TextBox has keyboard focus.
            this.ItemSlider.Focus();
            // Brings every setting, dropdown and panel to its default state and shows the cut
            // view, so the first image loaded starts from a known configuration.
            this.Zurücksetzen();
        }

        /// <summary>
        /// Removes the temp folder when the window closes, including the PNG files written there by
        /// clipboard pastes.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            Import_Helper.Remove_Temp_Folder();
        }

        /// <summary>
        /// Applies a labeling profile picked from the dropdown. While Drop is true the handler
        /// returns without doing anything. Otherwise the item's Tag (a profile file path, or "- -
        /// -" for the last entry) is handed to the labeling control, the cut preview redraws its
        /// label, and the button highlight follows Check_Is_Labeling.
        /// </summary>
        private void Drop_Lagebling_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DroDownMenu Paser = sender as DroDownMenu;

            if (Paser.Drop)
            {

                return;
            }

            this.Beschriftungs_Control.Set_Aktive_Labeling(Paser.Aktive_Item.Tag.ToString());

            this.Cut_Image.Update_Labeling();


            if (this.Beschriftungs_Control.Check_Is_Labeling())
            {
                this.BTN_Labeling.Background = Einstellungen.Aktive_Brush;
            }
            else
            {
                this.BTN_Labeling.Background = Einstellungen.Normal_Brush;
            };

        }

        /// <summary>
        /// Rebuilds the labeling dropdown from the files in Root_Labeling_Folder. Each file becomes
        /// one item whose text is its name without extension and whose Tag is its full path; for
        /// example, a file "Stamp.xml" appears as "Stamp". A "- - -" entry is always appended last,
        /// and the item matching the active profile is selected.
        /// </summary>
        private void Update_Load_Labeling()
        {
            //  Liste löschen - leer machen
            this.Drop_Lagebling.Clear();

            // Any exception ends the rebuild silently. The dropdown then keeps whatever items were
            // added before the failure, possibly without the trailing "- - -" entry.
            try
            {
                // exestiert der Ordner?
                if (System.IO.Directory.Exists(Einstellungen.Root_Labeling_Folder))
                {
                    // Mach aus jeder Datei im Ordner einen Eintrag im DropdownMenu
                    foreach (string picPath in System.IO.Directory.GetFiles(Einstellungen.Root_Labeling_Folder))
                    {
                        var item = new DropDownItem();
                        item.Beschreibung = System.IO.Path.GetFileNameWithoutExtension(picPath);
                        item.Tag = picPath;
                        item.Height = 25;
                        Drop_Lagebling.SetItems(item);
                    }
                    // Lableing Drop einschalten
                    Drop_Lagebling.IsEnabled = true;
                }
                else
                {
                    // Button aus und Zurück zu ---
                    Drop_Lagebling.IsEnabled = false;
                }

                // - - zum schluss
                var item2 = new DropDownItem();
                item2.Beschreibung = "- - -";
                item2.Tag = "- - -";
                item2.Height = 25;
                Drop_Lagebling.SetItems(item2);
                // The lookup uses the file name without extension of Aktive_Labeling_Path, which
                // is the same form used for each item's Beschreibung above, so the active profile
                // is found by name.
                Drop_Lagebling.SetAktiveItem_By_Name(System.IO.Path.GetFileNameWithoutExtension(Einstellungen.Aktive_Labeling_Path));
            }
            catch (Exception)
            {

            }

        }


        private void Btn_Back_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Einstellungen.Aktive_Show_Control = Einstellungen.Aktive_Control.Cut_Control;
            this.Show_Control();
        }

        /// <summary>
        /// Shared by the OK buttons of the labeling and color panels. It only switches the view,
        /// because both panels keep their changes in their own state.
        /// </summary>
        private void btn_OKEY_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Zurück zu Cut Control
            Einstellungen.Aktive_Show_Control = Einstellungen.Aktive_Control.Cut_Control;
            this.Show_Control();
        }


        #region ########################  SHOW CONTROL NACH AKTIVEN WERTEN ############################

        /// <summary>
        /// Exactly one of the four panels is shown per case, and the other three are hidden. The
        /// image settings and options bars are visible only in the cut view. The cut, labeling and
        /// color cases each reload their preview from the active image; the export case loads no
        /// preview.
        /// </summary>
        private void Show_Control()
        {
            switch (Einstellungen.Aktive_Show_Control)
            {
                case (Einstellungen.Aktive_Control.Cut_Control):

                    // Schnitt Vorgang
                    this.Cut_Image.Show_Control(true);
                    // Beschriftung
                    this.Beschriftungs_Control.Show_Control(false);
                    // Korrektur Einstellungen
                    this.Color_Settings_Control.Show_Control(false);
                    // Einstellung Export
                    this.Export_Controls.Show_Control(false);

                    // Vorschau Button einblenden
                    this.Image_Settings_Control.Visibility = System.Windows.Visibility.Visible;
                    // After leaving the labeling or color panel, the cut view reloads its image,
                    // because those panels may have changed what the preview must show.
                    this.Image_Options_Control.Visibility = System.Windows.Visibility.Visible;

                    // Letztes Bild laden Cut_Modus (eventuell geändert)
                    this.Cut_Image.Set_Aktive_Image();

                    // Aktive Schalter im UI anzeigen
                    if (Einstellungen.Show_Color_Settings)
                    {
                        this.BTN_Color_Settings.Background = Einstellungen.Aktive_Brush;
                    }
                    else
                    {
                        this.BTN_Color_Settings.Background = System.Windows.Media.Brushes.White;
                    };

                    // Labeling vielleich leer oder neu gezeichnet? *reload*
                    this.Update_Load_Labeling();

                    // The labeling button is highlighted whenever the labeling control reports an
                    // active profile, and it returns to the normal brush when "- - -" is selected.
                    if (this.Beschriftungs_Control.Check_Is_Labeling())
                    {
                        this.BTN_Labeling.Background = Einstellungen.Aktive_Brush;
                    }
                    else
                    {
                        this.BTN_Labeling.Background = Einstellungen.Normal_Brush;
                    };

                    break;

                // Uebernehmen receives the stored Aktive_Beschiftungs_Position.
                // BTN_Labeling_MouseDown sets that position to Mitte before switching here, while
                // Cut_Image_TextPositionChanged leaves it as it is.
                case (Einstellungen.Aktive_Control.Beschriftungs_Control):

                    // Schnitt
                    this.Cut_Image.Show_Control(false);
                    // Beschriftung
                    this.Beschriftungs_Control.Show_Control(true);
                    // Korrektur Einstellungen
                    this.Color_Settings_Control.Show_Control(false);
                    // Einstellung Export
                    this.Export_Controls.Show_Control(false);

                    // Aktuellste Einstellung laden
                    this.Beschriftungs_Control.Uebernehmen(Einstellungen.Aktive_Beschiftungs_Position);

                    // Vorschau Button ausblenden
                    this.Image_Settings_Control.Visibility = System.Windows.Visibility.Hidden;
                    this.Image_Options_Control.Visibility = System.Windows.Visibility.Hidden;

                    // Aktive Vorschauimage Setzen
                    this.Beschriftungs_Control.Set_Aktive_Image();

                    break;

                case (Einstellungen.Aktive_Control.Color_Settings_Control):

                    // Schnitt
                    this.Cut_Image.Show_Control(false);
                    // Beschriftung
                    this.Beschriftungs_Control.Show_Control(false);
                    // Korrektur Einstellungen
                    this.Color_Settings_Control.Show_Control(true);
                    // Einstellung Export
                    this.Export_Controls.Show_Control(false);

                    // Vorschau Button ausblenden
                    this.Image_Settings_Control.Visibility = System.Windows.Visibility.Hidden;
                    this.Image_Options_Control.Visibility = System.Windows.Visibility.Hidden;

                    // The color panel loads the active image so its corrections are shown on the
                    // current picture.
                    this.Color_Settings_Control.Set_Aktive_Image();

                    break;

                // The export panel needs no preview image; it only offers the start, quick-save
                // and back buttons wired in the constructor.
                case (Einstellungen.Aktive_Control.Export_Control):

                    // Schnitt
                    this.Cut_Image.Show_Control(false);
                    // Beschriftung
                    this.Beschriftungs_Control.Show_Control(false);
                    // Korrektur Einstellungen
                    this.Color_Settings_Control.Show_Control(false);
                    // Einstellung Export
                    this.Export_Controls.Show_Control(true);

                    // Vorschau Button ausblenden
                    this.Image_Settings_Control.Visibility = System.Windows.Visibility.Hidden;
                    this.Image_Options_Control.Visibility = System.Windows.Visibility.Hidden;

                    break;
            }
        }
        #endregion

        /// <summary>
        /// Opens the labeling panel when the cut control reports that the text position changed.
        /// Without an active image nothing happens. Aktive_Beschiftungs_Position is not touched
        /// here, so the panel applies whatever position is currently stored in Einstellungen.
        /// </summary>
        private void Cut_Image_TextPositionChanged(object sender, EventArgs e)
        {
            // Beschriftung anzeigen
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            };

            // Rufe direkt Schnitt Ansicht zum bearbeiten auf!
            Einstellungen.Aktive_Show_Control = Einstellungen.Aktive_Control.Beschriftungs_Control;
            this.Show_Control();
        }



        #region ########################  Aktives Image erhalten & Anezige Aktualisieren ############################

        /// <summary>
        /// Central refresh, called after every change to rotation, filter, flip or selection. It
        /// does nothing without an active image. Otherwise the three panels rebuild their previews
        /// from Einstellungen, the export size is recomputed, and the Exif grid reads the image
        /// file from Image_Path.
        /// </summary>
        private void Update_Aktive_Image()
        {
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            };

            // Image Cut Zurücksetzen
            this.Cut_Image.Set_Aktive_Image();

            // Beschriftung Image Zurücksetzen
            this.Beschriftungs_Control.Set_Aktive_Image();

            // Image Effect Zurücksetzen
            this.Color_Settings_Control.Set_Aktive_Image();

            // Größen Anzeige Aktualisieren
            this.Update_Size_Anzeige();

            // Exif lesen und anzeigen
            this.Exif_Grid.Show_Exif_Data(Einstellungen.AktivePreviewImage.Image_Path);
        }

        #endregion

        /// <summary>
        /// Set_Final_Image_Size works out the export size from the current scale and width/height
        /// settings, and LiveSize_Grid then shows that size. The slider and both size text boxes
        /// call this on every change, so the display stays current while typing.
        /// </summary>
        private void Update_Size_Anzeige()
        {
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }

            Einstellungen.AktivePreviewImage.Set_Final_Image_Size();
            this.LiveSize_Grid.SetSize(Einstellungen.AktivePreviewImage);
        }

        #region ########################  Bild Löschen ist voll zwei mall vorhanden :"/ ############################

        /// <summary>
        /// The active image is removed first so the panels, size display and Exif grid are emptied
        /// and the view returns to cut. Then every remaining Edit_Image is cleared, the list is
        /// replaced with a new empty one, the slider is reset and the counters are redrawn.
        /// </summary>
        private void Remove_All_Images()
        {
            this.Remove_Aktive_Image();

            // Alles löschen
            for (int i = 0; i < Einstellungen.Images_List.Count; i++)
            {
                // Clear is called on every image before the list is emptied, so each image
                // releases its own data rather than only being dropped from the list.
                Einstellungen.Images_List[i].Clear();
            }

            // Liste löschen
            Einstellungen.Images_List.Clear();

            // Liste leer mamchen :)
            Einstellungen.Images_List = new List<Edit_Image>();

            // New slider
            this.ItemSlider.Zurücksetzen();

            // Labeling und Countet neu zeichneb
            this.UpdateImageCount();

            // Clear RAM
            GC.Collect();
            // A full collection followed by waiting for finalizers makes the runtime reclaim the
            // memory of the cleared images right away instead of at some later collection.
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Without an active image nothing happens. Otherwise the image is cleared, taken out of
        /// Images_List, and removed from the cut, color, labeling and slider views. The counters,
        /// size and Exif displays are reset, and the cut view is shown again.
        /// </summary>
        private void Remove_Aktive_Image()
        {
            // Abbruch
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }

            // Aktives Image verwerfen
            Einstellungen.AktivePreviewImage.Clear();

            // Item löschen
            Einstellungen.Images_List.Remove(Einstellungen.AktivePreviewImage);


            // Clear Schnitt
            this.Cut_Image.Remove_Image();

            // Clear Farbeinstellungen
            this.Color_Settings_Control.RemoveImage();

            // Clear Beschriftung
            this.Beschriftungs_Control.RemoveImage();

            // Clear Vorschau
            this.ItemSlider.RemoveImage();

            // Labeling und Countet neu zeichneb
            this.UpdateImageCount();

            // Größe Zurücksetzen im SLider
            this.LiveSize_Grid.Zurücksetzen();

            // Exif zurücksetzen
            this.Exif_Grid.Zurücksetzen();

            // Cut Control auf Cut Ansicht setzen (damit osoon wieder ein Target vorhanden ist aktiv)
            Einstellungen.Aktive_Show_Control = Einstellungen.Aktive_Control.Cut_Control;
            this.Show_Control();
        }
        #endregion

        #region ########################  Verschiebung der Bilder im Preview ############################
        /// <summary>
        /// PreviewKeyDown tunnels from the window down, so the window sees keys before any child
        /// control handles them. Delete removes the active image, the arrow keys step through the
        /// slider, and Ctrl+V and Ctrl+C use the clipboard. Only the left Ctrl key is tested.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys in a text box belong to the text, not to the image list
            if (Keyboard.FocusedElement is TextBox) return;

            // No acces for Buttons while slider are off
            if (!this.ItemSlider.IsEnabled)
            {
                // The slider is disabled while a worker runs, so every shortcut is ignored during
                // import and export.
                return;
            }

            // Delete
            if (e.Key == Key.Delete)
            {
                Remove_Aktive_Image();
            }

            //  Links bzw. hoch
            if (e.Key == Key.Up || e.Key == Key.Left)
            {
                // neue Listenposition
                int index = this.ItemSlider.STP_Slider.Children.IndexOf(this.ItemSlider.AktiveItem);

                // Abbruch beim letzten
                if (index >= 1)
                {
                    // IndexOf returns -1 when AktiveItem is not among the children, and then this
                    // branch does nothing. For example, index 3 moves to child 2, while index 0
                    // stays where it is.
                    this.ItemSlider.SetAktiveItem(this.ItemSlider.STP_Slider.Children[index - 1] as Item_Images);
                    Set_Aktive_Image();
                }
            }

            //  Rechts bzw. runter
            if (e.Key == Key.Down || e.Key == Key.Right)
            {
                // neue Listenposition
                int index = this.ItemSlider.STP_Slider.Children.IndexOf(this.ItemSlider.AktiveItem);

                // Abbruch beim letzten
                if (index < this.ItemSlider.STP_Slider.Children.Count - 1)
                {
                    // With 5 children, index 4 is the last one and 4 < 4 fails, so nothing moves.
                    // An index of -1 passes the test and selects the first child.
                    this.ItemSlider.SetAktiveItem(this.ItemSlider.STP_Slider.Children[index + 1] as Item_Images);
                    Set_Aktive_Image();
                }
            }

            // Image aus Zwischenablage importieren ( als Kopie uns als PNG speihern )
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.V)
            {
                // The pasted image is written to the temp folder as a PNG and then imported like
                // any other file.
                Bilder_Laden_Clipboard();
            }

            // Image in Zwischenablage kopieren
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.C)
            {
                // Copying needs an active image. The Animation_Finish animation on the cut control
                // then confirms the copy.
                if (Einstellungen.AktivePreviewImage == null)
                {
                    return;
                }
                // Image in Zwischenablage kopieren
                Save_Images.Copy_to_Clipboard();

                // Fähnchen Animieren
                this.Cut_Image.Animation_Finish.Start();
            }
        }

        /// <summary>
        /// A click in the slider may have changed the selection, so the active image is read again.
        /// </summary>
        private void STP_Slider_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Img aktuallisieren
            this.Set_Aktive_Image();
        }

        /// <summary>
        /// Copies the slider's selection into Einstellungen.AktivePreviewImage, which every panel
        /// reads, and then refreshes everything. Focus goes back to the slider so later arrow keys
        /// reach MainWindow_PreviewKeyDown and not a text box.
        /// </summary>
        private void Set_Aktive_Image()
        {
            Einstellungen.AktivePreviewImage = this.ItemSlider.AktiveImage;
            this.Update_Aktive_Image();

            // Focus neu setzen
            this.ItemSlider.STP_Slider.Focus();
        }

        #endregion

        #region ########################  Dropdown Function ############################ 

        /* #########################  Format Drop Down ############################### */
        private void Drop_Format_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Unlike the rotation and filter handlers, this one does not check Drop, so it runs on
            // every click of the format dropdown.
            DroDownMenu Paser = sender as DroDownMenu;
            String aktive_Format = Paser.AktiveText;

            // Get Format
            switch (aktive_Format)
            {
                // A fixed format sets Datei_Type and turns Random_Image_Type off. "AUTO" clears
                // Datei_Type and turns Random_Image_Type on. Texts not listed leave both settings
                // as they were.
                case "JPG":
                    Einstellungen.Datei_Type = "JPG";
                    Einstellungen.Random_Image_Type = false;
                    break;
                case "PNG":
                    Einstellungen.Datei_Type = "PNG";
                    Einstellungen.Random_Image_Type = false;
                    break;
                case "GIF":
                    Einstellungen.Datei_Type = "GIF";
                    Einstellungen.Random_Image_Type = false;
                    break;
                case "TIF":
                    Einstellungen.Datei_Type = "TIF";
                    Einstellungen.Random_Image_Type = false;
                    break;
                case "BMP":
                    Einstellungen.Datei_Type = "BMP";
                    Einstellungen.Random_Image_Type = false;
                    break;

                // The automatic choice is the same state Zurücksetzen sets as the default.
                case "AUTO":
                    Einstellungen.Datei_Type = string.Empty;
                    Einstellungen.Random_Image_Type = true;

                    break;
            };
            // Farb Effekt UI
            if (Paser.Changed)
            {
                // The Changed flag of the dropdown decides whether the button is highlighted, so
                // the highlight marks any choice that differs from the dropdown's default.
                this.BTN_Format.Background = Einstellungen.Aktive_Brush;
            }
            else
            {
                this.BTN_Format.Background = Einstellungen.Normal_Brush;
            };
        }

        /// <summary>
        /// Each size preset checks the proportions box and writes only the width. Setting the Text
        /// raises txt_ImageWidth_TextChanged, which stores the number in New_Image_Size_Width. For
        /// example, "800 x 600" enters 800, and the height box is left to proportional sizing. The
        /// lbl_Size foreground switches to the normal brush to show that percentage scaling is no
        /// longer the active choice.
        /// </summary>
        private void Drop_FixFormate_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DroDownMenu Paser = sender as DroDownMenu;
            String aktive_Format = Paser.AktiveText;

            // Is Fix
            switch (aktive_Format)
            {
                case "QUICK SIZE":
                    break;

                case "320 x 240":
                    this.btn_Proportionen.IsChecked = true;
                    this.txt_ImageWidth.Text = "320";
                    this.lbl_Size.Foreground = Einstellungen.Normal_Brush;
                    break;

                case "640 x 480":
                    this.btn_Proportionen.IsChecked = true;
                    this.txt_ImageWidth.Text = "640";
                    this.lbl_Size.Foreground = Einstellungen.Normal_Brush;
                    break;

                case "800 x 600":
                    this.btn_Proportionen.IsChecked = true;
                    this.txt_ImageWidth.Text = "800";
                    this.lbl_Size.Foreground = Einstellungen.Normal_Brush;
                    break;
                case "1024 x 768":
                    this.btn_Proportionen.IsChecked = true;
                    this.txt_ImageWidth.Text = "1024";
                    this.lbl_Size.Foreground = Einstellungen.Normal_Brush;
                    break;
                case "1280 x 960":
                    this.btn_Proportionen.IsChecked = true;
                    this.txt_ImageWidth.Text = "1280";
                    this.lbl_Size.Foreground = Einstellungen.Normal_Brush;
                    break;
                case "1600 x 1200":
                    this.btn_Proportionen.IsChecked = true;
                    this.txt_ImageWidth.Text = "1600";
                    this.lbl_Size.Foreground = Einstellungen.Normal_Brush;
                    break;
            };
            // Resetting the dropdown right away makes it act as a one-shot picker; the entered
            // width stays in the text box after the reset.
            this.Drop_FixFormate.Zurücksetzen();
        }

        /* #########################  Rotation Drop Down ############################### */

        private void Drop_Rotate_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Returns while Drop is true. "Landscape" and "Portrait" each turn on one automatic
            // orientation with no fixed rotation. The three angles set a fixed RotateFlipType and
            // turn both automatic flags off. "AUTO" clears all three settings, which is the same
            // state Zurücksetzen sets.
            DroDownMenu Paser = sender as DroDownMenu;
            if (Paser.Drop) return;

            String aktive_Format = Paser.AktiveText;

            // Drehung alles zurücksetzen
            switch (aktive_Format)
            {
                case "Landscape":
                    Einstellungen.AutoQuerFormat = true;
                    Einstellungen.AutoHochFormat = false;
                    Einstellungen.Rotation = System.Drawing.RotateFlipType.RotateNoneFlipNone;
                    break;

                case "Portrait":
                    Einstellungen.AutoQuerFormat = false;
                    Einstellungen.AutoHochFormat = true;
                    Einstellungen.Rotation = System.Drawing.RotateFlipType.RotateNoneFlipNone;
                    break;

                case "90 °":
                    Einstellungen.Rotation = RotateFlipType.Rotate90FlipNone;
                    Einstellungen.AutoQuerFormat = false;
                    Einstellungen.AutoHochFormat = false;
                    break;

                case "180 °":
                    Einstellungen.Rotation = RotateFlipType.Rotate180FlipNone;
                    Einstellungen.AutoQuerFormat = false;
                    Einstellungen.AutoHochFormat = false;
                    break;

                case "270 °":
                    Einstellungen.Rotation = RotateFlipType.Rotate270FlipNone;
                    Einstellungen.AutoQuerFormat = false;
                    Einstellungen.AutoHochFormat = false;
                    break;

                case "AUTO":
                    Einstellungen.Rotation = RotateFlipType.RotateNoneFlipNone;
                    Einstellungen.AutoQuerFormat = false;
                    Einstellungen.AutoHochFormat = false;
                    break;
            };

            // Image Update
            if (Einstellungen.AktivePreviewImage != null)
            {
                // The preview is rebuilt so the new rotation shows at once. Without an active
                // image, only the setting changes.
                this.Update_Aktive_Image();
            }

            // Farb Effekt UI
            if (Paser.Changed)
            {
                this.BTN_Rotate.Background = Einstellungen.Aktive_Brush;
            }
            else
            {
                this.BTN_Rotate.Background = Einstellungen.Normal_Brush;
            };
        }

        /* #########################  Filter Drop Down ############################### */
        private void Drop_Filter_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Returns while Drop is true. Every named filter sets Filter and turns Show_Filters
            // on, and "- - -" selects NoFilter and turns Show_Filters off, so Show_Filters is true
            // only while a real filter is chosen.
            DroDownMenu Paser = sender as DroDownMenu;
            if (Paser.Drop) return;

            String aktive_Format = Paser.AktiveText;

            // Filter set
            switch (aktive_Format)
            {
                case "Gray":
                    Einstellungen.Filter = Einstellungen.Filters.Gray;
                    Einstellungen.Show_Filters = true;
                    break;

                case "Sepia":
                    Einstellungen.Filter = Einstellungen.Filters.Sepia;
                    Einstellungen.Show_Filters = true;
                    break;

                case "B & W":
                    Einstellungen.Filter = Einstellungen.Filters.BlackWhite;
                    Einstellungen.Show_Filters = true;
                    break;

                case "Invert":
                    Einstellungen.Filter = Einstellungen.Filters.Invert;
                    Einstellungen.Show_Filters = true;
                    break;

                case "Negative":
                    Einstellungen.Filter = Einstellungen.Filters.Negative;
                    Einstellungen.Show_Filters = true;
                    break;

                case "Polaroid":
                    Einstellungen.Filter = Einstellungen.Filters.Polaroid;
                    Einstellungen.Show_Filters = true;
                    break;

                case "- - -":
                    Einstellungen.Filter = Einstellungen.Filters.NoFilter;
                    Einstellungen.Show_Filters = false;
                    break;
            };


            // Image Update
            if (Einstellungen.AktivePreviewImage != null)
            {
                // The preview is rebuilt so the chosen filter shows at once.
                this.Update_Aktive_Image();
            }

            // Farb Effekt UI
            if (Paser.Changed)
            {
                this.BTN_Filter.Background = Einstellungen.Aktive_Brush;
            }
            else
            {
                this.BTN_Filter.Background = Einstellungen.Normal_Brush;
            };
        }
        #endregion


        #region ########################  Bilder exportierne no master image on disk ############################

        // Worker abgeschlossen
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Bilder nennen, deren Export fehlschlug
            if (this.Export_Fehler.Count > 0)
            {
                // Lists, one per line, the "file name: error" entries collected by the convert
                // loops. The list is then emptied so the next run reports only its own failures.
                MessageBox.Show(string.Join(Environment.NewLine, this.Export_Fehler));
                this.Export_Fehler.Clear();
            }

            // Quick Save hat keine Vorschau
            if (!Einstellungen.Show_Preview_Window)
            {
                // Runs for both normal and quick export. The target folder is opened through the
                // shell only if it exists, so a missing folder shows nothing.
                if (System.IO.Directory.Exists(Einstellungen.Save_Folder))
                {
                    // Open Folder
                    System.Diagnostics.Process.Start(Einstellungen.Save_Folder);
                }
            };

            // PreviewWindow öffnen
            if (Einstellungen.Show_Preview_Window)
            {
                // The preview window is modal, so the code below waits until it closes. It is then
                // cleared, and Show_Preview_Window is set back to false so the next export goes to
                // disk unless the preview button is pressed again.
                PreviewWindow previewWindow = new PreviewWindow(Save_Images.Final_Preview_Images_List);
                {
                    previewWindow.Owner = this;
                    previewWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                };
                previewWindow.ShowDialog();

                previewWindow.Clear();
                Einstellungen.Show_Preview_Window = false;
            };

            // Update slider :)
            if (this.ItemSlider.AktiveImage != null)
            {
                // Re-reads the slider's selection after the run and rebuilds its live preview and
                // labeling, so the editor shows the current image again.
                Einstellungen.AktivePreviewImage = this.ItemSlider.AktiveImage;
                Einstellungen.AktivePreviewImage.Update_Live_Preview_Image();
                Edit_Labeling.Update_Labeling();
            }

            // Clear Final Image :)
            Save_Images.Clear_Preview_Images();

            // Cancel all set up
            this.worker_convert.CancelAsync();
            this.worker_convert.Dispose();
            // Unlocking also resets the export panel, progress bar, counter label and Abbrechen
            // flag, ready for the next run.
            this.Oberfläche_Sperren(false);


            // Clear RAM
            GC.Collect();
            // Forces a collection after the export so that memory from the bitmaps made during the
            // run is reclaimed right away.
            GC.WaitForPendingFinalizers();

        }

        // Worker Fortschritt
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage here holds the one-based image number passed to ReportProgress,
            // not a percentage. LoadBar.Maximum is the list count, so the third of 10 images shows
            // the bar at 3 and the label "3/10".
            this.LoadBar.Value = e.ProgressPercentage;
            this.lbl_AnzeigeLaden.Content = e.ProgressPercentage.ToString() + "/" + Einstellungen.Images_List.Count.ToString();
        }

        // Worker Thread export bilder from Preview
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. ConvertToImage reads the save mode and preview settings
            // that the caller set before starting the worker.
            this.ConvertToImage();
        }

        /// <summary>
        /// Asks the running loop to stop. The flag is read only after the current image is
        /// finished, so that image is still completed. The Save and Cancel buttons swap back
        /// immediately.
        /// </summary>
        private void btn_Abbrechen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.worker_convert != null && this.worker_load != null)
            {
                this.Abbrechen = true;
                this.btn_SAVE.Visibility = System.Windows.Visibility.Visible;
                this.btn_Abbrechen.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Callers set Quick_Save, Normal_Save or Show_Preview_Window before calling this, because
        /// ConvertToImage reads them on the worker thread. RunWorkerAsync throws
        /// InvalidOperationException if the export worker is still busy.
        /// </summary>
        public void Start_Image_Export()
        {
            // Input Lock
            this.Oberfläche_Sperren(true);
            // Hauptthread einschalten
            this.worker_convert.RunWorkerAsync();
        }

        // Safety and UI und so...
        private void Oberfläche_Sperren(bool sperren)
        {

            // Locking disables the converter, background-option and option grids and the slider,
            // and shows Cancel in place of Save.
            if (sperren == true)
            {
                this.Grid_Converter.IsEnabled = false;
                this.Grid_BG_Option.IsEnabled = false;
                this.Grid_Option.IsEnabled = false;
                this.ItemSlider.IsEnabled = false;
                this.ItemSlider.Focusable = false;
                this.btn_SAVE.Visibility = System.Windows.Visibility.Hidden;

                this.btn_Abbrechen.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Unlocking reverses each step of the lock, resets the progress display to "0/N"
                // for the current image count, and clears Abbrechen. The rename hint is shown
                // again when no new name is entered.
                Export_Controls.Zurücksetzen();

                this.Grid_Converter.IsEnabled = true;
                this.Grid_BG_Option.IsEnabled = true;
                this.Grid_Option.IsEnabled = true;
                this.ItemSlider.IsEnabled = true;
                this.ItemSlider.Focusable = true;
                this.btn_Abbrechen.Visibility = System.Windows.Visibility.Hidden;
                this.btn_SAVE.Visibility = System.Windows.Visibility.Visible;

                this.LoadBar.Value = 0;
                this.lbl_AnzeigeLaden.Content = "0/" + Einstellungen.Images_List.Count.ToString();
                this.Abbrechen = false;

                if (txt_Rename.Text == string.Empty)
                {
                    this.lbl_Width_Rename.Visibility = System.Windows.Visibility.Visible;
                };
                this.UpdateImageCount();
            }
        }



        /// <summary>
        /// Fills a new Final_Preview_Images_List on each run, so the preview window shows only this
        /// run's results. Progress is reported as the one-based image number after each image.
        /// </summary>
        private void Convert_Preview_Images()
        {

            Save_Images.Final_Preview_Images_List = new List<BitmapImage>();
            // Menü Bilder durchgehen (Aktive)
            for (int i = 0; i < Einstellungen.Images_List.Count; i++)
            {
                // Abbrechen is checked only after an image succeeds. A failing image goes straight
                // to the catch block, so neither progress nor cancellation is handled for it.
                try
                {
                    // Workflow Speichern Thread friendly Image transfer
                    Save_Images.Generate_Final_Preview(Einstellungen.Images_List[i]);

                    // Fortschrittsmeldung geben und Fortschritt anzeigen
                    if (this.worker_convert != null)
                    {
                        this.worker_convert.ReportProgress(i + 1);
                    }

                    // Error Abbruch
                    if (Abbrechen == true)
                    {
                        this.worker_convert.CancelAsync();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // The image is skipped and the others go on; the error is shown at the end.
                    this.Export_Fehler.Add(Path.GetFileName(Einstellungen.Images_List[i].Image_Path) + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Same loop as the preview conversion, but each image is written to disk by
        /// Save_Final_Pictures with an empty string as the second argument. A failing image is
        /// recorded in Export_Fehler and the loop continues.
        /// </summary>
        private void Convert_Final_Images()
        {
            // Menü Bilder durchgehen (Aktive)
            for (int i = 0; i < Einstellungen.Images_List.Count; i++)
            {
                try
                {
                    // Workflow Speichern Thread friendly Image transfer
                    Save_Images.Save_Final_Pictures(Einstellungen.Images_List[i], string.Empty);

                    // Fortschrittsmeldung geben und Fortschritt anzeigen
                    if (this.worker_convert != null)
                    {
                        this.worker_convert.ReportProgress(i + 1);
                    }

                    // Error Abbruch
                    if (Abbrechen == true)
                    {
                        this.worker_convert.CancelAsync();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    this.Export_Fehler.Add(Path.GetFileName(Einstellungen.Images_List[i].Image_Path) + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The preview request takes priority. Only without it does the quick-save mode matter:
        /// quick save first creates a random folder and then writes into it, while normal save
        /// writes into Save_Folder, which the start button set to the favorite folder.
        /// </summary>
        public void ConvertToImage()
        {
            // Shpw Preview
            if (Einstellungen.Show_Preview_Window)
            {
                this.Convert_Preview_Images();
            }
            else
            {
                // Random Folder for save to Favorite
                if (Einstellungen.Quick_Save)
                {
                    Save_Images.Create_Random_Folder();
                }

                // Export directly to Folder
                this.Convert_Final_Images();
            }
        }

        #endregion


        #region ########################  Clear Einstellungen in Interface ############################


        /// <summary>
        /// Full reset: removes every image, sets each dropdown and its button highlight back to
        /// default, and resets format, rotation, filter, flips, scaling, size fields, rename and
        /// all child panels. Cut view is shown last.
        /// </summary>
        private void Zurücksetzen()
        {
            this.Remove_All_Images();

            // Drop Downs Lock und Zurücksetzen
            Drop_Format.Zurücksetzen();

            // The format setting goes back to automatic, which matches the "AUTO" handling in
            // Drop_Format_MouseDown. Datei_Type is left as it was.
            Einstellungen.Random_Image_Type = true;
            this.BTN_Format.Background = Einstellungen.Normal_Brush;


            Drop_Rotate.Zurücksetzen();
            Einstellungen.Rotation = RotateFlipType.RotateNoneFlipNone;
            Einstellungen.AutoHochFormat = false;
            Einstellungen.AutoQuerFormat = false;
            this.BTN_Rotate.Background = Einstellungen.Normal_Brush;


            Drop_Filter.Zurücksetzen();
            Einstellungen.Filter = Einstellungen.Filters.NoFilter;
            this.BTN_Filter.Background = Einstellungen.Normal_Brush;

            Drop_FixFormate.Zurücksetzen();

            this.BTN_Labeling.Background = Einstellungen.Normal_Brush;
            this.Drop_Lagebling.Zurücksetzen();

            // resizing
            this.Slider_Size.IsEnabled = true;
            // Setting Value raises Slider_Size_ValueChanged only if the value actually changes.
            // The label text and color are therefore set explicitly here, so they are right even
            // when the slider is already at 80.
            this.Slider_Size.Value = 80;
            this.lbl_Size.Content = ((int)this.Slider_Size.Value).ToString() + " %";
            this.lbl_Size.Foreground = Einstellungen.Aktive_Brush;

            // Clearing the boxes raises their TextChanged handlers. Convert.ToInt32 on "" throws
            // FormatException, so each catch block sets the stored width or height to 0.
            this.txt_ImageHeight.Text = String.Empty;
            this.txt_ImageWidth.Text = String.Empty;
            this.btn_Proportionen.IsChecked = true;
            this.lbl_Height_AUTO.Visibility = System.Windows.Visibility.Hidden;
            this.lbl_Width_AUTO.Visibility = System.Windows.Visibility.Hidden;

            this.txt_Rename.Text = String.Empty;
            // Both the text box and the stored name are emptied. Emptying the box alone would rely
            // on the rename handler, which returns early when the slider has no children.
            Einstellungen.New_Image_Name = String.Empty;


            // Images horizontal drehen
            Einstellungen.Flip_X = false;
            this.BTN_FLIP_X.Background = Einstellungen.Normal_Brush;

            // Images vertical drehen
            Einstellungen.Flip_Y = false;
            this.BTN_FLIP_Y.Background = Einstellungen.Normal_Brush;

            this.BTN_Color_Settings.Background = Einstellungen.Normal_Brush;

            // Controll Clear
            this.Color_Settings_Control.Zurücksetzen();

            this.Cut_Image.Zurücksetzen();

            this.Beschriftungs_Control.Zurücksetzen();

            // Exporteinstellungen löschen
            this.Export_Controls.Zurücksetzen();

            this.LiveSize_Grid.Zurücksetzen();
            this.UpdateImageCount();

            // Wichtig:  Cut Control auf Cut Ansicht setzen (damit osoon wieder ein Target vorhanden ist aktiv)
            Einstellungen.Aktive_Show_Control = Einstellungen.Aktive_Control.Cut_Control;
            this.Show_Control();
        }

        #endregion


        #region ########################  User Request ############################

        // Bilder öffnen
        private void btn_OpenImages_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Dateiauswahl mit erlaubten Formaten
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            // The return value of ShowDialog is not checked. A cancelled dialog leaves FileNames
            // empty, and the length test below catches that case.
            dialog.Multiselect = true;
            dialog.Filter = Einstellungen.Erlaubte_Formate;
            dialog.ShowDialog();

            if (dialog.FileNames.Length == 0)
            {
                return;
            }

            this.Start_Image_Import(dialog.FileNames);
        }

        // Remove All
        private void btn_RemoveImages_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same full removal as Zurücksetzen performs, but the settings and dropdowns are kept.
            this.Remove_All_Images();
        }
        #endregion
        /// <summary>
        /// Start_Image_Import expects Import_Helper.Add_Images to fill
        /// Einstellungen.Add_New_Images, since its Count is read on the next line to set the bar
        /// maximum. The interface is then locked and Bilder_Laden runs on the load worker over that
        /// queue.
        /// </summary>
        private void Start_Image_Import(string[] images)
        {
            // Add images to Import
            Import_Helper.Add_Images(images);

            // Check Items
            this.LoadBar.Maximum = Einstellungen.Add_New_Images.Count;
            this.Oberfläche_Sperren(true);
            this.worker_load.RunWorkerAsync();
        }

        #region ########################  Bilder laden ############################

        /// <summary>
        /// Saves the clipboard image as a PNG with a random name in the temp folder and imports
        /// that file. If the clipboard holds no image, nothing happens. Any exception ends the
        /// paste silently.
        /// </summary>
        private void Bilder_Laden_Clipboard()
        {
            try
            {
                // Bild aus der Zwischenablage holen
                System.Windows.Media.Imaging.BitmapSource img = Clipboard.GetImage();
                if (img == null)
                {
                    return;
                }

                // New Temp Path and save Cillboard Stream as Image
                String tempPicture = System.IO.Path.Combine(Einstellungen.Temp_Folder, System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()) + ".png");
                // GetRandomFileName returns a name with a short extension. That extension is
                // stripped and ".png" appended, so a name like "ab12cd34.xyz" becomes
                // "ab12cd34.png".
                FileStream stream = new FileStream(tempPicture, FileMode.Create, FileAccess.ReadWrite);
                BitmapSource bsource = img as BitmapSource;
                if (bsource != null)
                {
                    // Create Image Encoding of Imagestream
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bsource));
                    encoder.Save(stream);
                }
                // Close Stream
                stream.Close();

                // Lets Import
                string[] images = { tempPicture };
                // The temp file goes through the same import path as dialog and drop files,
                // including the duplicate and minimum-size checks.
                this.Start_Image_Import(images);
            }
            catch (Exception)
            {

            }
        }


        // Bilder Laden Art - Thread oder ? :)
        private void Bilder_Laden(List<String> Newfiles)
        {
            // The count i + 1 is reported as progress even when files are skipped as duplicates or
            // too small, so the counter can jump and the list count can end below Newfiles.Count.
            for (int i = 0; i < Newfiles.Count; i++)
            {
                // Check double images on List
                if (Check_Double_Images(Newfiles[i]))
                {
                    // The Edit_Image is built on the worker thread. An image whose width or height
                    // is below Import_Min_Size is dropped. For example, with a minimum of 100, a
                    // 640 x 80 image is skipped because its height is too small.
                    Edit_Image Image = new Edit_Image(Newfiles[i]);

                    // check size
                    if (Image.Image_Original_Size.Width < Einstellungen.Import_Min_Size || Image.Image_Original_Size.Height < Einstellungen.Import_Min_Size)
                    {
                        Image = null;
                    }
                    else
                    {
                        // Bild der Liste geben
                        Einstellungen.Images_List.Add(Image);

                        // Aktuellen Fortschritt an Form geben zum untersuchen und wiedergeben an visual Thread
                        this.worker_load.ReportProgress(i + 1);
                        // Abbrechen is checked only after an image is added. A run of skipped
                        // duplicates or small files is not stopped until the next accepted image.
                        if (Abbrechen == true)
                        {
                            this.worker_load.CancelAsync();
                            return;
                        }
                    }
                }
            }
        }

        // Check for double one
        private Boolean Check_Double_Images(string path)
        {
            // Returns true when the path is not yet in Images_List, and true for an empty list.
            // The test is an exact, case-sensitive string comparison, so the same file written
            // with different casing counts as new.
            bool result = true;

            if (Einstellungen.Images_List.Count == 0)
            {
                result = true;
            }

            // Check all Images im List
            foreach (Edit_Image temp_Image in Einstellungen.Images_List)
            {
                if (temp_Image.Image_Path == path)
                {
                    result = false;
                }
            }
            return result;
        }

        // Image Load Worker
        private void worker_load_DoWork(object sender, DoWorkEventArgs e)
        {
            // Hands the shared import queue to the loop. The queue is read here on the worker
            // thread and cleared only in the completion handler on the UI thread.
            this.Bilder_Laden(Einstellungen.Add_New_Images);
        }

        //  Image Load Finisched
        private void worker_load_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The counter is updated first, then the slider gets the list and selects an image.
            // Only after that is Images_List reversed, so the slider was filled from the list
            // before reversal.
            this.UpdateImageCount();
            this.Bilder_Anzeigen();

            // Most resent an ist zuerst und kommt ganz nach Vorn
            Einstellungen.Images_List.Reverse();

            // Clear
            Einstellungen.Add_New_Images.Clear();
            // The queue is set to null after clearing. Start_Image_Import reads
            // Add_New_Images.Count right after Import_Helper.Add_Images, so the next import
            // depends on that call putting a list here again.
            Einstellungen.Add_New_Images = null;

            // Unlock Interface
            this.Oberfläche_Sperren(false);

            // Kill Thread
            this.worker_load.CancelAsync();
        }

        // Image Load Fortschritt
        private void worker_load_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The count shown is the one-based file number over the number of queued files. For
            // example, the second of 4 dropped files shows "2/4", whether or not earlier files
            // were skipped.
            this.LoadBar.Value = e.ProgressPercentage;
            this.lbl_AnzeigeLaden.Content = e.ProgressPercentage.ToString() + "/" + Einstellungen.Add_New_Images.Count.ToString();
        }

        private void Bilder_Anzeigen()
        {
            // The whole image list is passed, including images loaded by earlier imports, and the
            // slider's active image then becomes the preview.
            this.ItemSlider.AddItems(Einstellungen.Images_List);

            // Zuletzt geladens anzeigen lassen
            Einstellungen.AktivePreviewImage = this.ItemSlider.AktiveImage;
            this.Update_Aktive_Image();
        }


        // Counter Label Upate
        private void UpdateImageCount()
        {
            // Anzeige Zurücksetzen
            this.lbl_AnzeigeLaden.Content = "0 / " + Einstellungen.Images_List.Count.ToString();
            // The slider shows the same count as the label. LoadBar.Maximum falls back to 100 when
            // the list is empty, so the bar never gets a maximum of zero.
            this.ItemSlider.SetImageCount(Einstellungen.Images_List.Count);

            // Progressbalken LOAD aktuzallisieren
            if (Einstellungen.Images_List.Count != 0)
            {
                this.LoadBar.Maximum = Einstellungen.Images_List.Count;
            }
            else
            {
                this.LoadBar.Maximum = 100;
            }

            // Layout neu zeichnen
            this.ItemSlider.UpdateLayout();
            this.InvalidateVisual();
            this.UpdateLayout();
        }

        #endregion


        #region ########################  User Label Request  ############################

        /// <summary>
        /// The slider value is the percentage scale. It is truncated for display and storage, so
        /// 80.7 becomes 80 and shows "80 %". Moving the slider empties any typed width or height,
        /// which raises their handlers and sets the stored sizes to 0, so percentage scaling takes
        /// over.
        /// </summary>
        private void Slider_Size_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbl_Size.Content = ((int)this.Slider_Size.Value).ToString() + " %";
            this.lbl_Size.Foreground = Einstellungen.Aktive_Brush;

            // Aktiven Wert lesen
            Einstellungen.ScaleLevel = (int)this.Slider_Size.Value;

            // Manual Dimension Clear :)
            if (txt_ImageWidth.Text != String.Empty | txt_ImageHeight.Text != String.Empty)
            {
                // Paarmeter restezen
                this.txt_ImageWidth.Text = String.Empty;
                this.txt_ImageHeight.Text = String.Empty;
                this.lbl_Width_AUTO.Visibility = System.Windows.Visibility.Hidden;
                this.lbl_Height_AUTO.Visibility = System.Windows.Visibility.Hidden;
            };
            // Größen Aktuallisieren
            this.Update_Size_Anzeige();
        }

        /// <summary>
        /// Parses the typed width into New_Image_Size_Width. Empty or non-numeric text throws and
        /// leaves the box empty with a width of 0. A value over 10000 clears the box; that Clear
        /// raises this handler again with empty text, so "12000" ends with a width of 0.
        /// </summary>
        private void txt_ImageWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            lbl_Width_AUTO.Visibility = System.Windows.Visibility.Hidden;
            // Breite laden und Prozentuale Skalierung löschen
            try
            {
                Einstellungen.New_Image_Size_Width = Convert.ToInt32(this.txt_ImageWidth.Text);

                if (Einstellungen.New_Image_Size_Width > 10000)
                {
                    this.txt_ImageWidth.Clear();
                }


                if (Einstellungen.Proportion)
                {
                    // With proportions on, the height box is cleared first and the AUTO label is
                    // shown afterwards. The nested height handler hides that label, so the order
                    // keeps it visible.
                    this.txt_ImageHeight.Clear();

                    this.lbl_Height_AUTO.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception)
            {
                this.txt_ImageWidth.Clear();
                Einstellungen.New_Image_Size_Width = 0;

            }

            // Skalierungslabel zurücksetzen
            if (this.txt_ImageWidth.Text != String.Empty)
            {
                // A typed width shows the percentage label in the normal brush as inactive; an
                // empty box marks percentage scaling as active again.
                this.lbl_Size.Foreground = Einstellungen.Normal_Brush;
            }
            else
            {
                this.lbl_Size.Foreground = Einstellungen.Aktive_Brush;
            };
            // Größen Aktuallisieren
            this.Update_Size_Anzeige();
        }

        /// <summary>
        /// Mirror of the width handler: parses New_Image_Size_Height, clears the box for empty,
        /// invalid or over-10000 input, and with proportions on clears the width and shows its AUTO
        /// label.
        /// </summary>
        private void txt_ImageHeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            lbl_Height_AUTO.Visibility = System.Windows.Visibility.Hidden;

            // Höhe laden und Prozentuale Skalierung löschen
            try
            {
                Einstellungen.New_Image_Size_Height = Convert.ToInt32(this.txt_ImageHeight.Text);

                if (Einstellungen.New_Image_Size_Height > 10000)
                {
                    this.txt_ImageHeight.Clear();
                }

                if (Einstellungen.Proportion)
                {
                    // The width box is cleared before the width AUTO label is shown, because the
                    // nested width handler hides that label first.
                    this.txt_ImageWidth.Clear();
                    this.lbl_Width_AUTO.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception)
            {
                this.txt_ImageHeight.Clear();
                Einstellungen.New_Image_Size_Height = 0;
            }

            // Skalierungslabel zurücksetzen
            if (this.txt_ImageHeight.Text != String.Empty)
            {
                // Same rule as for the width: a typed height marks percentage scaling inactive.
                this.lbl_Size.Foreground = Einstellungen.Normal_Brush;
            }
            else
            {
                this.lbl_Size.Foreground = Einstellungen.Aktive_Brush;
            }
            // Größen Aktuallisieren
            this.Update_Size_Anzeige();
        }

        /// <summary>
        /// Turning proportions on empties both boxes, whose handlers then set the stored sizes to
        /// 0. The sizes are zeroed here as well, so the final state is no manual size either way.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Einstellungen.Proportion = true;

            // Width + Height Löschen, Reaktiviern (auto)
            this.txt_ImageWidth.Clear();
            this.txt_ImageHeight.Clear();

            // Merker im Memory löschen
            Einstellungen.New_Image_Size_Width = 0;
            Einstellungen.New_Image_Size_Height = 0;


        }

        /// <summary>
        /// Turning proportions off also hides both AUTO labels, since neither dimension is derived
        /// from the other any more.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Einstellungen.Proportion = false;

            // Width + Height Löschen, Reaktiviern (auto)
            this.txt_ImageWidth.Clear();
            this.txt_ImageHeight.Clear();
            this.lbl_Height_AUTO.Visibility = System.Windows.Visibility.Hidden;
            this.lbl_Width_AUTO.Visibility = System.Windows.Visibility.Hidden;

            // Merker im Memory löschen
            Einstellungen.New_Image_Size_Width = 0;
            Einstellungen.New_Image_Size_Height = 0;
        }

        // Export de Images Exportieren
        private void DesignButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The export panel opens only when at least one image is loaded.
            if (Einstellungen.Images_List.Count != 0)
            {
                Einstellungen.Aktive_Show_Control = Einstellungen.Aktive_Control.Export_Control;
                this.Show_Control();
            }
        }

        /// <summary>
        /// Normal export writes into the favorite folder shown in lbl_Path. The two save-mode flags
        /// are set as opposite values before the worker starts.
        /// </summary>
        private void Btn_Start_Export_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.Images_List.Count == 0)
            {
                return;
            }

            Einstellungen.Quick_Save = false;
            Einstellungen.Normal_Save = true;
            // Normaler Export in das gewählte Zielverzeichnis
            Einstellungen.Save_Folder = Einstellungen.Favorite_Folder;
            this.Start_Image_Export();
        }

        /// <summary>
        /// Save_Folder is not set here. ConvertToImage calls Save_Images.Create_Random_Folder first
        /// when Quick_Save is true.
        /// </summary>
        private void Btn_Quick_Save_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.Images_List.Count == 0)
            {
                return;
            }

            Einstellungen.Quick_Save = true;
            Einstellungen.Normal_Save = false;
            this.Start_Image_Export();
        }

        // Zurücksetzen!
        private void btn_Zurücksetzen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Zurücksetzen();
        }

        /// <summary>
        /// Opens a folder picker with no owner window. If the chosen path exists, it becomes the
        /// favorite folder. Otherwise, for example after Cancel, the label keeps the old folder. In
        /// both cases the current favorite is written back to the user settings and saved.
        /// </summary>
        private void btn_Path_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Configure select folder dialog box
            VistaFolderBrowserDialog DIo = new VistaFolderBrowserDialog();

            // Show select folder dialog box
            DIo.ShowDialog(IntPtr.Zero);

            // Process input if the user clicked OK
            if (System.IO.Directory.Exists(DIo.SelectedPath))
            {
                Einstellungen.Favorite_Folder = DIo.SelectedPath;
                this.lbl_Path.Content = Einstellungen.Favorite_Folder;
            }
            else
            {
                this.lbl_Path.Content = Einstellungen.Favorite_Folder;
            }

            // Save new favorite Pfad
            Properties.Settings.Default.Verzeichnis_Patch = Einstellungen.Favorite_Folder;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// These two handlers keep Quick_Save and Normal_Save opposite, the same pairing the export
        /// buttons use.
        /// </summary>
        private void btn_RootFolder_Checked(object sender, RoutedEventArgs e)
        {
            Einstellungen.Quick_Save = true;
            Einstellungen.Normal_Save = false;
        }

        private void btn_BrowseFolder_Checked(object sender, RoutedEventArgs e)
        {
            Einstellungen.Normal_Save = true;
            Einstellungen.Quick_Save = false;
        }

        /// <summary>
        /// Sets the preview request and runs the normal export loop. The completion handler shows
        /// the window and turns the request off again.
        /// </summary>
        private void btn_PreviewImages_MouseDown(object sender, MouseButtonEventArgs e)
        {

            if (Einstellungen.Images_List.Count == 0)
            {
                return;
            }

            Einstellungen.Show_Preview_Window = true;
            this.Start_Image_Export();
        }

        #region ##################### Rename the Images ##########################################

        /// <summary>
        /// Cleans the new name and passes it to the slider. With no images the box is simply
        /// emptied. Each forbidden character is removed by reassigning Text, which raises this
        /// handler again with the cleaned text; for example, "a.b" becomes "ab". An exception
        /// returns before the rename hint label is updated.
        /// </summary>
        private void txt_Rename_TextChanged(object sender, TextChangedEventArgs e)
        {

            try
            {
                if ((this.ItemSlider.STP_Slider.Children.Count == 0))
                {
                    this.txt_Rename.Clear();
                    return;
                }

                foreach (var Char in new Char[] { '/', '\\', ',', '.', '*', '?', '!', '+', '{', '}', '<', '>', '-', ':', ';', '=', '"' })
                {
                    if (this.txt_Rename.Text.Contains(Char.ToString()))
                    {
                        this.txt_Rename.Text = this.txt_Rename.Text.Replace(Char.ToString(), "");
                    }
                };

                // The slider re-labels its items from New_Image_Name, so the typed name shows at
                // once.
                Einstellungen.New_Image_Name = this.txt_Rename.Text;
                this.ItemSlider.Update_Name();

            }
            catch (Exception)
            {
                return;
            }
            // The hint label is shown only while no name is entered.
            if (this.txt_Rename.Text != string.Empty)
            {

                this.lbl_Width_Rename.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.lbl_Width_Rename.Visibility = System.Windows.Visibility.Visible;

            }


        }
        #endregion

        #region #################### Info ########################################
        /// <summary>
        /// The info window is modal. Close is called once ShowDialog has returned.
        /// </summary>
        private void LOGO_MouseDown(object sender, MouseButtonEventArgs e)
        {
            INFO_Window Info = new INFO_Window();
            Info.ShowDialog();
            Info.Close();
        }


        #endregion


        #endregion

        /// <summary>
        /// A file drop over the slider shows the move cursor. Other data leaves the effect as WPF
        /// set it.
        /// </summary>
        private void ItemSlider_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // Set is Drop to MoveEvent
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true)
            {
                e.Effects = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Dropped file paths go through the same import as the file dialog. Any exception from
        /// starting the import, such as the load worker still being busy, ends the drop silently.
        /// </summary>
        private void ItemSlider_Drop(object sender, System.Windows.DragEventArgs e)
        {
            string[] images = (string[])e.Data.GetData(DataFormats.FileDrop, true);
            if (images != null)
            {
                try
                {
                    this.Start_Image_Import(images);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The color panel opens only with an active image to preview.
        /// </summary>
        private void BTN_Color_Settings_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }

            Einstellungen.Aktive_Show_Control = Einstellungen.Aktive_Control.Color_Settings_Control;
            this.Show_Control();
        }

        /// <summary>
        /// Opening labeling from this button always starts with the label centred, by setting the
        /// position before the panel reads it.
        /// </summary>
        private void BTN_Labeling_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Einstellungen.AktivePreviewImage == null)
            {
                return;
            }

            // Beschriftuigung mittig
            Einstellungen.Aktive_Beschiftungs_Position = Einstellungen.Mitte;

            Einstellungen.Aktive_Show_Control = Einstellungen.Aktive_Control.Beschriftungs_Control;
            this.Show_Control();
        }

        /// <summary>
        /// The flag and the highlight toggle even without an active image; in that case
        /// Update_Aktive_Image returns early and only the setting changes for the next image.
        /// </summary>
        private void BTN_FLIP_X_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Einstellungen.Flip_X = !Einstellungen.Flip_X;

            // Vorschau Aktualisieren, Effekt anzeigen
            this.Update_Aktive_Image();

            if (Einstellungen.Flip_X)
            {
                this.BTN_FLIP_X.Background = Einstellungen.Aktive_Brush;
            }
            else
            {
                this.BTN_FLIP_X.Background = Einstellungen.Normal_Brush;
            };
        }

        /// <summary>
        /// Same toggle as the horizontal flip, for vertical flipping through Flip_Y.
        /// </summary>
        private void BTN_FLIP_Y_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Einstellungen.Flip_Y = !Einstellungen.Flip_Y;

            // Vorschau Aktualisieren, Effekt anzeigen
            this.Update_Aktive_Image();

            if (Einstellungen.Flip_Y)
            {
                this.BTN_FLIP_Y.Background = Einstellungen.Aktive_Brush;
            }
            else
            {
                this.BTN_FLIP_Y.Background = Einstellungen.Normal_Brush;
            };
        }
    }
}
